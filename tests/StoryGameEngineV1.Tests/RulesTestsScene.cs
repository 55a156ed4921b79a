/*
 * Tests for the scene and display rules. SceneData's scene selection, fades, alarm flash and sound
 * timing are checked, along with DisplayCurrentNew frame stepping and slides, GamePadControl edge
 * detection, and DisplaySpriteText typing and wrapping. Most tests build plain objects and step
 * them with fixed millisecond ticks. The text tests need the game's real SpriteFont, so a class
 * fixture holds one GameHarness and reads the font from it. All classes share the "Game"
 * collection, so they never run alongside another game instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using StoryMakerWPF;
using Xunit;

namespace StoryGameEngineV1.Tests
{
    // Scene selection, fades, the alarm flash, frame moves and slides, and the controller.
    [Collection("Game")]
    public class RulesTestsScene
    {
        // Scene 1: groups Desk and Lamp share the transitional group Office, Street is Outside;
        // references 10, 11, 12 show Desk, Lamp, Street; reference 20 plays videos 5 and 6.
        static SceneData scenes()
        {
            SceneData data = new SceneData();
            SceneMasterData scene = new SceneMasterData();
            scene.sceneId = 1;
            string[] groups = { "Desk", "Lamp", "Street" };
            string[] transitional = { "Office", "Office", "Outside" };
            for (int i = 0; i < groups.Length; i++)
            {
                ImageGroup group = new ImageGroup();
                group.groupLocalName = groups[i];
                group.baseTransitionalGroup = transitional[i];
                for (int j = 0; j < 2; j++)
                {
                    BaseSpriteData sprite = new BaseSpriteData();
                    sprite.baseImageName = groups[i] + j;
                    group.spriteData.Add(sprite);
                }
                scene.imageGroup.Add(group);
                // The display instance id is i + 1, and at first each instance shows only sprite 0
                // of its group.
                scene.addDisplayInstance(i + 1, groups[i], groups[i] + "0", 0, 0, 0);
                // The lookup is made with ref i + 1 and then given the unique id 10 + i, so tests
                // select these views with 10, 11 and 12.
                data.addSceneRefLookUp(i + 1, 1, groups[i], SceneReferenceLookUp.type.Graphic);
                data.mySceneRefLookUp[i].refUniqueId = 10 + i;
            }
            // Desk's second sprite is animated. A second instance with id 1 shows it starting at
            // frame 2, targeting frame 5, with a pause of 3, which the first test expects to see
            // copied onto the sprite.
            scene.imageGroup[0].spriteData[1].isFrameAnimated = true;
            scene.addDisplayInstance(1, "Desk", "Desk1", 2, 5, 3);
            data.scenes.Add(scene);
            // Videos 5 and 6 each get a lookup entry, and both entries share unique id 20, so one
            // selection lists both videos.
            for (int id = 5; id <= 6; id++)
            {
                VideoData video = new VideoData();
                video.videoId = id;
                video.videoName = "Video" + id;
                data.videoList.Add(video);
                data.addSceneRefLookUp(id, 1, "Video", SceneReferenceLookUp.type.Video);
                data.mySceneRefLookUp[data.mySceneRefLookUp.Count - 1].refUniqueId = 20;
            }
            return data;
        }

        /// <summary>
        /// The current frame starts at start, the target is end, and the pause count and its reload
        /// value are equal.
        /// </summary>
        static BaseSpriteData animated(int start, int end, int pause)
        {
            BaseSpriteData sprite = new BaseSpriteData();
            sprite.isFrameAnimated = true;
            sprite.startFrameNumber = start;
            sprite.currentFrameNumber = start;
            sprite.endFrameNumber = end;
            sprite.targetFrame = end;
            sprite.pauseCount = pause;
            sprite.originalPauseCount = pause;
            return sprite;
        }

        /// <summary>
        /// The state is built with only the left stick and buttons set, then handed to the pad as
        /// PlayerIndex.One.
        /// </summary>
        static void read(GamePadControl pad, Vector2 stick, Buttons buttons)
        {
            GamePadState state = new GamePadState(stick, Vector2.Zero, 0, 0, buttons);
            pad.getCurrentGamePad(state.Buttons, state.ThumbSticks, state.DPad, PlayerIndex.One, 16);
        }

        [Fact]
        public void sceneChangeReplacesWithinATransitionalGroupSlidesToAnotherOrPlaysVideos()
        {
            SceneData data = scenes();
            List<DisplayCurrentNew> display = new List<DisplayCurrentNew>();
            List<VideoData> videos = new List<VideoData>();
            // Reference 10 gives one view with Desk. Both of Desk's sprites show because instance
            // 1 lists both.
            data.selectCurrentScene(10, display, videos, true);
            ImageGroup desk = Assert.Single(Assert.Single(display).myImageGroup);
            Assert.Equal("Desk", desk.groupLocalName);
            BaseSpriteData deskAnimated = desk.spriteData[1];
            Assert.True(desk.spriteData[0].isDisplayed && deskAnimated.isDisplayed);
            Assert.Equal(2, deskAnimated.currentFrameNumber);
            Assert.Equal(5, deskAnimated.targetFrame);
            Assert.Equal(3, deskAnimated.pauseCount);

            // Lamp shares the transitional group Office with Desk, so it replaces the view in
            // place. Only Lamp0 is displayed.
            data.selectCurrentScene(11, display, videos, true);
            ImageGroup lamp = Assert.Single(Assert.Single(display).myImageGroup);
            Assert.Equal("Lamp", lamp.groupLocalName);
            Assert.True(lamp.spriteData[0].isDisplayed && !lamp.spriteData[1].isDisplayed);

            // Street is in another transitional group, so the old view slides off left and the new
            // one enters from X 1280. The covering fade alpha of 255 is reset to 0.
            data.fadeColor.A = 255;
            data.selectCurrentScene(12, display, videos, true);
            Assert.Equal(2, display.Count);
            Assert.Equal(DisplayCurrentNew.transitionType.MoveOffLeft, display[0].transition);
            Assert.Equal(DisplayCurrentNew.transitionType.MoveOnRight, display[1].transition);
            Assert.Equal(new Vector2(1280, 0), display[1].myImageGroup[0].positionOffset);
            Assert.Equal(12, data.previousRefId);
            Assert.Equal(0, data.fadeColor.A);

            data.selectCurrentScene(10, display, videos, false);
            Assert.Equal(2, display.Count);
            // A view that has slid off is dropped before the next change.
            display[0].transition = DisplayCurrentNew.transitionType.FinishedRemove;
            // With a fade-in under way the alpha is left at 255. The finished view is dropped and
            // the new Desk view is added, so the count stays 2.
            data.fadeColor.A = 255;
            data.isFadeIn = true;
            data.selectCurrentScene(10, display, videos, true);
            Assert.Equal(2, display.Count);
            Assert.Equal("Desk", display[1].myImageGroup[0].groupLocalName);
            Assert.Equal(255, data.fadeColor.A);

            // A video reference clears the view and lists the videos, marking one that plays again.
            data.selectCurrentScene(20, display, videos, true);
            Assert.Empty(display);
            Assert.Equal(2, videos.Count);
            Assert.Same(data.videoList[0], videos[0]);
            Assert.Same(data.videoList[1], videos[1]);
            Assert.False(videos[0].repeatPlay || videos[1].repeatPlay);
            // A video selection sets previousRefId to -1.
            Assert.Equal(-1, data.previousRefId);

            // Selecting 20 again still lists two videos and marks only the second as repeatPlay.
            data.selectCurrentScene(20, display, videos, true);
            Assert.Equal(2, videos.Count);
            Assert.True(videos[1].repeatPlay && !videos[0].repeatPlay);

            // A whole group's instances name its own sprites, though other groups' sprites share their reference.
            data.scenes[0].addDisplayInstanceGroup(9, "Lamp");
            // Id 9 picks out only the instances that addDisplayInstanceGroup created.
            List<DisplayInstance> added = data.scenes[0].myDisplayInstanceList.FindAll(d => d.id == 9);
            Assert.Equal(new[] { "Lamp/Lamp0", "Lamp/Lamp1" }, added.ConvertAll(d => d.groupName + "/" + d.baseImageName));
        }

        [Fact]
        public void fadesTakeAHundredStepsAndEndCoveredOrClear()
        {
            SceneData data = new SceneData();
            // fadeLogic with no fade running returns true and leaves the alpha at 0.
            Assert.True(data.fadeLogic());
            Assert.Equal(0, data.fadeColor.A);
            // The fade out raises the alpha by about 2.55 per call: near 127 after 50 calls and
            // 255 after about 100. checkFadeAnimation(true) stays false until the cover is
            // complete.
            data.addFadeOut(null);
            Assert.False(data.checkFadeAnimation(true));
            int steps = 0;
            bool going = true;
            // The 200-step cap ends the loop if the fade never stops.
            while (going && steps < 200)
            {
                going = data.fadeLogic();
                steps++;
                if (steps == 50)
                {
                    Assert.InRange(data.fadeColor.A, 125, 129);
                }
            }
            Assert.InRange(steps, 100, 101);
            Assert.Equal(255, data.fadeColor.A);
            Assert.True(data.checkFadeAnimation(true));

            // The first fade-in step already brings the alpha down to 250–253. About 100 steps
            // reach 0 and clear both fade flags.
            data.addFadeIn(null);
            Assert.True(data.fadeLogic());
            Assert.InRange(data.fadeColor.A, 250, 253);
            steps = 1;
            while (data.fadeLogic() && steps < 200)
            {
                steps++;
            }
            Assert.InRange(steps, 99, 101);
            Assert.Equal(0, data.fadeColor.A);
            Assert.False(data.isFadeIn || data.isFadeOut);
        }

        [Fact]
        public void flashPulsesRedWithVibrationAndReleasesItsSoundsPartWay()
        {
            SceneData data = new SceneData();
            data.addSoundEvent("alarmLong");
            data.isFlashing = true;
            // A span of 8 with 20 ms steps stops the flash at about 8000 ms. The queued alarm is
            // released at about 2800 ms, and every dark red frame has vibrateA above 0.
            data.changeFlashTimeSpan(8);
            double time = 0;
            double alarm = -1;
            int red = 0;
            while (data.isFlashing && time < 20000)
            {
                data.doFlash(20);
                data.doSoundEvent();
                time += 20;
                if (data.bgColor == Color.DarkRed)
                {
                    red++;
                    Assert.True(data.vibrateA > 0);
                }
                // Only the first time the sound list fills is recorded.
                if ((alarm < 0) && (data.playTheseSFX.Count > 0))
                {
                    alarm = time;
                }
            }
            Assert.InRange(time, 8000, 8040);
            Assert.InRange(alarm, 2800, 2840);
            Assert.InRange(red, 40, 200);
            Assert.True(data.hasFlashingStopped);
            Assert.Equal(Color.Black, data.bgColor);

            // The story's alarm queues both sounds with FLASH8; the dive choice sends FLASH0.
            data.hasFlashingStopped = false;
            data.playTheseSFX.Clear();
            data.addSoundEvent("alarmLong");
            data.addSoundEvent("GunBurst");
            data.isFlashing = true;
            double gun = -1;
            alarm = -1;
            time = 0;
            // This run is fixed at 4000 ms. GunBurst is released at about 2000 ms, and the alarm
            // comes no earlier than the gun and no later than 2840 ms.
            while (time < 4000)
            {
                data.doFlash(20);
                data.doSoundEvent();
                time += 20;
                if ((gun < 0) && data.playTheseSFX.Contains("GunBurst"))
                {
                    gun = time;
                }
                if ((alarm < 0) && data.playTheseSFX.Contains("alarmLong"))
                {
                    alarm = time;
                }
            }
            Assert.InRange(gun, 2000, 2040);
            Assert.InRange(alarm, gun, 2840);
            Assert.True(data.hasFiredSoundEvent);
            // A span of 0 stops the flash without setting hasFlashingStopped. It returns the
            // background to black and zeroes both vibration values.
            data.changeFlashTimeSpan(0);
            Assert.False(data.isFlashing || data.hasFlashingStopped);
            Assert.Equal(Color.Black, data.bgColor);
            Assert.Equal(0, data.vibrateA + data.vibrateB);
        }

        [Fact]
        public void framesStepOnTheTickAndSettleOnTheEndFrame()
        {
            // The sprites cover a one-shot run of 0–2 with pause 1, a loop of 5–7 with pause 2, a
            // ping-pong of 0–1 with pause 1, and a hidden sprite.
            DisplayCurrentNew view = new DisplayCurrentNew();
            ImageGroup group = new ImageGroup();
            BaseSpriteData once = animated(0, 2, 1);
            BaseSpriteData loop = animated(5, 7, 2);
            loop.isLoop = true;
            BaseSpriteData pingPong = animated(0, 1, 1);
            pingPong.isPingPongRandom = true;
            BaseSpriteData hidden = animated(0, 9, 0);
            hidden.isDisplayed = false;
            group.spriteData.Add(once);
            group.spriteData.Add(loop);
            group.spriteData.Add(pingPong);
            group.spriteData.Add(hidden);
            view.myImageGroup.Add(group);

            // Two 30 ms calls use up the one-shot's pause without moving its frame.
            Assert.False(view.processDisplay(30));
            Assert.False(view.processDisplay(30));
            Assert.Equal(0, once.currentFrameNumber);
            Assert.Equal(0, once.pauseCount);
            // At 60 ms the one-shot reaches frame 1. The ping-pong sprite reaches 1, turns its
            // target back to 0 and takes a pause of 1 to 6.
            Assert.False(view.processDisplay(60));
            Assert.Equal(1, once.currentFrameNumber);
            Assert.Equal(1, pingPong.currentFrameNumber);
            Assert.Equal(0, pingPong.targetFrame);
            Assert.InRange(pingPong.pauseCount, 1, 6);
            // The call returns true on the tick where the one-shot reaches its end frame 2, while
            // the loop is at 6.
            Assert.True(view.processDisplay(60));
            Assert.Equal(2, once.currentFrameNumber);
            Assert.Equal(6, loop.currentFrameNumber);
            // The next tick puts the loop back at 5 with its pause reset to 2. The one-shot stays
            // at 2, and the hidden sprite never moves.
            view.processDisplay(60);
            Assert.Equal(5, loop.currentFrameNumber);
            Assert.Equal(2, loop.pauseCount);
            Assert.Equal(2, once.currentFrameNumber);
            Assert.Equal(0, hidden.currentFrameNumber);
        }

        [Fact]
        public void slidesRunTwentyFourTicksThenTheOldViewIsDropped()
        {
            DisplayCurrentNew leaving = new DisplayCurrentNew();
            leaving.transition = DisplayCurrentNew.transitionType.MoveOffLeft;
            ImageGroup old = new ImageGroup();
            BaseSpriteData oldSprite = new BaseSpriteData();
            old.spriteData.Add(oldSprite);
            leaving.myImageGroup.Add(old);
            DisplayCurrentNew arriving = new DisplayCurrentNew();
            arriving.transition = DisplayCurrentNew.transitionType.MoveOnRight;
            ImageGroup next = new ImageGroup();
            next.positionOffset = new Vector2(1280, 0);
            arriving.myImageGroup.Add(next);
            // Each 60 ms tick moves a view 1280 / 24 ≈ 53.3 px. At tick 12 both views are about
            // 640 px along, and the old sprite still shows.
            for (int tick = 1; tick <= 25; tick++)
            {
                leaving.processDisplay(60);
                // Only tick 25 returns true, after the arriving view is back at offset zero.
                Assert.Equal(tick == 25, arriving.processDisplay(60));
                if (tick == 12)
                {
                    Assert.InRange(next.positionOffset.X, 639, 641);
                    Assert.InRange(old.positionOffset.X, -641, -639);
                    Assert.True(oldSprite.isDisplayed);
                }
            }
            // The slide ends with the arriving view in None at zero. The leaving view ends at
            // -1280 with its sprite hidden and is marked FinishedRemove.
            Assert.Equal(DisplayCurrentNew.transitionType.None, arriving.transition);
            Assert.Equal(Vector2.Zero, next.positionOffset);
            Assert.Equal(DisplayCurrentNew.transitionType.FinishedRemove, leaving.transition);
            Assert.Equal(-1280, old.positionOffset.X);
            Assert.False(oldSprite.isDisplayed);

            List<DisplayCurrentNew> display = new List<DisplayCurrentNew>();
            display.Add(leaving);
            display.Add(arriving);
            // The cleanup removes the FinishedRemove view from the list.
            new SceneData().cleanupPreviousDisplayList(display);
            Assert.Same(arriving, Assert.Single(display));
        }

        [Fact]
        public void controllerReportsPressesAndDirectionsOncePerPush()
        {
            GamePadControl pad = new GamePadControl();
            // A held A at initiate time is not reported until it has been released and pressed
            // again.
            pad.initiate(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
            read(pad, Vector2.Zero, Buttons.A);
            Assert.False(pad.padAPressed);
            read(pad, Vector2.Zero, 0);
            Buttons[] each = { Buttons.A, Buttons.B, Buttons.Start };
            foreach (Buttons button in each)
            {
                // Each button reports only on the read where it goes down. It does not report
                // while held or on release.
                read(pad, Vector2.Zero, button);
                Assert.Equal(button == Buttons.A, pad.padAPressed);
                Assert.Equal(button == Buttons.B, pad.padBPressed);
                Assert.Equal(button == Buttons.Start, pad.pressStart);
                read(pad, Vector2.Zero, button);
                Assert.False(pad.padAPressed || pad.padBPressed || pad.pressStart);
                read(pad, Vector2.Zero, 0);
                Assert.False(pad.padAPressed || pad.padBPressed || pad.pressStart);
            }
            // Two buttons going down together both report.
            read(pad, Vector2.Zero, Buttons.A | Buttons.Start);
            Assert.True(pad.padAPressed && pad.pressStart);

            // The stick or D-pad gives a direction once per push, even if held from the start.
            Vector2 up = new Vector2(0, 0.9f);
            pad.initiate(new GamePadState(up, Vector2.Zero, 0, 0, 0));
            // "X" means no direction. Up, held from initiate, gives X, and down gives S once.
            // DPadUp gives N once, and DPadLeft gives W. (-0.9, 0.3) just after DPadLeft gives X,
            // (0, 0.3) gives X, and up then gives N.
            Vector2[] sticks = { up, Vector2.Zero, new Vector2(0, -0.9f), new Vector2(0, -0.9f), new Vector2(0.9f, 0), Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, new Vector2(-0.9f, 0.3f), new Vector2(0, 0.3f), up };
            Buttons[] pads = { 0, 0, 0, 0, 0, 0, Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadLeft, 0, 0, 0 };
            string[] expected = { "X", "X", "S", "X", "E", "X", "N", "X", "W", "X", "X", "N" };
            for (int i = 0; i < expected.Length; i++)
            {
                read(pad, sticks[i], pads[i]);
                Assert.Equal(expected[i], pad.joyLeftDirection);
            }
        }
    }

    // A MonoGame Game with a graphics device, only to load the game's SpriteFont1.
    public class RulesFontFixture : IDisposable
    {
        /// <summary>
        /// A full game is started through GameHarness so that a graphics device exists and the font
        /// can be loaded.
        /// </summary>
        public GameHarness harness = new GameHarness();
        public SpriteFont font;

        public RulesFontFixture()
        {
            // The font is read from Game1's myFont field.
            font = harness.Get<SpriteFont>("myFont");
        }

        /// <summary>
        /// Disposing the harness detaches the controller and resets the sound state, so the next
        /// game can start.
        /// </summary>
        public void Dispose()
        {
            harness.Dispose();
        }
    }

    [Collection("Game")]
    public class RulesTestsText : IClassFixture<RulesFontFixture>
    {
        SpriteFont font;

        /// <summary>
        /// Every test in the class shares the one fixture's font.
        /// </summary>
        public RulesTestsText(RulesFontFixture fixture)
        {
            font = fixture.font;
        }

        [Fact]
        public void textTypesOutUntilFinishedOrSkipped()
        {
            string body = "Agent Kyler has asked you to do some background research on him.";
            DisplaySpriteText text = new DisplaySpriteText();
            // The true flag types the text out over time, so the first read is shorter than the
            // body and keeps growing.
            text.addTextRaw(body, Color.White, new Vector2(250, 500), true, font, 2000);
            string first = text.getText();
            Assert.True(first.Length < body.Length);
            Assert.False(text.isFinishedDrawing);
            Thread.Sleep(300);
            string later = text.getText();
            Assert.InRange(later.Length, first.Length + 1, body.Length - 1);
            Assert.StartsWith(later, body);
            // Setting finishAnimationNow returns the whole text at once and marks drawing
            // finished.
            text.finishAnimationNow = true;
            Assert.Equal(body, text.getText());
            Assert.True(text.isFinishedDrawing);

            // New text clears finishAnimationNow. "Hi." is fully typed within 150 ms.
            text.addTextRaw("Hi.", Color.White, new Vector2(250, 500), true, font, 2000);
            Assert.False(text.isFinishedDrawing || text.finishAnimationNow);
            Thread.Sleep(150);
            Assert.Equal("Hi.", text.getText());
            Assert.True(text.isFinishedDrawing);

            // Empty text counts as finished at once. With the flag false, the whole body shows on
            // the first read.
            text.addTextRaw("", Color.White, new Vector2(250, 500), true, font, 2000);
            Assert.True(text.isFinishedDrawing);
            text.addTextRaw(body, Color.Yellow, new Vector2(270, 510), false, font, 2000);
            Assert.Equal(body, text.getText());
        }

        [Fact]
        public void textWrapsToWidthAndDialogueMovesUpALineHeightPerLine()
        {
            string body = "Police analysis of the fire shows that it was clearly an act of arson.  It also looks like the fire was started mainly to destroy the bottles of scotch.";
            DisplaySpriteText text = new DisplaySpriteText();
            // Lines are split with '\n' at spaces so that each measures at most 400 px. With line
            // height 34, the text moves up 34 px per line, so 4 lines would put Y at 500 - 136 =
            // 364.
            text.addTextRawAdjustByLine(body, Color.White, new Vector2(250, 500), false, font, 400, 34);
            string[] lines = text.getText().Split('\n');
            Assert.True(lines.Length > 2);
            foreach (string line in lines)
            {
                Assert.True(font.MeasureString(line).X <= 400, line);
            }
            Assert.Equal(body, string.Join(" ", lines));
            Assert.Equal(500 - 34 * lines.Length, text.position.Y);

            // Environment.NewLine comes back as '\n', and the leading spaces are kept. Plain
            // addTextRaw leaves Y at 510.
            text.addTextRaw("Visit Moore" + Environment.NewLine + "     Visit Holly", Color.Yellow, new Vector2(270, 510), false, font, 800);
            Assert.Equal("Visit Moore\n     Visit Holly", text.getText());
            Assert.Equal(510, text.position.Y);
        }
    }
}
