/*
 * Presents W, A, S and D as a left stick and V as the A button. Each Update copies the current
 * state to previous, then builds a new GamePadState. When opposite keys are both held, A wins over
 * D and W over S.
 */
namespace LorlaZa.SandwichFramework.Input.Pc
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    internal sealed class KeyboardTwoGamePad : BaseInputDevice
    {
        public KeyboardTwoGamePad()
            : base("Keyboard Left", 2)
        {
        }

        public override void Update(float elapsedTime)
        {
            this.previousState = this.currentState;
            var current = Keyboard.GetState();
            var x = current.IsKeyDown(Keys.A) ? -1.0f : current.IsKeyDown(Keys.D) ? 1.0f : 0.0f;
            var y = current.IsKeyDown(Keys.W) ? 1.0f : current.IsKeyDown(Keys.S) ? -1.0f : 0.0f;
            var buttons = (Buttons)0;
            if (current.IsKeyDown(Keys.V))
            {
                buttons |= Buttons.A;
            }

            this.currentState = new GamePadState(new GamePadThumbSticks(new Vector2(x, y), Vector2.Zero), default(GamePadTriggers), new GamePadButtons(buttons), default(GamePadDPad));
        }
    }
}
