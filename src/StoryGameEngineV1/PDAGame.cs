/*
 * Runs an in-game handheld-device menu as an XNA drawable component that only updates and draws
 * while isActive is true. Each Update advances sprite animation frames and the scene fade, then
 * routes gamepad input by myPDAData.displayState. Most A/B handlers call a *StartUp method, which
 * loads a scene into myDisplayList through myScenes, toggles sprites, rebuilds text and sets the
 * next state. All screens share the cursor in currentMouseRowColumn, the overlay text in
 * mySpriteText (tied to image groups by groupName) and the atlas lookup in spriteSourceRectangles.
 * start() sets the Securing state, and exitRoutines() leads through WaitingToExit to deactivation
 * once the fade-out ends. Draw renders text, sprites, optional video and the fade overlay in one
 * FrontToBack sprite batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

using StoryMakerWPF;


namespace StoryGameEngineV1
{
    /// <summary>
    /// Holds all menu state in its own fields and in myPDAData; myFont, myCurrentTextures and
    /// spriteSourceRectangles are public and are not filled anywhere in this class.
    /// </summary>
    public class PDAGame : DrawableGameComponent
    {
        private GraphicsDevice device;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Used for every string drawn here and for measuring error text in addErrorText, so it
        /// must be assigned before any screen builds text.
        /// </summary>
        public SpriteFont myFont;

        
        /// <summary>
        /// Draw reads videoPlayer only while videoPlaying is true; nothing in this class starts
        /// playback or sets these video fields.
        /// </summary>
        private Video myVideoFile;
        private VideoPlayer videoPlayer;
        private Texture2D videoTexture;

        /// <summary>
        /// Gates both Update and Draw; the WaitingToExit branch clears it once the fade-out reports
        /// finished.
        /// </summary>
        public bool isActive = false;
        /// <summary>
        /// Input snapshot read every frame; each handler treats joyLeftDirection "X" as no stick
        /// input and "N", "S", "E", "W" as the four directions.
        /// </summary>
        public GamePadControl myGamePad = new GamePadControl();

        /// <summary>
        /// Carries the displayState that drives Update, plus the people, journal, hypothesis and
        /// data lists and the two hour pools spent on research.
        /// </summary>
        public PDAData myPDAData = new PDAData();
        /// <summary>
        /// One-based person counter, wrapped into 1..peopleList count by the background and people
        /// handlers; the person actually shown comes from myPDAData.getNextPerson.
        /// </summary>
        private int currentPersonSelected = 0;
        /// <summary>
        /// First one-based row shown in the scrolling research or thread list; the list shows up to
        /// five rows, so the visible rows are selectListStart through selectListStart + 4.
        /// </summary>
        private int selectListStart = 0;
        /// <summary>
        /// Page counters are one-based and are matched against an entry's id (journal, data) or
        /// displayOrder (hypothesis), so paging between 1 and Count assumes those keys run
        /// 1..Count.
        /// </summary>
        private int journalPageNumber = 0;
        private int hypothesisPageNumber = 0;
        private int dataPageNumber = 0;

        /// <summary>
        /// Holds the scene currently loaded by selectCurrentScene; every sprite helper below
        /// searches only this list, so they act on whichever screen was last loaded.
        /// </summary>
        private List<DisplayCurrentNew> myDisplayList = new List<DisplayCurrentNew>();
        /// <summary>
        /// Filled once in start() with scene 9 and drawn after myDisplayList in every Draw; nothing
        /// here clears it, so it stays across screen changes.
        /// </summary>
        private List<DisplayCurrentNew> myPDADisplayList = new List<DisplayCurrentNew>();
        private List<VideoData> myVideoList = new List<VideoData>();
        /// <summary>
        /// Sound names queued by this class; nothing in this class plays or removes them.
        /// </summary>
        public List<string> playDefferedSFX = new List<string>();
        /// <summary>
        /// Decides where B leads from the journal: Start goes back to the main grid, Background
        /// goes back to the research list.
        /// </summary>
        private JournalReturnType journalReturnType = JournalReturnType.Background;
        /// <summary>
        /// Recomputed each Update from the display animations and the fade; every A/B action is
        /// ignored until it is true, so input cannot skip a transition.
        /// </summary>
        private bool isAnimationFinished = false;
        /// <summary>
        /// Makes the first mobile-games press show one message and every later press another.
        /// </summary>
        private bool firstTimeGameWarning = false;
        /// <summary>
        /// Set when the Start grid is entered so the help label for the highlighted cell is written
        /// once, after the entry animation has finished.
        /// </summary>
        private bool startUpTextOn = false;

        /// <summary>
        /// Shared one-based cursor; what row and column mean depends on the screen (icon grid, list
        /// row, or row 1/2/3 on the people screen).
        /// </summary>
        private rowColumn currentMouseRowColumn = new rowColumn();
        /// <summary>
        /// Overlay text; an item whose groupName matches an image group is drawn with that group's
        /// offset, while groups "", "TotalPoints" and "Error" are drawn without an offset.
        /// </summary>
        private List<DisplaySpriteText> mySpriteText = new List<DisplaySpriteText>();
        /// <summary>
        /// Searched by name in getTexture for each sprite's myTextureMapName.
        /// </summary>
        public List<TextureData> myCurrentTextures = new List<TextureData>();
        private string framePadder = "00000";

        /// <summary>
        /// Scratch position for the drop-shadow pass in drawText; Vector2 is a struct, so changing
        /// it never moves the text it was copied from.
        /// </summary>
        private Vector2 tempPosition = new Vector2();

        private Vector2 spriteTextPosition = new Vector2(100, 100);
        private SampleData sampleData = new SampleData();
        private StoryData currentStoryData = new StoryData();
        /// <summary>
        /// Read by addNewSpriteText and updateQuestionSelected for header, body and question text.
        /// </summary>
        private StoryData currentStory = new StoryData();
        private int currentQuestionFrame = 0;
        private int questionFramePause = 0;
        /// <summary>
        /// One-based index of the highlighted question; addNewSpriteText resets it to 1.
        /// </summary>
        private int questionSelected = 0;
        private int questionsAvailable = 0;
        private bool videoPlaying = false;
        private Vector2 videoPosition = Vector2.Zero;
        private float videoOrder = 0;
        private int currentVideoPlaying = 0;
        /// <summary>
        /// Atlas source rectangles keyed by image name; animated sprites use the name plus "_" and
        /// a five-digit frame number, and the Dictionary indexer throws KeyNotFoundException for a
        /// missing key, so every name used here must be present.
        /// </summary>
        public Dictionary<string, Rectangle> spriteSourceRectangles = new Dictionary<string, Rectangle>();
        /// <summary>
        /// Builds the scene display lists and owns the fade colour and fade state that Update and
        /// Draw consult.
        /// </summary>
        public SceneData myScenes = new SceneData();

        private HelperUtilities myHelp = new HelperUtilities();

        private bool loadChapter = true;
        /// <summary>
        /// Set by the Save cell on the Start grid; this class never reads or clears it.
        /// </summary>
        public bool saveDataNow = false;
        /// <summary>
        /// Only shown in the save confirmation message.
        /// </summary>
        public int currentSaveSlot = 0;

        /// <summary>
        /// Mutable cursor pair so that handlers can step row and column in place.
        /// </summary>
        private class rowColumn
        {
            /// <summary>
            /// Takes the row first and the column second, whatever the method name suggests.
            /// </summary>
            public void columnRow(int r, int c)
            {
                row = r;
                column = c;
            }
        
            public int row = 0;
            public int column = 0;
        
        }

        public PDAGame(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Caches the game's GraphicsDevice before base initialization.
        /// </summary>
        public override void Initialize()
        {
            device = Game.GraphicsDevice;
            base.Initialize();
        }

        /// <summary>
        /// The order matters: the device frame (scene 9) goes into myPDADisplayList, then scene 24
        /// goes into myDisplayList, so the frame reset for ref 528 and the fade-in apply to scene
        /// 24. Securing makes Update open the Start grid as soon as the fade-in finishes. The
        /// current person and thread are replaced with new objects so later screens begin with no
        /// choice made.
        /// </summary>
        public void start()
        {

            myScenes.selectCurrentScene(9, myPDADisplayList, myVideoList, true);
            myScenes.selectCurrentScene(24, myDisplayList, myVideoList, true);
            spriteRestFrame(528);
            myScenes.addFadeIn(myDisplayList);
            myPDAData.displayState = PDAData.PDADisplayState.Securing;
            currentMouseRowColumn.columnRow(1, 1);
            myPDAData.start();
            myPDAData.currentSelectPerson = new PDAPeople();
            myPDAData.currentThread = new PDAThread();
        }




        /// <summary>
        /// Draw depends on this batch, so it must exist before the component is first drawn.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// Runs only while active; the animation pass, the fade and the state dispatch all happen
        /// in one frame, and base.Update is always called.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (isActive)
            {
                // isAnimationFinished is overwritten for each display entry, so the value passed
                // to checkFadeAnimation comes from the last entry in myDisplayList.
                foreach (DisplayCurrentNew displayCurrent in myDisplayList)
                {
                    isAnimationFinished = displayCurrent.processDisplay(gameTime.ElapsedGameTime.TotalMilliseconds);
                    foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                    {
                        foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                        {
                            // Animated sprites get a new atlas rectangle each frame; for example,
                            // base "Glow" at frame 12 looks up "Glow_00012".
                            if (thisFrame.isFrameAnimated)
                            {
                                framePadder = "_" + thisFrame.currentFrameNumber.ToString("00000");
                                thisFrame.spriteRect = spriteSourceRectangles[thisFrame.baseImageName + framePadder];
                            }
                        }

                    }
                }

                myScenes.fadeLogic();
                isAnimationFinished = myScenes.checkFadeAnimation(isAnimationFinished);


                if (myPDAData.displayState == PDAData.PDADisplayState.Securing)
                {
                    // Leaves Securing only after the opening fade finishes; startStartUp switches
                    // the state to Start, so this runs once.
                    if (isAnimationFinished)
                    {
                        startUpTextOn = true;
                        startStartUp();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.Start)
                {
                    // Writes the help label for the starting cell once the Start scene's animation
                    // has finished, then clears the flag so it is not rewritten every frame.
                    if ((isAnimationFinished) && (startUpTextOn))
                    {
                        startUpHelpIconText();
                        startUpTextOn = false;
                    }

                    // Cursor movement runs every frame, even while animating; only the A and B
                    // actions wait for the animation.
                    startControl();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        startControlPressA();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        exitRoutines();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.CurrentCase)
                {
                    currentCaseControl();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        currentCaseControlPressA();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        startUpTextOn = true;
                        startStartUp();
                    }

                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.SelectBackgroundThreads)
                {
                    // On the people screen, A goes through backgroundStartUp, which chooses
                    // research or threads by the highlighted row.
                    peopleControl();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        backgroundStartUp();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                        currentCaseStartUp();

                    

                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.BackgroundCheck)
                {
                    // Stick handling may switch person and reload the list before A is checked in
                    // the same frame.
                    UpdateBackgroundSelectionControl();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        selectResearchBackground();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        peopleStartUp();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.ThreadCheck)
                {
                    UpdateThreadSelectionControl();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        selectThread();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        peopleStartUp();
                    }
                }

                else if (myPDAData.displayState == PDAData.PDADisplayState.Journal)
                {
                    // The journal has no A action; B returns according to journalReturnType.
                    journalUpdate();
                    if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        journalReturnLogic();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.Hypothesis)
                {
                    hypothesisUpdate();
                    // The else-if means A wins when A and B are both pressed in the same frame,
                    // unlike the other states, which test both.
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        selectHypothesis();
                    else if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        currentCaseStartUp();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.Data)
                {
                    dataUpdate();
                    if ((myGamePad.padAPressed) && (isAnimationFinished))
                        selectData();
                    else if ((myGamePad.padBPressed) && (isAnimationFinished))
                    {
                        currentCaseStartUp();
                    }
                }
                else if (myPDAData.displayState == PDAData.PDADisplayState.WaitingToExit)
                {
                    // Deactivates only after the fade-out from exitRoutines completes, and resets
                    // ref 528's frame and clears text and sprites so the next start begins empty.
                    if (isAnimationFinished)
                    {
                        isActive = false;
                        spriteRestFrame(528);
                        mySpriteText.Clear();
                        myDisplayList.Clear();
                     }
                }


                // Start exits from any state except during the story chapter "StartMenu";
                // exitRoutines clears pressStart so the press is not handled again.
                if ((myGamePad.pressStart) && (isAnimationFinished) && (myPDAData.currentStory.chapter != "StartMenu"))
                {
                    exitRoutines();
                }

            }
            base.Update(gameTime);
        }

        /// <summary>
        /// checkForWork runs before myPDAData.exitRoutines so the "Working" variable reflects the
        /// selections made during this visit; the fade-out then plays while Update sits in
        /// WaitingToExit.
        /// </summary>
        private void exitRoutines()
        {
            checkForWork();
            myPDAData.exitRoutines();
            myPDAData.displayState = PDAData.PDADisplayState.WaitingToExit;
            myScenes.addFadeOut(myDisplayList);
            
            myGamePad.pressStart = false;
        }

        /// <summary>
        /// Sets "Working" when any person has at least one background research item marked
        /// hasBeenSelected, and removes it otherwise; the two breaks stop at the first such item.
        /// Example: one selected item on the third person sets it.
        /// </summary>
        private void checkForWork()
        {
            bool hasTodo = false;
            foreach (PDAPeople pd in myPDAData.peopleList)
            {
                foreach(PDAPersonBackgroundResearchData bg in pd.myBackgroundResearchTypes)
                {
                    if (bg.hasBeenSelected)
                    {
                        hasTodo = true;
                        break;
                    }
                }
                if (hasTodo)
                    break;


            }

            if (hasTodo)
            {
                myPDAData.addVariables("Working", false);
            }
            else
                myPDAData.removeVariables("Working");
        }

        /// <summary>
        /// For Background, row is forced to 1 so backgroundStartUp opens the research list rather
        /// than threads; if the current person has no research items, nothing happens and the state
        /// stays Journal. Threads is not handled here.
        /// </summary>
        public void journalReturnLogic()
        {
            if (journalReturnType == JournalReturnType.Start)
            {
                startUpTextOn = true;
                startStartUp();
            }
            else if (journalReturnType == JournalReturnType.Background)
            {
                currentMouseRowColumn.row = 1;
                backgroundStartUp();


            }
        }

        /// <summary>
        /// Journal, hypothesis and data all load scene 14 and differ in which of refs 31–37 is
        /// shown (36 here, 33 for hypothesis, 31 for data) and in the list they page through.
        /// </summary>
        public void journalStartUp(JournalReturnType type, int pageNumber)
        {
           // An empty message replaces any earlier error text.
           addErrorText("", 520, Color.Tomato); 
            journalReturnType = type;
            
            myScenes.selectCurrentScene(14, myDisplayList, myVideoList, true);
            turnSpriteOnOffbyRef(31, false);
            turnSpriteOnOffbyRef(32, false);
            turnSpriteOnOffbyRef(33, false);
            turnSpriteOnOffbyRef(34, false);
            turnSpriteOnOffbyRef(35, false);
            turnSpriteOnOffbyRef(36, true);
            turnSpriteOnOffbyRef(37, false);
            turnSpriteOnOffbyRef(141, false);
               turnSpriteOnOffbyRef(266, false);
            turnSpriteOnOffbyRef(267, false);
            turnSpriteOnOffbyRef(1411, false);
            
            journalPageNumber = pageNumber;
            // From the Start grid the page is journalList.Count, the last id; from research it is
            // the item's journalPageNumber.
            adjustForData(myPDAData.journalList.Count(), journalPageNumber, getJournalText(journalPageNumber), "");
            

            myPDAData.displayState = PDAData.PDADisplayState.Journal;
        
        }

        /// <summary>
        /// Pages move by one within 1..Count. Example: with 3 entries on page 3, E does nothing and
        /// W goes to page 2, with the text and arrows rebuilt.
        /// </summary>
        public void journalUpdate()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                if ((myGamePad.joyLeftDirection == "E") && (journalPageNumber < myPDAData.journalList.Count()))
                {
                    playDefferedSFX.Add("ScrollE");
                    journalPageNumber++;
                    adjustForData(myPDAData.journalList.Count(), journalPageNumber, getJournalText(journalPageNumber), "");
                  
                }
                else if ((myGamePad.joyLeftDirection == "W") && (journalPageNumber > 1))
                {
                    playDefferedSFX.Add("ScrollE");
                    journalPageNumber--;
                    adjustForData(myPDAData.journalList.Count(),journalPageNumber, getJournalText(journalPageNumber), "");
                  
                }
            
            }

        }

        /// <summary>
        /// Finds the entry whose id equals the page; ref 265 is shown only the first time an entry
        /// is read, because hasBeenRead is set at that moment. With no match it returns "" and
        /// leaves ref 265 unchanged.
        /// </summary>
        private string getJournalText(int page)
        {
            foreach (GenericPair jl in myPDAData.journalList)
            {
                if (jl.id == page)
                {
                    if (jl.hasBeenRead)
                        turnSpriteOnOffbyRef(265, false);
                    else
                    {
                        turnSpriteOnOffbyRef(265, true);
                        jl.hasBeenRead = true;
                    }
                    return jl.text;
                    
                }


            
            }
            return "";
        }

        /// <summary>
        /// Replaces the big window's body and footer text and sets its arrows for the position.
        /// Example: entries 5, record 1 hides the left arrow and shows the right one; entries 1
        /// hides both.
        /// </summary>
        private void adjustForData(int entries, int currentRecord, string text, string footerText)
        {
            // Old window text must go first, or the text from each page would pile up in
            // mySpriteText.
            clearTextGroup("PDAMessageWindowBig", mySpriteText);

            bool atMax = false;
            bool atMin = false;
            if (currentRecord == 1)
                atMin = true;
            if (currentRecord == entries)
                atMax = true;
            if (entries <= 1)
            {
                atMin = true;
                atMax = true;
            }
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == "PDAMessageWindowBig")
                    {
                        foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                        {
                            // Only sprites inside the PDAMessageWindowBig group are toggled;
                            // arrows with the same names in other groups are left alone.
                            if (thisFrame.baseImageName == "_0014_ArrowRight")
                            {
                                if (atMax)
                                    thisFrame.isDisplayed = false;
                                else
                                    thisFrame.isDisplayed = true;
                            }
                            else if (thisFrame.baseImageName == "_0015_ArrowLeft")
                            {
                                if (atMin)
                                    thisFrame.isDisplayed = false;
                                else
                                    thisFrame.isDisplayed = true;
                            }
                                
                        }
                    }

                }

            }
            // Both texts use the window's group name, so Draw places them with that image group's
            // offset; the footer is empty for the journal and data screens.
            DisplaySpriteText jText = new DisplaySpriteText();
            jText.groupName = "PDAMessageWindowBig";
            jText.addTextRaw(text, Color.White, new Vector2(300, 180), false, myFont, 650);
            mySpriteText.Add(jText);

            DisplaySpriteText fText = new DisplaySpriteText();
            fText.groupName = "PDAMessageWindowBig";
            fText.addTextRaw(footerText, Color.Yellow, new Vector2(300, 410), false, myFont, 650);
            mySpriteText.Add(fText);
           
        }

        /// <summary>
        /// Makes the shown hypothesis the only selected one; if it is already selected, A does
        /// nothing, so no sound is queued and no text is rebuilt.
        /// </summary>
        private void selectHypothesis()
        {
            bool alreadySelected = false;
            foreach (PDAHypothesisData hypo in myPDAData.HypothesisList)
            {
                if (hypo.displayOrder == hypothesisPageNumber)
                {
                    if (hypo.isSelected)
                    {
                        alreadySelected = true; //meaning you have already selected
                    }
                }
            }
            if (alreadySelected)
            {
                //Skip  Can no nothing right now.
            }
            else
            {
                playDefferedSFX.Add("Arcade Beep 04");
                foreach (PDAHypothesisData hypo in myPDAData.HypothesisList)
                {
                    if (hypo.displayOrder == hypothesisPageNumber)
                        hypo.isSelected = true;
                    else
                        hypo.isSelected = false;
                }
                // The rebuild makes getHypothesisText refresh refs 266, 267 and 1411 to match the
                // new selection.
                adjustForData(myPDAData.HypothesisList.Count(), hypothesisPageNumber, getHypothesisText(hypothesisPageNumber), getHypothesisFooterText(hypothesisPageNumber));
            }

        }

        /// <summary>
        /// Mirrors journalReturnLogic, but it does not set startUpTextOn or reset the cursor row.
        /// </summary>
        private void hypothesisReturnLogic()
        {
            if (journalReturnType == JournalReturnType.Start)
            {
                startStartUp();
            }
            else if (journalReturnType == JournalReturnType.Background)
            {
                backgroundStartUp();


            }
        }

        /// <summary>
        /// Opens on the given page, and A then selects the hypothesis shown.
        /// </summary>
        private void hypothesisStartUp(int pageNumber)
        {
            addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(14, myDisplayList, myVideoList, true);
            turnSpriteOnOffbyRef(31, false);
            turnSpriteOnOffbyRef(32, false);
            turnSpriteOnOffbyRef(33, true);
            turnSpriteOnOffbyRef(34, false);
            turnSpriteOnOffbyRef(35, false);
            turnSpriteOnOffbyRef(36, false);
            turnSpriteOnOffbyRef(37, false);
            turnSpriteOnOffbyRef(141, false);
     
            hypothesisPageNumber = pageNumber;
            adjustForData(myPDAData.HypothesisList.Count(), hypothesisPageNumber, getHypothesisText(hypothesisPageNumber), getHypothesisFooterText(hypothesisPageNumber));
            myPDAData.displayState = PDAData.PDADisplayState.Hypothesis;
        
        }


        /// <summary>
        /// Any stick movement first clears the message at y 470, then pages within
        /// 1..HypothesisList count in the same way as the journal.
        /// </summary>
        private void hypothesisUpdate()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                addErrorText("", 470, Color.Tomato); 
                if ((myGamePad.joyLeftDirection == "E") && (hypothesisPageNumber < myPDAData.HypothesisList.Count()))
                {
                    playDefferedSFX.Add("ScrollE");
                    hypothesisPageNumber++;
                    adjustForData(myPDAData.HypothesisList.Count(), hypothesisPageNumber, getHypothesisText(hypothesisPageNumber), getHypothesisFooterText(hypothesisPageNumber));

                }
                else if ((myGamePad.joyLeftDirection == "W") && (hypothesisPageNumber > 1))
                {
                    playDefferedSFX.Add("ScrollE");
                    hypothesisPageNumber--;
                    adjustForData(myPDAData.HypothesisList.Count(), hypothesisPageNumber, getHypothesisText(hypothesisPageNumber), getHypothesisFooterText(hypothesisPageNumber));

                }

            }

        }


        /// <summary>
        /// Matches on displayOrder rather than id. Ref 265 follows the first-read rule, and the
        /// selected state shows ref 266 or else refs 267 and 1411.
        /// </summary>
        private string getHypothesisText(int page)
        {
            foreach (PDAHypothesisData hyp in myPDAData.HypothesisList)
            {
                if (hyp.displayOrder == page)
                {
                    if (hyp.hasBeenRead)
                        turnSpriteOnOffbyRef(265, false);
                    else
                    {
                        turnSpriteOnOffbyRef(265, true);
                        hyp.hasBeenRead = true;
                    }
                    if (hyp.isSelected)
                    {
                        turnSpriteOnOffbyRef(266, true);
                        turnSpriteOnOffbyRef(267, false);
                        turnSpriteOnOffbyRef(1411, false);

                    }
                    else
                    {
                        turnSpriteOnOffbyRef(266, false);
                        turnSpriteOnOffbyRef(267, true);
                        turnSpriteOnOffbyRef(1411, true);
 
                    }
                    
                    return hyp.displayText;
                }

            }
            return "";
        }

        /// <summary>
        /// The footer is the matched hypothesis's strengthText, or "" when no displayOrder matches.
        /// </summary>
        private string getHypothesisFooterText(int page)
        {
            foreach (PDAHypothesisData hyp in myPDAData.HypothesisList)
            {
                if (hyp.displayOrder == page)
                {
                    return hyp.strengthText;
                }

            }
            return "";
        }

        /// <summary>
        /// Marks only the shown data item as selected; choosing one that is already selected only
        /// shows a message at y 470, which the next stick movement clears.
        /// </summary>
        private void selectData()
        {
            bool alreadySelected = false;
            foreach (GenericPair dataItem in myPDAData.DataList)
            {
                if (dataItem.id == dataPageNumber)
                {
                    if (dataItem.isSelected)
                    {
                        alreadySelected = true; //meaning you have already selected
                    }
                }
            }
            if (alreadySelected)
            {
                addErrorText("This item has already been selected.", 470, Color.Tomato); 
            }
            else
            {
                foreach (GenericPair dataItem in myPDAData.DataList)
                {
                    if (dataItem.id == dataPageNumber)
                        dataItem.isSelected = true;
                    else
                        dataItem.isSelected = false;
                }
                adjustForData(myPDAData.DataList.Count(), dataPageNumber, getDataText(dataPageNumber), "");
            }
        }

        /// <summary>
        /// Same routing as hypothesisReturnLogic, keyed on journalReturnType.
        /// </summary>
        private void dataReturnLogic()
        {
            if (journalReturnType == JournalReturnType.Start)
            {
                startStartUp();
            }
            else if (journalReturnType == JournalReturnType.Background)
            {
                backgroundStartUp();


            }
        }

        /// <summary>
        /// Turns off refs 266, 267 and 1411, which the hypothesis screen may have left on, because
        /// data pages have no selection sprites.
        /// </summary>
        private void dataStartUp(int pageNumber)
        {
           addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(14, myDisplayList, myVideoList, true);
            turnSpriteOnOffbyRef(31, true);
            turnSpriteOnOffbyRef(32, false);
            turnSpriteOnOffbyRef(33, false);
            turnSpriteOnOffbyRef(34, false);
            turnSpriteOnOffbyRef(35, false);
            turnSpriteOnOffbyRef(36, false);
            turnSpriteOnOffbyRef(37, false);
            turnSpriteOnOffbyRef(141, false);

            turnSpriteOnOffbyRef(266, false);
            turnSpriteOnOffbyRef(267, false);
            turnSpriteOnOffbyRef(1411, false);
     
            dataPageNumber = pageNumber;
            adjustForData(myPDAData.DataList.Count(), dataPageNumber, getDataText(dataPageNumber), "");
            myPDAData.displayState = PDAData.PDADisplayState.Data;
        
        }


        /// <summary>
        /// Pages within 1..DataList count and clears the y 470 message on any stick movement.
        /// </summary>
        private void dataUpdate()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                addErrorText("", 470, Color.Tomato); 
                if ((myGamePad.joyLeftDirection == "E") && (dataPageNumber < myPDAData.DataList.Count()))
                {
                    playDefferedSFX.Add("ScrollE");
                    dataPageNumber++;
                    adjustForData(myPDAData.DataList.Count(), dataPageNumber, getDataText(dataPageNumber), "");

                }
                else if ((myGamePad.joyLeftDirection == "W") && (dataPageNumber > 1))
                {
                    playDefferedSFX.Add("ScrollE");
                    dataPageNumber--;
                    adjustForData(myPDAData.DataList.Count(), dataPageNumber, getDataText(dataPageNumber), "");

                }

            }

        }


        /// <summary>
        /// Looks up the item by id and applies the same first-read rule to ref 265.
        /// </summary>
        private string getDataText(int page)
        {
            foreach (GenericPair dataItem in myPDAData.DataList)
            {
                if (dataItem.id == page)
                {
                    if (dataItem.hasBeenRead)
                        turnSpriteOnOffbyRef(265, false);
                    else
                    {
                        turnSpriteOnOffbyRef(265, true);
                        dataItem.hasBeenRead = true;
                    }
                    return dataItem.text;
                }

            }
            return "";
        }



        /// <summary>
        /// Rebuilds the visible research list for the current person, up to five bars starting at
        /// selectListStart. It records the highlighted item as currentResearchItem and marks it
        /// read.
        /// </summary>
        private void displayBackgroundTextBoxes(string errorText)
        {
            // This clears PDASingleTextBar text, so it must come before the bars below add their
            // own labels to that group.
            backgroundCheckText();


            float y = 271;
            // Bars and markers are added as new sprites on each call, so the group is emptied
            // first.
            clearGroup("PDASingleTextBar");
            int rows = 0;
            int gridRows = 0;
           
 
            // Example: selectListStart 3 with 10 items skips rows 1–2, draws rows 3–7 at y 271,
            // 321, … 471 and stops when gridRows reaches 5; rows ends at 7.
            foreach (PDAPersonBackgroundResearchData bg in myPDAData.currentSelectPerson.myBackgroundResearchTypes)
            {
                rows++;
                if (rows < selectListStart) continue;
                gridRows++;
                if (rows == currentMouseRowColumn.row)
                {
                    addResearchBar(bg.shortDesc, new Vector2(646, y), bg.isFBI, bg.hasBeenProcess, bg.hasBeenSelected, bg.hasBeenRead, true, bg.hrs, bg.hasBeenSubmittedToFBI);
                    // This row becomes the target of A in selectResearchBackground.
                    myPDAData.currentResearchItem = bg;
                }
                else
                    addResearchBar(bg.shortDesc, new Vector2(646, y),bg.isFBI, bg.hasBeenProcess, bg.hasBeenSelected, bg.hasBeenRead, false, bg.hrs, bg.hasBeenSubmittedToFBI);
                y += 50;
                if (rows == currentMouseRowColumn.row)
                {
                    //mark as read only if this item is selected.
                    if (!bg.hasBeenRead)
                        bg.hasBeenRead = true;
                }

                if (gridRows > 4)
                    break;
            }

            // rows differs from gridRows only when rows were skipped above the window, so the up
            // arrow means there is more above; in the example, 7 ≠ 5.
            if (rows != gridRows)
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0013_ArrowUp", true);
            else
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0013_ArrowUp", false);

            // rows stops short of the list count only when the loop broke early; in the example, 7
            // < 10 shows the down arrow.
            if (rows < myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count())
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0012_ArrowDown", true);
            else
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0012_ArrowDown", false);

             turnSpriteOnOff("PDABackgroundResearchThreads", "_0015_ArrowLeft", true);
             turnSpriteOnOff("PDABackgroundResearchThreads", "_0014_ArrowRight", true);
             // Person-switch arrows are hidden for a single person; otherwise ref 21 in the group
             // shows the current person's image.
             if (myPDAData.peopleList.Count == 1)
             {
                 turnSpriteOnOff("PDABackgroundResearchThreads", "_0015_ArrowLeft", false);
                 turnSpriteOnOff("PDABackgroundResearchThreads", "_0014_ArrowRight", false);
             }
             else
             {
                changeSpriteImage(21, "PDABackgroundResearchThreads", myPDAData.currentSelectPerson.imageName, true);
             }


            // The error text goes last so it replaces any message set while the bars were built.
            addErrorText(errorText, 520, Color.Tomato); 
        
        }

        /// <summary>
        /// Puts the research summary into PDASingleTextBar at y 185 and PDAPeopleResearch at y 225,
        /// and the thread count into PDAPeopleResearch at y 325, after refreshing the hour totals.
        /// </summary>
        private void backgroundCheckText()
        {
            clearTextGroup("PDASingleTextBar", mySpriteText);
            clearTextGroup("PDAPeopleResearch", mySpriteText);
            
            addTotalPoints();

            string textPeopleResearch = myPDAData.getBackgroundText();

            DisplaySpriteText peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDASingleTextBar";
            peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 185), false, myFont, 800);
            mySpriteText.Add(peopleResear);

            peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDAPeopleResearch";
            peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 225), false, myFont, 800);
            mySpriteText.Add(peopleResear);

            peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDAPeopleResearch";
            textPeopleResearch = myPDAData.getThreadCountText();
            peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 325), false, myFont, 800);
            mySpriteText.Add(peopleResear);

        }



        /// <summary>
        /// Row 1 opens background research and row 2 opens threads, each only if the person has
        /// entries; any other case leaves the state unchanged with no sound.
        /// </summary>
        private void backgroundStartUp()
        {
            if ((currentMouseRowColumn.row == 1) && (myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count > 0))
            {
                playDefferedSFX.Add("Arcade Beep 04");
                backgroundInternalStartup();
               
            }
            else if ((currentMouseRowColumn.row == 2) && (myPDAData.currentSelectPerson.myThreads.Count > 0))
            {
                playDefferedSFX.Add("Arcade Beep 04");
                 threadInternalStartup();
    
            }
        }

        /// <summary>
        /// Loads scene 13, sets the header image and person portrait, resets the cursor and window
        /// to the top, and replaces currentResearchItem before the list rebuild assigns the
        /// highlighted item.
        /// </summary>
        private void backgroundInternalStartup()
        {
            addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(13, myDisplayList, myVideoList, true);
            changeSpriteImage(122, "PDABackgroundResearchThreads", "_0007_BackgroundReseach", true);
            changeSpriteImage(221, "PDABackgroundResearchThreads", myPDAData.currentSelectPerson.imageName, true);
            myPDAData.displayState = PDAData.PDADisplayState.BackgroundCheck;
            currentMouseRowColumn.columnRow(1, 1);
            selectListStart = currentMouseRowColumn.row;
            myPDAData.currentResearchItem = new PDAPersonBackgroundResearchData();
            displayBackgroundTextBoxes("");
        }

        /// <summary>
        /// Thread counterpart of backgroundInternalStartup: scene 15, the "_0006_Threads" header,
        /// and a new currentThread that the list rebuild replaces.
        /// </summary>
        private void threadInternalStartup()
        {
            currentMouseRowColumn.columnRow(1, 1);
            addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(15, myDisplayList, myVideoList, true);
            changeSpriteImage(122, "PDABackgroundResearchThreads", "_0006_Threads", true);
            changeSpriteImage(221, "PDABackgroundResearchThreads", myPDAData.currentSelectPerson.imageName, true);
            myPDAData.displayState = PDAData.PDADisplayState.ThreadCheck;
            selectListStart = currentMouseRowColumn.row;
            myPDAData.currentThread = new PDAThread();
            displayThreadTextBoxes("");
        }



        /// <summary>
        /// Does nothing when the current item's shortDesc is empty; otherwise acts on the item's
        /// state and always redraws the list, with any error text.
        /// </summary>
        private void selectResearchBackground()
        {
            
            if (myPDAData.currentResearchItem.shortDesc != "")
            {
                string errorText = "";

                // Branches on the item's state: not yet used → spend hours; processed → open its
                // journal page; selected and not submitted → cancel and refund; submitted →
                // refuse.
                if ((!myPDAData.currentResearchItem.hasBeenProcess) && (!myPDAData.currentResearchItem.hasBeenSelected) && (!myPDAData.currentResearchItem.hasBeenSubmittedToFBI))
                {
                    if (myPDAData.currentResearchItem.isFBI)
                    {
                        // FBI items draw on currentFBIHrs and the others on currentKHrs. Example:
                        // hrs 3 with 5 agent hours selects the item and leaves 2; with 2 hours it
                        // shows the error and changes nothing.
                        if (myPDAData.currentResearchItem.hrs <= myPDAData.currentFBIHrs)
                        {
                            playDefferedSFX.Add("ArcadeAction05");
                            myPDAData.currentResearchItem.hasBeenSelected = true;
                            myPDAData.currentFBIHrs -= myPDAData.currentResearchItem.hrs;
                        }
                        else
                        {
                            playDefferedSFX.Add("Arcade Action 04");
                            errorText = "Not Enough FBI Hours available for this task.";
                        }



                    }
                    else
                    {
                        if (myPDAData.currentResearchItem.hrs <= myPDAData.currentKHrs)
                        {
                            playDefferedSFX.Add("ArcadeAction05");
                            myPDAData.currentResearchItem.hasBeenSelected = true;
                            myPDAData.currentKHrs -= myPDAData.currentResearchItem.hrs;
                        }
                        else
                        {
                            playDefferedSFX.Add("Arcade Action 04");
                            errorText = "You do not have enough hours to complete this item.";
                         }
                    }
                }
                else if (myPDAData.currentResearchItem.hasBeenProcess)
                {

                    playDefferedSFX.Add("blip1");
                    // Opens the journal with return type Background, so B comes back to this list
                    // with row 1.
                    gotoJournalFromBackground(myPDAData.currentResearchItem.journalPageNumber);
                    
                }
                else if ((myPDAData.currentResearchItem.hasBeenSelected) && (!myPDAData.currentResearchItem.hasBeenSubmittedToFBI))
                {
                    // Cancelling refunds exactly the hours charged, to the same pool they came
                    // from.
                    if (myPDAData.currentResearchItem.isFBI)
                    {
                        playDefferedSFX.Add("ArcadeBeep03");
                        myPDAData.currentResearchItem.hasBeenSelected = false;
                        myPDAData.currentFBIHrs += myPDAData.currentResearchItem.hrs;
                    }
                    else
                    {
                        playDefferedSFX.Add("ArcadeBeep03");
                 
                        myPDAData.currentResearchItem.hasBeenSelected = false;
                        myPDAData.currentKHrs += myPDAData.currentResearchItem.hrs;

                     }
                }
                else if (myPDAData.currentResearchItem.hasBeenSubmittedToFBI)
                {
                    playDefferedSFX.Add("Arcade Action 04");
                    errorText = "Item has already been submitted to the FBI for processing";

                }

               

                displayBackgroundTextBoxes(errorText);
            }
        }

        /// <summary>
        /// Opens the journal so that B returns to the research list.
        /// </summary>
        private void gotoJournalFromBackground(int pageId)
        {
           journalStartUp(JournalReturnType.Background, pageId);
        }

        /// <summary>
        /// Moves the cursor, switches person on E/W, clamps the row to the list and keeps the
        /// five-row window around it, then redraws the list.
        /// </summary>
        private void UpdateBackgroundSelectionControl()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                if (myGamePad.joyLeftDirection == "N")
                    currentMouseRowColumn.row--;
                else if (myGamePad.joyLeftDirection == "S")
                    currentMouseRowColumn.row++;
                else if (myGamePad.joyLeftDirection == "E")
                    currentMouseRowColumn.column++;
                else if (myGamePad.joyLeftDirection == "W")
                    currentMouseRowColumn.column--;

                // Switching person reloads the screen through backgroundInternalStartup, which
                // sets row 1 and the window before the clamps below run.
                if (currentMouseRowColumn.column > 1)
                {
                    playDefferedSFX.Add("Whip05");
                    currentMouseRowColumn.column = 1; //always reset to 1.
                    currentPersonSelected++;  //Add one to go forward and backward
                    myPDAData.getNextPerson(true);
                    backgroundInternalStartup();
                    
                }
                else if (currentMouseRowColumn.column < 1)
                {
                    playDefferedSFX.Add("Whip06");
                    currentMouseRowColumn.column = 1;
                    currentPersonSelected--;
                    myPDAData.getNextPerson(false);
                    backgroundInternalStartup();
                }

                // Keeps the counter in 1..people count. Example: with 3 people, moving past 3
                // gives 1 and moving below 1 gives 3.
                if (currentPersonSelected < 1)
                    currentPersonSelected = myPDAData.peopleList.Count();
                else if (currentPersonSelected > myPDAData.peopleList.Count())
                    currentPersonSelected = 1;

                // The low clamp runs before the high one, so when the person has no research items
                // the row ends at 0 and no bar is highlighted.
                if (currentMouseRowColumn.row < 1)
                {
                    currentMouseRowColumn.row = 1;
                    playDefferedSFX.Add("UI_Misc16");
                }
                if (currentMouseRowColumn.row > myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count())
                {
                    playDefferedSFX.Add("UI_Misc16");
                    currentMouseRowColumn.row = myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count();
                }

                if (currentMouseRowColumn.row <= 4)
                {
                    if (currentMouseRowColumn.row > myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count())
                    {
                        currentMouseRowColumn.row = myPDAData.currentSelectPerson.myBackgroundResearchTypes.Count();
                    }
                }


                // Keeps the row inside the window. Example: window at 1, row 6 moves the window to
                // 2; going back up to row 1 moves it to 1.
                if (currentMouseRowColumn.row > selectListStart + 4)
                {
                    selectListStart = currentMouseRowColumn.row - 4;
                }
                else if (currentMouseRowColumn.row < selectListStart)
                {
                    selectListStart = currentMouseRowColumn.row;
                }


                displayBackgroundTextBoxes("");
               

               
            }

        }


        /// <summary>
        /// Adds one list bar with its state markers and labels; when the row is highlighted, it
        /// also switches the action buttons (refs 40–42) to match the item.
        /// </summary>
        private void addResearchBar(string text, Vector2 position, bool isFBI, bool hasBeenProceesed, bool hasBeenSelect, bool hasBeenRead, bool currentSelect, int hours, bool hasBeenSubmittedToFBI)
        {
            // The bar uses depth .5 and markers use .51 at x 268 on the bar's row, so several
            // markers (for example processed and new) can stack at the same spot.
            if (currentSelect)
                addSprite("PDASingleTextBar", "_0019_TextBarOver", position, .5f);
            else
                addSprite("PDASingleTextBar", "_0020_TextBar", position, .5f);
            if (hasBeenProceesed)
            {
                addSprite("PDASingleTextBar", "_0012_CheckRed", new Vector2(268, position.Y), .51f);
            }
            if (!hasBeenRead)
                addSprite("PDASingleTextBar", "_0013_New", new Vector2(268, position.Y), .51f);

            if ((hasBeenSelect) && (!hasBeenProceesed) && (!hasBeenSubmittedToFBI))
            {
                addSprite("PDASingleTextBar", "_0011_CheckRed-copy", new Vector2(268, position.Y), .51f);
            }

            if ((hasBeenSubmittedToFBI) && (!hasBeenProceesed))
            {
                addSprite("PDASingleTextBar", "locked", new Vector2(268, position.Y), .51f);

            }

            //lets switch the button
            if (currentSelect)
            {
                // The checks run in order, so a processed item always takes the journal branch; an
                // item submitted but not selected falls into the first branch.
                if ((!hasBeenProceesed) && (!hasBeenSelect))
                {
                    //go to research
                    turnSpriteOnOffbyRef(40, false);
                    turnSpriteOnOffbyRef(41, true);
                    turnSpriteOnOffbyRef(42, false);


                }
                else if ((hasBeenProceesed))
                {
                    //go to Journal
                    turnSpriteOnOffbyRef(40, true);
                    turnSpriteOnOffbyRef(41, false);
                    turnSpriteOnOffbyRef(42, false);

                }
                else if ((hasBeenSelect) && (!hasBeenSubmittedToFBI))
                {
                    //cancel research
                    turnSpriteOnOffbyRef(40, false);
                    turnSpriteOnOffbyRef(41, false);
                    turnSpriteOnOffbyRef(42, true);
            
                }
                else if (hasBeenSubmittedToFBI)
                {
                    //I can do nothing right now 
                    turnSpriteOnOffbyRef(40, false);
                    turnSpriteOnOffbyRef(41, false);
                    turnSpriteOnOffbyRef(42, false);
                }

            }

            // The description starts at x 300 and the hour cost at x 930, both 15 pixels above the
            // bar centre; FBI and agent costs get different colours.
            DisplaySpriteText peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDASingleTextBar";
            peopleResear.addTextRaw(text, new Color(222, 216, 144, 255), new Vector2(300, position.Y - 15), false, myFont, 800);
            mySpriteText.Add(peopleResear);

            peopleResear = new DisplaySpriteText();
            peopleResear.groupName = "PDASingleTextBar";
            if (isFBI)
                peopleResear.addTextRaw("FBI " + hours.ToString(), new Color(107, 45, 45, 255), new Vector2(930, position.Y - 15), false, myFont, 800);
            else
                peopleResear.addTextRaw("Agent " + hours.ToString() , new Color(82, 77, 137, 255), new Vector2(930, position.Y - 15), false, myFont, 800);
            mySpriteText.Add(peopleResear);

            // Refreshes the totals after each bar; addTotalPoints removes the previous totals
            // first, so they are not duplicated.
            addTotalPoints();
        }


        /// <summary>
        /// Toggles the highlighted thread. Selecting one first clears the other selections for this
        /// person only, so each person has at most one, and then queues two sounds.
        /// </summary>
        private void selectThread()
        {
            string errorText = "";

            if (myPDAData.currentThread.hasBeenSelected)
            {
                playDefferedSFX.Add("ArcadeBeep03");
                myPDAData.currentThread.hasBeenSelected = false;
            }
            else
            {
                playDefferedSFX.Add("ArcadeAction05");
                foreach (PDAThread th in myPDAData.currentSelectPerson.myThreads)
                {
                    if (th.hasBeenSelected)
                        th.hasBeenSelected = false;
                }
                myPDAData.currentThread.hasBeenSelected = true;
                playDefferedSFX.Add("ArcadeBeep03");
               
            }
   
            // Counts selections across every person. Example: one thread selected for each of two
            // people gives 2 and a warning; four or more gives the error.
            int selectCounter = 0;
            foreach (PDAPeople p in myPDAData.peopleList)
            foreach (PDAThread th in p.myThreads)
            {
                if (th.hasBeenSelected)
                    selectCounter += 1;
            }

            if (selectCounter > 3)
                errorText = "You have selected too many questions to have any focus.";
            else if (selectCounter > 1)
                errorText = "Warning.  Multiple selection will weaken your focus.";

            displayThreadTextBoxes(errorText);

            
        }


        /// <summary>
        /// Same movement, person switching, clamping and windowing as
        /// UpdateBackgroundSelectionControl, but applied to the current person's threads.
        /// </summary>
        private void UpdateThreadSelectionControl()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                if (myGamePad.joyLeftDirection == "N")
                    currentMouseRowColumn.row--;
                else if (myGamePad.joyLeftDirection == "S")
                    currentMouseRowColumn.row++;
                else if (myGamePad.joyLeftDirection == "E")
                    currentMouseRowColumn.column++;
                else if (myGamePad.joyLeftDirection == "W")
                    currentMouseRowColumn.column--;

                if (currentMouseRowColumn.column > 1)
                {
                    playDefferedSFX.Add("Whip05");
                    currentMouseRowColumn.column = 1; //always reset to 1.
                    currentPersonSelected++;  //Add one to go forward and backward
                    myPDAData.getNextPerson(true);
                    threadInternalStartup();

                }
                else if (currentMouseRowColumn.column < 1)
                {
                    playDefferedSFX.Add("Whip06");
                    currentMouseRowColumn.column = 1;
                    currentPersonSelected--;
                    myPDAData.getNextPerson(false);
                    threadInternalStartup();
                }


                if (currentMouseRowColumn.row < 1)
                {
                    currentMouseRowColumn.row = 1;
                    playDefferedSFX.Add("UI_Misc16");
                }
                    
                if (currentMouseRowColumn.row > myPDAData.currentSelectPerson.myThreads.Count())
                {
                    currentMouseRowColumn.row = myPDAData.currentSelectPerson.myThreads.Count();
                    playDefferedSFX.Add("UI_Misc16");
                }

                if (currentMouseRowColumn.row <= 4)
                {
                    if (currentMouseRowColumn.row > myPDAData.currentSelectPerson.myThreads.Count())
                    {
                        currentMouseRowColumn.row = myPDAData.currentSelectPerson.myThreads.Count();
                    }
                }


                if (currentMouseRowColumn.row > selectListStart + 4)
                {
                    selectListStart = currentMouseRowColumn.row - 4;
                }
                else if (currentMouseRowColumn.row < selectListStart)
                {
                    selectListStart = currentMouseRowColumn.row;
                }
                displayThreadTextBoxes("");
            }
        }


        /// <summary>
        /// Puts the thread count into PDASingleTextBar at y 185, the research summary at y 225 and
        /// the thread count again at y 325 in PDAPeopleResearch.
        /// </summary>
        private void threadCheckForText()
        {
            clearTextGroup("PDASingleTextBar", mySpriteText);
            clearTextGroup("PDAPeopleResearch", mySpriteText);
            addTotalPoints();

            string textThread = myPDAData.getThreadCountText();
            
            DisplaySpriteText threadData = new DisplaySpriteText();
            threadData.isQuestion = true;
             threadData.groupName = "PDASingleTextBar";
             threadData.addTextRaw(textThread, new Color(222, 216, 144, 255), new Vector2(780, 185), false, myFont, 800);
             mySpriteText.Add(threadData);

             string textPeopleResearch = myPDAData.getBackgroundText();
             DisplaySpriteText peopleResear = new DisplaySpriteText();
             peopleResear.isQuestion = true;
             peopleResear.groupName = "PDAPeopleResearch";
             peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 225), false, myFont, 800);
             mySpriteText.Add(peopleResear);

             peopleResear = new DisplaySpriteText();
             peopleResear.isQuestion = true;
             peopleResear.groupName = "PDAPeopleResearch";
            textThread = myPDAData.getThreadCountText();
             peopleResear.addTextRaw(textThread, new Color(222, 216, 144, 255), new Vector2(780, 325), false, myFont, 800);
             mySpriteText.Add(peopleResear);

        }

        /// <summary>
        /// Same five-row window and arrow rules as displayBackgroundTextBoxes; the highlighted
        /// thread becomes currentThread and loses its isNew flag.
        /// </summary>
        private void displayThreadTextBoxes(string errorText)
        {
            threadCheckForText();
           
            float y = 271;
            clearGroup("PDASingleTextBar");
            int rows = 0;
            int gridRows = 0;


            foreach (PDAThread th in myPDAData.currentSelectPerson.myThreads)
            {
                rows++;
                if (rows < selectListStart) continue;
                gridRows++;
                if (rows == currentMouseRowColumn.row)
                {
                    addThreadBar(th.displayText, new Vector2(646, y), th.hasBeenSelected, th.isNew, true);
                    myPDAData.currentThread = th;
                }
                else
                    addThreadBar(th.displayText, new Vector2(646, y), th.hasBeenSelected, th.isNew, false);
                y += 50;
                if (rows == currentMouseRowColumn.row)
                {
                    //mark as read only if this item is selected.
                    if (th.isNew)
                        th.isNew = false;
                }

                if (gridRows > 4)
                    break;
            }

            if (rows != gridRows)
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0013_ArrowUp", true);
            else
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0013_ArrowUp", false);
            if (rows < myPDAData.currentSelectPerson.myThreads.Count())
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0012_ArrowDown", true);
            else
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0012_ArrowDown", false);

            turnSpriteOnOff("PDABackgroundResearchThreads", "_0015_ArrowLeft", true);
            turnSpriteOnOff("PDABackgroundResearchThreads", "_0014_ArrowRight", true);
            if (myPDAData.peopleList.Count == 1)
            {
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0015_ArrowLeft", false);
                turnSpriteOnOff("PDABackgroundResearchThreads", "_0014_ArrowRight", false);
            }



            addErrorText(errorText, 520, Color.Tomato); 

        }

        /// <summary>
        /// Thread bars have only new and selected markers, and the highlighted row shows either ref
        /// 41 or ref 42.
        /// </summary>
        private void addThreadBar(string text, Vector2 position, bool hasBeenSelect, bool isNew, bool currentSelect)
        {
            if (currentSelect)
                addSprite("PDASingleTextBar", "_0019_TextBarOver", position, .5f);
            else
                addSprite("PDASingleTextBar", "_0020_TextBar", position, .5f);
            if (isNew)
                addSprite("PDASingleTextBar", "_0013_New", new Vector2(268, position.Y), .51f);
            if (hasBeenSelect)
            {
                addSprite("PDASingleTextBar", "_0011_CheckRed-copy", new Vector2(268, position.Y), .51f);
            }

            //lets switch the button
            if (currentSelect)
            {
                if (!hasBeenSelect)
                {
                    //go to research
                    turnSpriteOnOffbyRef(40, false);
                    turnSpriteOnOffbyRef(41, true);
                    turnSpriteOnOffbyRef(42, false);


                }
                else if (hasBeenSelect)
                {
                    //cancel research
                    turnSpriteOnOffbyRef(40, false);
                    turnSpriteOnOffbyRef(41, false);
                    turnSpriteOnOffbyRef(42, true);

                }

            }

            DisplaySpriteText threadData = new DisplaySpriteText();
            threadData.isQuestion = true;
            threadData.groupName = "PDASingleTextBar";
            threadData.addTextRaw(text, new Color(222, 216, 144, 255), new Vector2(300, position.Y - 15), false, myFont, 800);
            mySpriteText.Add(threadData);

            addTotalPoints();
        }


        /// <summary>
        /// Moves between rows 1 and 2 with wraparound and moves the big glow to match.
        /// </summary>
        private void PersonResearchSelect()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                if (myGamePad.joyLeftDirection == "N")
                    currentMouseRowColumn.row--;
                else if (myGamePad.joyLeftDirection == "S")
                    currentMouseRowColumn.row++;
                if (currentMouseRowColumn.row < 1)
                    currentMouseRowColumn.row = 2;
                if (currentMouseRowColumn.row > 2)
                    currentMouseRowColumn.row = 1;
                addBigBoxGlow("PDAPeopleResearch");
            }
 
        }

        /// <summary>
        /// Clears all overlay text; for row 1 it sets BackgroundCheck and, in the PDAPeopleResearch
        /// group, shows only the background research sprite, moved to y 200.
        /// </summary>
        private void selectPeopleResearchType()
        {

            mySpriteText.Clear();
            if (currentMouseRowColumn.row == 1)
            {
                myPDAData.displayState = PDAData.PDADisplayState.BackgroundCheck;
                foreach (DisplayCurrentNew displayCurrent in myDisplayList)
                {
                    foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                    {
                        if (thisImageGroup.groupLocalName == "PDAPeopleResearch")
                        {
                            foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                            {
                                if (thisFrame.baseImageName == "_0007_BackgroundReseach")
                                {
                                    thisFrame.isDisplayed = true;
                                    thisFrame.position.Y = 200;
                                }
                                else
                                    thisFrame.isDisplayed = false;

                            }
                            // Only the first PDAPeopleResearch group in each display entry is
                            // changed.
                            break;
                        }


                    }


                }
                // A window start of 0 acts like 1 in the list loops, because the row counter
                // begins at 1.
                selectListStart = 0;
                currentMouseRowColumn.columnRow(1,1);
            }

        }

        /// <summary>
        /// Rows wrap over 1..3 and E/W switches person; addPeople then moves the glow and rewrites
        /// the summaries.
        /// </summary>
        private void peopleControl()
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                if (myGamePad.joyLeftDirection == "E")
                    currentMouseRowColumn.column++;
                else if (myGamePad.joyLeftDirection == "W")
                    currentMouseRowColumn.column--;
                else if (myGamePad.joyLeftDirection == "N")
                    currentMouseRowColumn.row--;
                else if (myGamePad.joyLeftDirection == "S")
                    currentMouseRowColumn.row++;
 

                if (currentMouseRowColumn.row > 3)
                    currentMouseRowColumn.row = 1;
                else if (currentMouseRowColumn.row < 1)
                    currentMouseRowColumn.row = 3;
                // The sound plays only when there is someone to switch to, but getNextPerson is
                // called with a single person too.
                if (currentMouseRowColumn.column > 1)
                {
                    if (myPDAData.peopleList.Count > 1)
                        playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.column = 1; //always reset to 1.
                    currentPersonSelected++;  //Add one to go forward and backward
                    myPDAData.getNextPerson(true);
                }
                else if (currentMouseRowColumn.column < 1)
                {
                    if (myPDAData.peopleList.Count > 1)
                    playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.column = 1;
                    currentPersonSelected--;
                    myPDAData.getNextPerson(false);
                }

                if (currentPersonSelected < 1)
                    currentPersonSelected = myPDAData.peopleList.Count();
                else if (currentPersonSelected > myPDAData.peopleList.Count())
                    currentPersonSelected = 1;


                addPeople();

            }


        }


     


        /// <summary>
        /// Rebuilds the PDAPeople group with one sprite per person, all at (250,200) and scale .6.
        /// </summary>
        private void addSelectedPersonCorner()
        {
            clearGroup("PDAPeople");
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == "PDAPeople")
                    {

                        foreach (PDAPeople pd in myPDAData.peopleList)
                        {
                            thisImageGroup.spriteData.Add(addPeople(pd.imageName, new Vector2(250, 200), .6f));
                        }
                        break;
                    }

                }
            
            }
        }


#region ADD_ITEM_SPRITES

        /// <summary>
        /// Rows 1 and 2 put the big glow over the research or thread box, at y 245 or 345; row 3
        /// moves the highlight to the small box glow in PDAPeople.
        /// </summary>
        private void addPeople()
        {
            if (currentMouseRowColumn.row == 1)
            {
                changeSpritePositionPlusOn("PDAPeopleResearch", "_0009_BigBox-Glow", new Vector2(628, 245));
                turnSpriteOnOff("PDAPeople", "_0010_Box-Glow", false);
            }
            else if (currentMouseRowColumn.row == 2)
            {
                changeSpritePositionPlusOn("PDAPeopleResearch", "_0009_BigBox-Glow", new Vector2(628, 345));
                turnSpriteOnOff("PDAPeople", "_0010_Box-Glow", false);
            }
            else if (currentMouseRowColumn.row == 3)
            {
                turnSpriteOnOff("PDAPeopleResearch", "_0009_BigBox-Glow", false);
                turnSpriteOnOff("PDAPeople", "_0010_Box-Glow", true);
            }
            else
            {
                turnSpriteOnOff("PDAPeopleResearch", "_0009_BigBox-Glow", true);
            }
              

            // With one person the switch arrows are hidden; otherwise ref 21 shows the current
            // person's portrait.
            if (myPDAData.peopleList.Count == 1)
            {
                turnSpriteOnOff("PDAPeople", "_0015_ArrowLeft", false);
                turnSpriteOnOff("PDAPeople", "_0014_ArrowRight", false);
            }
            else
            {
                changeSpriteImage(21, "PDAPeople", myPDAData.currentSelectPerson.imageName, true);    
            }

            // Rewrites the two summaries in PDAPeopleResearch at y 225 and y 325.
            clearTextGroup("PDAPeopleResearch", mySpriteText);
            string textPeopleResearch = myPDAData.getBackgroundText();
            
            DisplaySpriteText peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDAPeopleResearch";
            peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 225), false, myFont, 800);
            mySpriteText.Add(peopleResear);

            textPeopleResearch = myPDAData.getThreadCountText();
            
            peopleResear = new DisplaySpriteText();
            peopleResear.isQuestion = true;
            peopleResear.groupName = "PDAPeopleResearch";
            peopleResear.addTextRaw(textPeopleResearch, new Color(222, 216, 144, 255), new Vector2(780, 325), false, myFont, 800);
            mySpriteText.Add(peopleResear);

        }
        /// <summary>
        /// Loads scene 12 and removes the icon glow left from the case screen. When the current
        /// person's name is empty it selects a person and sets the counter to 1, then starts the
        /// cursor on row 1.
        /// </summary>
        private void peopleStartUp()
        {
           addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(12, myDisplayList, myVideoList, true);
            turnOffBoxGlow("PDACurrentCaseIcons");
            myPDAData.displayState = PDAData.PDADisplayState.SelectBackgroundThreads;
            if (myPDAData.currentSelectPerson.personName == "")
            {
                currentPersonSelected = 1;
                myPDAData.getNextPerson(false);
            }
           
            changeSpriteImage(21, "PDAPeople", myPDAData.currentSelectPerson.imageName, true);
            currentMouseRowColumn.columnRow(1, 1);
            addPeople();
        }

        /// <summary>
        /// Only column 2, row 1 does anything: it loads scene 15, empties PDAPeople and sets
        /// CurrentCase.
        /// </summary>
        private void startControlPressAOnReturn()
        {

            if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
            {
                myScenes.selectCurrentScene(15, myDisplayList, myVideoList, true);
                clearGroup("PDAPeople");
                myPDAData.displayState = PDAData.PDADisplayState.CurrentCase;
            }

        }

        /// <summary>
        /// Start grid cells are row 1: case, journal, phone; row 2: save, games. Each press queues
        /// a sound and either changes screen or shows a message at y 510.
        /// </summary>
        private void startControlPressA()
        {
            if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 1))
            {
                playDefferedSFX.Add("retro_click");
                currentCaseStartUp();
            }
            else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
            {
                if (myPDAData.journalList.Count > 0)
                {
                    playDefferedSFX.Add("retro_click");
                    // Opens the journal on its last page, with B returning here.
                    journalStartUp(JournalReturnType.Start, myPDAData.journalList.Count);
                }
                else
                {
                    playDefferedSFX.Add("Arcade Action 04");
                    addErrorText("You do not have any journal entries yet", 510, Color.Tomato); 
                }
            }
            else  if ((currentMouseRowColumn.column == 3) && (currentMouseRowColumn.row == 1))
            {
                playDefferedSFX.Add("retro_click");
                addErrorText("You will use the phone as needed during the game", 510, Color.Tomato); 
            }

            else if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 2))
            {
                playDefferedSFX.Add("retro_click");
                // A "TrialMode" variable blocks saving; otherwise saveDataNow is set and the
                // message names currentSaveSlot.
                if (myPDAData.checkForVariable("TrialMode", false))
                {
                    addErrorText("User Saves do not work in trial mode - please purchase full game.", 510, Color.Tomato); 
 
                }
                else
                {
                    saveDataNow = true;
                    addErrorText("Will save into slot - SAVE " + currentSaveSlot.ToString() + " - upon exit of PDA", 510, Color.Tomato); 
                }
            }

            else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 2))
            {
                playDefferedSFX.Add("Game Over 01");
                if (!firstTimeGameWarning)
                {
                    firstTimeGameWarning = true;
                    addErrorText("No playing games on company phone.  You have been warned.", 510, Color.Tomato);
                }
                else
                    addErrorText("HR has been notified about you trying to play game.", 510, Color.Tomato);
            }



        }
        /// <summary>
        /// Row 1 has three columns and row 2 has two; both wrap. Example: moving S from row 1,
        /// column 3 gives row 2, column 3, which the column&gt;2 check turns into column 1.
        /// </summary>
        private void startControl()
        
        {
            if (myGamePad.joyLeftDirection != "X")
            {
                playDefferedSFX.Add("ScrollE");
                if (myGamePad.joyLeftDirection == "E")
                    currentMouseRowColumn.column++;
                else if (myGamePad.joyLeftDirection == "W")
                    currentMouseRowColumn.column--;
                else if (myGamePad.joyLeftDirection == "N")
                    currentMouseRowColumn.row--;
                else if (myGamePad.joyLeftDirection == "S")
                    currentMouseRowColumn.row++;
                if (currentMouseRowColumn.row > 2)
                    currentMouseRowColumn.row = 1;
                else if (currentMouseRowColumn.row < 1)
                    currentMouseRowColumn.row = 2;
                // The single & evaluates both sides, which gives the same result as && here since
                // both are plain bools.
                if (currentMouseRowColumn.column < 1 & currentMouseRowColumn.row == 1)
                    currentMouseRowColumn.column = 3;
                else if (currentMouseRowColumn.column > 3 & currentMouseRowColumn.row == 1)
                    currentMouseRowColumn.column = 1;
                else if (currentMouseRowColumn.column < 1 & currentMouseRowColumn.row == 2)
                    currentMouseRowColumn.column = 2;
                else if (currentMouseRowColumn.column > 2 & currentMouseRowColumn.row == 2)
                    currentMouseRowColumn.column = 1;
                // The help label changes only when the stick moved; the glow is repositioned every
                // frame.
                startUpHelpIconText();
            }
            addBoxGlow("PDAICONS");
        }

        private void startUpHelpIconText()
        {
            if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 1))
                addErrorText("Current Case - (Hypothesis/People)", 520, Color.AntiqueWhite);
            else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
                addErrorText("Journal - Notes from Research", 520, Color.AntiqueWhite);
            else if ((currentMouseRowColumn.column == 3) && (currentMouseRowColumn.row == 1))
                addErrorText("Make Call", 520, Color.AntiqueWhite);
            else if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 2))
                addErrorText("Save Game", 520, Color.AntiqueWhite);
            else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 2))
                addErrorText("Play Mobile Games", 520, Color.AntiqueWhite);  
        }

        /// <summary>
        /// Loads scene 10, puts the cursor on the first cell, and uses refs 501–503 to flag new
        /// case, journal and cell entries.
        /// </summary>
        private void startStartUp()
        {
            addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(10, myDisplayList, myVideoList, true);
            currentMouseRowColumn.columnRow(1, 1);
            myPDAData.displayState = PDAData.PDADisplayState.Start;

            turnSpriteOnOffbyRef(501, myPDAData.hasNewCurrentCase());
            turnSpriteOnOffbyRef(502, myPDAData.hasNewJournalEntry());
            turnSpriteOnOffbyRef(503, myPDAData.hasNewCellEntry());

            clearTextGroup("Points", mySpriteText);
            addTotalPoints();
        }
        /// <summary>
        /// Loads scene 11 with the cursor on the first of three icons, and uses refs 504–506 to
        /// flag new hypothesis, people and data entries.
        /// </summary>
        private void currentCaseStartUp()
        {
            addErrorText("", 520, Color.Tomato); 
            myScenes.selectCurrentScene(11, myDisplayList, myVideoList, true);
            currentMouseRowColumn.columnRow(1, 1);
            myPDAData.displayState = PDAData.PDADisplayState.CurrentCase;

            turnSpriteOnOffbyRef(504, myPDAData.hasNewHypothesis());
            turnSpriteOnOffbyRef(505, myPDAData.hasNewPeopleCase());
            turnSpriteOnOffbyRef(506, myPDAData.hasNewData());
        }
        /// <summary>
        /// One row of three columns with wraparound; any change clears the message, and once the
        /// animation has finished each stick move shows the label for the highlighted icon.
        /// </summary>
        private void currentCaseControl()
        {
            bool changeMade = updateJoySelection(1, 1, 1, 3, true);
            if (changeMade)
                addErrorText("", 520, Color.Tomato); 
            if (isAnimationFinished)
            {
                if (myGamePad.joyLeftDirection != "X")
                {
                    if (currentMouseRowColumn.column == 1)
                        addErrorText("Hypothesis (High Level view of the case)", 520, Color.AntiqueWhite);
                    else if (currentMouseRowColumn.column == 2)
                        addErrorText("People (Used for research and threads)", 520, Color.AntiqueWhite);
                    else if (currentMouseRowColumn.column == 3)
                        addErrorText("Data (Additional case information)", 520, Color.AntiqueWhite);
                }
            }
                addBoxGlow("PDACurrentCaseIcons");

        }
        /// <summary>
        /// Column 1 opens hypotheses and column 3 opens data, both on page 1; column 2 opens
        /// people. An empty list shows a message instead.
        /// </summary>
        private void currentCaseControlPressA()
        {
            if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
            {
                if (myPDAData.peopleList.Count > 0)
                {
                    playDefferedSFX.Add("retro_click");
                    peopleStartUp();
                    addErrorText("", 520, Color.Tomato); 
               }
                else
                {
                    playDefferedSFX.Add("Arcade Action 04");
                    addErrorText("Sorry - no people to investigate", 520, Color.Tomato); 
                }
            }
            else if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 1))
            {
                if (myPDAData.HypothesisList.Count() != 0)
                {
                    playDefferedSFX.Add("retro_click");
                    hypothesisStartUp(1);
                }
                else
                {
                    playDefferedSFX.Add("Arcade Action 04");
                    addErrorText("Nothing to select - you do not have a hypothis yet", 520, Color.Tomato); 
                }

            }
            else if ((currentMouseRowColumn.column == 3) && (currentMouseRowColumn.row == 1))
            {
                if (myPDAData.DataList.Count() != 0)
                {
                    playDefferedSFX.Add("retro_click");
                    dataStartUp(1);
                }
                else
                {
                    playDefferedSFX.Add("Arcade Action 04");
                    addErrorText("Nothing to select - you do not have any data yet", 520, Color.Tomato); 
                }

            }
        }

#endregion


        /// <summary>
        /// Matches are gathered first and removed afterwards, because removing from a List while
        /// enumerating it with foreach throws InvalidOperationException.
        /// </summary>
        private void clearTextGroup(string groupName, List<DisplaySpriteText> mySpriteList)
        {
            List<DisplaySpriteText> pList = new List<DisplaySpriteText>();
            foreach (DisplaySpriteText dText in mySpriteList)
            {
                if (dText.groupName == groupName)
                    pList.Add(dText);
            }
            foreach (DisplaySpriteText dText in pList)
                mySpriteList.Remove(dText); 
        }

        /// <summary>
        /// Affects every sprite with this image name in every group with this name, across all
        /// display entries.
        /// </summary>
        private void turnSpriteOnOff(string groupName, string imageName, bool isOn)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                        {
                            if (thisFrame.baseImageName == imageName)
                                thisFrame.isDisplayed = isOn;
                        }
                    }

                }

            }


        }

        /// <summary>
        /// Searches every group regardless of name, but stops at the first sprite with the ref in
        /// each group.
        /// </summary>
        private void turnSpriteOnOffbyRef(int tempRefId, bool isOn)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                  
                    foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                    {
                        if (thisFrame.tempRef == tempRefId)
                        {
                            thisFrame.isDisplayed = isOn;
                            break;
                        }
                    }
                    
                }

            }


        }


        /// <summary>
        /// Swaps the atlas image of every sprite with the ref in the named groups; the new name
        /// must exist in spriteSourceRectangles or the lookup throws.
        /// </summary>
        private void changeSpriteImage(int refId, string groupName, string newBaseImage, bool isOn)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                        {
                            if (thisFrame.tempRef == refId)
                            {
                                thisFrame.baseImageName = newBaseImage;
                                thisFrame.spriteRect = spriteSourceRectangles[thisFrame.baseImageName];
                                thisFrame.isDisplayed = isOn;
                            }
                        }
                    }

                }

            }


        }

        /// <summary>
        /// Moves and shows every matching sprite; the position is absolute, before the group offset
        /// is added.
        /// </summary>
        private void changeSpritePositionPlusOn(string groupName, string imageName, Vector2 position)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                        {
                            if (thisFrame.baseImageName == imageName)
                            {
                                thisFrame.position = position;
                                thisFrame.isDisplayed = true;
                            }
                        }
                    }

                }

            }


        }
        /// <summary>
        /// Returns every sprite with this ref to its start frame, so its animation replays from the
        /// beginning.
        /// </summary>
        private void spriteRestFrame(int tempRefId)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                   
                    foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                    {
                        if (thisFrame.tempRef == tempRefId)
                            thisFrame.currentFrameNumber = thisFrame.startFrameNumber;
                    }
                        
                }

            }


        }

        /// <summary>
        /// Keeps at most one "Error" text: the first one found is removed (the break avoids
        /// changing the list during enumeration) and a new one is added centred at x 640 and the
        /// given y.
        /// </summary>
        private void addErrorText(string text, float y, Color color)
        {
           

            foreach (DisplaySpriteText discur in mySpriteText)
            {
                if (discur.groupName == "Error")
                {
                    mySpriteText.Remove(discur);
                    break;
                }
            
            }
            DisplaySpriteText newText = new DisplaySpriteText();
            newText.isQuestion = true;
            newText.groupName = "Error";
            // Half the measured size as origin centres the string on its position.
            newText.origin = myFont.MeasureString(text) / 2;
            newText.addTextRaw(text, color, new Vector2(640, y), false, myFont, 800);
            mySpriteText.Add(newText);
        }

        /// <summary>
        /// Adds the sprite to the first group with this name in each display entry, using the "PDA"
        /// texture map and centring the origin on the atlas rectangle.
        /// </summary>
        private void addSprite(string groupName, string imageName, Vector2 position, float order)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        BaseSpriteData temp = new BaseSpriteData();
                        temp.position = position;
                        temp.order = order;
                        temp.baseImageName = imageName;
                        temp.myTextureMapName = "PDA";
                        temp.spriteRect = spriteSourceRectangles[temp.baseImageName];
                        // Integer division; for example, a 101×50 rectangle gets origin (50,25).
                        temp.origin = new Vector2(temp.spriteRect.Width / 2, temp.spriteRect.Height / 2);
                        thisImageGroup.spriteData.Add(temp);
                        break;
                    }

                }

            }


        }
        /// <summary>
        /// Replaces the two hour totals: agent hours at x 575 and FBI hours at x 780, both at y
        /// 553.
        /// </summary>
        private void addTotalPoints()
        {
            clearTextGroup("TotalPoints", mySpriteText);

            DisplaySpriteText hrTextK = new DisplaySpriteText();
            hrTextK.isQuestion = true;
            hrTextK.groupName = "TotalPoints";
            hrTextK.addTextRaw(myPDAData.currentKHrs.ToString() + " hrs", new Color(222, 216, 144, 255), new Vector2(575, 553), false, myFont, 800);
            mySpriteText.Add(hrTextK);


            DisplaySpriteText hrTextF = new DisplaySpriteText();
            hrTextF.isQuestion = true;
            hrTextF.groupName = "TotalPoints";
            hrTextF.addTextRaw(myPDAData.currentFBIHrs.ToString() + " hrs", new Color(222, 216, 144, 255), new Vector2(780, 553), false, myFont, 800);
            mySpriteText.Add(hrTextF);

        }

        /// <summary>
        /// Empties the first group with this name in each display entry.
        /// </summary>
        private void clearGroup(string groupName)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        thisImageGroup.spriteData.Clear();
                        break;
                    }

                }
                
            }
        }

        /// <summary>
        /// Hides the first "_0010_Box-Glow" in the first matching group.
        /// </summary>
        private void turnOffBoxGlow(string groupName)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData baseSprite in thisImageGroup.spriteData)
                        {
                            if (baseSprite.baseImageName == "_0010_Box-Glow")
                            {
                                baseSprite.isDisplayed = false;
                                break;
                            }
                        }
                        break;
                    }

                }

            }

        }



        /// <summary>
        /// Moves the icon glow to the cell under the cursor, columns at x 418, 618, 818 and rows at
        /// y 250 and 400; an unlisted cell keeps the old position but is still shown.
        /// </summary>
        private void addBoxGlow(string groupName)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData baseSprite in thisImageGroup.spriteData)
                        {
                            if (baseSprite.baseImageName == "_0010_Box-Glow")
                            {
                                if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(418, 250);
                                else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(618, 250);
                                else if ((currentMouseRowColumn.column == 3) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(818, 250);
                                else if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 2))
                                    baseSprite.position = new Vector2(418, 400);
                                else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 2))
                                    baseSprite.position = new Vector2(618, 400);
                                baseSprite.isDisplayed = true;
                                break;
                            }
                        }
                        break;
                    }

                }

            }
        }


        /// <summary>
        /// Same as addBoxGlow for "_0009_BigBox-Glow"; column 1, row 1 gives (628,255) and column
        /// 1, row 2 gives (628,355).
        /// </summary>
        private void addBigBoxGlow(string groupName)
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    if (thisImageGroup.groupLocalName == groupName)
                    {
                        foreach (BaseSpriteData baseSprite in thisImageGroup.spriteData)
                        {
                            if (baseSprite.baseImageName == "_0009_BigBox-Glow")
                            {
                                if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(628, 255);
                                else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(618, 250);
                                else if ((currentMouseRowColumn.column == 3) && (currentMouseRowColumn.row == 1))
                                    baseSprite.position = new Vector2(818, 250);
                                else if ((currentMouseRowColumn.column == 1) && (currentMouseRowColumn.row == 2))
                                    baseSprite.position = new Vector2(628, 355);
                                else if ((currentMouseRowColumn.column == 2) && (currentMouseRowColumn.row == 2))
                                    baseSprite.position = new Vector2(618, 400);
                                baseSprite.isDisplayed = true;
                                break;
                            }
                        }
                        break;
                    }

                }

            }
        }



        /// <summary>
        /// Moves the cursor one step within the given inclusive ranges, wrapping or clamping, and
        /// queues a scroll sound on any direction. It returns true only if the cell changed.
        /// Example: range 1..3, column 3, E with wrap gives column 1 and true.
        /// </summary>
        private bool updateJoySelection(int rowMin, int rowMax, int colMin, int colMax, bool isWrapAround)
        {
            rowColumn checkCol = new rowColumn();

            if (myGamePad.joyLeftDirection != "X")
            {
                checkCol.columnRow(currentMouseRowColumn.row, currentMouseRowColumn.column);
                if (myGamePad.joyLeftDirection == "E")
                {
                    playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.column++;
                    if (currentMouseRowColumn.column > colMax)
                    {
                        if (isWrapAround)
                            currentMouseRowColumn.column = colMin;
                        else
                        {
                            currentMouseRowColumn.column = (colMax);
                        }
                 
                    }
                }
                else if (myGamePad.joyLeftDirection == "W")
                {
                    playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.column--;
                    if (currentMouseRowColumn.column < colMin)
                    {
                        if (isWrapAround)
                            currentMouseRowColumn.column = colMax;
                        else
                        {
                            currentMouseRowColumn.column = (colMin);
                        }
                    

                    }
                }
                else if (myGamePad.joyLeftDirection == "N")
                {
                    playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.row--;
                    if (currentMouseRowColumn.row < rowMin)
                    {
                        if (isWrapAround)
                            currentMouseRowColumn.row = rowMax;
                        else
                        {
                            currentMouseRowColumn.row = (rowMin);
                        }

 
                    }
                }
                else if (myGamePad.joyLeftDirection == "S")
                {
                    playDefferedSFX.Add("ScrollE");
                    currentMouseRowColumn.row++;
                    if (currentMouseRowColumn.row > rowMax)
                    {
                        if (isWrapAround)
                            currentMouseRowColumn.row = rowMin;
                        else
                        {
                            currentMouseRowColumn.row = (rowMax);
                        }
                   

                    }
                }
                // With a one-row range, N wraps back to the same row and returns false, although
                // the sound was still queued.
                if ((checkCol.row != currentMouseRowColumn.row) || (checkCol.column != currentMouseRowColumn.column))
                    return true;
                else
                    return false;
             }
            // No stick input means no change.
            return false;



        }



        /// <summary>
        /// Builds an unattached portrait sprite at depth .5 with a centred origin and the given
        /// scale; the caller adds it to a group.
        /// </summary>
        private BaseSpriteData addPeople(string imageName, Vector2 position, float scale)
        {
            BaseSpriteData temp = new BaseSpriteData();
            temp.position = position;
            temp.order = .5f;
            temp.baseImageName = imageName;
            temp.myTextureMapName = "PDA";
            temp.spriteRect = spriteSourceRectangles[temp.baseImageName];
            temp.origin = new Vector2(temp.spriteRect.Width / 2, temp.spriteRect.Height / 2);
            temp.scale = scale;
            return temp;
        }

        /// <summary>
        /// Like addPeople but at depth .48.
        /// </summary>
        private BaseSpriteData addGlow(string imageName, Vector2 position, float scale)
        {
            BaseSpriteData temp = new BaseSpriteData();
            temp.position = position;
            temp.order = .48f;
            temp.baseImageName = imageName;
            temp.myTextureMapName = "PDA";
            temp.spriteRect = spriteSourceRectangles[temp.baseImageName];
            temp.origin = new Vector2(temp.spriteRect.Width / 2, temp.spriteRect.Height / 2);
            temp.scale = scale;
            return temp;
        }

        /// <summary>
        /// Linear search by name; when no texture matches it logs the name and returns the texture
        /// of a new TextureData.
        /// </summary>
        private Texture2D getTexture(string textureName)
        {
            foreach (TextureData texData in myCurrentTextures)
            {
                if (texData.textureName == textureName)
                    return texData.texture;
            }
            TextureData temp = new TextureData();
            Console.WriteLine("Error 432:1 - Texture not found = " + textureName);
            return temp.texture;
        }

        /// <summary>
        /// Same per-frame atlas lookup as the loop at the top of Update, without advancing the
        /// animations.
        /// </summary>
        private void processDisplay()
        {
            foreach (DisplayCurrentNew displayCurrent in myDisplayList)
            {
                foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                {
                    foreach (BaseSpriteData thisFrame in thisImageGroup.spriteData)
                    {
                        if (thisFrame.isFrameAnimated)
                        {
                            framePadder = "_" + thisFrame.currentFrameNumber.ToString("00000");
                            thisFrame.spriteRect = spriteSourceRectangles[thisFrame.baseImageName + framePadder];
                        }
                    }

                }
            }
        }


        /// <summary>
        /// For "BasicDialogue", writes the header and body, then one yellow question list in which
        /// every question after the first is indented by five spaces, so the first question reads
        /// as selected. Example: A, B, C gives "A", "     B", "     C".
        /// </summary>
        private void addNewSpriteText()
        {
            mySpriteText.Clear();
            DisplaySpriteText temp = new DisplaySpriteText();
            float adviseY = 510;

            if (currentStory.sceneType == "BasicDialogue")
            {
                adviseY = 500;
                // The line-adjusting variant is used here, with 34 as its extra argument; other
                // scene types use the plain call at y 510.
                temp.addTextRawAdjustByLine(currentStory.headerText + " " + currentStory.bodyText, Color.White, new Vector2(250, adviseY), true, myFont, 800, 34);
                mySpriteText.Add(temp);

                adviseY = 510;
                string questionText = "";
                questionsAvailable = currentStory.questions.Count();
                questionSelected = 1;
                foreach (QuestionData quest in currentStory.questions)
                {

                    if (questionText.Length != 0)
                    {
                        questionText += Environment.NewLine;
                        questionText += "     " + quest.questionText;
                    }
                    else
                    {
                        questionText = quest.questionText;
                    }
                }

                temp = new DisplaySpriteText();
                temp.isQuestion = true;
                temp.addTextRaw(questionText, Color.Yellow, new Vector2(270, adviseY), false, myFont, 800);
                mySpriteText.Add(temp);
            }
            else
            {
                temp.addTextRaw(currentStory.headerText + " " + currentStory.bodyText, Color.White, new Vector2(250, adviseY), true, myFont, 800);
                mySpriteText.Add(temp);
            }

        }

        /// <summary>
        /// Removes the first question text and rebuilds the list so that only the selected question
        /// is unindented. Example: questionSelected 2 gives "     A", "B", "     C".
        /// </summary>
        private void updateQuestionSelected()
        {

            foreach (DisplaySpriteText x in mySpriteText)
            {
                if (x.isQuestion == true)
                {
                    mySpriteText.Remove(x);
                    break;
                }
            }

            int counter = 0;
            string questionText = "";
            float adviseY = 510;
            foreach (QuestionData quest in currentStory.questions)
            {
                counter++;
                if (questionText.Length != 0)
                {
                    questionText += Environment.NewLine;

                }
                if (counter == questionSelected)
                    questionText += quest.questionText;
                else
                    questionText += "     " + quest.questionText;
            }

            DisplaySpriteText temp = new DisplaySpriteText();
            temp.isQuestion = true;
            temp.addTextRaw(questionText, Color.Yellow, new Vector2(270, adviseY), false, myFont, 800);
            mySpriteText.Add(temp);
        }

        private void sceneHasEnded()
        {
        }

        /// <summary>
        /// Journal return targets; journalReturnLogic acts only on Start and Background.
        /// </summary>
        public enum JournalReturnType
        {
            Start,
            Background,
            Threads

        }

        /// <summary>
        /// Draws the text, then a black copy 2 pixels down and to the right at a slightly lower
        /// depth, so the sort order places the copy consistently as a drop shadow.
        /// </summary>
        private void drawText(DisplaySpriteText displayText, Vector2 offsetPosition)
        {
            tempPosition = displayText.position;
            spriteBatch.DrawString(myFont, displayText.getText(), (displayText.position + offsetPosition), displayText.color, 0, displayText.origin, 1.0f, SpriteEffects.None, .695f);
            tempPosition.X += 2;
            tempPosition.Y += 2;
            spriteBatch.DrawString(myFont, displayText.getText(), (tempPosition + offsetPosition), Color.Black, 0, displayText.origin, 1.0f, SpriteEffects.None, .692f);
            tempPosition.X -= 3;
            tempPosition.Y -= 3;

        }


        /// <summary>
        /// Draws ungrouped text first, then each image group's sprites and its text with the group
        /// offset, then the device frame, and finally the fade overlay at depth 1; the FrontToBack
        /// mode orders everything by layer depth.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (isActive)
            {
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

                tempPosition = spriteTextPosition;
                

                foreach (DisplaySpriteText displayText in mySpriteText)
                {
                    // The single | gives the same result as || for these bools.
                    if ((displayText.groupName == "") || (displayText.groupName == "TotalPoints") | (displayText.groupName == "Error"))
                        drawText(displayText, Vector2.Zero);

                    // Text is drawn in list order, and drawing stops at the first item still
                    // typing out, so later items wait until it finishes.
                    if (!displayText.isFinishedDrawing)
                        break;
                   
                 }

                foreach (DisplayCurrentNew displayCurrent in myDisplayList)
                {
                    foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                    {


                        foreach (BaseSpriteData frame in thisImageGroup.spriteData)
                        {
                            // Each sprite is drawn at its own position plus the group offset,
                            // using its atlas rectangle, colour, rotation, origin, scale and
                            // depth.
                            if (frame.isDisplayed)
                                spriteBatch.Draw(getTexture(frame.myTextureMapName), frame.position + thisImageGroup.positionOffset, frame.spriteRect, frame.myColor, frame.rotation, frame.origin, frame.scale, SpriteEffects.None, frame.order);    

                        }

                        foreach (DisplaySpriteText displayText in mySpriteText)
                        {
                        
                            

                            if (displayText.groupName == thisImageGroup.groupLocalName)
                                drawText(displayText, thisImageGroup.positionOffset); 

                            // The same stop rule applies per group, so a text still typing out
                            // holds back the texts after it in every group.
                            if (!displayText.isFinishedDrawing)
                                break;
                         }
                        //draw video

                        if (videoPlaying)
                        {
                            // While videoPlaying is true, the current 1280×720 video frame is
                            // drawn once per image group at videoPosition and videoOrder.
                            videoTexture = videoPlayer.GetTexture();
                            spriteBatch.Draw(videoTexture, videoPosition, new Rectangle(0, 0, 1280, 720), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, videoOrder);
                        }


                    }
                    


                }

                
                // The device frame loaded in start() is drawn on every screen.
                foreach (DisplayCurrentNew displayCurrent in myPDADisplayList)
                {
                    foreach (ImageGroup thisImageGroup in displayCurrent.myImageGroup)
                    {
                        foreach (BaseSpriteData frame in thisImageGroup.spriteData)
                        {
                            if (frame.isDisplayed)
                                spriteBatch.Draw(getTexture(frame.myTextureMapName), frame.position + thisImageGroup.positionOffset, frame.spriteRect, frame.myColor, frame.rotation, frame.origin, frame.scale, SpriteEffects.None, frame.order);

                        }


                    }



                }

               
                if (myScenes.fadeColor.A != 0)
                {
                    // The fade covers the screen with the "BackgroundSafe" rectangle from the
                    // "Base" texture, tinted by the fade colour; it is skipped while alpha is
                    // zero.
                    spriteBatch.Draw(getTexture("Base"), Vector2.Zero, spriteSourceRectangles["BackgroundSafe"], myScenes.fadeColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            
                }

               

                // One Begin/End pair per frame, so all the sorting above happens in this batch.
                spriteBatch.End();

            }



            base.Draw(gameTime);
        }


    }
}
