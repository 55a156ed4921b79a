/*
 * Wrapper holding a list of PDAThread objects. The list is created with each instance, so it is
 * never null on a new object.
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

namespace StoryMakerWPF
{
    public class ThreadSaveList
    {
        public List<PDAThread> threadList = new List<PDAThread>();
    }
}
