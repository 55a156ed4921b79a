/*
 * Links a named graphic or video reference to scene and transition ids; new records default to
 * Graphic.
 */
namespace StoryMakerWPF
{
    public class SceneReferenceLookUp
    {
        public int refUniqueId = 0;
        public string refName = "";
        public int sceneId = 0;
        public int transitionId = 0;

        public enum type { Graphic, Video };
        public SceneReferenceLookUp.type myType = SceneReferenceLookUp.type.Graphic;
    }
}
