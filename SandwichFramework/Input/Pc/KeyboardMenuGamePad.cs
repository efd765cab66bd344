/*
 * Builds a GamePadState from the keyboard on each update, so the inherited axis and just-pressed
 * checks work for keys. The arrow keys drive the left thumbstick, and MenuMode chooses the button
 * mapping.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion

namespace LorlaZa.SandwichFramework.Input.Pc
{
  internal sealed class KeyboardMenuGamePad : BaseInputDevice
  {
    internal bool MenuMode = true;

    public KeyboardMenuGamePad()
        : base("Menu Keyboard", 0)
    {
    }

    public override void Update(float elapsedTime)
    {
      // The previous state must be saved before the current one is replaced. Otherwise the
      // just-pressed tests would compare a state with itself and never fire.
      previousState = currentState;
      KeyboardState keyboardState = Keyboard.GetState();

      // Left wins over Right, and Up over Down, when both are held. The values are a full -1 or
      // +1, past the 0.85 digital limit, so a key press also counts as a directional step.
      float axisX = keyboardState.IsKeyDown(Keys.Left) ? -1 : (keyboardState.IsKeyDown(Keys.Right) ? +1 : 0);
      float axisY = keyboardState.IsKeyDown(Keys.Up) ? +1 : (keyboardState.IsKeyDown(Keys.Down) ? -1 : 0);

      Buttons buttons = 0;
      if(MenuMode)
      {
        if(keyboardState.IsKeyDown(Keys.Enter))
          buttons |= Buttons.Start;
        if(keyboardState.IsKeyDown(Keys.Escape))
          buttons |= Buttons.Back;
        if(keyboardState.IsKeyDown(Keys.Space))
          buttons |= Buttons.X;
      }
      else
      {
        if(keyboardState.IsKeyDown(Keys.Enter))
          buttons |= Buttons.A;
        // Outside menu mode, Escape sets Start and Back together.
        if(keyboardState.IsKeyDown(Keys.Escape))
          buttons |= Buttons.Start | Buttons.Back;
      }

      currentState = new GamePadState(
          new GamePadThumbSticks(new Vector2(axisX, axisY), Vector2.Zero),
          new GamePadTriggers(),
          new GamePadButtons(buttons),
          new GamePadDPad());
    }
  }
}
