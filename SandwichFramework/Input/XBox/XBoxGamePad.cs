#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion Using Statements

namespace LorlaZa.SandwichFramework.Input.XBox
{
    /// <summary>
    /// Represents an XBox controller that controls players.
    /// </summary>
    sealed class XBoxGamePad : BaseInputDevice
    {
        /// <summary>
        /// Which slot the controller is plugged into.
        /// </summary>
        public readonly PlayerIndex PlayerIndex;

        /// <summary>
        /// Creates an XBoxGamePad of a given type and slot.
        /// </summary>
        /// <param name="playerIndex">Which player controls this XBoxGamePad.</param>
        internal XBoxGamePad(PlayerIndex playerIndex) : base("Controller " + (int) playerIndex, (int) playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        /// <summary>
        /// Updates the XBoxGamePad.
        /// </summary>
        /// <param name="elapsedTime">How much time has passed since the last update.</param>
        public override void Update(float elapsedTime)
        {
            // Shift before polling so previousState keeps last frame's reading; swapping these two
            // lines would leave both states equal and hide any change between frames.
            previousState = currentState;
            currentState = GamePad.GetState(PlayerIndex);
        }
    }
}
