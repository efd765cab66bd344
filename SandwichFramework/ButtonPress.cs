/*
 * Immutable value pairing whether a button was pressed with the player index of the pad it came
 * from.
 */
namespace LorlaZa.SandwichFramework
{
    using Microsoft.Xna.Framework;

    internal struct ButtonPress
    {
        internal readonly bool ButtonPressed;

        internal readonly PlayerIndex PlayerIndex;

        internal ButtonPress(bool buttonPressed, PlayerIndex playerIndex)
        {
            this.ButtonPressed = buttonPressed;
            this.PlayerIndex = playerIndex;
        }
    }
}
