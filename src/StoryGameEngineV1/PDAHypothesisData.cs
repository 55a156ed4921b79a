/*
 * Plain data record for one hypothesis entry, made of public fields with defaults and no
 * behaviour. Public fields and a parameterless constructor are the shape that XmlSerializer,
 * imported here, can read and write.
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
    public class PDAHypothesisData
    {
        public string displayText = "";
        
        public int refId = 0;
        public int displayOrder = 0;

        public bool hasBeenRead = false;
        public bool isSelected = false;

        public string variable = "";
        public string subject = "";
        public string text1 = "";
        public string text2 = "";
        public string text3 = "";
        public string strengthText = "";
        public int strength = 0;
    }
}
