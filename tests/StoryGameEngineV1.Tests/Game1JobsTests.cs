/*
 * Drives the whole game through GameHarness. Each test starts Game1, presses buttons, moves the
 * stick and waits with h.Until for a condition, reading Game1's private fields by name with h.Get
 * and calling its private methods by reflection through Call. Guide.IsTrialMode is static and
 * shared by every test, so the tests that clear it set it back to true in a finally, and the Game
 * collection runs them one at a time. Passing one harness's saveRoot to the next is how Job6 and
 * the warehouse test reopen a save that an earlier game wrote.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StoryMakerWPF;
using Xunit;

namespace StoryGameEngineV1.Tests
{
    // One test a job of shared/JOBS.md, through Game1 as Program.Main makes and runs it.
    [Collection("Game")]
    public class Game1JobsTests
    {
        [Fact]
        public void Job1_StartShowsTheMenuPlaysTheCuesAndWritesTheSave()
        {
            using (GameHarness h = new GameHarness())
            {
                // The back buffer must be 1280x720, the size DrawnPixel renders to when Job3 reads
                // the corner pixel 1279,719.
                PresentationParameters screen = h.game.GraphicsDevice.PresentationParameters;
                Assert.Equal(1280, screen.BackBufferWidth);
                Assert.Equal(720, screen.BackBufferHeight);
                Assert.Equal("StartMenu", h.Pda.currentStory.chapter);
                Assert.Equal(1, h.Pda.currentStory.sceneId);
                Assert.NotEmpty(h.Get<List<DisplaySpriteText>>("mySpriteText"));
                Assert.NotEmpty(h.Get<List<DisplayCurrentNew>>("myDisplayList"));
                Assert.Equal("Darts", h.Get<Cue>("engineSound").Name);
                Assert.Equal("Euphorie", h.Get<Cue>("engineSoundMusic").Name);
                // No save exists yet, because the player has not been picked.
                Assert.False(File.Exists(h.SaveFile));

                h.Press(GameHarness.A);
                // The first A picks the player, and only after that do the save file and
                // foundPlayer appear.
                Assert.True(h.Until(() => File.Exists(h.SaveFile)));
                Assert.True(h.Get<bool>("foundPlayer"));
            }
        }

        [Fact]
        public void Job7_BackOpensTheTrialPauseMenuAndPurchaseStaysUnpaid()
        {
            using (GameHarness h = new GameHarness())
            {
                // Guide.IsTrialMode is left at its default of true here, so Back opens the trial
                // version of the pause menu.
                NewGame(h);
                h.Press(GameHarness.Back);
                Assert.True(h.Until(() => Guide.IsVisible));
                h.AnswerBox("Game Options - Trial Mode");
                // Answering it brings up a second box, the profile limitation, which is up while
                // currentError reads 0 again.
                Assert.True(h.Until(() => Guide.IsVisible && (h.Get<int>("currentError") == 0)));
                h.AnswerBox("Profile Limitation");
                Assert.True(h.Until(() => !Guide.IsVisible));
                // Without a purchase, both the base save and the story's TrialMode variable stay
                // in trial mode.
                Assert.True(h.Get<GameBaseSaveData>("myGameBaseSaveData").isTrialMode);
                Assert.True(h.Pda.checkForVariable("TrialMode", false));
            }
        }

        [Fact]
        public void Job2_StoryScenesTypeBranchAndSlide()
        {
            using (GameHarness h = new GameHarness())
            {
                NewGame(h);
                List<DisplaySpriteText> texts = h.Get<List<DisplaySpriteText>>("mySpriteText");
                // The header block is taken now so that the same object is read again after the
                // scene changes.
                DisplaySpriteText header = texts[0];
                Assert.Equal(77, h.Pda.currentStory.displayStateId);
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 2));
                Assert.Equal("Case: 7512FA - Day 1", header.getText());

                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 3);
                // Scene 3's text is still typing: fewer than 40 characters means under one second
                // at DisplaySpriteText's 25 ms a character.
                Assert.False(texts[0].isFinishedDrawing);
                Assert.True(texts[0].getText().Length < 40);
                // While text is typing, A only completes it; the scene moves on with the next A.
                h.Press(GameHarness.A);
                Assert.True(texts[0].isFinishedDrawing);
                Assert.Equal(3, h.Pda.currentStory.sceneId);
                h.Press(GameHarness.A);
                Assert.Equal(4, h.Pda.currentStory.sceneId);

                // Scene 4 opens the handheld with Start; leaving it reaches the Condition, whose
                // lowest id that holds (no research queued, so not Working) leads to the dialogue.
                OpenAndLeavePda(h);
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 8));
                Assert.Equal(101, h.Get<SceneData>("myScenes").previousRefId);
                Assert.Equal(3, h.Pda.currentStory.questionsModified.Count);
                // Lets the question animation end before steering; the wait itself is not
                // asserted.
                h.Until(() => h.game.isAnimationIsFinished);
                h.Stick("N");
                Assert.Equal(3, h.Get<int>("questionSelected"));
                h.Stick("S");
                h.Stick("S");
                Assert.Equal(2, h.Get<int>("questionSelected"));
                h.Press(GameHarness.A);
                Assert.Equal(9, h.Pda.currentStory.sceneId);
                Assert.True(h.Pda.checkForVariable("VISITHolly", false));
            }
        }

        [Fact]
        public void Job3_StoryCommandsFillTheHandheldAndRunTheDay()
        {
            using (GameHarness h = new GameHarness())
            {
                NewGame(h);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 4);
                Assert.Equal("Suspense", h.Pda.currentMusicPlaying);
                Assert.Equal(1, h.Pda.newThreadCount);
                Assert.Equal(1, h.Pda.newDataCount);
                Assert.True(h.Pda.displayAddedValue);
                // displayAddType is private, so it is called through Call, and only the start of
                // its string is checked.
                Assert.StartsWith("Added - New Thread(1)  and New Data(1)", Call<string>(h, "displayAddType"));
                Assert.Equal(4, h.Pda.currentKHrs);
                Assert.NotEmpty(h.Pda.journalList);

                // Visit all three (each uses a day slot and adds threads, data, research and
                // hypotheses) until the day is finished and Go home is the only choice.
                OpenAndLeavePda(h);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 10);
                Assert.True(h.Pda.checkForVariable("DayFinished", false));
                Assert.Equal(3, h.Pda.HypothesisList.Count);
                OpenAndLeavePda(h);
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 11));
                Assert.Equal(2, h.Pda.currentCaseDay);
                DisplaySpriteText header = h.Get<List<DisplaySpriteText>>("mySpriteText")[0];
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 12));
                Assert.Equal("Case: 7512FA - Day 2", header.getText());

                // RANDOM3 sets one of R1 to R3, the Condition plays its alarm, then FLASH8 runs
                // the red alarm until the ActionFreeze branch takes the NOCHOICE question.
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 15);
                // r ends as the highest of R1 to R3 that is set; since RANDOM3 sets one, r names
                // it. The cue name is alarmShort plus A, B or C by r, so r = 2 expects
                // alarmShortB.
                int r = 0;
                for (int i = 1; i <= 3; i++)
                    if (h.Pda.checkForVariable("R" + i, false)) r = i;
                Assert.NotEqual(0, r);
                Assert.Equal("alarmShort" + "ABC"[r - 1], h.Get<Cue>("engineSound").Name);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 16);
                SceneData scenes = h.Get<SceneData>("myScenes");
                Assert.True(scenes.isFlashing);
                // Waits for a flash phase with the dark red background, then renders a frame and
                // checks that its bottom-right pixel has that colour.
                Assert.True(h.Until(() => scenes.bgColor == Microsoft.Xna.Framework.Color.DarkRed));
                Assert.Equal(Microsoft.Xna.Framework.Color.DarkRed, DrawnPixel(h, 1279, 719));
                // A larger limit, 900, than the other waits, so the flashing can run until the
                // ActionFreeze branch moves on to scene 17.
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 17, 900));
                Assert.False(scenes.isFlashing);
            }
        }

        [Fact]
        public void Job4_VideoScenesPlayInOrderAndHoldTheTextUntilTheyEndOrLoop()
        {
            using (GameHarness h = new GameHarness())
            {
                NewGame(h);
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 2));
                // The video starts in scene 2, and delayTextDraw holds the scene's text back while
                // it plays.
                Assert.True(h.Until(() => h.Get<VideoPlayer>("videoPlayer").State == MediaState.Playing));
                Assert.True(h.Get<bool>("delayTextDraw"));
                // A during the video does not move the story on.
                h.Press(GameHarness.A);
                Assert.Equal(2, h.Pda.currentStory.sceneId);
                Assert.True(h.Until(() => !h.Get<bool>("delayTextDraw"), 400));
                // The stub player turns Stopped once the clip's Duration has passed on its
                // real-time stopwatch, so how soon this holds depends on the length read from the
                // clip's .xnb.
                Assert.Equal(MediaState.Stopped, h.Get<VideoPlayer>("videoPlayer").State);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 3);

                // From scene 18 (reached here as sceneHasEnded reaches a scene), scene 19 plays
                // the intro clip (play order 1), then loops the second clip, and shows its
                // dialogue once the loop has begun.
                Call<object>(h, "getCurrentStory", 18);
                Call<object>(h, "addNewSpriteText");
                // selectCurrentScene is given the current displayStateId and Game1's own display
                // and video lists, so the jump to 18 leaves them consistent with the story.
                h.Get<SceneData>("myScenes").selectCurrentScene(h.Pda.currentStory.displayStateId, h.Get<List<DisplayCurrentNew>>("myDisplayList"), h.Get<List<VideoData>>("myVideoList"), true);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 19);
                Assert.True(h.Until(() => h.Get<int>("currentVideoPlaying") == 1 && h.Get<VideoPlayer>("videoPlayer").State == MediaState.Playing));
                Assert.True(h.Get<bool>("delayTextDraw"));
                Assert.True(h.Until(() => h.Get<bool>("videoIsLooping"), 400));
                Assert.False(h.Get<bool>("delayTextDraw"));
                // The looped clip keeps reporting Playing because the stub's State restarts its
                // clock instead of stopping when IsLooped is set.
                Assert.True(h.Until(() => h.Get<VideoPlayer>("videoPlayer").IsLooped && (h.Get<VideoPlayer>("videoPlayer").State == MediaState.Playing)));
            }
        }

        [Fact]
        public void Job5_HandheldQueuesResearchSelectsAThreadAndSetsTheStoryVariables()
        {
            using (GameHarness h = new GameHarness())
            {
                NewGame(h);
                PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 4);
                PDAGame pda = h.Get<PDAGame>("myPDAGame");
                PressUntil(h, GameHarness.Start, () => pda.isActive);
                Assert.Equal(PDAData.PDADisplayState.Securing, h.Pda.displayState);
                // Shows compares whole blocks, so this passes only once the Current Case label has
                // finished typing.
                Assert.True(h.Until(() => Shows(pda, "Current Case - (Hypothesis/People)")));

                // Current Case, People (second icon), Kyler's background research.
                PressUntil(h, GameHarness.A, () => h.Pda.displayState == PDAData.PDADisplayState.CurrentCase);
                h.Stick("E");
                PressUntil(h, GameHarness.A, () => h.Pda.displayState == PDAData.PDADisplayState.SelectBackgroundThreads);
                Assert.Equal("Agent Dale Kyler", h.Pda.currentSelectPerson.personName);
                PressUntil(h, GameHarness.A, () => h.Pda.displayState == PDAData.PDADisplayState.BackgroundCheck);
                List<PDAPersonBackgroundResearchData> research = h.Pda.currentSelectPerson.myBackgroundResearchTypes;
                // Each queued research item uses hours: currentFBIHrs reads 2 after the first, and
                // currentKHrs reads 0 after the second.
                PressUntil(h, GameHarness.A, () => research[0].hasBeenSelected);
                Assert.Equal(2, h.Pda.currentFBIHrs);
                h.Stick("S");
                PressUntil(h, GameHarness.A, () => research[1].hasBeenSelected);
                Assert.Equal(0, h.Pda.currentKHrs);

                // A in a person's empty list acts on nothing (not the item last highlighted).
                PDAPeople kyler = h.Pda.currentSelectPerson;
                h.Pda.peopleList.Add(new PDAPeople { personName = "Nobody", imageName = kyler.imageName });
                h.Stick("W");
                Assert.Equal("Nobody", h.Pda.currentSelectPerson.personName);
                h.Press(GameHarness.A);
                Assert.True(research[1].hasBeenSelected);
                Assert.Equal(0, h.Pda.currentKHrs);
                // E returns to Kyler, so that B backs out from his research and not from Nobody's.
                h.Stick("E");

                // Back to the person, down to the threads, select the first.
                PressUntil(h, GameHarness.B, () => h.Pda.displayState == PDAData.PDADisplayState.SelectBackgroundThreads);
                h.Stick("S");
                PressUntil(h, GameHarness.A, () => h.Pda.displayState == PDAData.PDADisplayState.ThreadCheck);
                PressUntil(h, GameHarness.A, () => h.Pda.currentSelectPerson.myThreads[0].hasBeenSelected);
                h.Stick("W");
                // A second A after W must not clear the thread that Kyler already has selected.
                h.Press(GameHarness.A);
                Assert.True(kyler.myThreads[0].hasBeenSelected);

                h.Press(GameHarness.Start);
                Assert.True(h.Until(() => !pda.isActive));
                // Leaving the handheld turns the selections into story variables; each variable's
                // name is also its assert message.
                foreach (string variable in new string[] { "ThreadSelected", "VTHREAD1", "HasHours" })
                    Assert.True(h.Pda.checkForVariable(variable, false), variable);

                // The story goes on through the Condition that only Working passes, which works
                // the queued agent research into the journal.
                Assert.True(h.Until(() => h.Pda.currentStory.sceneId == 7));
                Assert.True(research[1].hasBeenProcess);
                // journalPageNumber is 1-based, so page 1 is journalList[0].
                Assert.Equal(research[1].journalEntry, h.Pda.journalList[research[1].journalPageNumber - 1].text);
                Assert.False(h.Pda.checkForVariable("Working", false));

                // The journal opens at its last page; one page back, both arrows show.
                h.Pda.addToJournal("Another page");
                PressUntil(h, GameHarness.Start, () => pda.isActive);
                Assert.True(h.Until(() => h.Pda.displayState == PDAData.PDADisplayState.Start));
                h.Stick("E");
                PressUntil(h, GameHarness.A, () => h.Pda.displayState == PDAData.PDADisplayState.Journal);
                Assert.False(ArrowShown(pda, "_0014_ArrowRight"));
                h.Stick("W");
                // The journal opens at its last page, numbered Count in that 1-based count, so W
                // goes back to Count - 1.
                Assert.Equal(h.Pda.journalList.Count - 1, GameHarness.Get<int>(pda, "journalPageNumber"));
                Assert.True(ArrowShown(pda, "_0014_ArrowRight") && ArrowShown(pda, "_0015_ArrowLeft"));
            }
        }

        /// <summary>
        /// Searches every display group for the arrow sprite within PDAMessageWindowBig. The first
        /// match decides, and an arrow that is not found counts as hidden.
        /// </summary>
        static bool ArrowShown(PDAGame pda, string arrow)
        {
            foreach (DisplayCurrentNew display in GameHarness.Get<List<DisplayCurrentNew>>(pda, "myDisplayList"))
                foreach (ImageGroup group in display.myImageGroup)
                    foreach (BaseSpriteData sprite in group.spriteData)
                        if ((group.groupLocalName == "PDAMessageWindowBig") && (sprite.baseImageName == arrow)) return sprite.isDisplayed;
            return false;
        }

        [Fact]
        public void Job6_SlotSaveAndHandheldSaveAreWrittenAndContinueResumesThem()
        {
            // Carried out of the first game so the second can use its save folder and compare
            // scenes.
            string saveRoot;
            int savedScene;
            try
            {
                using (GameHarness h = new GameHarness())
                {
                    saveRoot = h.saveRoot;
                    PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 4);
                    Assert.Equal("SAVE 1  -  Empty Slot", h.Pda.currentStory.questionsModified[0].questionText);
                    // Rebuilding the sprite text must leave the slot label unchanged.
                    Call<object>(h, "addNewSpriteText");
                    Assert.Equal("SAVE 1  -  Empty Slot", h.Pda.currentStory.questionsModified[0].questionText);
                    PressUntil(h, GameHarness.A, () => h.Pda.currentStory.chapter == "Tutorial4.1");
                    Assert.True(h.Until(() => h.Get<string>("saveDisplayString").StartsWith("Saving Game")));
                    // Picking slot 1 writes a save whose lastSavedId is 1.
                    Assert.Equal(1, ReadSave(h.SaveFile).lastSavedId);

                    // The handheld's Save Game is refused in trial mode; a test's own call to the
                    // purchase check reaches the full version, where it saves on leaving.
                    PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 4);
                    PDAGame pda = h.Get<PDAGame>("myPDAGame");
                    PressUntil(h, GameHarness.Start, () => pda.isActive);
                    Assert.True(h.Until(() => h.Pda.displayState == PDAData.PDADisplayState.Start));
                    h.Stick("S");
                    PressUntil(h, GameHarness.A, () => Shows(pda, "User Saves do not work in trial mode - please purchase full game."));
                    // The trial flag is static and shared by all tests. It is cleared only after
                    // the refusal has been seen, and the finally restores it to true.
                    Guide.IsTrialMode = false;
                    PressUntil(h, GameHarness.A, () => Shows(pda, "Will save into slot - SAVE 1 - upon exit of PDA"));
                    h.Press(GameHarness.Start);
                    // The wait rereads the file until the saved handheld data holds people, since
                    // the save is made on leaving the handheld.
                    Assert.True(h.Until(() => ReadSave(h.SaveFile).currentSave.PDASaveData.peopleList.Count > 0));
                    savedScene = ReadSave(h.SaveFile).currentSave.PDASaveData.currentStory.sceneId;
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }

            // A new game on the same saveRoot starts from the save just written.
            using (GameHarness h = new GameHarness(saveRoot))
            {
                PickSecondMainMenuChoice(h, "Continue");
                Assert.Equal(savedScene, h.Pda.currentStory.sceneId);
                Assert.NotEmpty(h.Pda.peopleList);
                // Continue hands the loaded PDAData object itself to the handheld.
                Assert.Same(h.Pda, h.Get<PDAGame>("myPDAGame").myPDAData);
            }
        }

        [Fact]
        public void WarehousePathPicksASlotThatTheTrialCheckAndSavesReach()
        {
            string saveRoot, saveFile;
            using (GameHarness h = new GameHarness())
            {
                saveRoot = h.saveRoot;
                saveFile = h.SaveFile;
                h.Press(GameHarness.A);
                Assert.True(h.Until(() => File.Exists(h.SaveFile)));
            }
            // Edits the XML in place. The pattern includes the closing tag's opening <, so only
            // the element's whole value false is replaced.
            File.WriteAllText(saveFile, File.ReadAllText(saveFile).Replace("<reachedScotch>false<", "<reachedScotch>true<"));

            using (GameHarness h = new GameHarness(saveRoot))
            {
                // With reachedScotch true, the second main-menu choice reads Return to the
                // warehouse and leads to scene 13.
                PickSecondMainMenuChoice(h, "Return to the warehouse");
                Assert.Equal(13, h.Pda.currentStory.sceneId);
                GameBaseSaveData saves = h.Get<GameBaseSaveData>("myGameBaseSaveData");
                Assert.Equal(1, saves.lastSavedId);
                // This path also picks slot 1, and the save's current game is the live PDAData
                // object.
                Assert.Same(h.Pda, saves.getCurrentGame());
                Assert.True(h.Until(() => h.Pda.checkForVariable("TrialMode", false)));
            }
        }

        /// <summary>From the title to the main menu, where the second choice shown leads into the case chapter.</summary>
        static void PickSecondMainMenuChoice(GameHarness h, string choice)
        {
            PressUntil(h, GameHarness.A, () => h.Pda.currentStory.sceneId == 3);
            // The index is 0-based, so [1] is the second choice, the one a single S press selects.
            Assert.Equal(choice, h.Pda.currentStory.questionsModified[1].questionText);
            h.Until(() => h.game.isAnimationIsFinished);
            h.Stick("S");
            PressUntil(h, GameHarness.A, () => h.Pda.currentStory.chapter == "Tutorial4.1");
        }

        /// <summary>The colour of one pixel of the frame that Game1.Draw draws now.</summary>
        static Microsoft.Xna.Framework.Color DrawnPixel(GameHarness h, int x, int y)
        {
            // Draws into an off-screen 1280x720 target. Draw is protected, so Call reaches it, and
            // it gets a zero GameTime.
            using (RenderTarget2D target = new RenderTarget2D(h.game.GraphicsDevice, 1280, 720))
            {
                h.game.GraphicsDevice.SetRenderTarget(target);
                Call<object>(h, "Draw", new Microsoft.Xna.Framework.GameTime());
                // Unsets the target before reading, so the game draws to the back buffer again on
                // later frames.
                h.game.GraphicsDevice.SetRenderTarget(null);
                Microsoft.Xna.Framework.Color[] pixel = new Microsoft.Xna.Framework.Color[1];
                target.GetData(0, new Microsoft.Xna.Framework.Rectangle(x, y, 1, 1), pixel, 0, 1);
                return pixel[0];
            }
        }

        static GameBaseSaveData ReadSave(string file)
        {
            // The file is opened read-only and closed on each call, so the polling waits always
            // reread the latest file.
            using (FileStream stream = File.OpenRead(file))
                return (GameBaseSaveData)new System.Xml.Serialization.XmlSerializer(typeof(GameBaseSaveData)).Deserialize(stream);
        }

        static bool Shows(PDAGame pda, string text)
        {
            foreach (DisplaySpriteText block in GameHarness.Get<List<DisplaySpriteText>>(pda, "mySpriteText"))
                if (block.getText().Replace("\n", " ") == text) return true;
            return false;
        }

        static T Call<T>(GameHarness h, string method, params object[] arguments)
        {
            // Only non-public instance methods are searched, by name alone, so the name must be
            // unique among them.
            return (T)typeof(Game1).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(h.game, arguments);
        }

        static void PressUntil(GameHarness h, int button, System.Func<bool> done)
        {
            Assert.True(h.Until(() =>
            {
                // done is checked before pressing, so a condition already met costs no extra press
                // that would move the story one step further; each wait has a limit of 60.
                if (!done()) h.Press(button);
                return done();
            }, 60));
        }

        /// <summary>Start opens the handheld; once its securing intro is over, Start leaves it.</summary>
        static void OpenAndLeavePda(GameHarness h)
        {
            PDAGame pda = h.Get<PDAGame>("myPDAGame");
            PressUntil(h, GameHarness.Start, () => pda.isActive);
            Assert.True(h.Until(() => h.Pda.displayState == PDAData.PDADisplayState.Start));
            PressUntil(h, GameHarness.Start, () => !pda.isActive);
        }

        [Fact]
        public void ErrorDialogsShowAndActOnTheChoice()
        {
            try
            {
                Guide.IsTrialMode = false;
                using (GameHarness h = new GameHarness())
                {
                    // A save that cannot be read (it is read once A picks the player): the load
                    // error, then the defaults.
                    Directory.CreateDirectory(Path.GetDirectoryName(h.SaveFile));
                    File.WriteAllText(h.SaveFile, "not a save");
                    h.Press(GameHarness.A);
                    Assert.True(h.Until(() => Guide.IsVisible));
                    h.AnswerBox("Loading Settings Error");
                    Assert.True(h.Until(() => !Guide.IsVisible && (h.Get<int>("currentError") == 0)));
                    Assert.Equal(-1, h.Get<GameBaseSaveData>("myGameBaseSaveData").lastSavedId);
                    // Opening with FileShare.None checks that the game kept no stream open on the
                    // save after the failed read.
                    File.Open(h.SaveFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

                    // The full version's pause menu saves (its first choice) into the slot.
                    NewGame(h);
                    // The save is deleted first, so a file that appears afterwards can only come
                    // from the pause menu's save.
                    File.Delete(h.SaveFile);
                    h.Press(GameHarness.Back);
                    h.AnswerBox("Game Options");
                    Assert.True(h.Until(() => File.Exists(h.SaveFile)));

                    // A pulled controller asks for it back until it is there again.
                    h.Plug(false);
                    Assert.True(h.Until(() => Guide.IsVisible));
                    h.Plug(true);
                    h.AnswerBox("Controller Disconnected");
                    // Thirty frames after the pad is back and the box is answered, no new box has
                    // opened.
                    h.Frames(30);
                    Assert.False(Guide.IsVisible);

                    // Quit Current Game (the second choice) exits.
                    typeof(Game1).GetField("currentError", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(h.game, 10);
                    // currentError is set by reflection to the value updateError then acts on. A
                    // finished Task<int?> of 1 is what Guide.EndShowMessageBox would read as the
                    // second button being picked.
                    Call<object>(h, "updateError", System.Threading.Tasks.Task.FromResult<int?>(1));
                    // Exiting is seen through MonoGame's private _shouldExit flag.
                    Assert.True((bool)typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h.game));
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        /// <summary>Presses A from the title through New Game and slot 1 into the case chapter.</summary>
        static void NewGame(GameHarness h)
        {
            // Presses before checking, up to a limit of 40; each A walks the title, New Game and
            // slot 1 until the chapter turns Tutorial4.1.
            Assert.True(h.Until(() =>
            {
                h.Press(GameHarness.A);
                return h.Pda.currentStory.chapter == "Tutorial4.1";
            }, 40));
        }
    }
}
