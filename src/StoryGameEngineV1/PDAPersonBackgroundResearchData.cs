/*
 * Data record for one background research item tied to a person, with public fields only. It
 * combines status flags (processed, selected, read, submitted), a description, an hour count, a
 * passed variable name and the journal entry and page it points to.
 */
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
    public class PDAPersonBackgroundResearchData
    {
        public int id = 0;

        public bool hasBeenProcess = false;
        public bool hasBeenSelected = false;
        public bool hasBeenRead = false;
        public bool hasBeenSubmittedToFBI = false;

        public string shortDesc = "";
        public bool isFBI = false;
        public int hrs = 0;
        public string vairablePassed = "";
        public string journalEntry = "";
        public int journalPageNumber = -1; //copy the index of the page you want it to go to.

        public string personName = "";

    }
}
