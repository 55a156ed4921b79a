using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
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
                PresentationParameters screen = h.game.GraphicsDevice.PresentationParameters;
                Assert.Equal(1280, screen.BackBufferWidth);
                Assert.Equal(720, screen.BackBufferHeight);
                Assert.Equal("StartMenu", h.Pda.currentStory.chapter);
                Assert.Equal(1, h.Pda.currentStory.sceneId);
                Assert.NotEmpty(h.Get<List<DisplaySpriteText>>("mySpriteText"));
                Assert.NotEmpty(h.Get<List<DisplayCurrentNew>>("myDisplayList"));
                Assert.Equal("Darts", h.Get<Cue>("engineSound").Name);
                Assert.Equal("Euphorie", h.Get<Cue>("engineSoundMusic").Name);
                Assert.False(File.Exists(h.SaveFile));

                h.Press(GameHarness.A);
                Assert.True(h.Until(() => File.Exists(h.SaveFile)));
                Assert.True(h.Get<bool>("foundPlayer"));
            }
        }

        [Fact]
        public void Job7_BackOpensTheTrialPauseMenuAndPurchaseStaysUnpaid()
        {
            using (GameHarness h = new GameHarness())
            {
                NewGame(h);
                h.Press(GameHarness.Back);
                Assert.True(h.Until(() => Guide.IsVisible));
                h.AnswerBox("Game Options - Trial Mode");
                Assert.True(h.Until(() => Guide.IsVisible && (h.Get<int>("currentError") == 0)));
                h.AnswerBox("Profile Limitation");
                Assert.True(h.Until(() => !Guide.IsVisible));
                Assert.True(h.Get<GameBaseSaveData>("myGameBaseSaveData").isTrialMode);
                Assert.True(h.Pda.checkForVariable("TrialMode", false));
            }
        }

        /// <summary>Presses A from the title through New Game and slot 1 into the case chapter.</summary>
        static void NewGame(GameHarness h)
        {
            Assert.True(h.Until(() =>
            {
                h.Press(GameHarness.A);
                return h.Pda.currentStory.chapter == "Tutorial4.1";
            }, 40));
        }
    }
}
