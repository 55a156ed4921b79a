/*
 * One video catalogue entry. SceneData matches videoId against a reference entry's transition id
 * and sets repeatPlay when the same video name follows itself. playOrder and order are separate
 * fields, and position defaults to (0, 100).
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
    public class VideoData
    {
        public enum VideoPlayType { Normal, PauseEnd, Background, Loop };

        public int videoId = 0;
        public string videoName = "";
        public int playOrder = 0;
        public VideoPlayType videoPlayType = VideoPlayType.Normal;
        public string videoNamePhysical = "";
        public Vector2 position = new Vector2(0,100);
        public float order = 0.1f;
        public bool repeatPlay = false;
    }

    

}
