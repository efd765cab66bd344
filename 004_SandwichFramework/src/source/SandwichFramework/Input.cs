/*
 * Tracks the gamepads of all four players and keeps this frame's and the previous frame's state,
 * so callers can ask for held buttons, axis values and fresh presses. Update copies the current
 * states into the previous array and then polls each pad again. Every query reads only these
 * stored snapshots, so its result stays fixed between calls to Update. A press counts as new when
 * a button is down now but was up in the previous snapshot, which makes it true for a single
 * Update cycle. ButtonPress carries the result of the any-player queries together with the player
 * who pressed.
 */
namespace LorlaZa.SandwichFramework {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// Performs various types of input processing.
    /// </summary>
    public sealed class Input {
        /// <summary>
        /// Preset results returned by IsNewButtonPressedByAnyPlayer. NoButtonPress still carries
        /// PlayerIndex.One, so callers must test ButtonPressed before reading PlayerIndex.
        /// </summary>
        private static readonly ButtonPress NoButtonPress = new ButtonPress (false, PlayerIndex.One);
        private static readonly ButtonPress PlayerFourButtonPress = new ButtonPress (true, PlayerIndex.Four);
        private static readonly ButtonPress PlayerOneButtonPress = new ButtonPress (true, PlayerIndex.One);
        private static readonly ButtonPress PlayerThreeButtonPress = new ButtonPress (true, PlayerIndex.Three);
        private static readonly ButtonPress PlayerTwoButtonPress = new ButtonPress (true, PlayerIndex.Two);
        /// <summary>
        /// Indexed by (int)PlayerIndex, 0 to 3. Both arrays start as default states with nothing
        /// pressed, so a button already held when the first Update runs is reported as a new press
        /// on that frame.
        /// </summary>
        private readonly GamePadState[] currentGamePadStates = new GamePadState[4];
        private readonly GamePadState[] previousGamePadStates = new GamePadState[4];

        /// <summary>
        /// Constructor.
        /// </summary>
        internal Input() {
        }

        /// <summary>
        /// Returns the X axis for the specified controller.
        /// </summary>
        public float AxisX (PlayerIndex playerIndex) {
            // A non-zero left-stick X always wins. Only when it is exactly 0 do the D-pad and then
            // the right stick count, and D-pad left is checked first, so holding both sides gives
            // -1. Example: left X 0, no horizontal D-pad, right X 0.4 returns 0.4, while left X
            // 0.2 returns 0.2 whatever else is held.
            GamePadState state = this.currentGamePadStates [(int)playerIndex];
            if (state.ThumbSticks.Left.X == 0) {
                if (state.IsButtonDown(Buttons.DPadLeft)) {
                    return -1f;
                }
                else if (state.IsButtonDown(Buttons.DPadRight)) {
                    return 1f;
                }
                else {
                    return state.ThumbSticks.Right.X;
                }
            }
            return state.ThumbSticks.Left.X;
        }

        /// <summary>
        /// Returns the Y axis for the specified controller.
        /// </summary>
        public float AxisY (PlayerIndex playerIndex) {
            // Same priority as AxisX: a non-zero left-stick Y first, then D-pad down (-1) before
            // up (+1), then right-stick Y.
            GamePadState state = this.currentGamePadStates [(int)playerIndex];
            if (state.ThumbSticks.Left.Y == 0) {
                if (state.IsButtonDown(Buttons.DPadDown)) {
                    return -1f;
                }
                else if (state.IsButtonDown(Buttons.DPadUp)) {
                    return 1f;
                }
                else {
                    return state.ThumbSticks.Right.Y;
                }
            }
            return state.ThumbSticks.Left.Y;
        }

        /// <summary>
        /// Returns true if a button is currently pressed by the controller
        /// </summary>
        public bool IsButtonHeld (PlayerIndex playerIndex, Buttons button) {
            // Reads the snapshot from the last Update, not the live pad, so a press made after
            // that call shows up on the next one.
            return this.currentGamePadStates [(int)playerIndex].IsButtonDown (button);
        }

