using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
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
    }
}
