/*
 * Holds one PDA thread's person name, id and display text, starting as new, unselected and showing
 * "Not Set".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace StoryGameEngineV1
{
   #region PDA Thread
    public class PDAThread
    {
      public int id = 0;
      public string personName = "";
      public bool isNew = true;
      public bool hasBeenSelected = false;
      public string displayText = "Not Set";
    }
   #endregion
}
