/*
 * Advances sprite frame animation and a horizontal slide transition for a list of image groups, on
 * a fixed tick rather than on every update. processDisplay adds up elapsed milliseconds until a
 * whole tick has passed. It then steps every displayed sprite's frame, recomputes whether any
 * one-shot sprite is still short of its end frame, and advances the group slide. The shared flags
 * feed hasAnimationStopped, so the method returns true only once a tick has run and neither kind
 * of motion is pending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using StoryMakerWPF;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StoryGameEngineV1
{
    public class DisplayCurrentNew
    {

        /// <summary>
        /// Groups walked on every tick; their spriteData frames, display flags and position offsets
        /// are changed in place here.
        /// </summary>
        public List<ImageGroup> myImageGroup = new List<ImageGroup>();

        /// <summary>
        /// MoveOffLeft slides groups from 0 to -1280 and ends as FinishedRemove with their sprites
        /// hidden; MoveOnRight slides from 1280 to 0 and ends as None.
        /// </summary>
        public enum transitionType { MoveOffLeft, MoveOnRight, None, FinishedRemove }
        public DisplayCurrentNew.transitionType transition = DisplayCurrentNew.transitionType.None;

        /// <summary>
        /// Tick length: at 55 ms, a 16.7 ms update adds about 0.30 to the progress value, so a tick
        /// fires on every fourth call.
        /// </summary>
        public TimeSpan changeFrameControl = TimeSpan.FromMilliseconds(55);
        /// <summary>
        /// Cleared by normalFrameMove whenever any sprite steps a frame.
        /// </summary>
        public bool isAnimationFinished = true;
		private bool isFrameStillAnimating = false;
        private bool isGroupMoveAnimating = false;
        /// <summary>
        /// Keeps hasAnimationStopped false until at least one tick has run, so a call that comes
        /// before any movement cannot report the display as finished.
        /// </summary>
        private bool hasRanInternalAnimation = false;
        /// <summary>
        /// Fraction of a tick gathered so far; it is reset to 0 rather than reduced by 1, so the
        /// leftover time is dropped and at most one tick runs per call.
        /// </summary>
        double changeProgressJoy = 0;
        public bool processDisplay(double elapsedTime)
        {
            changeProgressJoy += elapsedTime / changeFrameControl.TotalMilliseconds;
            // needs to be more than 1... keeps advancing...
            if (changeProgressJoy > 1)
            {
                // this animation has to go...
                hasRanInternalAnimation = true;
                // need to clear the progress bar...
                changeProgressJoy = 0;
                // frameMove must run before frameMoveAnimatedCheck so the check sees the frames as
                // they stand after this tick's step.
                frameMove();
                frameMoveAnimatedCheck();
                groupMoveLogic();
            }

            // Reported on every call, including calls with no tick, using the flags left by the
            // last tick.
            return hasAnimationStopped();
        }

        /// <summary>
        /// Looping and ping-pong sprites never hold it back.
        /// </summary>
        private bool hasAnimationStopped()
        {
            if (!hasRanInternalAnimation)
                return false;

            if (isGroupMoveAnimating)
                return false;

            if (isFrameStillAnimating)
                return false;

            return true;
        }

        /// <summary>
        /// Recomputed from false on each tick; only displayed, frame-animated sprites that are
        /// neither looping nor ping-pong can hold the display open, and they do so until they sit
        /// on endFrameNumber.
        /// </summary>
        private void frameMoveAnimatedCheck()
        {
			isFrameStillAnimating = false;
            foreach (ImageGroup myImage in myImageGroup)
            {
                foreach (BaseSpriteData sprite in myImage.spriteData)
                {
                    if (sprite.isDisplayed && sprite.isFrameAnimated && !sprite.isLoop && !sprite.isPingPongRandom)
                    {
                        if (sprite.currentFrameNumber != sprite.endFrameNumber)
                            isFrameStillAnimating = true;
                    }
                }
            }
        }

        private void groupMoveLogic()
        {
            bool moveTest = false;
            // Only MoveOffLeft and MoveOnRight move anything; None and FinishedRemove leave every
            // group where it is.
            if (transition != DisplayCurrentNew.transitionType.None && transition != DisplayCurrentNew.transitionType.FinishedRemove)
            {
                if (transition == DisplayCurrentNew.transitionType.MoveOffLeft)
                {
                    foreach (ImageGroup myImage in myImageGroup)
                    {
                        if (myImage.offsetTimingValue < 1.0)
                        {
                            isGroupMoveAnimating = true;
                            moveTest = true;
                            myImage.currentCount += 1;
                            // With maxCount 20, each tick adds 0.05 until the value reaches 1.
                            myImage.offsetTimingValue = myImage.currentCount / myImage.maxCount;
                            // SmoothStep eases both ends of the slide: at 0.25 the curve gives
                            // 0.15625, an offset of -200, and at 0.5 it gives -640.
                            myImage.positionOffset = Vector2.SmoothStep(new Vector2(0, 0), new Vector2(-1280, 0), myImage.offsetTimingValue);
                        }
                        else
                        {
                            // Hidden sprites also drop out of frameMove and out of the
                            // still-animating check, since both skip sprites that are not
                            // displayed.
                            foreach (BaseSpriteData sprite in myImage.spriteData)
                            {
                                sprite.isDisplayed = false;
                            }
                        }
                    }
                }
                else
                {
                    if (transition == DisplayCurrentNew.transitionType.MoveOnRight)
                    {
                        foreach (ImageGroup myImage in myImageGroup)
                        {
                            if (myImage.offsetTimingValue < 1.0)
                            {
                                isGroupMoveAnimating = true;
                                moveTest = true;
                                myImage.currentCount += 1;
                                myImage.offsetTimingValue = myImage.currentCount / myImage.maxCount;
                                myImage.positionOffset = Vector2.SmoothStep(new Vector2(1280, 0), new Vector2(0, 0), myImage.offsetTimingValue);
                            }
                            else
                            {
                                // Snaps a finished group to exactly zero.
                                myImage.positionOffset = new Vector2(0, 0);
                            }
                        }
                    }
                }
                // once it is set up. No more moves...
                if (!moveTest)
                {
                    // Ends the transition on the first tick in which no group moved. For
                    // MoveOffLeft, the tick that brings a group to 1.0 still counts as a move, so
                    // its sprites are hidden on the next tick, which is also the one that sets
                    // FinishedRemove.
                    if (transition==DisplayCurrentNew.transitionType.MoveOffLeft)
                        transition = DisplayCurrentNew.transitionType.FinishedRemove;
                    else
                    transition = DisplayCurrentNew.transitionType.None;
                    // Left true through the last moving tick, so hasAnimationStopped reports done
                    // one tick after the slide reaches its end.
                    isGroupMoveAnimating = false;
                }
            }
        }

        Random myRandom = new Random();
        /// <summary>
        /// Returns a value from 1 to Upper inclusive, so with Upper 30 it gives 1..30; Upper 0
        /// gives 1, and a negative Upper makes Random.Next throw.
        /// </summary>
        private Int32 getRandomRange(Int32 Upper)
        {

            return myRandom.Next(Upper) + 1;
        }

        /// <summary>
        /// Chooses the stepping rule from two flags: ping-pong alone, loop alone, both (loop with a
        /// random pause) or neither (plain step). A sprite with pauseCount above zero loses one
        /// count per tick instead of moving.
        /// </summary>
        public void frameMove()
        {
            foreach (ImageGroup myImage in myImageGroup)
            {

                foreach (BaseSpriteData sprite in myImage.spriteData)
                {
                    if (sprite.isDisplayed)
                    {
                        if (sprite.isFrameAnimated)
                        {

                            if (sprite.pauseCount == 0)
                            {

                                if (sprite.isPingPongRandom && !sprite.isLoop)
                                    isPingPong(sprite);
                                else
                                    if (sprite.isLoop && !sprite.isPingPongRandom)
                                        isLoop(sprite);
                                    else
                                        if (sprite.isLoop && sprite.isPingPongRandom)
                                            isLoopRandom(sprite);
                                        else
                                            normalFrameMove(sprite);
                            }
                            else
                                sprite.pauseCount -= 1;

                            // A negative pauseCount is not 0, so it gets decremented and then
                            // clamped here, and the sprite moves again on the next tick.
                            if (sprite.pauseCount < 0) sprite.pauseCount = 0;
                        }
                    }
                }
            }
        }

        // Each animation frame movement here

        public void normalFrameMove(BaseSpriteData sprite)
        {
            // Moves one frame per tick toward targetFrame in either direction, for example 3 to 4
            // when the target is 7, and does nothing once the target is reached.
            if (sprite.currentFrameNumber != sprite.targetFrame)
            {
                isAnimationFinished = false;
                if (sprite.targetFrame > sprite.currentFrameNumber)
                    sprite.currentFrameNumber += 1;
                else
                    sprite.currentFrameNumber -= 1;
            }
        }
        /// <summary>
        /// With start 0 and target 5, frames 1 to 4 are stepped through, and the step onto 5
        /// rewinds at once to 0, followed by originalPauseCount idle ticks.
        /// </summary>
        public void isLoop(BaseSpriteData sprite)
        {
            normalFrameMove(sprite);
            if (sprite.currentFrameNumber == sprite.targetFrame)
            {
                sprite.pauseCount = sprite.originalPauseCount;
                sprite.currentFrameNumber = sprite.startFrameNumber;
            }
        }

        /// <summary>
        /// On reaching the target, waits 1 to 6 times originalPauseCount ticks and then heads back
        /// the other way. A target that is neither end is replaced by startFrameNumber on first
        /// arrival.
        /// </summary>
        public void isPingPong(BaseSpriteData sprite)
        {
            normalFrameMove(sprite);
            if (sprite.currentFrameNumber == sprite.targetFrame)
            {
                sprite.pauseCount = getRandomRange(sprite.originalPauseCount * 6);

                if (sprite.targetFrame != sprite.startFrameNumber)
                    sprite.targetFrame = sprite.startFrameNumber;
                else
                    sprite.targetFrame = sprite.endFrameNumber;
            }
        }

        /// <summary>
        /// Same rewind as isLoop, but the pause is random in the range 1 to 6 times
        /// originalPauseCount.
        /// </summary>
        public void isLoopRandom(BaseSpriteData sprite)
        {
            normalFrameMove(sprite);
            if (sprite.currentFrameNumber == sprite.targetFrame)
            {
                sprite.pauseCount = getRandomRange(sprite.originalPauseCount * 6);
                sprite.currentFrameNumber = sprite.startFrameNumber;
            }
        }
    }
}
