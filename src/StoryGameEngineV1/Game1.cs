/*
 * Runs a branching, data-driven story on XNA. Chapters of StoryData and scene graphics are loaded
 * through FileIO, each story entry's sceneType string is mapped to a sceneType value, and Update
 * moves from one entry to the next on pad input, finished animations or variable-driven
 * conditions. Before any scene logic runs in a frame, Update finds the controlling pad and
 * profile, steps a string-keyed storage state machine that reads or writes savegame.sav, and shows
 * Guide message boxes for numbered errors. Control passes to the PDAGame component by clearing
 * isActive and comes back when both flags are false, so the two share player data, textures,
 * source rectangles, the gamepad wrapper and a deferred sound list. sceneHasEnded picks the next
 * entry, processVariables applies the chosen answer's commands, and processDisplay plus Draw
 * animate sprites, text, videos and fades each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Media;
using StoryMakerWPF;
using System.Reflection;


namespace StoryGameEngineV1
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Component that takes over while isActive is false. During that time this class skips its
        /// scene logic and its own drawing, and Update only keeps playing deferred sounds and
        /// updating audio.
        /// </summary>
        PDAGame myPDAGame;

        /// <summary>
        /// Scene behaviours that Update and sceneHasEnded switch on. getCurrentStory picks the
        /// current value from each story entry's sceneType string; for example "BasicDialogue"
        /// becomes Dialogue and "PassThruToNewScene" becomes PassThruNewScene.
        /// </summary>
        public enum sceneType
        {
            Video,
            PassThru,
            Continue,
            Dialogue,
            PassThruNewScene,
            PDAStartCapture,
            PDAStartStill,
            PDAPssThru,
            VideoPlayStopContinue,
            Condition,
            VideoStopThenStart,
            VideoLoopBasicDialogue,
            PDAStartInputCaptureVideoLoop,
            ExitToPDA,
            ActionFreeze,
            VideoFrameGrabeDialogue,
            PDAInputThenContinue,
            MenuBasicDialogue,
            MenuVolumeControl,
            MenuPassThru
        }


        /// <summary>
        /// Chapter loaded by Update on its first active frame, while loadChapter is still true.
        /// Later chapters come from loadNewScene, which uses a question's text as the chapter name.
        /// </summary>
        string xmlToLoadFirst = "StartMenu";
        /// <summary>
        /// False while PDAGame owns the screen. Update turns it back on once PDAGame.isActive is
        /// also false, then restores the current story entry and fades the scene in.
        /// </summary>
        public bool isActive = true;

        /// <summary>
        /// Player state that PDAGame also holds. Whenever this field is replaced (MenuPassThru,
        /// LOADGAMECURRENT), PDAGame's field is assigned the new value too, so both work on the
        /// same data.
        /// </summary>
        PDAData myPDAData = new PDAData();
        /// <summary>
        /// Left at its default, PlayerIndex.One, until gamePadEvents claims the first pad that
        /// presses A. The constructor's initial pad state is therefore read from player one.
        /// </summary>
        PlayerIndex myPlayer; // for gamepad
        SpriteFont myFont;
        Video myVideoFile;
        VideoPlayer videoPlayer;
        Texture2D videoTexture;
        StorageDevice storageDevice;
        /// <summary>
        /// Async handle from StorageDevice.BeginShowSelector. storageLocal polls it while the
        /// selector is open, and the saving-message countdown in Update checks IsCompleted on it
        /// before hiding the message.
        /// </summary>
        IAsyncResult result;
        FileIO storyIO = new FileIO();
        SampleData sampleData = new SampleData();
        StoryData currentStoryData = new StoryData();
        public sceneType currentSceneType = sceneType.Continue;
        /// <summary>
        /// Display sets for the current scene. SceneData.selectCurrentScene fills it, and
        /// processDisplay and Draw walk it every frame.
        /// </summary>
        public List<DisplayCurrentNew> myDisplayList = new List<DisplayCurrentNew>();
        /// <summary>
        /// Videos for the current scene, matched by playOrder in processDisplay. The list is
        /// cleared when a display set reports finished while videos remain, or when the run of
        /// videos ends in a scene type that does not keep the last frame.
        /// </summary>
        public List<VideoData> myVideoList = new List<VideoData>();
        /// <summary>
        /// Master lists loaded in the constructor. They are also stored on myPDAData and passed to
        /// reloadMasterData after a save file is read.
        /// </summary>
        public List<PDAThread> masterThreadList = new List<PDAThread>();
        public List<PDAPersonBackgroundResearchData> masterResearchList = new List<PDAPersonBackgroundResearchData>();

        GamePadControl myGamePad = new GamePadControl();

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        WaveBank waveBankMusic;
        SoundBank soundBankMusic;

        AudioCategory defaultCategory;
        AudioCategory musicCategory;

        /// <summary>
        /// Gate for most input. processDisplay recomputes it every frame, and it ends up true only
        /// when display sets, fades, videos and sprite text all report done.
        /// </summary>
        private bool m_isAnimationIsFinished = true;
        /// <summary>
        /// Text blocks drawn this frame. The entry flagged isQuestion holds the answer list and is
        /// the one updateQuestionSelected replaces.
        /// </summary>
        private List<DisplaySpriteText> mySpriteText = new List<DisplaySpriteText>();
        private List<TextureData> myCurrentTextures = new List<TextureData>();
        /// <summary>
        /// Maps a sprite or frame name to its source rectangle in a texture atlas. loadRectangle
        /// fills it from each texture's .txt file using Dictionary.Add, so a name may appear only
        /// once across all loaded atlases.
        /// </summary>
        private readonly Dictionary<string, Rectangle> spriteSourceRectangles =
                                            new Dictionary<string, Rectangle>();
        /// <summary>
        /// Built in processDisplay as "_" plus a five-digit frame number; frame 7 gives "_00007",
        /// which is appended to the sprite's base image name.
        /// </summary>
        private string framePadder = "00000";
        private Vector2 tempPosition = new Vector2();
        private Vector2 addValueDisplayPosition = new Vector2();
        private Vector2 spriteTextPosition = new Vector2(100, 100);
        private bool videoPlaying = false;
        /// <summary>
        /// Screen position and layer depth for the current video, copied from its VideoData when it
        /// starts and used by Draw.
        /// </summary>
        private Vector2 videoPosition = Vector2.Zero;
        private float videoOrder = 0;
        private bool videoIsLooping = false;
        private bool isFirstVideoLoop = true;
        /// <summary>
        /// Set right after VideoPlayer.Play so that Draw skips GetTexture for one frame; Draw
        /// clears it on that skipped frame.
        /// </summary>
        private bool isFirstPlay = false;
        /// <summary>
        /// True between the start of a FADEOUT fade and the moment the fade finishes. While it is
        /// set, Update calls sceneHasEnded only once isAnimationIsFinished turns true.
        /// </summary>
        private bool pendingFadeOut = false;
        /// <summary>
        /// Holds the playOrder of the video last started. processDisplay's next search looks at
        /// this value plus one, and sceneHasEnded resets it to 0 when it advances the story.
        /// </summary>
        private int currentVideoPlaying = 0;  //Used for looping videos
        /// <summary>
        /// Drive the selection arrow in processQuestionArrow. The frame number advances once every
        /// four calls and stops at 13.
        /// </summary>
        private int currentQuestionFrame = 0;
        private int questionFramePause = 0;

        HelperUtilities myHelp = new HelperUtilities();

        /// <summary>
        /// Numbered condition that currentErrorDisplay shows and updateError resolves; 0 means
        /// none. Boxes open only when Guide.IsVisible is false, so a code stays pending until no
        /// other Guide UI is showing.
        /// </summary>
        private int currentError = 0;
        private bool disableSaves = false;
        /// <summary>
        /// State of the storage state machine in storageLocal. "L" matches no branch, so storage
        /// does nothing until gamePadEvents sets "F" after a profile is found. "X" means idle, and
        /// every finished or failed step returns to it.
        /// </summary>
        private string loadType = "L";
        private bool isStarting = true;
        /// <summary>
        /// Progress of start-up detection in gamePadEvents: first a pad that pressed A, then a
        /// usable profile on that pad. Pad polling and storage only begin after the profile is
        /// found.
        /// </summary>
        private bool foundPlayer = false;
        private bool foundProfile = false;
        private bool foundStorage = false;
        /// <summary>
        /// Saving-message state. While showSaveText is true, Update counts showSaveCounter down
        /// from saveDisplayBaseIncrement and builds saveDisplayString, and Draw shows it at (900,
        /// 50).
        /// </summary>
        private bool showSaveText = false;
        private bool gameStarted = false;
        private int showSaveCounter = 0;
        /// <summary>
        /// 1-based index of the highlighted answer and the number of answers shown. A selection of
        /// 0 means no arrow is drawn and no answer can be chosen.
        /// </summary>
        private int questionSelected = 0;
        private int questionsAvailable = 0;
        private string saveDisplayString = "";
        /// <summary>
        /// Frame counter for the dots after "Saving Game". Values 1 to 9 give no dots, 10 to 19 one
        /// dot, 20 to 29 two, 30 to 39 three, and 40 resets it to 0.
        /// </summary>
        private int saveTextIncrementCheat = 0;
        /// <summary>
        /// Frames the saving message stays up before completion is checked. It is 200 for the first
        /// save display and drops to 60 once one display has finished.
        /// </summary>
        private int saveDisplayBaseIncrement = 200;
        public bool isStorageOperationPending = false;


        /// <summary>
        /// True until Update loads the first chapter. After that, chapters change only through
        /// loadNewScene.
        /// </summary>
        private bool loadChapter = true;
        /// <summary>
        /// When true, Draw shows no sprite text at all. getCurrentStory sets it for video-led scene
        /// types, and processDisplay clears it when a looping video runs or when the run of videos
        /// ends.
        /// </summary>
        private bool delayTextDraw = false;
        private string debugChapterText = "Not Set";
        private bool debugShowIDText = false;
        /// <summary>
        /// Asks Update to call SetVibration with SceneData's vibrateA and vibrateB. It stays true
        /// until the call reports success, and no call is made while an error code is pending.
        /// </summary>
        private bool processVibration = false;
        public GameBaseSaveData myGameBaseSaveData = new GameBaseSaveData();

        public bool isAnimationIsFinished
        {
            get { return m_isAnimationIsFinished; }
            set { m_isAnimationIsFinished = value; }
        }


        /// <summary>
        /// Scene master data, loaded in the constructor and handed to PDAGame. It also holds the
        /// fade, flash, vibration and queued-sound state used every frame.
        /// </summary>
        private SceneData myScenes = new SceneData();

        Cue engineSound = null;
        Cue engineSoundMusic = null;
        /// <summary>
        /// Looping cues started by AUDIO commands, kept so that stopAudio can stop them all at
        /// once.
        /// </summary>
        List<Cue> playingLoopQue = new List<Cue>();
        /// <summary>
        /// Cue names queued by PDAGame, which was given this same list instance. Update plays them
        /// every frame, even while PDAGame is active, and then clears the list.
        /// </summary>
        private List<string> playDefferedSFX = new List<string>();

        /// <summary>
        /// Sets up the 1280x720 back buffer, registers PDAGame and the gamer services component,
        /// loads story and scene data plus the master thread and research lists, and hands PDAGame
        /// the shared objects. Textures wait for the first chapter load in Update, and the font and
        /// audio wait for LoadContent.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
            // Frame buffer is 1280x720.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;


            myPDAGame = new PDAGame(this);
            // Same list instance on both sides, so a cue name that PDAGame adds is played by this
            // class's Update.
            myPDAGame.playDefferedSFX = playDefferedSFX;
            Components.Add(myPDAGame);
            // The gamer services component is what Guide message boxes, sign-in, trial mode and
            // SignedInGamer depend on.
            Components.Add(new GamerServicesComponent(this));
            // Any sign-out sets code 8, whose message box ends the game through updateError.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            
            
            videoPlayer = new VideoPlayer();


            // Replaced on the first active Update, which loads xmlToLoadFirst in its place before
            // any entry is shown.
            sampleData = storyIO.loadData("Tutorial4.1");

            myScenes = storyIO.loadDataScene("SceneDataMaster");
            // Every image group of the scene named "PDA" gets maxCount 12.0f before any scene is
            // selected.
            foreach (SceneMasterData s in myScenes.scenes)
            {
                if (s.sceneName == "PDA")
                {
                    foreach (StoryMakerWPF.ImageGroup imageG in s.imageGroup)
                    {
                        imageG.maxCount = 12.0f;
                    }
                }
            }

            myPDAGame.myGamePad = myGamePad;
            myPDAGame.myPDAData = myPDAData;
            myPDAGame.myScenes = myScenes;
            // The texture list and the rectangle dictionary are shared instances, so textures and
            // rectangles loaded here are the ones PDAGame looks up.
            myPDAGame.myCurrentTextures = myCurrentTextures;
            myPDAGame.spriteSourceRectangles = spriteSourceRectangles;


            // Each master list is stored both on this class and on myPDAData.
            masterThreadList = storyIO.loadThreadMaster().threadList;
            myPDAData.masterThreadList = masterThreadList;

            masterResearchList = storyIO.loadResearchMaster().researchList;
            myPDAData.masterResearchList = masterResearchList;

            // Seeds GamePadControl with the state of player one, because myPlayer is still at its
            // default here.
            myGamePad.initiate(GamePad.GetState(myPlayer));

        }



        /// <summary>
        /// Removes the first texture entry with this name. The break right after Remove ends the
        /// foreach before the changed list is enumerated again. The texture stays cached by the
        /// ContentManager; only this list forgets it.
        /// </summary>
        private void removeTexture(string textureName)
        {
            foreach (TextureData tx in myCurrentTextures)
            {
                if (tx.textureName == textureName)
                {
                    myCurrentTextures.Remove(tx);
                    break;
                }
            }
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {

            currentError = 8;

        }



        /// <summary>
        /// Brings the loaded textures in line with the current chapter and rebuilds every source
        /// rectangle. For example, if A and B are loaded and the chapter needs B and C, A is
        /// removed, B is kept without reloading, C is loaded from Images/C, and rectangles are then
        /// read from B.txt and C.txt.
        /// </summary>
        private void LoadCurrentContent()
        {

            // Texture names used by the chapter's entries and by the scenes, as returned by
            // getUniqueTextures.
            List<string> neededTextures = myHelp.getUniqueTextures(sampleData,myScenes);
            List<string> staleTextures = new List<string>();

            TextureData myTexData;
            bool foundMatch = false;

            //Check which textures are outdated and need to be removed.
            foreach (TextureData t in myCurrentTextures)
            {

                foundMatch = false;

                foreach (string x in neededTextures)
                {
                    if (x == t.textureName)
                    {
                        foundMatch = true;
                    }
                }

                if (!foundMatch) staleTextures.Add(t.textureName);

            }

            //Remove outdated Textures
            foreach (string x in staleTextures)
            {
                removeTexture(x);
            }


            //Clear Sprite Source Rectangles
            spriteSourceRectangles.Clear();


            //Avoid from reloading new textures
            foreach (TextureData t in myCurrentTextures)
            {
                neededTextures.Remove(t.textureName);
            }

            //Add and load new textures
            foreach (string x in neededTextures)
            {
                myTexData = new TextureData();
                myTexData.texture = Content.Load<Texture2D>("Images/"+ x);
                myTexData.textureName = x;
                myCurrentTextures.Add(myTexData);
            }


            //Load source rectangle data for all textures
            foreach (TextureData t in myCurrentTextures)
            {
                loadRectangle(t.textureName + ".txt");
            }
            loadPDABaseRectangles();

            //Load source rectangle data with new textures for all spriteData
            foreach (StoryData storyData in sampleData.myStoryList)
            {
                initializeRectangle(storyData.displayStateId,myScenes);
            }


        }


        /// <summary>
        /// Gives every non-animated sprite in the "PDA" and "Base" scenes its source rectangle,
        /// found by baseImageName. A missing name throws KeyNotFoundException, which is caught and
        /// logged, so that sprite keeps the rectangle it had. Animated sprites are skipped because
        /// processDisplay sets theirs each frame.
        /// </summary>
        private void loadPDABaseRectangles()
        {



            foreach (SceneMasterData s in myScenes.scenes)
            {

                if ((s.sceneName == "PDA")||(s.sceneName == "Base"))
                {
                    foreach (StoryMakerWPF.ImageGroup imageG in s.imageGroup)
                    {
                        foreach (BaseSpriteData myBaseSpriteData in imageG.spriteData)
                        {
                            if (!myBaseSpriteData.isFrameAnimated)
                            {
                                try
                                {
                                    myBaseSpriteData.spriteRect = spriteSourceRectangles[myBaseSpriteData.baseImageName];
                                }
                                catch
                                {
                                    System.Console.WriteLine("Failed (PDA load) to find in spriteSourceRectangles " + myBaseSpriteData.myTextureMapName + "/" + myBaseSpriteData.baseImageName);
                                }

                            }
                        }
                    }
                }
            }
        
        }




        /// <summary>
        /// Finds the scenes that the lookup table links to this display id as a Graphic reference,
        /// and gives their non-animated sprites rectangles in the same way as
        /// loadPDABaseRectangles. A display id with no Graphic entry changes nothing.
        /// </summary>
        private void initializeRectangle(int displayId, SceneData scenes)
        {
            foreach (SceneReferenceLookUp refL in scenes.mySceneRefLookUp)
            {
                if ((displayId == refL.refUniqueId) && (refL.myType == SceneReferenceLookUp.type.Graphic))
                {

                    foreach (SceneMasterData s in scenes.scenes)
                    {

                        if (s.sceneId == refL.sceneId)
                        {
                            foreach(StoryMakerWPF.ImageGroup imageG in s.imageGroup)
                            {
                                foreach(StoryMakerWPF.BaseSpriteData baseData in imageG.spriteData)
                                {
                                    if (!baseData.isFrameAnimated)
                                    {                                      

                                        try
                                        {
                                           baseData.spriteRect = spriteSourceRectangles[baseData.baseImageName];
                                        }
                                        catch
                                        {
                                            System.Console.WriteLine("Failed to find in spriteSourceRectangles" + baseData.myTextureMapName + "/" + baseData.baseImageName);
                                        }

                                    }
                                }
                            }
                        
                        }
                    
                    }

                }
            }

        }


        /// <summary>
        /// Reads Content\&lt;fileName&gt; line by line. Each line is "name = x y width height"; for
        /// example "Door = 0 64 128 32" adds the key "Door" with Rectangle(0, 64, 128, 32). The
        /// whole loop sits in one try, so a missing file, a malformed line or a repeated name stops
        /// reading at that point, keeps the entries added before it, and only logs the file name.
        /// </summary>
        private void loadRectangle(string fileName)
        {
            try
            {
                using (StreamReader reader =
                    new StreamReader(TitleContainer.OpenStream("Content\\" + fileName)))
                {

                    string line;
                    string[] nameAndFrame;
                    string[] rectInfo;
                    Rectangle rect;

                    while (!reader.EndOfStream)
                    {
                        line = reader.ReadLine();

                        // Everything after the '=' is trimmed and split on single spaces. A double
                        // space between numbers leaves an empty entry, and int.Parse then fails on
                        // it.
                        nameAndFrame = line.Split('=');
                        rectInfo = nameAndFrame[1].Trim().Split(' ');

                        rect = new Rectangle(
                                            int.Parse(rectInfo[0]),
                                            int.Parse(rectInfo[1]),
                                            int.Parse(rectInfo[2]),
                                            int.Parse(rectInfo[3]));

                        spriteSourceRectangles.Add(nameAndFrame[0].Trim(), rect);
                        
                    }
                }

            }
            catch
            {
                System.Console.WriteLine("Error in loading Recatable - filename = " + fileName);

            }

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            // The same font is given to PDAGame.
            myFont = Content.Load<SpriteFont>("SpriteFont1");
            myPDAGame.myFont = myFont;

            // First text block, built from whatever currentStory PDAData starts with.
            // addNewSpriteText clears it when the first chapter's entry is shown.
            DisplaySpriteText myText = new DisplaySpriteText();
            myText.addTextRaw(myPDAData.currentStory.headerText + " " + myPDAData.currentStory.bodyText, Color.White, new Vector2(250, 500), true, myFont, 900);
            mySpriteText.Add(myText);


            // XACT setup: one engine with an effects pair and a music pair, each a wave bank plus
            // a sound bank. From here on audioEngine.Update has to run every frame, and Update
            // does that.
            audioEngine = new AudioEngine("Content\\Audio\\TutorialFBI.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Audio\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Audio\\Sound Bank.xsb");
            waveBankMusic = new WaveBank(audioEngine, "Content\\Audio\\MusicWaveBank.xwb");
            soundBankMusic = new SoundBank(audioEngine, "Content\\Audio\\MusicSoundBank.xsb");

            // Both cues start as soon as content loads, before any chapter is shown.
            engineSound = soundBank.GetCue("Darts");
            engineSound.Play();

            engineSoundMusic = soundBankMusic.GetCue("Euphorie");
            engineSoundMusic.Play();

        }


        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            
        }


        /// <summary>
        /// Advances the storage state machine by one step per Update, keyed by loadType. "F" opens
        /// the device selector and "WaitingToClose" polls it. "InitialLoad" reads savegame.sav, or
        /// moves to "CreateFirstTime" when the file is absent, and "CreateFirstTime" writes the
        /// defaults. "SAVEGAME" and "GarbageSave" write the current data. Opening a container waits
        /// on its wait handle, so those steps hold up the frame until the container is open.
        /// </summary>
        private void storageLocal()
        {
            bool containerOpened;
            IAsyncResult openResult;
            StorageContainer container = null;
            string fileName;
            Stream stream = null;
            XmlSerializer serializer;

            if (loadType == "X") return;

            if (loadType == "F")
            {
                try
                {
                    // The selector is opened only while no other Guide UI is showing. Otherwise,
                    // or if the call throws, the state stays "F" and the call is tried again on
                    // the next frame.
                    if (!Guide.IsVisible)
                    {
                        result = StorageDevice.BeginShowSelector(myPlayer, null, null);
                        loadType = "WaitingToClose";
                    }
                }
                catch
                {
                }
            }
            else if (loadType == "WaitingToClose")
            {
                try
                {
                    // EndShowSelector is called only once the selector has completed and Guide has
                    // closed. gameStarted is set at that point.
                    if (result.IsCompleted && !Guide.IsVisible)
                    {
                        loadType = "InitialLoad";
                        storageDevice = StorageDevice.EndShowSelector(result);
                        gameStarted = true;
                    }
                }
                catch
                {
                }
            }
            else if ((loadType == "InitialLoad") && !Guide.IsVisible)
            {
                // Tells the catch which error to raise: 1 when the container never opened, 3 when
                // the file inside it could not be read or deserialized.
                containerOpened = false;
                try
                {
                    openResult = storageDevice.BeginOpenContainer("PlayerData", null, null);
                    openResult.AsyncWaitHandle.WaitOne();
                    container = storageDevice.EndOpenContainer(openResult);
                    openResult.AsyncWaitHandle.Close();
                    containerOpened = true;

                    fileName = "savegame.sav";
                    // First run on this device: the container is closed now and the default data
                    // is written on the next frame.
                    if (!container.FileExists(fileName))
                    {
                        container.Dispose();
                        loadType = "CreateFirstTime";
                        return;
                    }

                    stream = container.OpenFile(fileName, FileMode.Open);
                    serializer = new XmlSerializer(typeof(GameBaseSaveData));
                    myGameBaseSaveData = (GameBaseSaveData)serializer.Deserialize(stream);
                    stream.Close();
                    container.Dispose();

                    // The freshly read save is linked to the master research and thread lists
                    // loaded in the constructor.
                    myGameBaseSaveData.reloadMasterData(masterResearchList, masterThreadList);
                    // The trial flag is forced on after every load. trialGameLogic then refreshes
                    // it from Guide.IsTrialMode each frame until it reads false.
                    myGameBaseSaveData.isTrialMode = true;

                    // A save with reachedScotch set adds the OpenHalfWayGame variable to the
                    // current player data.
                    if (myGameBaseSaveData.reachedScotch)
                        myPDAData.addVariables("OpenHalfWayGame", false);

                    loadType = "X";
                }
                catch
                {
                    if (stream != null) stream.Close();
                    if (container != null) container.Dispose();
                    loadType = "X";
                    if (!containerOpened)
                        currentError = 1;
                    else
                        currentError = 3;
                }
            }
            else if (loadType == "CreateFirstTime")
            {
                // Deletes any existing file, then serializes the in-memory save data. Any failure
                // sets code 2, whose box ends the game.
                try
                {
                    openResult = storageDevice.BeginOpenContainer("PlayerData", null, null);
                    openResult.AsyncWaitHandle.WaitOne();
                    container = storageDevice.EndOpenContainer(openResult);
                    openResult.AsyncWaitHandle.Close();

                    fileName = "savegame.sav";
                    if (container.FileExists(fileName)) container.DeleteFile(fileName);

                    stream = container.CreateFile(fileName);
                    serializer = new XmlSerializer(typeof(GameBaseSaveData));
                    serializer.Serialize(stream, myGameBaseSaveData);
                    stream.Close();
                    container.Dispose();

                    loadType = "X";
                }
                catch
                {
                    if (stream != null) stream.Close();
                    if (container != null) container.Dispose();
                    loadType = "X";
                    currentError = 2;
                }
            }
            else if ((loadType == "SAVEGAME") && (myGameBaseSaveData.lastSavedId != -1))
            {
                try
                {
                    openResult = storageDevice.BeginOpenContainer("PlayerData", null, null);
                    openResult.AsyncWaitHandle.WaitOne();
                    container = storageDevice.EndOpenContainer(openResult);
                    openResult.AsyncWaitHandle.Close();

                    fileName = "savegame.sav";
                    // The current player data is attached to the current save before the whole
                    // GameBaseSaveData is written, replacing the previous file.
                    myGameBaseSaveData.currentSave.PDASaveData = myPDAData;
                    if (container.FileExists(fileName)) container.DeleteFile(fileName);

                    stream = container.CreateFile(fileName);
                    serializer = new XmlSerializer(typeof(GameBaseSaveData));
                    serializer.Serialize(stream, myGameBaseSaveData);
                    stream.Close();
                    container.Dispose();

                    loadType = "X";
                    // Turns on the "Saving Game" message, which Update counts down and Draw shows.
                    showSaveText = true;
                }
                catch
                {
                    if (stream != null) stream.Close();
                    if (container != null) container.Dispose();
                    loadType = "X";
                    currentError = 2;
                }
            }
            else if ((loadType == "GarbageSave") && (myGameBaseSaveData.lastSavedId != -1))
            {
                try
                {
                    openResult = storageDevice.BeginOpenContainer("PlayerData", null, null);
                    openResult.AsyncWaitHandle.WaitOne();
                    container = storageDevice.EndOpenContainer(openResult);
                    openResult.AsyncWaitHandle.Close();

                    fileName = "savegame.sav";
                    myGameBaseSaveData.currentSave.PDASaveData = myPDAData;
                    if (container.FileExists(fileName)) container.DeleteFile(fileName);

                    stream = container.CreateFile(fileName);
                    serializer = new XmlSerializer(typeof(PDAData.variableData));
                    serializer.Serialize(stream, myPDAData.storedVariables);
                    stream.Close();
                    container.Dispose();

                    loadType = "X";
                    showSaveText = true;
                }
                catch
                {
                    if (stream != null) stream.Close();
                    if (container != null) container.Dispose();
                    loadType = "X";
                    currentError = 2;
                }
            }
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Order matters here. Pad and profile detection runs first, so storageLocal acts on
            // the "F" request in the same frame, and any error code raised by storage is shown in
            // the same frame by currentErrorDisplay.
            gamePadEvents(gameTime.ElapsedGameTime.TotalMilliseconds);
            trialGameLogic();
            storageLocal();
            currentErrorDisplay();


            // PDAGame asks for a save through saveDataNow. The request is honoured only after
            // PDAGame has gone inactive, by switching the storage state to "SAVEGAME".
            if (myPDAGame.saveDataNow && !myPDAGame.isActive)
            {
                myPDAGame.saveDataNow = false;
                loadType = "SAVEGAME";
            }

            // Back opens the pause box, code 11 in trial mode and 10 otherwise, once a pad has
            // been claimed and the story is outside the start menu. Vibration is switched off
            // first so it does not keep running under the box.
            if ((GamePad.GetState(myPlayer).Buttons.Back == ButtonState.Pressed)
                && (myPDAData.currentStory.chapter != "StartMenu") && foundPlayer)
            {

                GamePad.SetVibration(myGamePad.myPlayer,
                                     0.0f,
                                     0.0f);

                if (myGameBaseSaveData.isTrialMode)
                {
                    currentError = 11;
                }
                else
                {
                    currentError = 10;
                }

                currentErrorDisplay();
            }

            // Both flags false means PDAGame has just finished. The current entry is read again to
            // restore currentSceneType, the scene fades in, and entries that were waiting on PDA
            // input end at once so the story moves on.
            if (!isActive && !myPDAGame.isActive)
            {
                isActive = true;
                getCurrentStory(myPDAData.currentStory.sceneId);
                myScenes.addFadeIn(myDisplayList);
                if ((currentSceneType == sceneType.PDAStartStill) ||
                    (currentSceneType == sceneType.PDAInputThenContinue))
                {
                    sceneHasEnded();
                }

            }

            if (isActive && !Guide.IsVisible) // Only allow update if game is "active" and PDA is "not activate" and no error/information dialogue is open.
                           {

                               // Start, once animation is done, leaves for the PDA through a
                               // fade-out, except on the start menu and in scene types that use
                               // Start themselves. The ExitToPDA case below starts PDAGame when
                               // that fade finishes.
                               if (isAnimationIsFinished && myGamePad.pressStart &&
                                                    (currentSceneType != sceneType.PDAStartCapture) &&
                                                    (currentSceneType != sceneType.PDAStartInputCaptureVideoLoop) &&
                                                    (currentSceneType != sceneType.PDAInputThenContinue))
                                {
                                    
                                    if ((foundPlayer) && (myPDAData.currentStory.chapter != "StartMenu"))
                                    {
                                        currentSceneType = sceneType.ExitToPDA;
                                        myScenes.addFadeOut(myDisplayList);
                                    }
                                }

                            // A running flash keeps vibration requested. SetVibration is retried
                            // every frame until it succeeds, but only while no error code is
                            // pending.
                            if (myScenes.isFlashing)
                                {
                                   processVibration = true;
                                }

                                if (processVibration && (currentError == 0))
                                {
                                    if (GamePad.SetVibration(myGamePad.myPlayer,
                                                         myScenes.vibrateA,
                                                         myScenes.vibrateB) == true)
                                    {
                                        processVibration = false;
                                    }
                                }



                                // Plays the cues that scenes and this class queued during the last
                                // frame, then empties the queue so each plays once.
                                if (myScenes.playTheseSFX.Count > 0)
                                {
                                    foreach (string s in myScenes.playTheseSFX)
                                    {
                                        engineSound = soundBank.GetCue(s);
                                        engineSound.Play();
                                    }
                                    myScenes.playTheseSFX.Clear();
                                }

                                // Runs once: loads xmlToLoadFirst with its textures and
                                // rectangles, and starts at scene id 1.
                                if (loadChapter)
                                {
                                    sampleData = storyIO.loadData(xmlToLoadFirst);
                                    LoadCurrentContent();
                                    loadChapter = false;
                                    getCurrentStory(1);
                                    addNewSpriteText();
                                    myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                }
                                else
                                {

                                    // A FADEOUT answer was found when the scene last ended. The
                                    // transition waits for the fade, then calls sceneHasEnded
                                    // again; that call goes through because checkForFadeOut
                                    // returns false while pendingFadeOut is set.
                                    if (pendingFadeOut)
                                    {
                                        if (isAnimationIsFinished)
                                        {
                                            sceneHasEnded();
                                        }
                                    }
                                    else
                                    {
                                        // When a flash sequence ends, the scene is forced to
                                        // ActionFreeze so that sceneHasEnded follows the NOCHOICE
                                        // answer. The vibration values are zeroed and sent on a
                                        // later frame to stop the motors.
                                        if (myScenes.hasFlashingStopped)
                                        {
                                            myScenes.hasFlashingStopped = false;
                                            currentSceneType = sceneType.ActionFreeze;
                                            sceneHasEnded();

                                            myScenes.vibrateA = 0.0f;
                                            myScenes.vibrateB = 0.0f;


                                            processVibration = true;
                                            
                                        }
                                        else
                                        {
                                            switch (currentSceneType)
                                            {

                                                // The first press while text or animation is still
                                                // running only completes it through wrapUpAnimation.
                                                // A press after that ends the scene.
                                                case sceneType.Continue:
                                                    if (myGamePad.padAPressed)
                                                    {
                                                        if (isAnimationIsFinished)
                                                            sceneHasEnded();
                                                        else
                                                            wrapUpAnimation();
                                                    }
                                                    break;

                                                // Capture and still scenes end on Start once
                                                // animation is done. This is reached only when the
                                                // Start check above did not already switch the scene
                                                // to ExitToPDA.
                                                case sceneType.PDAStartCapture:
                                                    if ((myGamePad.pressStart) && isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;

                                                case sceneType.PDAStartStill:
                                                    if ((myGamePad.pressStart) && isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;

                                                // Starts PDAGame directly without ending the scene.
                                                // When PDAGame finishes, the return block above
                                                // calls sceneHasEnded, which then follows the first
                                                // selectable answer.
                                                case sceneType.PDAInputThenContinue:
                                                    if ((myGamePad.pressStart) && isAnimationIsFinished)
                                                    {
                                                        isActive = false;
                                                        myPDAGame.isActive = true;
                                                        myPDAData.returnRefCode = myPDAData.currentStory.displayStateId;
                                                        myPDAGame.start();

                                                    }
                                                    break;

                                                // Ends on Start even while animation is still
                                                // running.
                                                case sceneType.PDAStartInputCaptureVideoLoop:
                                                    if ((myGamePad.pressStart))
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;

                                                // Up and down move the highlight with wraparound.
                                                // With 3 answers, down from 3 gives 1 and up from 1
                                                // gives 3. Each move queues a click and rebuilds the
                                                // answer text. With no answers the stick is ignored.
                                                case sceneType.Dialogue:
                                                    if (myGamePad.padAPressed)
                                                    {
                                                        if (isAnimationIsFinished)
                                                            sceneHasEnded();
                                                        else
                                                            wrapUpAnimation();
                                                    }
                                                    else if (((myGamePad.joyLeftDirection == "S") ||
                                                            (myGamePad.joyLeftDirection == "N")) && (questionsAvailable != 0))
                                                    {
                                                        myScenes.playTheseSFX.Add("UI_Clicks14");

                                                        if (myGamePad.joyLeftDirection == "S")
                                                        {
                                                            if (questionSelected == questionsAvailable)
                                                                questionSelected = 1;
                                                            else
                                                                questionSelected++;
                                                        }
                                                        else if (myGamePad.joyLeftDirection == "N")
                                                        {
                                                            if (questionSelected == 1)
                                                                questionSelected = questionsAvailable;
                                                            else
                                                                questionSelected--;
                                                        }
                                                        updateQuestionSelected();
                                                    }
                                                    break;

                                                // Pass-through types need no input and end as soon
                                                // as animation finishes.
                                                case sceneType.PassThruNewScene:
                                                    if (isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;
                                                case sceneType.MenuPassThru:
                                                    if (isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;

                                                case sceneType.PassThru:
                                                    if (isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;

                                                // videoPlaying is cleared before the scene ends, so
                                                // Draw stops showing the held last frame.
                                                case sceneType.VideoPlayStopContinue:
                                                    if (myGamePad.padAPressed)
                                                    {
                                                        if (isAnimationIsFinished)
                                                        {
                                                            videoPlaying = false;
                                                            sceneHasEnded();
                                                        }
                                                        else
                                                        {
                                                            wrapUpAnimation();
                                                        }
                                                    }
                                                    break;

                                                // Same handling as Dialogue, with video drawing
                                                // switched off when the scene ends.
                                                case sceneType.VideoLoopBasicDialogue:
                                                    if (myGamePad.padAPressed)
                                                    {
                                                        if (isAnimationIsFinished)
                                                        {
                                                            videoPlaying = false;
                                                            sceneHasEnded();
                                                        }
                                                        else
                                                        {
                                                            wrapUpAnimation();
                                                        }
                                                    }
                                                    else if (((myGamePad.joyLeftDirection == "S") ||
                                                            (myGamePad.joyLeftDirection == "N")) && (questionsAvailable != 0))
                                                    {
                                                        myScenes.playTheseSFX.Add("UI_Clicks14");

                                                        if (myGamePad.joyLeftDirection == "S")
                                                        {
                                                            if (questionSelected == questionsAvailable)
                                                                questionSelected = 1;
                                                            else
                                                                questionSelected++;
                                                        }
                                                        else if (myGamePad.joyLeftDirection == "N")
                                                        {
                                                            if (questionSelected == 1)
                                                                questionSelected = questionsAvailable;
                                                            else
                                                                questionSelected--;
                                                        }
                                                        updateQuestionSelected();
                                                    }
                                                    break;

                                                // Unlike Dialogue, a press while animation is still
                                                // running is ignored instead of completing it.
                                                case sceneType.MenuBasicDialogue:
                                                    if (myGamePad.padAPressed && isAnimationIsFinished)
                                                    {
                                                            videoPlaying = false;
                                                            sceneHasEnded();
                                                    }

                                                    else if (((myGamePad.joyLeftDirection == "S") ||
                                                            (myGamePad.joyLeftDirection == "N")) && (questionsAvailable != 0))
                                                    {
                                                        myScenes.playTheseSFX.Add("UI_Clicks14");

                                                        if (myGamePad.joyLeftDirection == "S")
                                                        {
                                                            if (questionSelected == questionsAvailable)
                                                                questionSelected = 1;
                                                            else
                                                                questionSelected++;
                                                        }
                                                        else if (myGamePad.joyLeftDirection == "N")
                                                        {
                                                            if (questionSelected == 1)
                                                                questionSelected = questionsAvailable;
                                                            else
                                                                questionSelected--;
                                                        }
                                                        updateQuestionSelected();
                                                    }
                                                    break;

                                                case sceneType.PDAPssThru:
                                                    if (isAnimationIsFinished)
                                                    {
                                                        sceneHasEnded();
                                                    }
                                                    break;
                                                // A Condition entry has nothing to show and is
                                                // resolved on the next active frame.
                                                case sceneType.Condition:
                                                    sceneHasEnded();
                                                    break;
                                                // After the fade-out finishes, control passes to
                                                // PDAGame with this entry's display id as the return
                                                // code.
                                                case sceneType.ExitToPDA:
                                                    if (isAnimationIsFinished)
                                                    {
                                                        myScenes.playTheseSFX.Add("ArcadeAction05");

                                                        isActive = false;
                                                        myPDAGame.isActive = true;
                                                        myPDAData.returnRefCode = myPDAData.currentStory.displayStateId;
                                                        myPDAGame.start();
                                                    }
                                                    break;

                                            }
                                        }
                                    }
                            }

                                // The saving message stays up for saveDisplayBaseIncrement frames.
                                // After that it is hidden only if the selector's async result
                                // reports completion; otherwise it stays up another 100 frames.
                                // For example, the first save shows for 200 frames and later ones
                                // for 60.
                                if (showSaveText)
                                {
                                    if (showSaveCounter == 0) showSaveCounter = saveDisplayBaseIncrement;

                                    showSaveCounter--;

                                    saveDisplayString = "Saving Game";
                                    saveTextIncrementCheat++;
                                    if (saveTextIncrementCheat < 10)
                                        saveDisplayString = "Saving Game";
                                    else if (saveTextIncrementCheat < 20)
                                        saveDisplayString = "Saving Game.";
                                    else if (saveTextIncrementCheat < 30)
                                        saveDisplayString = "Saving Game..";
                                    else if (saveTextIncrementCheat < 40)
                                        saveDisplayString = "Saving Game...";
                                    else saveTextIncrementCheat = 0;

                                    if (showSaveCounter < 1)
                                    {
                                        if (result.IsCompleted)
                                        {
                                            showSaveText = false;
                                            showSaveCounter = 0;
                                            saveDisplayBaseIncrement = 60;
                                        }
                                        else showSaveCounter = 100;
                                    }
                                }


                                // Runs last, so the input checks in the next frame see this
                                // frame's animation state.
                                processDisplay(gameTime.ElapsedGameTime.TotalMilliseconds);
                            }
            

            //Always Process defferedSFX
            if (playDefferedSFX.Count > 0)
            {
                foreach (string s in playDefferedSFX)
                {
                    // An unknown cue name makes GetCue throw. The name is logged and the
                    // "GunBurst" cue plays in its place.
                    try
                    {
                        engineSound = soundBank.GetCue(s);
                        engineSound.Play();
                    }
                    catch
                    {
                        Console.WriteLine("Bad Sound file = " + s);
                        engineSound = soundBank.GetCue("GunBurst");
                        engineSound.Play();

                    }
                }
                playDefferedSFX.Clear();
            }
            

            // XACT needs the engine updated every frame for cues to start, stop and advance.
            audioEngine.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Sets finishAnimationNow on every text block and queues a beep. The scene itself ends
        /// only on a later press, once isAnimationIsFinished is true.
        /// </summary>
        private void wrapUpAnimation()
        {
            myScenes.playTheseSFX.Add("Arcade Beep 02");
            foreach (DisplaySpriteText v in mySpriteText)
            {
                v.finishAnimationNow = true;
            }
        }

        /// <summary>
        /// Recomputes isAnimationIsFinished for the frame. It starts from each display set's own
        /// result, then SceneData's fade check, then the video state, and finally any sprite text
        /// still drawing forces it to false. On the way it updates the rectangles of frame-animated
        /// sprites, runs fades, flashes and timed sounds, and starts the next queued video.
        /// </summary>
        private void processDisplay(double ellapsedTime)
        {

            foreach (DisplayCurrentNew dS in myDisplayList)
            {

              // Each display set overwrites the flag, so the last set's result is the one that
              // carries on. Whenever a set reports finished while videos are listed, playback
              // stops and the video list is cleared.
              isAnimationIsFinished = dS.processDisplay(ellapsedTime);

              if (isAnimationIsFinished && (myVideoList.Count > 0))
              {
                  stopVideo();
                  myVideoList.Clear();
                    videoPlaying = false;
              }


                foreach (StoryMakerWPF.ImageGroup imageG in dS.myImageGroup)
                {
                    foreach (StoryMakerWPF.BaseSpriteData baseData in imageG.spriteData)
                        {
                            // The rectangle key is the base image name plus the padded frame, for
                            // example "Walk_00007" for frame 7. Every frame needs an entry in the
                            // rectangle files, because the indexer throws for a missing key.
                            if (baseData.isFrameAnimated)
                            {
                                framePadder = "_" + baseData.currentFrameNumber.ToString("00000");
                                baseData.spriteRect = spriteSourceRectangles[baseData.baseImageName + framePadder];
                            }
                        }
                }
            }

            myScenes.fadeLogic();
            myScenes.doFlash(ellapsedTime);
            myScenes.doSoundEvent();
            isAnimationIsFinished = myScenes.checkFadeAnimation(isAnimationIsFinished);

            if (myVideoList.Count() > 0)
            {
                // A looping video is restarted whenever it is not playing, and it counts as
                // finished so the scene still accepts input.
                if (videoIsLooping)
                {
                    delayTextDraw = false;
                    isAnimationIsFinished = true;
                    videoPlayer.IsLooped = true;

                    if (videoPlayer.State != MediaState.Playing)
                    {
                        videoPlayer.Play(myVideoFile);
                    }
                }
                else
                {
                    // A non-looping video holds the scene until it stops.
                    isAnimationIsFinished = false;
                }

                 if ((videoPlayer.State == MediaState.Stopped) && (!videoIsLooping))
                 {
                    videoPlayer.IsLooped = false;
                    videoPlaying = false;
                    // Only playOrder currentVideoPlaying + 1 is tried, because the break after the
                    // inner loop leaves the for loop after its first pass. Play orders therefore
                    // run without gaps: orders 1, 2 and 3 play in sequence, while orders 1 and 3
                    // stop after 1.
                    for (int i = currentVideoPlaying + 1; i < 30; i++)
                    {
                        foreach (VideoData v in myVideoList)
                        {
                            if (v.playOrder == i)
                            {
                                // A repeatPlay entry loads and starts nothing new. The flags below
                                // are still set, so the current player and file carry on as the
                                // next video.
                                if (!v.repeatPlay)
                                {
                                    myVideoFile = Content.Load<Video>("Video/" + v.videoNamePhysical);
                                    videoPlayer.Play(myVideoFile);
                                    isFirstPlay = true;
                                }
                                else
                                {
                                    Console.WriteLine("repeat play for " + v.videoName);
                                }
                                videoPlaying = true;
                                isAnimationIsFinished = false;
                                videoPosition = v.position;
                                videoOrder = v.order;
                                currentVideoPlaying = i;

                                // For a looping entry, currentVideoPlaying is set to i - 1 so that
                                // a later search starts at i again.
                                if (v.videoPlayType == VideoData.VideoPlayType.Loop)
                                {
                                    delayTextDraw = false;
                                    videoIsLooping = true;
                                    isAnimationIsFinished = true;
                                    currentVideoPlaying = i-1;

                                   if (isFirstVideoLoop)
                                    {
                                        isFirstVideoLoop = false;
                                        videoIsLooping = true;
                                    }
                                    else
                                    {
                                        videoIsLooping = true;
                                        isFirstPlay = false;
                                    }
                                }
                                else
                                {
                                    videoIsLooping = false;
                                }

                               break;
                            }
                        }
                        break;
                    }

                    // No next video was found. These scene types keep the last frame on screen and
                    // count as finished; all others clear the list, replace the player and reset
                    // the order.
                    if (!videoPlaying)
                    {
                        if ((currentSceneType == sceneType.VideoPlayStopContinue) ||
                           (currentSceneType == sceneType.PDAStartCapture) ||
                           (currentSceneType == sceneType.VideoLoopBasicDialogue) ||
                           (currentSceneType == sceneType.Continue) ||
                           (currentSceneType == sceneType.MenuBasicDialogue))
                        {
                            delayTextDraw = false;
                            videoPlaying = true; //Just says that there is a video left that has finished, but video still on screen
                            isAnimationIsFinished = true;
                        }
                        else
                        {
                            myVideoList.Clear();
                            videoPlayer = new VideoPlayer();
                            currentVideoPlaying = 0;
                            isAnimationIsFinished = true;
                        }
                    }
                    
                 }
            }

            // Any text block still typing out keeps the scene unfinished.
            foreach (DisplaySpriteText ss in mySpriteText)
            {
                if (!ss.isFinishedDrawing) isAnimationIsFinished = false;
            }
        }

  
        /// <summary>
        /// Rebuilds the on-screen text for the current entry. Dialogue entries get header and body
        /// at y 500 plus a yellow answer block at (270, 510). Menu dialogues do the same on copies
        /// whose text changeSaveTextForDialogue rewrites. PassThru entries with certain display ids
        /// show the case-day header. Every other entry shows only header and body.
        /// </summary>
        private void addNewSpriteText()
        {
            mySpriteText.Clear();

            DisplaySpriteText myText = new DisplaySpriteText();
            float yPosQuestion = 510;
            string consolidatedText = "";

            if ((myPDAData.currentStory.sceneType == "BasicDialogue") ||
                (myPDAData.currentStory.sceneType == "VideoLoopBasicDialogue"))
            {
                yPosQuestion = 500;
                myText.addTextRawAdjustByLine(myPDAData.currentStory.headerText + " " + myPDAData.currentStory.bodyText, Color.White, new Vector2(250, yPosQuestion), true, myFont, 800, 34);
                mySpriteText.Add(myText);

                yPosQuestion = 510;
                consolidatedText = "";

                // questionsModified comes from questionListAdjusted. Update and sceneHasEnded
                // index into this list by questionSelected, not into questions.
                myPDAData.currentStory.questionsModified = myPDAData.questionListAdjusted(myPDAData.currentStory.questions);
                questionsAvailable = myPDAData.currentStory.questionsModified.Count();

                // The selection restarts on the first answer, or at 0 when there are none, which
                // also hides the arrow.
                if (questionsAvailable == 0)
                    questionSelected = 0;
                else
                    questionSelected = 1;

                // The first answer has no indent and every later one gets five spaces. For answers
                // "Yes" and "No" the block is "Yes", a newline, then "     No", which matches
                // questionSelected = 1.
                foreach (QuestionData q in myPDAData.currentStory.questionsModified)
                {
                    if (consolidatedText.Length != 0)
                    {
                        consolidatedText = consolidatedText + Environment.NewLine;
                        consolidatedText = consolidatedText + "     " + q.questionText;
                    }
                    else
                    {
                        consolidatedText = q.questionText;
                    }
                }

                myText = new DisplaySpriteText();
                myText.isQuestion = true;

                myText.addTextRaw(consolidatedText, Color.Yellow, new Vector2(270, yPosQuestion), false, myFont, 800);
                mySpriteText.Add(myText);


            }
            else if (myPDAData.currentStory.sceneType == "MenuBasicDialogue")
            {
                yPosQuestion = 500;
                myText.addTextRawAdjustByLine(myPDAData.currentStory.headerText + " " + myPDAData.currentStory.bodyText, Color.White, new Vector2(250, yPosQuestion), true, myFont, 800, 34);
                mySpriteText.Add(myText);

                yPosQuestion = 510;
                consolidatedText = "";

            
                // ConvertAll makes new QuestionData objects carrying only id, questionText,
                // sceneId and variableAdded. The variableAdded list itself is the same list object
                // as the original's.
                myPDAData.currentStory.questionsModified = myPDAData.questionListAdjusted(myPDAData.currentStory.questions).ConvertAll(q => new QuestionData { id = q.id, questionText = q.questionText, sceneId = q.sceneId, variableAdded = q.variableAdded });
                questionsAvailable = myPDAData.currentStory.questionsModified.Count();


                if (questionsAvailable == 0)
                    questionSelected = 0;
                else
                    questionSelected = 1;

                foreach (QuestionData q in myPDAData.currentStory.questionsModified)
                {
                    // Slot labels go on the copies above, so the chapter's questions keep their
                    // raw slot text for the next display.
                    q.questionText = changeSaveTextForDialogue(q.questionText);


                    if (consolidatedText.Length != 0)
                    {
                        consolidatedText = consolidatedText + Environment.NewLine;
                        consolidatedText = consolidatedText + "     " + q.questionText;
                    }
                    else
                    {
                        consolidatedText = q.questionText;
                    }
                }

                myText = new DisplaySpriteText();
                myText.isQuestion = true;

                myText.addTextRaw(consolidatedText, Color.Yellow, new Vector2(270, yPosQuestion), false, myFont, 800);
                mySpriteText.Add(myText);



            }
            else if ((myPDAData.currentStory.sceneType == "PassThru") && (checkBeginDayIt(myPDAData.currentStory.displayStateId)))
            {
                // Shown instead of the entry text when checkBeginDayIt accepts the display id; the
                // day number comes from currentCaseDay.
                myText.addTextRaw("Case: 7512FA - Day " + myPDAData.currentCaseDay.ToString(), Color.White, new Vector2(250, yPosQuestion), true, myFont, 800);
                mySpriteText.Add(myText);
            }
            else
            {
                myText.addTextRaw(myPDAData.currentStory.headerText + " " + myPDAData.currentStory.bodyText, Color.White, new Vector2(250, yPosQuestion), true, myFont, 800);
                mySpriteText.Add(myText);
            }

        }


        /// <summary>
        /// Takes everything after the sixth character as a save id. If that tail is "2" and
        /// saveList has id 2, the result is "SAVE 2  -  Last Save = " plus that save's local time;
        /// without such a save it is "SAVE 2  -  Empty Slot". Texts of six characters or fewer, or
        /// with a non-numeric tail, go to the catch and return an error string that includes the
        /// original text.
        /// </summary>
        private string changeSaveTextForDialogue(string text)
        {
            try
            {
                string newText = text.Substring(6);
                int i = System.Convert.ToInt32(newText);

                foreach (GameBaseSaveData.saveListBasic s in myGameBaseSaveData.saveList)
                {
                    if (i == s.id)
                    {
                        return "SAVE " + newText + "  -  Last Save = " + s.saveDateTime.ToLocalTime();
                    }
                }

                return "SAVE " + newText + "  -  Empty Slot";
            }
            catch
            {
                return "Error converting Save Id" + text;
            }
        }



        /// <summary>
        /// Opens the message box for currentError when no Guide UI is showing, after zeroing the
        /// vibration values. The code is kept so that updateError, run as the box's callback, knows
        /// which box was answered; while a box is open no new one is opened. Codes 7 and 12 act at
        /// once and clear themselves. Any exception is swallowed and the code is left as it was.
        /// </summary>
        private void currentErrorDisplay()
        {
            try
            {
                if ((currentError != 0) && !Guide.IsVisible)
                {
                    myScenes.vibrateA = 0.0f;
                    myScenes.vibrateB = 0.0f;

                    if (currentError == 1) // No Storage Device Selected
                    {
                        // Button 0 here and in the other boxes is the first entry of the list, and
                        // updateError branches on that index.
                        Guide.BeginShowMessageBox(myPlayer,
                                                "No Storage Device Selected",
                                                "You did not select a device.  Without a device, you will not be able to play this game.",
                                                new List<string> { "Yes. Select new device.", "Exit Game" },
                                                0,
                                                MessageBoxIcon.None,
                                                updateError,
                                                null);

                    }
                    else if (currentError == 2) // Suddently removed Device
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Storage Device Removed",
                                                    "Do not remove storage device while playing game.  This can cause your saved files to become corrupt.  To protect saved data, game will now exit.",
                                                    new List<string> { "EXIT" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 3) // Error Loading File
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Loading Settings Error",
                                                    "Sorry - an error occured loading you settings.  Default settings will be used and previous data has been lost.",
                                                    new List<string> { "OK" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 4) // Error losing game controller mid-game
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Controller Disconnected",
                                                    "Please reconnect your controller to continue the game.",
                                                    new List<string> { "OK" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 5) // No store device selected but trying to save game
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Warning - Not Saving Game",
                                                    "Saving has been disabled during this game session.  Please quit and restart to allow saves.",
                                                    new List<string> { "OK" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 6) // ANON user
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Warning - User is not signed in.",
                                                    "Sorry - Game needs a valid profile to save games.",
                                                    new List<string> { "Sign In", "Exit Game" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);


                    }
                    else if (currentError == 7) // Sign In Issue
                    {
                        // Opens the sign-in panel for one pane and clears the code immediately,
                        // without waiting for a callback.
                        Guide.ShowSignIn(1, false);
                        currentError = 0;
                    }
                    else if (currentError == 8) // User has been logged off
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Warning - Active user has logged off.",
                                                    "Sorry - I will now exit the current game.",
                                                    new List<string> { "Exit Game" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 10) // Pause Menu
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Game Options",
                                                    "You have paused the game.  Please select on of the following options.",
                                                    new List<string> { "Save Game", "Quit Current Game"},
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 11) // Pause Menu -- Trial Mode
                    {
                        Guide.BeginShowMessageBox(myPlayer,
                                                    "Game Options - Trial Mode",
                                                    "You have paused the game.  Please select on of the following options.  Saving game is limited in trial edition.",
                                                    new List<string> { "Purchase Game","Quit Current Game" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                    }
                    else if (currentError == 12) // Purchase Game
                    {
                        // Opens the marketplace when the claimed pad's gamer may buy content,
                        // otherwise an informational box. The code is cleared right away, and the
                        // box's callback then has nothing left to act on.
                        SignedInGamer g = Gamer.SignedInGamers[myPlayer];
                        if (g.Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(myPlayer);
                        }
                        else
                        {
                            Guide.BeginShowMessageBox(myPlayer,
                                                    "Profile Limitation",
                                                    "Sorry - This profile does not have the ability to make purchases.",
                                                    new List<string> { "OK" },
                                                    0,
                                                    MessageBoxIcon.None,
                                                    updateError,
                                                    null);
                        }
                        currentError = 0;
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Callback for the boxes from currentErrorDisplay. It clears currentError and acts on the
        /// button index from EndShowMessageBox, where null means no button was chosen. Code 1: 0
        /// reselects a device, anything else exits. Code 6: 0 goes to sign-in (code 7) and forgets
        /// the pad; 1 exits. Code 10: 0 saves, 1 quits. Code 11: 0 goes to purchase (code 12), 1
        /// quits. Codes 2 and 8 exit, 3 and 4 continue, 5 turns saving off.
        /// </summary>
        private void updateError(IAsyncResult result)
        {
            int? choice;

            if (currentError == 1) // No Storage Device Selected
            {
                currentError = 0;
                choice = Guide.EndShowMessageBox(result);

                // For code 1 a null choice falls into the else branch too, so closing the box
                // without choosing also exits.
                if ((choice == 0) && choice != null)
                {
                    // Back to "F", so storageLocal opens the device selector again on the next
                    // frame.
                    loadType = "F";
                    isStorageOperationPending = false;
                    storageDevice = null;
                }
                else
                {
                    currentError = 0;
                    Exit();

                }
            }
            else if (currentError == 2) // Suddently removed Device
            {
                currentError = 0;
                Exit();

            }
            else if (currentError == 3) // Error Loading File
            {
                currentError = 0;
                //Just continue on
            }
            else if (currentError == 4) // Error Losing controller mid-game
            {
                currentError = 0;
                //Just continue on
            }
            else if (currentError == 5) // No store device selected but trying to save game
            {
                currentError = 0;
                //Just continue on - can't save though...
                disableSaves = true;
                // Storage goes idle; a later SAVE or DOSAVENOW command sets "SAVEGAME" again.
                loadType = "X";
            }
            else if (currentError == 6)
            {
                currentError = 0;
                
                choice = Guide.EndShowMessageBox(result);

                if ((choice == 0) && choice != null)
                {
                    currentError = 7;
                    // gamePadEvents then waits for a pad to press A again before doing anything
                    // else.
                    foundPlayer = false;
                }
                else if ((choice != null) && (choice == 1))
                {
                    Exit();
                }
            }
            else if (currentError == 8)
            {
                currentError = 0;
                Exit();
            }
            else if (currentError == 10)
            {
                currentError = 0;

                choice = Guide.EndShowMessageBox(result);

                if ((choice == 0) && choice != null)
                {
                    loadType = "SAVEGAME";
                }
                else if ((choice != null) && (choice == 1))
                {
                    Exit();
                }
            }

            else if (currentError == 11)
            {
                currentError = 0;

                choice = Guide.EndShowMessageBox(result);

                if ((choice == 0) && choice != null)
                {
                    currentError = 12;
                }
                else if ((choice != null) && (choice == 1))
                {
                    Exit();
                }
            }
        }







        /// <summary>
        /// Claims the first pad, from One to Four, whose A button is down. On Xbox that pad needs a
        /// signed-in gamer (code 6 is raised every frame until there is one); elsewhere any profile
        /// is accepted. Finding the profile starts storage by setting loadType to "F". From then on
        /// the claimed pad's buttons, sticks and d-pad go to GamePadControl every frame, and a
        /// disconnect raises code 4.
        /// </summary>
        private void gamePadEvents(double elapsedTime)
        {

            if (!foundPlayer)
            {
                for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; ++player)
                {
                    if (GamePad.GetState(player).Buttons.A == ButtonState.Pressed)
                    {
                        myPlayer = player;
                        foundPlayer = true;
                        break;
                    }
                }
            }
            else if (foundPlayer && !foundProfile)
            {
                if (Environment.OSVersion.Platform == PlatformID.Xbox)
                {
                    SignedInGamer g = Gamer.SignedInGamers[myPlayer];
                    if (g != null)
                    {
                        foundProfile = true;
                        loadType = "F";
                    }
                    else currentError = 6;
                }
                else
                {
                    foundProfile = true;
                    loadType = "F";
                }
                
            }

            if (foundProfile)
            {
                myGamePad.getCurrentGamePad(GamePad.GetState(myPlayer).Buttons,
                                            GamePad.GetState(myPlayer).ThumbSticks,
                                            GamePad.GetState(myPlayer).DPad,
                                            myPlayer,
                                            elapsedTime);

                if (!GamePad.GetState(myPlayer).IsConnected && foundPlayer)
                {
                    currentError = 4;
                }
            }
        }

        /// <summary>
        /// True only for display ids 77, 108 and 109. For PassThru entries with these ids,
        /// addNewSpriteText shows the case-day header instead of the entry text.
        /// </summary>
        private bool checkBeginDayIt(int displayId)
        {
            if ((displayId == 77) || (displayId == 108) || (displayId == 109))
                return true;
            else return false;
        }





        /// <summary>
        /// Replaces the isQuestion text block with one in which only the highlighted answer loses
        /// its five-space indent. With three answers and questionSelected 2, the lines read "
        /// A", "B", "     C". The removal loop breaks right after Remove, so the list is not
        /// enumerated after it changes.
        /// </summary>
        private void updateQuestionSelected()
        {

            foreach (DisplaySpriteText ss in mySpriteText)
            {
                if (ss.isQuestion)
                {
                    mySpriteText.Remove(ss);
                    break;
                }
            }


            int c = 0;
            string consolidatedText = "";
            float yPosQuestion = 510;

            // c counts answers from 1 so it can be compared with the 1-based questionSelected.
            foreach (QuestionData q in myPDAData.currentStory.questionsModified)
            {
                c++;
                if (consolidatedText.Length != 0)
                {
                    consolidatedText = consolidatedText + Environment.NewLine;
                }

                if (c == questionSelected)
                    consolidatedText = consolidatedText + q.questionText;
                else
                    consolidatedText = consolidatedText + "     " + q.questionText;

            }

            DisplaySpriteText myText = new DisplaySpriteText();
            myText.isQuestion = true;

            myText.addTextRaw(consolidatedText, Color.Yellow, new Vector2(270, yPosQuestion), false, myFont, 800);
            mySpriteText.Add(myText);

        }


        /// <summary>
        /// Follows the first answer that has no NOCHOICE variable: applies its variables, makes its
        /// target entry current, selects the scene and rebuilds the text. If every answer carries
        /// NOCHOICE, nothing changes.
        /// </summary>
        private void updateInteractionResults()
        {
            foreach (QuestionData q in myPDAData.currentStory.questions)
            {
                if (isThisAvailable(q.variableAdded))
                {
                    processVariables(q.variableAdded);
                    getCurrentStory(q.sceneId);
                    myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                    addNewSpriteText();
                    break;
                }
            }
        }

        /// <summary>
        /// False when the list holds a NOCHOICE variable. An empty list counts as available.
        /// </summary>
        private bool isThisAvailable(List<VariableData> variableList)
        {
            foreach (VariableData q in variableList)
            {
                if (q.variableName == "NOCHOICE")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On the first call, starts a fade-out and returns true when any answer of the current
        /// entry carries FADEOUT. With pendingFadeOut already set it returns false, so the second
        /// sceneHasEnded call goes ahead with the transition.
        /// </summary>
        private bool checkForFadeOut()
        {
            if (pendingFadeOut) return false;

            foreach (QuestionData q in myPDAData.currentStory.questions)
            {
                foreach (VariableData qe in q.variableAdded)
                {
                    if (qe.variableName=="FADEOUT")
                    {
                        myScenes.addFadeOut(myDisplayList);
                        return true;
                    }
                }

            }

            return false;
        }


        /// <summary>
        /// Stops the player unless it is already stopped. Exceptions from reading the state are
        /// logged and ignored.
        /// </summary>
        private void stopVideo()
        {
            try
            {
                if (videoPlayer.State != MediaState.Stopped)
                {

                    videoPlayer.Stop();

                }
            }
            catch
            {
                System.Console.WriteLine("Error getting Video State");
            }

        }

        /// <summary>
        /// While the save data is flagged as trial and a profile is known, the flag is refreshed
        /// from Guide.IsTrialMode each frame and the TrialMode variable is added to every save. The
        /// first frame that reads false removes TrialMode from all saves, and the block never runs
        /// again because its own condition is now false.
        /// </summary>
        private void trialGameLogic()
        {
            if (myGameBaseSaveData.isTrialMode && foundProfile)
            {
                myGameBaseSaveData.isTrialMode = Guide.IsTrialMode;

                if (!myGameBaseSaveData.isTrialMode)
                {
                    myGameBaseSaveData.removeAllVariables("TrialMode");
                }
                else
                {
                    myGameBaseSaveData.addAllVariables("TrialMode", true);
                }
            }
        }      
        
        /// <summary>
        /// Moves the story to its next entry according to currentSceneType, after stopping any
        /// video and resetting the per-scene counters. If an answer of the current entry carries
        /// FADEOUT, only the fade starts and the switch is skipped. Update calls this again once
        /// the fade has finished.
        /// </summary>
        private void sceneHasEnded()
        {
            debugShowIDText = false;

            myPDAData.debugDumpVars();

            videoIsLooping = false;
            myPDAData.displayAddedValue = false;

            stopVideo();
            pendingFadeOut = checkForFadeOut();
            // The counters are zeroed so that the "Added" banner built by displayAddType reflects
            // only what this transition's variables add.
            myPDAData.newDataCount = 0;
            myPDAData.newThreadCount = 0;
            myPDAData.newResearchCount = 0;
            myPDAData.newHypothesis = 0;
            myPDAData.isFBIWorkCompleted = false;



            if (!pendingFadeOut)
            {
                currentVideoPlaying = 0;

                switch (currentSceneType)
                {
                    // The answer is chosen by updateInteractionResults and the player is stopped
                    // again before the click is queued.
                    case sceneType.Continue:
                        updateInteractionResults();
                        videoPlayer.Stop();
                        myScenes.playTheseSFX.Add("simpleClick");
                        break;
                    case sceneType.PassThru:
                        // Only the first answer is used. Its target entry is made current before
                        // its variables are applied.
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            getCurrentStory(q.sceneId);
                            processVariables(q.variableAdded);
                            break;
                        }
                        addNewSpriteText();
                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                        break;
                    case sceneType.Dialogue:
                        // c counts answers from 1 to match questionSelected. With questionSelected
                        // at 0, no answer matches and the story stays where it is.
                        int c = 0;
                        foreach (QuestionData q in myPDAData.currentStory.questionsModified)
                        {
                            c++;

                            if (c == questionSelected)
                            {
                                processVariables(q.variableAdded);
                                questionSelected = 0;
                                questionsAvailable = 0;
                                getCurrentStory(q.sceneId);
                                addNewSpriteText();
                                myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                myScenes.playTheseSFX.Add("blip1");
                                break;
                            }

                        }
                        break;
                    case sceneType.ActionFreeze:
                        // The break leaves only the variable loop, so every answer carrying
                        // NOCHOICE is applied in turn, in list order.
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            foreach (VariableData qe in q.variableAdded)
                            {
                                if (qe.variableName == "NOCHOICE")
                                {
                                    processVariables(q.variableAdded);
                                    questionSelected = 0;
                                    questionsAvailable = 0;
                                    getCurrentStory(q.sceneId);
                                    addNewSpriteText();
                                    myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                    break;
                                }
                            }
                        }
                        break;
                    case sceneType.PassThruNewScene:
                        // The first answer's text names the chapter file to load and its sceneId
                        // is the entry to start at.
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                        processVariables(q.variableAdded);
                        loadNewScene(q);
                        break;
                        }
                        break;
                
                    case sceneType.MenuPassThru:
                        // Switches to the player data returned by getCurrentGame and resumes the
                        // music cue stored in it. The saved chapter is then loaded at its saved
                        // entry through a question built from the chapter name and scene id. A
                        // missing cue is only logged.
                        myPDAData = myGameBaseSaveData.getCurrentGame();
                        myPDAGame.myPDAData = myPDAData;
                        QuestionData myq = new QuestionData();

                        myq.sceneId = myPDAData.currentStory.sceneId;
                        myq.questionText = myPDAData.currentStory.chapter;
                        try
                        {
                            engineSoundMusic = soundBankMusic.GetCue(myPDAData.currentMusicPlaying);

                            engineSoundMusic.Play();
                        }
                        catch
                        {
                            Console.WriteLine("Missing music file 12331" + myPDAData.currentMusicPlaying);
                        }
                       
                        loadNewScene(myq);
                        break;


                    case sceneType.VideoPlayStopContinue:
                        // Moves to the first answer's target entry without applying any of its
                        // variables.
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            getCurrentStory(q.sceneId);
                            break;
                        }
                        addNewSpriteText();
                        myScenes.playTheseSFX.Add("simpleClick");
                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());




                        break;

                    case sceneType.VideoLoopBasicDialogue:
                        c = 0;
                        foreach (QuestionData q in myPDAData.currentStory.questionsModified)
                        {
                            c++;
                            if (c == questionSelected)
                            {
                                processVariables(q.variableAdded);
                                questionSelected = 0;
                                questionsAvailable = 0;
                                getCurrentStory(q.sceneId);
                                addNewSpriteText();
                                myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                break;
                            }
                        }
                        break;

                    case sceneType.MenuBasicDialogue:
                        c = 0;
                        foreach (QuestionData q in myPDAData.currentStory.questionsModified)
                        {
                            c++;
                            if (c == questionSelected)
                            {
                                processVariables(q.variableAdded);
                                questionSelected = 0;
                                questionsAvailable = 0;
                                getCurrentStory(q.sceneId);
                                addNewSpriteText();
                                myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                break;
                            }
                        }
                        break;

                    case sceneType.PDAStartCapture:
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            getCurrentStory(q.sceneId);
                            processVariables(q.variableAdded);
                            break;
                        }
                        addNewSpriteText();
                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                        break;

                    // Starts the fade towards the PDA and then follows the first selectable
                    // answer. Update's ExitToPDA case takes over only if the scene type is still
                    // ExitToPDA once updateInteractionResults has made the next entry current.
                    case sceneType.PDAStartStill:
                        currentSceneType = sceneType.ExitToPDA;
                        myScenes.addFadeOut(myDisplayList);
                        updateInteractionResults();
                        break;

                    // Advances to the first answer's target and hands control straight to PDAGame,
                    // with the new entry's display id as the return code.
                    case sceneType.PDAPssThru:
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            getCurrentStory(q.sceneId);
                            break;
                        }
                        addNewSpriteText();
                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());

                        isActive = false;
                        myPDAGame.isActive = true;
                        myPDAData.returnRefCode = myPDAData.currentStory.displayStateId;
                        myPDAGame.start();
                        break;


                    // Tries answers in id order, from 1 up to the highest id. An answer matches
                    // when all of its required variables pass checkForVariable, or when it has
                    // none, and the first match is applied. Example: id 1 requires A, which is
                    // absent, and id 2 requires nothing, so id 2 is taken. If nothing matches, the
                    // first answer with an empty variable list is used.
                    case sceneType.Condition:
                        bool foundCondition = false;

                        int maxQuestionId = getMaxQuestionId(myPDAData.currentStory.questions);

                        int requiredVariableCount = 0;

                        for (int i = 1; i <= maxQuestionId; i++)
                        {
                            foreach (QuestionData q in myPDAData.currentStory.questions)
                            {
                                if (q.id == i)
                                {
                                    foundCondition = false;
                                    requiredVariableCount = 0;
                                    foreach (VariableData v in q.variableAdded)
                                    {
                                        if (v.isRequired)
                                        {
                                            requiredVariableCount++;
                                            foundCondition = myPDAData.checkForVariable(v.variableName, v.isNot);
                                            // The first failing required variable rules out this
                                            // answer.
                                            if (!foundCondition) break;
                                           
                                        }

                                    }


                                    if (requiredVariableCount == 0) foundCondition = true; //if no Required variable to find, then always run this condition...

                                    if (foundCondition)
                                    {
                                        Console.WriteLine("Found Condition Match - Start");
                                        Console.WriteLine("Chapter = " + myPDAData.currentStory.chapter + " SceneId=" + myPDAData.currentStory.sceneId.ToString());
                                        Console.WriteLine("Question = " + q.questionText);
                                        foreach (VariableData v in q.variableAdded)
                                        {
                                            if (v.isRequired)
                                            {
                                                Console.WriteLine("Vars Found=" + v.variableName + " " + v.isNot);
                                            }
                                        }
                                        Console.WriteLine("Found Condition Match - Stop");
                                        processVariables(q.variableAdded);
                                        getCurrentStory(q.sceneId);
                                        addNewSpriteText();
                                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                        break;
                                    }
                                }
                            }

                            if (foundCondition) break;
                        }

                        // Also reached when the entry has no answers with an id of 1 or more,
                        // because the id loop then never runs.
                        if (!foundCondition)
                        {
                            foreach (QuestionData q in myPDAData.currentStory.questions)
                            {
                                if (q.variableAdded.Count == 0)
                                {
                                    getCurrentStory(q.sceneId);
                                    addNewSpriteText();
                                    myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                                    break;
                                }
                            }
                        }

                        break;

                    case sceneType.PDAStartInputCaptureVideoLoop:
                        foreach (QuestionData q in myPDAData.currentStory.questions)
                        {
                            getCurrentStory(q.sceneId);
                            processVariables(q.variableAdded);
                            break;
                        }
                        addNewSpriteText();
                        myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());
                        break;

                    case sceneType.PDAInputThenContinue:
                        updateInteractionResults();
                        break;
                }

                Console.WriteLine("Current Story / Scene " + myPDAData.currentStory.sceneId.ToString() + " " + myPDAData.currentStory.displayStateId.ToString());
             }
        }

        /// <summary>
        /// Returns 0 for an empty list or one whose ids are all 0 or less.
        /// </summary>
        private int getMaxQuestionId(List<QuestionData> questionList)
        {
            int maxId = 0;

            foreach (QuestionData q in questionList)
            {
                if (q.id > maxId) maxId = q.id;
            }

            return maxId;
        }


        /// <summary>
        /// Applies an answer's variables in list order. Each name is matched exactly or by prefix,
        /// and the text after a prefix is the argument: "THREAD12" adds thread 12, and "MUSICtheme"
        /// plays that music cue. Any other name that is not a required condition is stored as a
        /// story variable. At the end a Darts cue plays if PDAData set displayAddedValue.
        /// </summary>
        private void processVariables(List<VariableData> variableList)
        {
            int newNumber;
            string s;
            Cue tempCue;
            string t;
            int newNumberFlash;
            int newNumberThread;
            int newNumberData;
            int newNumberResearch;
            int newNumberHypothesis;
            int newRandom;

            foreach (VariableData q in variableList)
            {
                // Working and FADEIN are checked outside the chain below, so they also reach its
                // last branch and are stored as variables when not required.
                if (q.variableName == "Working")
                    myPDAData.doWorking();
                else if (q.variableName == "FADEIN")
                    myScenes.addFadeIn(myDisplayList);

                // "FLASH0" passes 0 to changeFlashTimeSpan, ends flashing and requests vibration.
                // Any other number, such as "FLASH250", passes that value and leaves flashing on.
                // A non-numeric tail is logged, and flashing stays on.
                if (substringSafe(q.variableName, 0, 5) == "FLASH")
                {
                    myScenes.isFlashing = true;
                    try
                    {
                        newNumberFlash = Convert.ToInt32(q.variableName.Substring(5));
                        myScenes.changeFlashTimeSpan(newNumberFlash);

                        if (newNumberFlash == 0)
                        {
                            System.Console.WriteLine("Here = rate = " + newNumberFlash.ToString());
                            processVibration = true;
                            myScenes.isFlashing = false;
                        }

                    }
                    catch
                    {
                        System.Console.WriteLine("Flash Number error " + q.variableName.Substring(5));
                    }
                }
                else if (substringSafe(q.variableName, 0, 5) == "AUDIO")
                {
                    try
                    {
                        s = q.variableName.Substring(5);
                        // alarmLong stops the tracked loops and is played later as a scene sound
                        // event. The three short alarms and FactoryLoop stop the other loops, then
                        // start and track their own cue. GunBurst is scheduled as a sound event,
                        // Stop only stops the loops, and any other name plays once.
                        if (s == "alarmLong")
                        {
                            stopAudio();
                            myScenes.addSoundEvent(s);
                        }
                        else if ((s == "alarmShortA") || (s == "alarmShortB") || (s == "alarmShortC") || (s == "FactoryLoop"))
                        {
                            stopAudio();
                            tempCue = soundBank.GetCue(s);
                            playingLoopQue.Add(tempCue);
                            engineSound = tempCue;
                            engineSound.Play();
                        }
                        else if (s == "GunBurst")
                            myScenes.addSoundEvent(s);
                        else if (s == "Stop")
                        {
                            stopAudio();
                        }
                        else
                        {
                            engineSound = soundBank.GetCue(s);
                            engineSound.Play();
                        }
                    }
                    catch
                    {
                        System.Console.WriteLine("AUDIO Substring  error " + q.variableName.Substring(5));
                    }
                }
                else if (substringSafe(q.variableName, 0, 5) == "MUSIC")
                {
                    t = "";
                    try
                    {
                        // currentMusicPlaying is updated only after GetCue succeeds. MenuPassThru
                        // reads it back to resume the music of a loaded game.
                        t = q.variableName.Substring(5);
                        engineSoundMusic = soundBankMusic.GetCue(t);
                        myPDAData.currentMusicPlaying = t;
                        engineSoundMusic.Play();
                    }
                    catch
                    {
                        System.Console.WriteLine("error music file " + t);
                    }
                }
                else if (substringSafe(q.variableName, 0, 6) == "THREAD")
                {
                    try
                    {
                        // The number after the prefix identifies the thread, data item, research
                        // item or hypothesis that PDAData adds. A non-numeric tail is logged and
                        // skipped.
                        newNumberThread = Convert.ToInt32(q.variableName.Substring(6));
                        myPDAData.addThread(newNumberThread);
                    }
                    catch
                    {
                        System.Console.WriteLine("THREAD Number error " + q.variableName.Substring(5));
                    }
                }
                else if (substringSafe(q.variableName, 0, 4) == "DATA")
                {
                    try
                    {
                        newNumberData = Convert.ToInt32(q.variableName.Substring(4));
                        myPDAData.addToData(newNumberData);
                    }
                    catch
                    {
                        System.Console.WriteLine("THREAD Number error " + q.variableName.Substring(4));
                    }
                }
                else if (substringSafe(q.variableName, 0, 8) == "RESEARCH")
                {
                    try
                    {
                        newNumberResearch = Convert.ToInt32(q.variableName.Substring(8));
                        myPDAData.addToResearch(newNumberResearch);
                    }
                    catch
                    {
                        System.Console.WriteLine("THREAD Number error " + q.variableName.Substring(5));
                    }
                }

                else if (substringSafe(q.variableName, 0, 10) == "HYPOTHESIS")
                {
                    try
                    {
                        newNumberHypothesis = Convert.ToInt32(q.variableName.Substring(10));
                        myPDAData.addHypothesis(newNumberHypothesis);
                    }
                    catch
                    {
                        System.Console.WriteLine("THREAD Number error " + q.variableName.Substring(5));
                    }
                }
                else if (substringSafe(q.variableName, 0, 6) == "RANDOM")
                {
                    // "RANDOM4" passes 4 to getRandomRange. Any R1 to R4 variable is then removed
                    // and only "R" plus the result is added; a result of 3 leaves R3 alone among
                    // the four.
                    try
                    {
                        newRandom = Convert.ToInt32(q.variableName.Substring(6));
                        newRandom = myHelp.getRandomRange(newRandom);
                        myPDAData.removeVariables("R1");
                        myPDAData.removeVariables("R2");
                        myPDAData.removeVariables("R3");
                        myPDAData.removeVariables("R4");
                        myPDAData.addVariables("R" + newRandom.ToString(),false);
                        
                    }
                    catch
                    {
                        System.Console.WriteLine("RANDOM Number error " + q.variableName.Substring(5));
                    }
                }
                else if (q.variableName == "DiveForSafety")
                {
                    // Stops the current effect cue at once. If the scene's pending sound event has
                    // already fired, SafeDiveA is recorded; otherwise the pending sound is
                    // cancelled.
                    if (engineSound.IsPlaying)
                        engineSound.Stop(AudioStopOptions.Immediate);
                    if (myScenes.hasFiredSoundEvent)
                    {
                        myPDAData.addVariables("SafeDiveA", false);
                    }
                    else
                    {
                        myScenes.clearPendingSounds();
                    }
                }
                else if (q.variableName == "PlayGame")
                {

                    // Adds Continue when a save slot is known and MultipleSaves when more than one
                    // save exists, with the answer's isGlobal flag, and points PDAGame at the last
                    // slot.
                    if (myGameBaseSaveData.lastSavedId != -1)
                        myPDAData.addVariables("Continue", q.isGlobal);

                    if (myGameBaseSaveData.saveList.Count > 1)
                        myPDAData.addVariables("MultipleSaves", q.isGlobal);

                    myPDAGame.currentSaveSlot = myGameBaseSaveData.lastSavedId;
                }

                else if (substringSafe(q.variableName, 0, 4) == "SAVE")
                {
                    try
                    {
                        // "SAVE2" selects slot 2, lets addNewSave register the save, and asks
                        // storageLocal to write the file on the next frame.
                        newNumber = Convert.ToInt32(q.variableName.Substring(4));
                        myGameBaseSaveData.lastSavedId = newNumber;

                        myPDAGame.currentSaveSlot = myGameBaseSaveData.lastSavedId;
                        myGameBaseSaveData.addNewSave();
                        loadType = "SAVEGAME";
                    }
                    catch
                    {
                        System.Console.WriteLine("Error 123A-213 converting id " + q.variableName);
                    }

                }
                else if ((q.variableName == "DOSAVENOW") && (myGameBaseSaveData.lastSavedId != -1))
                {
                    // Writes the file again only when a slot is already selected; otherwise this
                    // command does nothing.
                    loadType = "SAVEGAME";

                }
                else if (substringSafe(q.variableName, 0, 5) == "*LOAD")
                {
                    try
                    {
                        // "*LOAD3" only selects slot 3. Loading that slot's data is done by
                        // LOADGAMECURRENT or by a MenuPassThru entry.
                        newNumber = Convert.ToInt32(q.variableName.Substring(5));
                        myGameBaseSaveData.lastSavedId = newNumber;

                        myPDAGame.currentSaveSlot = myGameBaseSaveData.lastSavedId;
                    }
                    catch
                    {
                        System.Console.WriteLine("Error 452-12 converting id " + q.variableName);
                    }

                }

                else if (q.variableName == "SHOWSAVETEXT")
                {
                    showSaveText = true;
                }

                else if (q.variableName == "SHOWSAVETEXTOFF")
                {
                    showSaveText = false;
                }
                
                else if (q.variableName == "LOADGAMECURRENT")
                {
                    myPDAData = myGameBaseSaveData.getCurrentGame();
                    myPDAGame.myPDAData = myPDAData;
                    myPDAGame.currentSaveSlot = myGameBaseSaveData.lastSavedId;
                }
                else if (q.variableName == "GAMEFINISHED")
                {
                   // Makes storageLocal read savegame.sav from the device again on the next frame,
                   // replacing the in-memory save data.
                   loadType = "InitialLoad";
                }
                else if (q.variableName == "OpenHalfWayGame")
                {
                    myGameBaseSaveData.reachedScotch = true;
                }
                else if (q.variableName == "PurchaseGame")
                {
                    currentError = 12;
                }
                else if (q.variableName == "LoadSaveVars")
                {
                    foreach (GameBaseSaveData.saveListBasic s2 in myGameBaseSaveData.saveList)
                    {
                        // Adds one LOADSAVE variable per existing save id, such as LOADSAVE2, so
                        // later Condition entries can test which slots exist.
                        myPDAData.addVariables("LOADSAVE" + s2.id.ToString(), false);
                    }
                }
                else if (!q.isRequired)
                {
                    // Required variables are conditions for Condition entries and are never stored
                    // by this method.
                    myPDAData.addVariables(q.variableName, q.isGlobal);
                }




            }


            if (myPDAData.displayAddedValue)
            {
                engineSound = soundBank.GetCue("Darts");
                engineSound.Play();
            }

        }

        /// <summary>
        /// Returns the first finished characters of value, or value itself when it is shorter.
        /// Every call here passes start 0, so finished is also the length. ("DATA12", 0, 4) gives
        /// "DATA", while ("AUD", 0, 5) gives "AUD", which equals none of the prefixes.
        /// </summary>
        private string substringSafe(string value, int start, int finished)
        {
            int tempLength = finished - start;

            if (value.Length < tempLength) return value;

            try
            {
                return value.Substring(start, finished);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Stops every tracked looping cue at once. The list keeps its entries.
        /// </summary>
        private void stopAudio()
        {
            foreach (Cue c in playingLoopQue)
            {
                engineSound = c;
                engineSound.Stop(AudioStopOptions.Immediate);
            }
        }


        /// <summary>
        /// Makes the first story entry with this sceneId current and maps its sceneType string to
        /// currentSceneType. Video-led types also set delayTextDraw so their text waits for the
        /// video. An id with no entry, or a type string not listed here, leaves currentSceneType
        /// unchanged with delayTextDraw false.
        /// </summary>
        private void getCurrentStory(int id)
        {
            delayTextDraw = false;
            


            foreach (StoryData v in sampleData.myStoryList)
            {
                if (v.sceneId == id)
                {
                    myPDAData.currentStory = v;

                    if (myPDAData.currentStory.sceneType == "BasicDialogue")

                        currentSceneType = sceneType.Dialogue;

                    else if (myPDAData.currentStory.sceneType == "PassThru")
                        currentSceneType = sceneType.PassThru;
                    else if (myPDAData.currentStory.sceneType == "BasicContinue")
                        currentSceneType = sceneType.Continue;
                    else if (myPDAData.currentStory.sceneType == "MenuVolumeControl")
                    {
                        currentSceneType = sceneType.MenuVolumeControl;

                    }
                    else if (myPDAData.currentStory.sceneType == "MenuBasicDialogue")
                    {
                        currentSceneType = sceneType.MenuBasicDialogue;

                    }

                    else if (myPDAData.currentStory.sceneType == "PassThruToNewScene")
                    {
                        currentSceneType = sceneType.PassThruNewScene;

                    }
                    else if (myPDAData.currentStory.sceneType == "MenuPassThru")
                    {
                        currentSceneType = sceneType.MenuPassThru;

                    }

                    else if (myPDAData.currentStory.sceneType == "VideoStartThenStopContinue")
                    {
                        currentSceneType = sceneType.VideoPlayStopContinue;
                        delayTextDraw = true;


                    }
                    
                    else if (myPDAData.currentStory.sceneType == "VideoStopThenStart")
                    {
                        currentSceneType = sceneType.VideoStopThenStart;
                        delayTextDraw = true;

                    }
                    else if (myPDAData.currentStory.sceneType == "VideoLoopBasicDialogue")
                    {
                        currentSceneType = sceneType.VideoLoopBasicDialogue;
                        delayTextDraw = true;
                    }
                    else if (myPDAData.currentStory.sceneType == "Condition")
                        currentSceneType = sceneType.Condition;
                    else if (myPDAData.currentStory.sceneType == "PDAStartInputCapture")
                    {
                        currentSceneType = sceneType.PDAStartCapture;
                        delayTextDraw = false;
                    }
                    else if (myPDAData.currentStory.sceneType == "PDAStartPassThru") // will end sooner that normal
                    {
                        currentSceneType = sceneType.PDAPssThru;
                        delayTextDraw = true;

                    }
                    else if (myPDAData.currentStory.sceneType == "PDAStartInputCaptureVideoLoop")
                    {
                        currentSceneType = sceneType.PDAStartInputCaptureVideoLoop;
                        delayTextDraw = false;
                    }

                    else if (myPDAData.currentStory.sceneType == "PDAStartInputCaptureStill")
                        currentSceneType = sceneType.VideoFrameGrabeDialogue;

                    else if (myPDAData.currentStory.sceneType == "PDAInputThenContinue")
                        currentSceneType = sceneType.PDAInputThenContinue;

                    else if (myPDAData.currentStory.sceneType == "VideoGrabFirstFrame")
                    {
                        currentSceneType = sceneType.Video;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Loads the chapter named by the question's text and starts it at the question's sceneId.
        /// Data, textures and rectangles are loaded first, then the entry, its text and its scene,
        /// and start and finish times are logged to the console.
        /// </summary>
        private void loadNewScene(QuestionData q)
        {
            System.Console.WriteLine("Start Time = " + System.DateTime.Now);

            sampleData = storyIO.loadData(q.questionText);
            LoadCurrentContent();
            getCurrentStory(q.sceneId);
            addNewSpriteText();
            myScenes.selectCurrentScene(myPDAData.currentStory.displayStateId, myDisplayList, myVideoList, loadScene());

            System.Console.WriteLine("Finished Load = " + System.DateTime.Now);

            debugChapterText = q.questionText + " ID:";
        }

        /// <summary>
        /// Passed as the last argument of selectCurrentScene; it is false only when the current
        /// entry is a Condition.
        /// </summary>
        private bool loadScene()
        {
            if (currentSceneType == sceneType.Condition) return false;

            return true;
        }




        /// <summary>
        /// Linear search of the loaded textures, run for every sprite on every Draw. A miss loads
        /// the texture from Images/ together with its rectangle file, adds it to the list and logs
        /// the name.
        /// </summary>
        private Texture2D getTexture(string textureName)
        {
            foreach (TextureData tx in myCurrentTextures)
            {
                if (tx.textureName == textureName)
                    return tx.texture;
            }

            //If texture is not found, we should load the texture.

            TextureData myTexData = new TextureData();
            myTexData.texture = Content.Load<Texture2D>("Images/" + textureName);
            myTexData.textureName = textureName;
            myCurrentTextures.Add(myTexData);
            loadRectangle(textureName + ".txt");
            Console.WriteLine("Error 341:1 - Texture not found = " + textureName);
           
            return myTexData.texture;
        }


        /// <summary>
        /// Steps the selection arrow animation. Starting from 0, calls one to three only count the
        /// pause, and the fourth resets the pause and returns "Arrow_00001". The frame keeps
        /// advancing every fourth call until "Arrow_00013" and then stays there.
        /// </summary>
        private string processQuestionArrow()
        {
            if (questionFramePause < 3)
            {
                questionFramePause++;
            }
            else
            {
                questionFramePause = 0;
                if (currentQuestionFrame < 13)
                {
                    currentQuestionFrame++;
                }
            }

            return ("Arrow_" + currentQuestionFrame.ToString("00000"));
        }

        /// <summary>
        /// Places the arrow 34 pixels lower per answer, starting at y 497; answer 3 gives (225,
        /// 565). Selections of 0 or above 4 give Vector2.Zero.
        /// </summary>
        private Vector2 questionSelectedPostion()
        {
            int g = 34;
            switch (questionSelected)
            {
                case 1:
                    return new Vector2(225, 497);
                case 2:
                    return new Vector2(225, 497 + g);
                case 3:
                    return new Vector2(225, 497 + (2 * g));
                case 4:
                    return new Vector2(225, 497 + (3 * g));
                default:
                    return (Vector2.Zero);
            }
        }

        /// <summary>
        /// Builds the banner of what the last transition added, joining parts with "and". With 2
        /// new threads and 1 data item it reads "Added - New Thread(2)  and New Data(1) ". A
        /// newHypothesis of 1 means new and any other nonzero value means updated.
        /// </summary>
        private string displayAddType()
        {
            string t = "Added - ";

            if (myPDAData.newThreadCount > 0) t += "New Thread(" + myPDAData.newThreadCount.ToString() + ") ";
            if (myPDAData.newDataCount > 0)
            {
                if (myPDAData.newThreadCount > 0)
                    t += " and New Data(" + myPDAData.newDataCount.ToString() + ") ";
                else
                    t += "New Data(" + myPDAData.newDataCount.ToString() + ") ";
            }
            if (myPDAData.newResearchCount > 0)
            {
                if (myPDAData.newDataCount > 0 || myPDAData.newThreadCount > 0)
                    t += " and New Research(" + myPDAData.newResearchCount.ToString() + ") ";
                else
                    t += "New Research(" + myPDAData.newResearchCount.ToString() + ") ";
            }
            if (myPDAData.newHypothesis != 0)
            {
                if (myPDAData.newDataCount > 0 || myPDAData.newThreadCount > 0 || myPDAData.newResearchCount > 0)
                {
                    if (myPDAData.newHypothesis == 1)
                        t += " and New Hypothesis ";
                    else
                        t += " and Hypothesis Updated ";
                }
                else
                {
                    if (myPDAData.newHypothesis == 1)
                        t += "New Hypothesis ";
                    else
                        t += "Hypothesis Updated ";
                }
            }
            if (myPDAData.isFBIWorkCompleted)
            {
                if (myPDAData.newDataCount > 0 || myPDAData.newThreadCount > 0 || myPDAData.newResearchCount > 0 || myPDAData.newHypothesis > 0)
                    t += " and FBI Research Completed ";
                else
                    t += " FBI Research Completed ";
            }

            // Centres the banner on x 640: a string 300 pixels wide starts at x 490, at y 60.
            addValueDisplayPosition = new Vector2(640, 60);

            Vector2 textLength = myFont.MeasureString(t);

            addValueDisplayPosition.X = addValueDisplayPosition.X - (textLength.X / 2);

            return t;
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The background colour comes from the scene and is applied even while PDAGame is
            // active.
            GraphicsDevice.Clear(myScenes.bgColor);

            if (isActive)
            {
                // With FrontToBack, sprites with a larger layer depth are drawn later and cover
                // those with smaller depths.
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

                tempPosition = new Vector2(100, 50);

                // Debug line with chapter, scene id and display id; shown only when
                // debugShowIDText is on and animation has finished.
                if (isAnimationIsFinished && debugShowIDText) spriteBatch.DrawString(myFont, debugChapterText + " " + myPDAData.currentStory.sceneId.ToString() + " " + myPDAData.currentStory.displayStateId.ToString(), tempPosition, Color.DarkGray);

                if (myPDAData.displayAddedValue)
                {

                    spriteBatch.DrawString(myFont, displayAddType(), addValueDisplayPosition, new Color(235, 235, 235));




                }

                //Save Text
                tempPosition = new Vector2(900, 50);
                if (showSaveText)
                {
                    spriteBatch.DrawString(myFont, saveDisplayString, tempPosition, Color.IndianRed);
                }





                // Text blocks appear in list order. A block still typing stops the loop, so later
                // blocks, such as the answers, appear only after the header has finished.
                if (!delayTextDraw)
                {
                    foreach (DisplaySpriteText x in mySpriteText)
                    {

                        tempPosition = x.position;
                        // The text is drawn at depth 0.994 and a black copy offset by (2, 2) at
                        // 0.992, so the shadow sits behind it.
                        spriteBatch.DrawString(myFont, x.getText(), x.position, x.color,
                        0, Vector2.Zero, 1, SpriteEffects.None, 0.994f);

                        tempPosition.X = tempPosition.X + 2;
                        tempPosition.Y = tempPosition.Y + 2;

                        spriteBatch.DrawString(myFont, x.getText(), tempPosition, Color.Black,
                        0, Vector2.Zero, 1, SpriteEffects.None, 0.992f);

                        tempPosition.X = tempPosition.X - 3;
                        tempPosition.Y = tempPosition.Y - 3;

                        // The arrow is drawn only next to the answer block and only when an answer
                        // is selected. Its frame rectangle comes from processQuestionArrow, which
                        // advances on every call.
                        if (x.isQuestion && (questionSelected != 0))
                            spriteBatch.Draw(getTexture("Base"), questionSelectedPostion(), spriteSourceRectangles[processQuestionArrow()], Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.992f);
                        if (!x.isFinishedDrawing) break;

                    }
                }


                foreach (DisplayCurrentNew dS in myDisplayList)
                {
                    foreach (StoryMakerWPF.ImageGroup imageG in dS.myImageGroup)
                    {
                        foreach (StoryMakerWPF.BaseSpriteData baseData in imageG.spriteData)
                        {
                            // Scene sprites flagged isDisplayed are drawn at their position plus
                            // their group's offset, using their own rectangle, colour, rotation,
                            // origin, scale and depth.
                            if (baseData.isDisplayed)
                            spriteBatch.Draw(getTexture(baseData.myTextureMapName),
                                                        baseData.position + imageG.positionOffset,
                                                        baseData.spriteRect,
                                                        baseData.myColor,
                                                        baseData.rotation,
                                                        baseData.origin,
                                                        baseData.scale,
                                                        SpriteEffects.None,
                                                        baseData.order);
                        }
                    }
                }

                // Stays true after a video ends in scene types that hold the last frame, so that
                // frame keeps being drawn.
                if (videoPlaying)
                {
                    if (videoIsLooping)
                    {
                        videoTexture = videoPlayer.GetTexture();

                        // Only the top 1280x500 area of the video frame is drawn, at the video's
                        // position and depth.
                        spriteBatch.Draw(videoTexture, videoPosition, new Rectangle(0, 0, 1280, 500),
                                                 Color.White, 0, Vector2.Zero, 1,
                                                 SpriteEffects.None, videoOrder);
                    }
                    else
                    {
                        // The frame right after Play is skipped, and isFirstPlay is cleared so the
                        // next frame draws normally.
                        if (!isFirstPlay)
                        {
                            try
                            {
                                videoTexture = videoPlayer.GetTexture();

                                spriteBatch.Draw(videoTexture, videoPosition, new Rectangle(0, 0, 1280, 500),
                                                 Color.White, 0, Vector2.Zero, 1,
                                                 SpriteEffects.None, videoOrder);
                            }
                            catch
                            {
                                System.Console.WriteLine("SOmething is amiss");
                            }
                        }
                        else isFirstPlay = false;
                    }
                }




                // The fade overlay uses the "BackgroundSafe" rectangle of the Base texture, tinted
                // with the fade colour, at depth 1, so it covers everything else drawn in this
                // batch.
                if (myScenes.fadeColor.A != 0)
                {
                    spriteBatch.Draw(getTexture("Base"), Vector2.Zero, spriteSourceRectangles["BackgroundSafe"],
                                                myScenes.fadeColor,
                                                0,
                                                Vector2.Zero,
                                                1,
                                                SpriteEffects.None,
                                                1);
                }


                spriteBatch.End();

            } //End if Inactive Check

            // Also draws the registered drawable components.
            base.Draw(gameTime);
        }
    }
}
