/*
 * Pairs a texture name with its Texture2D, which stays null until assigned.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StoryGameEngineV1
{
   public class TextureData
    {
       public string textureName = "";
       public Texture2D texture;
        public TextureData()
        {
        }
    }
}
