/*
 * Collects the distinct texture map names a story needs, and supplies random dice-style rolls.
 * getUniqueTextures takes each distinct display state id in the story and matches it to a
 * Graphic-type scene reference. It then walks the image groups of each scene with that scene id
 * and records each sprite's texture name once. The lists are fields that each call clears and
 * refills, so a list returned earlier changes on the next call.
 */
using System;
using System.Collections.Generic;
using StoryMakerWPF;

namespace StoryGameEngineV1
{
    class HelperUtilities
    {
        private List<int> rawList = new List<int>();
        private List<String> rawStringList = new List<String>();
        private Random myRandom = new Random();

        public List<String> getUniqueTextures(SampleData story, SceneData scenes)
        {
            // Both lists persist between calls, so without clearing, ids and names from an earlier
            // story would carry over.
            rawList.Clear();
            rawStringList.Clear();
            foreach (StoryData s in story.myStoryList)
            {
                addUniqueToRaw(s.displayStateId);
            }

            foreach (int i in rawList)
            {
                foreach (SceneReferenceLookUp srlp in scenes.mySceneRefLookUp)
                {
                    if (i == srlp.refUniqueId)
                    {
                        if (srlp.myType == SceneReferenceLookUp.type.Graphic)
                        {
                            foreach (SceneMasterData smd in scenes.scenes)
                            {
                                if (smd.sceneId == srlp.sceneId)
                                {
                                    foreach (ImageGroup imageG in smd.imageGroup)
                                    {
                                        foreach (BaseSpriteData bSprite in imageG.spriteData)
                                        {
                                            addUniqueStringRaw(bSprite.myTextureMapName);
                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // These two names are always included; if a sprite already used one, the duplicate
            // check skips it.
            addUniqueStringRaw("PDA");
            addUniqueStringRaw("Base");
            return rawStringList;
        }

        /// <summary>
        /// The linear scan keeps first-seen order; string == compares by value, not by reference.
        /// </summary>
        private void addUniqueStringRaw(String s)
        {
            foreach (String i in rawStringList)
            {
                if (i == s)
                    return;
            }

            rawStringList.Add(s);
        }

        private void addUniqueToRaw(int i)
        {
            foreach (int ii in rawList)
            {
                if(ii == i)
                    return;
            }

            rawList.Add(i);
            
        }

        /// <summary>
        /// Gives 1 through Upper inclusive: Next(6) yields 0 to 5, so the result is 1 to 6; Upper
        /// of 0 gives 1.
        /// </summary>
        public int getRandomRange(int Upper)
        {
            return myRandom.Next(Upper) + 1;
        }


        public float getRandomFloat()
        {
            return (float)myRandom.NextDouble();
        }

        public int getRandomRangeAverage(int Upper, int tries)
        {
            int number = 0;
            for (int i = 0; i < tries; i++)
            {
                number += getRandomRange(Upper);
            }

            // Convert rounds the exact average: rolls 3 and 4 give 3.5, which becomes 4.
            // Zero tries throws OverflowException.
            number = Convert.ToInt32( (double)number / tries);
            return number;
        }

        /// <summary>
        /// Keeps the highest of the rolls, for example 2, 5 and 3 give 5; zero tries returns 0.
        /// </summary>
        public int getRandomRangeMax(int Upper, int tries)
        {
            int number = 0;
            int testNumber = 0;
            for (int i = 0; i < tries; i++)
            {
                testNumber = getRandomRange(Upper);
                if(testNumber > number)
                    number = testNumber;
            }

            return number;
        }
    }
}
