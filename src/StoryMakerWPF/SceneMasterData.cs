/*
 * Holds one scene's image groups and the display instances that decide which sprites each
 * transition id shows. SceneData reads both lists when loading a transition. Instances can be
 * added one at a time, by sprite tempRef, or for a whole group.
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
    public class SceneMasterData
    {
        public string sceneName = "";
        public int sceneId = 0;

        public List<ImageGroup> imageGroup = new List<ImageGroup>();

        public List<DisplayInstance> myDisplayInstanceList = new List<DisplayInstance>();


        /// <summary>
        /// Appends with no duplicate check; the same transition id may hold many instances.
        /// </summary>
        public void addDisplayInstance(int transId, string groupName, string baseImageName, int startFrame, int endFrame, int pauseCount)
        {
            DisplayInstance myDisplayInstance = new DisplayInstance();
            myDisplayInstance.id = transId;
            myDisplayInstance.groupName = groupName;
            myDisplayInstance.baseImageName = baseImageName;
            myDisplayInstance.startFrameAdjust = startFrame;
            myDisplayInstance.endFrameAdjust = endFrame;
            myDisplayInstance.pauseCount = pauseCount;
            myDisplayInstanceList.Add(myDisplayInstance);
        }

        /// <summary>
        /// The break leaves only the sprite loop, so each group with a sprite carrying this tempRef
        /// adds one instance for its first such sprite.
        /// </summary>
        public void addDisplayInstanceShort(int transId, int tempRef, int startFrame, int endFrame, int pauseCount)
        {
            foreach (ImageGroup myImageGroup in imageGroup)
            {
                foreach (BaseSpriteData myBaseImage in myImageGroup.spriteData)
                {
                    if (myBaseImage.tempRef == tempRef)
                    {
                        addDisplayInstance(transId, myImageGroup.groupLocalName, myBaseImage.baseImageName, startFrame, endFrame, pauseCount);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds an instance for every sprite in every group with this name, with frames and pause
        /// set to 0.
        /// </summary>
        public void addDisplayInstanceGroup(int transId, string groupName)
        {
            foreach (ImageGroup myImageGroup in imageGroup)
            {
                if (myImageGroup.groupLocalName == groupName)
                {
                    foreach (BaseSpriteData myBaseImage in myImageGroup.spriteData)
                    {
                        addDisplayInstance(transId, myImageGroup.groupLocalName, myBaseImage.baseImageName, 0, 0, 0);
                    }
                }
            }
        }
    }

}
