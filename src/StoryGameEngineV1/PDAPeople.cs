/*
 * Data record for one person, holding a name, an image name and two lists: background research
 * items and threads. Both lists are created with each new instance, so code can add to them
 * without a null check.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using StoryGameEngineV1;

namespace StoryGameEngineV1
{
    public class PDAPeople
    {
        public string personName = "";
        public string imageName = "";

        public List<PDAPersonBackgroundResearchData> myBackgroundResearchTypes = new List<PDAPersonBackgroundResearchData>();
        public List<PDAThread> myThreads = new List<PDAThread>();
    }
}
