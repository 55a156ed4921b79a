/*
 * Word-wraps a block of text once when it is set, then reveals it a character at a time by a
 * stopwatch. Each addTextRaw call replaces the text and restarts the clock, and setting
 * finishAnimationNow shows all of it at once.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StoryGameEngineV1
{
    /// <summary>
    /// One block of on-screen text, word-wrapped to a width. Animated text types out over time;
    /// getText gives the part shown so far.
    /// </summary>
    public class DisplaySpriteText
    {
        public Vector2 position = Vector2.Zero;
        public Color color = Color.White;
        public Vector2 origin = Vector2.Zero;
        public string groupName = "";
        public bool isQuestion = false;
        public bool finishAnimationNow = false;

        private string myText = "";
        private int lineCount = 0;
        private Stopwatch typeTimer = new Stopwatch();
        private double millisecondsPerCharacter = 25;

        public void addTextRaw(string text, Color color, Vector2 position, bool isAnimated, SpriteFont font, int width)
        {
            this.color = color;
            this.position = position;
            myText = wrapText(text, font, width);
            finishAnimationNow = !isAnimated;
            typeTimer.Restart();
        }

        public void addTextRawAdjustByLine(string text, Color color, Vector2 position, bool isAnimated, SpriteFont font, int width, int lineHeight)
        {
            addTextRaw(text, color, position, isAnimated, font, width);
            // lineCount comes from the wrap just done, so three lines at a lineHeight of 30 lift Y
            // by 90, and the block ends at the given Y.
            this.position.Y -= lineHeight * lineCount;
        }

        /// <summary>
        /// True once all the text is shown, whether or not it has been drawn.
        /// </summary>
        public bool isFinishedDrawing
        {
            get { return finishAnimationNow || (shownLength() >= myText.Length); }
        }

        public string getText()
        {
            if (isFinishedDrawing)
                return myText;
            return myText.Substring(0, shownLength());
        }

        private int shownLength()
        {
            // One character per 25 ms since the restart: after one second, 40 characters, line
            // breaks included.
            return (int)(typeTimer.Elapsed.TotalMilliseconds / millisecondsPerCharacter);
        }

        private string wrapText(string text, SpriteFont font, int width)
        {
            string wrapped = "";
            string line;
            lineCount = 0;
            // NewLine is tried before "\n" so that a "\r\n" pair leaves no stray \r behind; an
            // empty piece still adds an empty line.
            foreach (string paragraph in text.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.None))
            {
                line = null;
                foreach (string word in paragraph.Split(' '))
                {
                    // Greedy fill: a word joins the line while the measured width stays within
                    // width, and a lone word wider than width is not split. With width 100, if
                    // "one two" measures 80 and "one two three" measures 130, the result is "one
                    // two" then "three", with lineCount 2.
                    if (line == null)
                        line = word;
                    else if (font.MeasureString(line + " " + word).X > width)
                    {
                        wrapped += line + "\n";
                        lineCount++;
                        line = word;
                    }
                    else
                        line += " " + word;
                }
                wrapped += line + "\n";
                lineCount++;
            }
            return wrapped.TrimEnd('\n');
        }
    }
}