        /// <summary>
        /// Returns true if the specified button is a newly pressed button
        /// on the controller.
        /// </summary>
        public bool IsNewButtonPressed (PlayerIndex playerIndex, Buttons button, Buttons alternateButton) {
            int playerNumber = (int)playerIndex;
            // True if either button went from up to down since the previous snapshot. Example: A
            // held for several frames and B pressed this frame gives true, but both held since
            // last frame gives false.
            return (this.currentGamePadStates [playerNumber].IsButtonDown (button) &&
                 this.previousGamePadStates [playerNumber].IsButtonUp (button)) ||
                (this.currentGamePadStates [playerNumber].IsButtonDown (alternateButton) &&
                this.previousGamePadStates [playerNumber].IsButtonUp (alternateButton));
        }

        /// <summary>
        /// Returns true if the specified button is a newly pressed button
        /// on the specified controller.
        /// </summary>
        public bool IsNewButtonPressed (PlayerIndex playerIndex, Buttons button) {
            int playerNumber = (int)playerIndex;
            return this.currentGamePadStates [playerNumber].IsButtonDown (button) &&
                this.previousGamePadStates [playerNumber].IsButtonUp (button);
        }

        /// <summary>
        /// The alternate is checked only when no player has newly pressed the first button, so
        /// player four pressing button wins over player one pressing alternateButton.
        /// </summary>
        public ButtonPress IsNewButtonPressedByAnyPlayer (Buttons button, Buttons alternateButton) {
            ButtonPress result = this.IsNewButtonPressedByAnyPlayer (button);
            if (!result.ButtonPressed) {
                return this.IsNewButtonPressedByAnyPlayer (alternateButton);
            }
            return result;
        }

        public ButtonPress IsNewButtonPressedByAnyPlayer (Buttons button) {
            // Players are tested in order one to four and the first match is returned. If players
            // two and three press on the same frame, only PlayerTwoButtonPress comes back.
            if (this.currentGamePadStates [0].IsButtonDown (button) &&
                this.previousGamePadStates [0].IsButtonUp (button)) {
                return PlayerOneButtonPress;
            }

            if (this.currentGamePadStates [1].IsButtonDown (button) &&
                 this.previousGamePadStates [1].IsButtonUp (button)) {
                return PlayerTwoButtonPress;
            }

            if (this.currentGamePadStates [2].IsButtonDown (button) &&
                this.previousGamePadStates [2].IsButtonUp (button)) {
                return PlayerThreeButtonPress;
            }

            if (this.currentGamePadStates [3].IsButtonDown (button) &&
                this.previousGamePadStates [3].IsButtonUp (button)) {
                return PlayerFourButtonPress;
            }

            return NoButtonPress;
        }

        /// <summary>
        /// Returns true if the D-Pad (or a thumbstick)
        /// is newly pressed in a downwards direction.
        /// </summary>
        public bool IsNewDownPressed (PlayerIndex playerIndex) {
            // Each of the three sources (D-pad, left stick, right stick) is compared with its own
            // previous state. Pushing the left stick down while the D-pad is already held down
            // still reports a new press.
            GamePadState current = this.currentGamePadStates [(int)playerIndex];
            GamePadState previous = this.previousGamePadStates [(int)playerIndex];

            return (current.IsButtonDown (Buttons.DPadDown) &&
                previous.IsButtonUp (Buttons.DPadDown)) ||
                (current.IsButtonDown (Buttons.LeftThumbstickDown) &&
                previous.IsButtonUp (Buttons.LeftThumbstickDown)) ||
                (current.IsButtonDown (Buttons.RightThumbstickDown) &&
                previous.IsButtonUp (Buttons.RightThumbstickDown));
        }

