/*
 * Keeps a current and a previous GamePadState for each of four players and derives analog axes and
 * edge-triggered presses from them. Update must run once per frame: it moves each current state
 * into previous before polling again, so every new-press query compares this frame with the last
 * one, and a second call in the same frame would hide presses. Directional presses combine the
 * left stick, the D-pad and the right stick, with a stick counting as pressed once it passes 0.85.
 * Queries across all players check players one to four in order and return a shared ButtonPress
 * for the first match.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorlaZa.SandwichFramework
{
    internal sealed class OldInput
    {
        /// <summary>
        /// How far a stick must move along an axis to count as a digital direction in the
        /// IsNew...Pressed methods.
        /// </summary>
        private const float ThumbstickDigitalLimit = 0.85f;
        /// <summary>
        /// This value still names player one, so callers must check ButtonPressed before reading
        /// the player.
        /// </summary>
        private static readonly ButtonPress NoButtonPress = new ButtonPress(false, PlayerIndex.One);
        /// <summary>
        /// These shared instances are returned as they are, so a query allocates no new
        /// ButtonPress.
        /// </summary>
        private static readonly ButtonPress PlayerFourButtonPress = new ButtonPress(true, PlayerIndex.Four);
        private static readonly ButtonPress PlayerOneButtonPress = new ButtonPress(true, PlayerIndex.One);
        private static readonly ButtonPress PlayerThreeButtonPress = new ButtonPress(true, PlayerIndex.Three);
        private static readonly ButtonPress PlayerTwoButtonPress = new ButtonPress(true, PlayerIndex.Two);
        /// <summary>
        /// Both arrays are indexed by (int)PlayerIndex, 0 to 3, and hold default states until the
        /// first Update.
        /// </summary>
        private readonly GamePadState[] currentGamePadStates = new GamePadState[4];
        private readonly GamePadState[] previousGamePadStates = new GamePadState[4];

        internal float AxisX(PlayerIndex playerIndex)
        {
            var currentState = currentGamePadStates[(int)playerIndex];

            // The left stick wins whenever its X is not exactly zero; otherwise the D-pad gives -1
            // or +1, with left checked before right, and failing that the right stick's X is
            // returned. With the left stick at rest and DPadRight held, the result is 1.0.
            if (currentState.ThumbSticks.Left.X == 0.0f)
            {
                return currentState.IsButtonDown(Buttons.DPadLeft)
                    ? -1.0f
                    : currentState.IsButtonDown(Buttons.DPadRight)
                        ? 1.0f
                        : currentState.ThumbSticks.Right.X;
            }

            return currentState.ThumbSticks.Left.X;
        }

        internal float AxisY(PlayerIndex playerIndex)
        {
            var currentState = currentGamePadStates[(int)playerIndex];

            // The same order as AxisX on the vertical axis, with down giving -1 and checked before
            // up giving +1.
            if (currentState.ThumbSticks.Left.Y == 0.0f)
            {
                return currentState.IsButtonDown(Buttons.DPadDown)
                    ? -1.0f
                    : currentState.IsButtonDown(Buttons.DPadUp)
                        ? 1.0f
                        : currentState.ThumbSticks.Right.Y;
            }

            return currentState.ThumbSticks.Left.Y;
        }

        internal bool IsNewButtonPressed(PlayerIndex playerIndex, Buttons button, Buttons alternateButton)
        {
            int index = (int)playerIndex;
            // True when either button went from up to down this frame.
            return (currentGamePadStates[index].IsButtonDown(button) &&
                    previousGamePadStates[index].IsButtonUp(button)) ||
                   (currentGamePadStates[index].IsButtonDown(alternateButton) &&
                    previousGamePadStates[index].IsButtonUp(alternateButton));
        }

        internal bool IsNewButtonPressed(PlayerIndex playerIndex, Buttons button)
        {
            int index = (int)playerIndex;
            return currentGamePadStates[index].IsButtonDown(button) &&
                   previousGamePadStates[index].IsButtonUp(button);
        }

        internal ButtonPress IsNewButtonPressedByAnyPlayer(Buttons button, Buttons alternateButton)
        {
            // The first button is checked for all four players before the second, so player three
            // pressing the first button is reported ahead of player one pressing the second.
            var buttonPress = IsNewButtonPressedByAnyPlayer(button);

            return buttonPress.ButtonPressed ? buttonPress : IsNewButtonPressedByAnyPlayer(alternateButton);
        }

        internal ButtonPress IsNewButtonPressedByAnyPlayer(Buttons button)
        {
            // Players are checked from one to four, so when several press in the same frame the
            // lowest player is reported.
            if (currentGamePadStates[0].IsButtonDown(button) && previousGamePadStates[0].IsButtonUp(button))
                return PlayerOneButtonPress;

            if (currentGamePadStates[1].IsButtonDown(button) && previousGamePadStates[1].IsButtonUp(button))
                return PlayerTwoButtonPress;

            if (currentGamePadStates[2].IsButtonDown(button) && previousGamePadStates[2].IsButtonUp(button))
                return PlayerThreeButtonPress;

            if (currentGamePadStates[3].IsButtonDown(button) && previousGamePadStates[3].IsButtonUp(button))
                return PlayerFourButtonPress;

            return NoButtonPress;
        }

        internal bool IsNewDownPressed(PlayerIndex playerIndex)
        {
            GamePadState currentState = currentGamePadStates[(int)playerIndex];
            GamePadState previousState = previousGamePadStates[(int)playerIndex];

            // A stick counts only when it crosses the threshold this frame; at -0.9 it fires once,
            // then must come back above -0.85 before it can fire again.
            return (currentState.ThumbSticks.Left.Y <= -ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Left.Y > -ThumbstickDigitalLimit) ||
                   (currentState.IsButtonDown(Buttons.DPadDown) && previousState.IsButtonUp(Buttons.DPadDown)) ||
                   (currentState.ThumbSticks.Right.Y <= -ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Right.Y > -ThumbstickDigitalLimit);
        }

        internal bool IsNewLeftPressed(PlayerIndex playerIndex)
        {
            GamePadState currentState = currentGamePadStates[(int)playerIndex];
            GamePadState previousState = previousGamePadStates[(int)playerIndex];

            // Same crossing test as IsNewDownPressed, on the X axis of each stick and on DPadLeft.
            return (currentState.ThumbSticks.Left.X <= -ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Left.X > -ThumbstickDigitalLimit) ||
                   (currentState.IsButtonDown(Buttons.DPadLeft) && previousState.IsButtonUp(Buttons.DPadLeft)) ||
                   (currentState.ThumbSticks.Right.X <= -ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Right.X > -ThumbstickDigitalLimit);
        }

        internal bool IsNewRightPressed(PlayerIndex playerIndex)
        {
            GamePadState currentState = currentGamePadStates[(int)playerIndex];
            GamePadState previousState = previousGamePadStates[(int)playerIndex];

            // Mirrors the left test with the signs reversed: at or beyond +0.85 now, below it in
            // the previous frame.
            return (currentState.ThumbSticks.Left.X >= ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Left.X < ThumbstickDigitalLimit) ||
                   (currentState.IsButtonDown(Buttons.DPadRight) && previousState.IsButtonUp(Buttons.DPadRight)) ||
                   (currentState.ThumbSticks.Right.X >= ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Right.X < ThumbstickDigitalLimit);
        }

        internal bool IsNewUpPressed(PlayerIndex playerIndex)
        {
            GamePadState currentState = currentGamePadStates[(int)playerIndex];
            GamePadState previousState = previousGamePadStates[(int)playerIndex];

            // Mirrors IsNewRightPressed on the Y axis of each stick and on DPadUp.
            return (currentState.ThumbSticks.Left.Y >= ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Left.Y < ThumbstickDigitalLimit) ||
                   (currentState.IsButtonDown(Buttons.DPadUp) && previousState.IsButtonUp(Buttons.DPadUp)) ||
                   (currentState.ThumbSticks.Right.Y >= ThumbstickDigitalLimit &&
                    previousState.ThumbSticks.Right.Y < ThumbstickDigitalLimit);
        }

        internal void Update()
        {
            // Query the state of each gamepad.
            previousGamePadStates[0] = currentGamePadStates[0];
            previousGamePadStates[1] = currentGamePadStates[1];
            previousGamePadStates[2] = currentGamePadStates[2];
            previousGamePadStates[3] = currentGamePadStates[3];

            // Polling happens only after the copies, so the previous states hold the last frame's
            // values.
            currentGamePadStates[0] = GamePad.GetState(PlayerIndex.One);
            currentGamePadStates[1] = GamePad.GetState(PlayerIndex.Two);
            currentGamePadStates[2] = GamePad.GetState(PlayerIndex.Three);
            currentGamePadStates[3] = GamePad.GetState(PlayerIndex.Four);
        }
    }
}
