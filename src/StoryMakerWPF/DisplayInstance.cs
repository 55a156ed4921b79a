/*
 * One rule for what a transition shows. SceneData matches id against a transition id, groupName
 * against an image group's local name and baseImageName against a sprite, then copies the frame
 * and pause values onto that sprite.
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

namespace StoryMakerWPF
{
    public class DisplayInstance
    {
        public int id = 0;
        public string groupName = "";
        public string baseImageName = "";
        public int startFrameAdjust = 0;
        public int endFrameAdjust = 0;
        public int pauseCount = 0;
    }

}
