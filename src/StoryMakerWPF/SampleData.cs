using System.Collections.Generic;

namespace StoryMakerWPF
{
    /// <summary>
    /// The root of a chapter file: every story scene of one chapter.
    /// </summary>
    public class SampleData
    {
        public List<StoryData> myStoryList = new List<StoryData>();
    }
}
