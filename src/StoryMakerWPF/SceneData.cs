/*
 * Holds the scenes, a table that maps a reference id to a scene and transition or to a video, and
 * the video catalogue, and drives per-frame screen effects. selectCurrentScene turns a reference
 * id into image groups in the caller's display list, sliding old content away when the base
 * transitional group changes, or into entries of the caller's video list. doFlash runs a timed
 * alarm that flashes the background and sets vibration; doSoundEvent reads that alarm's progress,
 * so queued sounds wait for doFlash calls. fadeLogic steps fadeColor's alpha.
 */
using System;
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
    public class SceneData
    {
        /// <summary>
        /// Searched by sceneId. If several scenes share an id, each one adds its groups.
        /// </summary>
        public List<SceneMasterData> scenes = new List<SceneMasterData>();
        /// <summary>
        /// selectCurrentScene uses the first entry whose refUniqueId matches. For graphic entries
        /// transitionId is a display instance id; for video entries it is a videoId.
        /// </summary>
        public List<SceneReferenceLookUp> mySceneRefLookUp = new List<SceneReferenceLookUp>();
        /// <summary>
        /// Catalogue that video requests search by videoId. Matched objects are handed out by
        /// reference and get their repeatPlay flag written.
        /// </summary>
        public List<VideoData> videoList = new List<VideoData>();

        /// <summary>
        /// Set to the new reference id after a sliding transition and to -1 after a video request.
        /// The graphic case with no transition change leaves it unchanged.
        /// </summary>
        public int previousRefId = -1;
        public string previousBaseTransitionalGroup = "";

        /// <summary>
        /// Live vibration strengths. doFlash copies the hold values into them during the red part
        /// of each pulse and zeroes them after it.
        /// </summary>
        public float vibrateA = 0;
        public float vibrateB = 0;
        /// <summary>
        /// Target strengths for the current stage of the alarm, rewritten by setMiniFlashTimer on
        /// each doFlash call.
        /// </summary>
        private float vibrateAHold = 0;
        private float vibrateBHold = 0;

        /// <summary>
        /// Counts down from 1.0 by 0.01 on each fadeLogic call, so a fade lasts about 100 calls.
        /// </summary>
        private float fadeValue = 1.0f;
        /// <summary>
        /// Only the alpha channel is changed here.
        /// </summary>
        public Color fadeColor = Color.Transparent;
        public bool isFadeOut = false;
        public bool isFadeIn = false;
        private bool isFade = false;

        private bool hasSoundEvent = false;
        public bool hasFiredSoundEvent = false;

        public Color bgColor = Color.Black;

        public bool isFlashing = false;
        public bool hasFlashingStopped = false; //has completed the flash
        /// <summary>
        /// Total alarm length, 20 seconds unless changeFlashTimeSpan sets another value.
        /// changeProgressFlash reaches 1 once the summed elapsed milliseconds equal this length.
        /// </summary>
        private TimeSpan flashingTimer = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Length of one pulse. It shrinks as the alarm advances, so pulses quicken.
        /// </summary>
        private TimeSpan flashingMiniTimer = TimeSpan.FromMilliseconds(950);
        private double changeProgressFlash = 0;
        private double changeProgressMiniFlash = 0;


        /// <summary>
        /// Length of the red part at the start of each pulse.
        /// </summary>
        private TimeSpan fastFashTimer = TimeSpan.FromMilliseconds(250);
        private double changeProgressFastFlash = 0;


        /// <summary>
        /// Sound names waiting for the alarm progress to pass their threshold. Names that are ready
        /// move to playTheseSFX, which only clearPendingSounds empties.
        /// </summary>
        private List<string> soundEventList = new List<string>();

        public List<string> playTheseSFX = new List<string>();



        /// <summary>
        /// Appends a table entry with refUniqueId -1. selectCurrentScene only finds it with an id
        /// of -1 unless that field is reassigned.
        /// </summary>
        public void addSceneRefLookUp(int transitionId, int sceneId, string refName, SceneReferenceLookUp.type type)
        {
            SceneReferenceLookUp mySceneLookRef = new SceneReferenceLookUp();
            mySceneLookRef.refUniqueId = -1;
            mySceneLookRef.refName = refName;
            mySceneLookRef.sceneId = sceneId;
            mySceneLookRef.transitionId = transitionId;
            mySceneLookRef.myType = type;
            mySceneRefLookUp.Add(mySceneLookRef);
        }


        /// <summary>
        /// Zero stops a running alarm and resets its state, leaving the configured length alone.
        /// Any other value only sets the length: it neither starts the alarm nor resets progress.
        /// </summary>
        public void changeFlashTimeSpan(int seconds)
        {
            if (seconds == 0)
            {
                isFlashing = false;
                hasFlashingStopped = false;
                changeProgressFlash = 0;
                changeProgressMiniFlash = 0;
                bgColor = Color.Black;
                vibrateA = 0;
                vibrateB = 0;
            }
            else
            {
                flashingTimer = TimeSpan.FromSeconds(seconds);
            }
        }


        /// <summary>
        /// Duplicate names are queued again. Clearing hasFiredSoundEvent lets a new "alarmLong"
        /// take the later 0.35 threshold.
        /// </summary>
        public void addSoundEvent(string name)
        {
            hasSoundEvent = true;
            hasFiredSoundEvent = false;
            soundEventList.Add(name);
        }


        public void clearPendingSounds()
        {
            hasSoundEvent = false;
            hasFiredSoundEvent = false;
            soundEventList.Clear();
            playTheseSFX.Clear();
        }

        /// <summary>
        /// elapsedTime is in milliseconds, since it is divided by TotalMilliseconds. With the
        /// default 20 s, a 16 ms frame adds 0.0008 to the overall progress.
        /// </summary>
        public void doFlash(double elapsedTime)
        {
            if (isFlashing)
            {
                changeProgressFlash += elapsedTime / flashingTimer.TotalMilliseconds;
                // The stage is chosen from the progress just updated, and the pulse below is then
                // measured against that stage's period.
                setMiniFlashTimer(changeProgressFlash);
                changeProgressMiniFlash += elapsedTime / flashingMiniTimer.TotalMilliseconds;

                changeProgressFastFlash += elapsedTime / fastFashTimer.TotalMilliseconds;

                // Red first, then black once the red part has passed. The red-to-pulse ratios run
                // from 0.25 to 0.5, all below 0.65, so vibration normally drops to zero at the
                // same moment the background turns black.
                if (changeProgressFastFlash > 1)
                {
                    bgColor = Color.Black;
                    // Pinned above 1 so the pulse stays black until the pulse resets.
                    changeProgressFastFlash = 2;
                    if (changeProgressMiniFlash < 0.65f)
                    {
                        vibrateA = 0;
                        vibrateB = 0;
                    }
                }
                else
                {
                    bgColor = Color.DarkRed;
                    vibrateA = vibrateAHold;
                    vibrateB = vibrateBHold;
                }
                // End of a pulse: both counters restart, so the next call shows red again.
                if (changeProgressMiniFlash > 1)
                {
                    changeProgressMiniFlash = 0;
                    changeProgressFastFlash = 0;
                }

                // Whole alarm finished. The background is forced to black over whatever the pulse
                // logic set this call, and all progress restarts at 0.
                if (changeProgressFlash > 1)
                {
                    bgColor = Color.Black;
                    isFlashing = false;
                    hasFlashingStopped = true;
                    changeProgressFlash = 0;
                    changeProgressMiniFlash = 0;
                    changeProgressFastFlash = 0;
                }
            }
        }

        /// <summary>
        /// Releases at most one sound per call. The break after Remove is required, because
        /// continuing a foreach over a changed List throws. "alarmLong" waits for progress above
        /// 0.35 (7 s of a 20 s alarm), other names for 0.25 (5 s). Once any sound has fired, a
        /// further "alarmLong" fails the first test and uses the 0.25 threshold. With no alarm
        /// running, progress stays 0 and nothing is released.
        /// </summary>
        public void doSoundEvent()
        {
            if (hasSoundEvent)
            {
                foreach (string soundEvent in soundEventList)
                {
                    if ((soundEvent == "alarmLong") & (!hasFiredSoundEvent))
                    {
                        if (changeProgressFlash > 0.35f)
                        {
                            hasFiredSoundEvent = true;
                            playTheseSFX.Add(soundEvent);
                            soundEventList.Remove(soundEvent);
                            break;
                        }
                    }
                    else
                    {
                        if (changeProgressFlash > 0.25f)
                        {
                            hasFiredSoundEvent = true;
                            playTheseSFX.Add(soundEvent);
                            soundEventList.Remove(soundEvent);
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Picks the stage from the overall progress, with a 1500 ms base: below 0.25 a 1500 ms
        /// pulse with 450 ms red; below 0.5, 1200/300 ms; below 0.75, 750/225 ms; below 0.9,
        /// 360/150 ms; otherwise 150/75 ms. Vibration rises to 1.0 on both channels.
        /// </summary>
        private void setMiniFlashTimer(double x)
        {
            float duration = 1500;
            if (changeProgressFlash < 0.25f)
            {
                flashingMiniTimer = TimeSpan.FromMilliseconds(duration);
                fastFashTimer = TimeSpan.FromMilliseconds(duration * 0.3);
                vibrateAHold = 0.4f;
                vibrateBHold = 0;
            }
            else if (changeProgressFlash < 0.5f)
            {
                flashingMiniTimer = TimeSpan.FromMilliseconds(duration * 0.8);
                fastFashTimer = TimeSpan.FromMilliseconds(duration * 0.2);
                vibrateAHold = 0.3f;
                vibrateBHold = 0.6f;
            }
            else if (changeProgressFlash < 0.75f)
            {
                flashingMiniTimer = TimeSpan.FromMilliseconds(duration * 0.5);
                fastFashTimer = TimeSpan.FromMilliseconds(duration * 0.15);
                vibrateAHold = 0.3f;
                vibrateBHold = 0.7f;
            }
            else if (changeProgressFlash < 0.9f)
            {
                flashingMiniTimer = TimeSpan.FromMilliseconds(duration * 0.24);
                fastFashTimer = TimeSpan.FromMilliseconds(duration * 0.1);
                vibrateAHold = 0.7f;
                vibrateBHold = 1.0f;
            }
            else
            {
                flashingMiniTimer = TimeSpan.FromMilliseconds(duration * 0.1);
                fastFashTimer = TimeSpan.FromMilliseconds(duration * 0.05);
                vibrateAHold = 1.0f;
                vibrateBHold = 1.0f;
            }
        }

        /// <summary>
        /// Only sets the direction. fadeValue is not reset, so switching direction mid-fade
        /// continues from the current value.
        /// </summary>
        public void addFadeIn(List<DisplayCurrentNew> displayList)
        {
            isFadeIn = true;
            isFadeOut = false;
        }

        public void addFadeOut(List<DisplayCurrentNew> displayList)
        {
            isFadeOut = true;
            isFadeIn = false;
        }

        /// <summary>
        /// While any fade runs, this reports false in place of the caller's flag.
        /// </summary>
        public bool checkFadeAnimation(bool isAnimating)
        {
            if (isFadeOut | isFadeIn) return false;
            else return isAnimating;
        }

        /// <summary>
        /// Does nothing unless loadDisplay is true. An id with no table entry keeps the defaults
        /// below: scene 0, transition 0, Graphic.
        /// </summary>
        public void selectCurrentScene(int refUniqueId, List<DisplayCurrentNew> displayList, List<VideoData> myVideoCurrent, bool loadDisplay)
        {
            if (loadDisplay)
            {
                
                List<ImageGroup> tempList = new List<ImageGroup>();
                // Entries whose slide-off has ended are dropped before new content is added.
                cleanupPreviousDisplayList(displayList);
                int sceneId = 0, transId = 0;
                SceneReferenceLookUp.type myRefTypeLocal = SceneReferenceLookUp.type.Graphic;
                foreach (SceneReferenceLookUp myLookUp in mySceneRefLookUp)
                {
                    if (myLookUp.refUniqueId == refUniqueId)
                    {
                        sceneId = myLookUp.sceneId;
                        transId = myLookUp.transitionId;
                        myRefTypeLocal = myLookUp.myType;
                        break;
                    }
                }

                // Groups are collected, all their sprites hidden, then only those named by
                // matching display instances shown. Hiding comes first because the groups are the
                // objects stored in scenes, so sprites shown by an earlier selection would
                // otherwise stay visible.
                if (myRefTypeLocal == SceneReferenceLookUp.type.Graphic)
                {
                    addImageGrouptoDisplay(sceneId, transId, tempList);
                    turnOffSprites(tempList);
                    turnOnSpritesPlus(sceneId, transId, tempList);

                    bool changeTrans = checkForTransChange(tempList, displayList);
                    // Same base transitional group, or an empty display: the new groups replace
                    // everything at zero offset, with no slide.
                    if (!changeTrans)
                    {
                        displayList.Clear();
                        DisplayCurrentNew myDisplayCurrentNew = new DisplayCurrentNew();
                        foreach (ImageGroup myGroup in tempList)
                        {
                            myGroup.positionOffset = new Vector2(0, 0);
                            myDisplayCurrentNew.myImageGroup.Add(myGroup);
                        }
                        displayList.Add(myDisplayCurrentNew);
                    }
                    else
                    {
                        // Old entries stay in the list marked to move off left. The cleanup at the
                        // start of a later call removes them once they reach FinishedRemove.
                        foreach (DisplayCurrentNew myDisplayCurrentNew in displayList)
                        {
                            myDisplayCurrentNew.transition = DisplayCurrentNew.transitionType.MoveOffLeft;
                            foreach (ImageGroup myGroup in myDisplayCurrentNew.myImageGroup)
                            {
                                myGroup.offsetTimingValue = 0;
                                myGroup.currentCount = 0;
                            }
                        }
                        DisplayCurrentNew myIncomingDisplay = new DisplayCurrentNew();
                        myIncomingDisplay.transition = DisplayCurrentNew.transitionType.MoveOnRight;
                        foreach (ImageGroup myGroup in tempList)
                        {
                            myGroup.offsetTimingValue = 0;
                            myGroup.currentCount = 0;
                            // Incoming content starts 1280 units to the right of its resting
                            // position.
                            myGroup.positionOffset = new Vector2(1280, 0);
                            myIncomingDisplay.myImageGroup.Add(myGroup);
                        }
                        displayList.Add(myIncomingDisplay);
                        previousRefId = refUniqueId;
                    }
                }
                else
                {
                    //we have a video request

                    string prevVideoName = "Null";
                    // Ends as the name of the last current video, or "Null" when there is none.
                    foreach (VideoData myCurrentVideo in myVideoCurrent)
                    {
                        prevVideoName = myCurrentVideo.videoName;
                    }

                    myVideoCurrent.Clear();
                    displayList.Clear();

                    // Unlike the graphic branch, every table entry with this id is used, so
                    // several entries queue several videos in table order. Each entry adds the
                    // first catalogue video with a matching id.
                    foreach (SceneReferenceLookUp myLookUp in mySceneRefLookUp)
                    {
                        if (myLookUp.refUniqueId == refUniqueId)
                        {
                            foreach (VideoData myVideo in videoList)
                            {
                                if (myVideo.videoId == myLookUp.transitionId)
                                {
                                    myVideoCurrent.Add(myVideo);
                                    // Marks the catalogue object itself; true when it has the same
                                    // name as the previously last video.
                                    if (myVideo.videoName == prevVideoName)
                                        myVideo.repeatPlay = true;
                                    else myVideo.repeatPlay = false;
                                    break;
                                }
                            }
                        }
                    }
                    previousRefId = -1;
                }
                // A finished fade-out leaves alpha at 255. A new scene resets it to 0 unless a
                // fade-in is under way.
                if (!isFadeIn & fadeColor.A > 250) fadeColor.A = 0;
            }
        }


        /// <summary>
        /// Restarts the scan after each removal, because removing from a List inside its foreach
        /// breaks the enumeration. It stops after a full pass that removes nothing.
        /// </summary>
        public void cleanupPreviousDisplayList(List<DisplayCurrentNew> displayList)
        {
            bool hasRemovedEntry = true;

            while (hasRemovedEntry)
            {
                hasRemovedEntry = false;
                foreach (DisplayCurrentNew thisDisplay in displayList)
                {
                    if (thisDisplay.transition == DisplayCurrentNew.transitionType.FinishedRemove)
                    {
                        displayList.Remove(thisDisplay);
                        hasRemovedEntry = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// current ends as the first group's name in the last non-empty display entry. An empty
        /// tempList gives next "", which differs from any non-empty current.
        /// </summary>
        private bool checkForTransChange(List<ImageGroup> tempList, List<DisplayCurrentNew> displayList)
        {
            if (displayList.Count == 0) return false;

            string current = "", next = "";
            foreach (DisplayCurrentNew myDisplayCurrentNew in displayList)
            {
                foreach (ImageGroup myGroup in myDisplayCurrentNew.myImageGroup)
                {
                    current = myGroup.baseTransitionalGroup;  // img_12_A_Transition
                    break;
                }
            }


            foreach (ImageGroup myGroup in tempList)
            {
                next = myGroup.baseTransitionalGroup;  // img_12_A_Transition
                break;
            }

            if (next != current)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// For each matching scene and each display instance with this id, adds the first group
        /// whose local name equals the instance's groupName. A group named by several instances is
        /// added once.
        /// </summary>
        private void addImageGrouptoDisplay(int sceneId, int transId, List<ImageGroup> tempList)
        {
            bool isAlreadyListed = false;
            foreach (SceneMasterData mySceneMasterData in scenes)
            {
                if (mySceneMasterData.sceneId == sceneId)
                {
                    foreach (DisplayInstance myDisplayInstance in mySceneMasterData.myDisplayInstanceList)
                    {
                        if (myDisplayInstance.id == transId)
                        {
                            //now we look at the imagegroups in mySceneMasterData
                            foreach (ImageGroup myImageGroup in mySceneMasterData.imageGroup)
                            {
                                if (myImageGroup.groupLocalName == myDisplayInstance.groupName)
                                {
                                    //check that the image group isnt already in the list
                                    isAlreadyListed = false;
                                    foreach (ImageGroup myCheckGroup in tempList)
                                    {
                                        if (myCheckGroup.groupLocalName == myImageGroup.groupLocalName)
                                            isAlreadyListed = true;
                                    }
                                    if (!isAlreadyListed)
                                    {
                                        tempList.Add(myImageGroup);
                                    }
                                    
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows each collected sprite whose image name and group match a display instance for this
        /// transition. Frame-animated sprites get the instance's frame range and pause, with the
        /// current frame reset to the start frame.
        /// </summary>
        private void turnOnSpritesPlus(int sceneId, int transId, List<ImageGroup> tempList)
        {
            foreach (SceneMasterData mySceneMasterData in scenes)
            {
                if (mySceneMasterData.sceneId == sceneId)
                {
                    foreach (DisplayInstance myDisplayInstance in mySceneMasterData.myDisplayInstanceList)
                    {
                        if (myDisplayInstance.id == transId)
                        {
                            foreach (ImageGroup myImageGroup in tempList)                 //-- group in list to display
                            {
                                foreach (BaseSpriteData myBaseSpriteData in myImageGroup.spriteData)    //-- sprites in
                                {
                                    if ((myBaseSpriteData.baseImageName == myDisplayInstance.baseImageName)&
                                        (myImageGroup.groupLocalName == myDisplayInstance.groupName))
                                    {
                                        myBaseSpriteData.isDisplayed = true;
                                        if (myBaseSpriteData.isFrameAnimated)
                                        {
                                            myBaseSpriteData.startFrameNumber = myDisplayInstance.startFrameAdjust;
                                            myBaseSpriteData.endFrameNumber = myDisplayInstance.endFrameAdjust;
                                            myBaseSpriteData.pauseCount = myDisplayInstance.pauseCount;
                                            myBaseSpriteData.originalPauseCount = myDisplayInstance.pauseCount;
                                            myBaseSpriteData.targetFrame = myDisplayInstance.endFrameAdjust;
                                            myBaseSpriteData.currentFrameNumber = myBaseSpriteData.startFrameNumber;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //takes the imagegroups 
        private void turnOffSprites(List<ImageGroup> tempList)
        {
            // Every sprite in each collected group is hidden, not only the ones this transition
            // names.
            foreach (ImageGroup myImageGroup in tempList)
            {
                foreach (BaseSpriteData myBaseSpriteData in myImageGroup.spriteData)
                {
                    myBaseSpriteData.isDisplayed = false;
                }
            }
        }

        /// <summary>
        /// Returns a new copy of the first catalogue entry with this id, with playOrder set to
        /// order. With no match it returns a default VideoData with videoId 0.
        /// </summary>
        private VideoData getVideoObject(int videoId,int order)
        {
            VideoData myData = new VideoData();
            foreach (VideoData myVideoData in videoList)
            {
                if (myVideoData.videoId == videoId)
                {
                    myData.videoId = myVideoData.videoId;
                    myData.videoName = myVideoData.videoName;
                    myData.videoNamePhysical = myVideoData.videoNamePhysical;
                    myData.videoPlayType = myVideoData.videoPlayType;
                    myData.playOrder = order;
                    myData.position = myVideoData.position;
                    break;
                }
            }
            return myData;
        }


        /// <summary>
        /// Returns false only on the call that completes a fade, and true otherwise, including when
        /// no fade runs. Fade-out alpha is 255 × (1 − fadeValue): at fadeValue 0.5 that is 127.5,
        /// which truncates to 127. Fade-in runs the same value downward. At the end alpha is set to
        /// exactly 0 or 255.
        /// </summary>
        public bool fadeLogic()
        {
            if (!(isFadeOut | isFadeIn)) return true;
            if (fadeValue > 0) fadeValue -= 0.01f;

            if (fadeValue <= 0)
            {
                if (isFadeIn) fadeColor.A = 0;
                else fadeColor.A = 255;
                fadeValue = 1.0f;
                isFadeOut = false;
                isFadeIn = false;
                return false;
            }

            if (isFadeOut)
            {
                fadeColor.A = (byte)(255 * (1.0f - fadeValue));
                return true;
            }
            if (isFadeIn)
            {
                fadeColor.A = (byte)(255 * fadeValue);
                return true;
            }

            return true;
        }



        
    }
}
