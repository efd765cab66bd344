/*
 * Presents the arrow keys and the period key as a gamepad. Each Update copies the current state to
 * previous, then builds a GamePadState whose left stick comes from the arrows and whose only
 * button is A, taken from period. When opposite arrows are both held, Left wins over Right and Up
 * over Down.
 */
namespace LorlaZa.SandwichFramework.Input.Pc
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    internal sealed class KeyboardOneGamePad : BaseInputDevice
    {
        public KeyboardOneGamePad()
            : base("Keyboard Right", 1)
        {
        }

        public override void Update(float elapsedTime)
        {
            this.previousState = this.currentState;
            var current = Keyboard.GetState();
            var x = current.IsKeyDown(Keys.Left) ? -1.0f : current.IsKeyDown(Keys.Right) ? 1.0f : 0.0f;
            var y = current.IsKeyDown(Keys.Up) ? 1.0f : current.IsKeyDown(Keys.Down) ? -1.0f : 0.0f;
            var buttons = (Buttons)0;
            if (current.IsKeyDown(Keys.OemPeriod))
            {
                buttons |= Buttons.A;
            }

            this.currentState = new GamePadState(new GamePadThumbSticks(new Vector2(x, y), Vector2.Zero), default(GamePadTriggers), new GamePadButtons(buttons), default(GamePadDPad));
        }
    }
}
