/*
 * Small data record pairing a text with an id, plus read and selected flags. It has only public
 * fields and no behaviour.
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
        public class GenericPair
        {
            public string text = "";
            public int id = 0;

            public bool hasBeenRead = false;
            public bool isSelected = false;
        }
}
