/*
 * Plain record of a numbered variable name with negation, global and required flags.
 */
namespace StoryMakerWPF
{
    public class VariableData
    {
        public int id = 0;
        public string variableName = "";
        public bool isNot = false;
        public bool isGlobal = false;
        public bool isRequired = false;
    }
}
