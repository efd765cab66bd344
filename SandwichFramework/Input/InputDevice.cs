/*
 * Contract for an input source with two analogue axes, four directional flags, button queries and
 * a per-frame update.
 */
namespace LorlaZa.SandwichFramework.Input {
    using Microsoft.Xna.Framework.Input;

    internal interface InputDevice {
        float AxisX { get; }

        float AxisY { get; }

        bool Down { get; }

        bool Left { get; }

        bool Right { get; }

        bool Up { get; }

        bool ButtonPressed(Buttons button);

        bool ButtonPressed(Buttons button, Buttons alternateButton);

        /// <summary>
        /// This overload also returns an InputDevice through its out parameter along with the
        /// result.
        /// </summary>
        bool ButtonPressed(Buttons button, Buttons alternateButton, out InputDevice inputDevice);

        void Update(float elapsedTime);
    }
}
