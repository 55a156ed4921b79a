/*
 * Holds one scene's story content and type.
 */
using System.Collections.Generic;

namespace StoryMakerWPF
{
    public class StoryData
    {
        public string chapter = "BLANK";
        public int sceneId = 0;
        public string sceneRefName = "BLANK";

        public string headerText = ""; // Should be empty by default
        public string bodyText = "";
        public string sceneType = "BLANK";
        public int displayStateId = 0;
        
        /// <summary>
        /// The lists start empty rather than null, so callers can add to them without a check.
        /// </summary>
        public List<QuestionData> questions = new List<QuestionData>();
        public List<GenericPair> facts = new List<GenericPair>();
        public List<QuestionData> questionsModified = new List<QuestionData>();
    }
}
