/*
 * Turns each frame's raw pad state into one-frame events. The A, B and Start flags are true only
 * on the frame the button goes down, and joyLeftDirection gives N, S, E or W only on the frame the
 * merged stick and D-pad direction changes, X otherwise. initiate seeds the previous state, so
 * whatever is already held when it runs does not fire on the next getCurrentGamePad.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StoryGameEngineV1
{
    /// <summary>
    /// The player's controller, read once a frame. Buttons report only the frame they go down;
    /// the left stick or D-pad reports a direction once per push, and "X" while centred.
    /// </summary>
    public class GamePadControl
    {
        public PlayerIndex myPlayer = PlayerIndex.One;
        public bool padAPressed = false;
        public bool padBPressed = false;
        public bool pressStart = false;
        public string joyLeftDirection = "X";

        private GamePadButtons previousButtons;
        private string previousDirection = "X";
        private float stickThreshold = 0.5f;

        public void initiate(GamePadState state)
        {
            previousButtons = state.Buttons;
            previousDirection = getDirection(state.ThumbSticks, state.DPad);
        }

        public void getCurrentGamePad(GamePadButtons buttons, GamePadThumbSticks thumbSticks, GamePadDPad dPad, PlayerIndex player, double elapsedMilliseconds)
        {
            myPlayer = player;

            padAPressed = (buttons.A == ButtonState.Pressed) && (previousButtons.A != ButtonState.Pressed);
            padBPressed = (buttons.B == ButtonState.Pressed) && (previousButtons.B != ButtonState.Pressed);
            pressStart = (buttons.Start == ButtonState.Pressed) && (previousButtons.Start != ButtonState.Pressed);
            previousButtons = buttons;

            string direction = getDirection(thumbSticks, dPad);
            // A held direction fires only once. Moving straight from N to E without centring still
            // fires E, and a return to centre reports X like any quiet frame.
            if (direction != previousDirection)
                joyLeftDirection = direction;
            else
                joyLeftDirection = "X";
            previousDirection = direction;
        }

        private string getDirection(GamePadThumbSticks thumbSticks, GamePadDPad dPad)
        {
            // The order sets priority: a diagonal with Y beyond 0.5 reports N or S, never E or W.
            if ((thumbSticks.Left.Y > stickThreshold) || (dPad.Up == ButtonState.Pressed))
                return "N";
            if ((thumbSticks.Left.Y < -stickThreshold) || (dPad.Down == ButtonState.Pressed))
                return "S";
            if ((thumbSticks.Left.X > stickThreshold) || (dPad.Right == ButtonState.Pressed))
                return "E";
            if ((thumbSticks.Left.X < -stickThreshold) || (dPad.Left == ButtonState.Pressed))
                return "W";
            return "X";
        }
    }
}
