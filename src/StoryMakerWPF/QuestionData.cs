/*
 * Describes one question: its text, its scene (-1 when unset) and the variables it adds.
 */
using System.Collections.Generic;

namespace StoryMakerWPF
{
    public class QuestionData
    {
        public int id = 1;
        public string questionText = "";
        public int sceneId = -1;
        public List<VariableData> variableAdded = new List<VariableData>();
    }
}