        /// <summary>
        /// Returns true if the D-Pad (or a thumbstick)
        /// is newly pressed in a leftwards direction.
        /// </summary>
        public bool IsNewLeftPressed (PlayerIndex playerIndex) {
            // Same per-source rule as IsNewDownPressed, applied to the leftward D-pad and
            // thumbstick directions.
            GamePadState current = this.currentGamePadStates [(int)playerIndex];
            GamePadState previous = this.previousGamePadStates [(int)playerIndex];

            return (current.IsButtonDown (Buttons.DPadLeft) &&
                previous.IsButtonUp (Buttons.DPadLeft)) ||
                (current.IsButtonDown (Buttons.LeftThumbstickLeft) &&
                previous.IsButtonUp (Buttons.LeftThumbstickLeft)) ||
                (current.IsButtonDown (Buttons.RightThumbstickLeft) &&
                previous.IsButtonUp (Buttons.RightThumbstickLeft));
        }

        /// <summary>
        /// Returns true if the D-Pad (or a thumbstick)
        /// is newly pressed in a rightwards direction.
        /// </summary>
        public bool IsNewRightPressed (PlayerIndex playerIndex) {
            // Rightward counterpart of IsNewLeftPressed, with the same per-source comparison.
            GamePadState current = this.currentGamePadStates [(int)playerIndex];
            GamePadState previous = this.previousGamePadStates [(int)playerIndex];

            return (current.IsButtonDown (Buttons.DPadRight) &&
                previous.IsButtonUp (Buttons.DPadRight)) ||
                (current.IsButtonDown (Buttons.LeftThumbstickRight) &&
                previous.IsButtonUp (Buttons.LeftThumbstickRight)) ||
                (current.IsButtonDown (Buttons.RightThumbstickRight) &&
                previous.IsButtonUp (Buttons.RightThumbstickRight));
        }

        /// <summary>
        /// Returns true if the D-Pad (or a thumbstick)
        /// is newly pressed in an upwards direction.
        /// </summary>
        public bool IsNewUpPressed (PlayerIndex playerIndex) {
            GamePadState current = this.currentGamePadStates [(int)playerIndex];
            GamePadState previous = this.previousGamePadStates [(int)playerIndex];

            return (current.IsButtonDown (Buttons.DPadUp) &&
                previous.IsButtonUp (Buttons.DPadUp)) ||
                (current.IsButtonDown (Buttons.LeftThumbstickUp) &&
                previous.IsButtonUp (Buttons.LeftThumbstickUp)) ||
                (current.IsButtonDown (Buttons.RightThumbstickUp) &&
                previous.IsButtonUp (Buttons.RightThumbstickUp));
        }

        /// <summary>
        /// Updates the input processors.
        /// </summary>
        internal void Update() {
            // The copy must come before polling. Reversing the two blocks would make current and
            // previous equal, and every new-press query would return false.
            this.previousGamePadStates[0] = this.currentGamePadStates[0];
            this.previousGamePadStates[1] = this.currentGamePadStates[1];
            this.previousGamePadStates[2] = this.currentGamePadStates[2];
            this.previousGamePadStates[3] = this.currentGamePadStates[3];

            // All four players are polled on every call, with array index 0 holding
            // PlayerIndex.One through index 3 holding PlayerIndex.Four.
            this.currentGamePadStates [0] = GamePad.GetState (PlayerIndex.One);
            this.currentGamePadStates [1] = GamePad.GetState (PlayerIndex.Two);
            this.currentGamePadStates [2] = GamePad.GetState (PlayerIndex.Three);
            this.currentGamePadStates [3] = GamePad.GetState (PlayerIndex.Four);
        }
    }

    /// <summary>
    /// Struct that contains button press data.
    /// </summary>
    public struct ButtonPress {
        /// <summary>
        /// When this is false no player pressed, and PlayerIndex then holds One and carries no
        /// meaning.
        /// </summary>
        public readonly bool ButtonPressed;

        public readonly PlayerIndex PlayerIndex;

        internal ButtonPress (bool buttonPressed, PlayerIndex playerIndex) {
            this.ButtonPressed = buttonPressed;
            this.PlayerIndex = playerIndex;
        }
    }
}
