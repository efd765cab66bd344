#region Using Directives
using System;
using Microsoft.Xna.Framework.Input;
#endregion

namespace LorlaZa.SandwichFramework.Input
{
  /// <summary>
  /// InputDevice implementation for Xna GamePadStates.
  /// Contains properties for getting the state of the directional inputs,
  /// and methods for detecting when a button is first pressed.
  /// </summary>
  internal abstract class BaseInputDevice : InputDevice
  {
    /// <summary>
    /// Stick deflection needed to count as a digital direction. A Left.X of -0.9 registers as Left,
    /// but -0.8 does not.
    /// </summary>
    private const float ThumbstickDigitalLimit = 0.85f;
    public readonly int ControllerNumber;
    public readonly string ControllerName;
    /// <summary>
    /// Every "pressed this frame" test compares these two, so previousState must hold the last
    /// frame's state.
    /// </summary>
    protected GamePadState currentState;
    protected GamePadState previousState;

    protected BaseInputDevice(string controllerName, int controllerNumber)
    {
      this.ControllerName = controllerName;
      this.ControllerNumber = controllerNumber;
    }

    /// <summary>
    /// A floating point in the range -1..1 for the state of the horizontal axis.
    /// For use when only a single horizontal axis is expected.
    /// </summary>
    public float AxisX
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        // The stick takes priority over the D-pad. Values within 0.0001 of zero count as centred,
        // letting the D-pad take over.
        if(Math.Abs(thumbSticks.Left.X) > 0.0001f)
          return currentState.ThumbSticks.Left.X;
        // DPadLeft is checked first, so holding both directions gives -1.
        if(currentState.IsButtonDown(Buttons.DPadLeft))
          return -1;
        return currentState.IsButtonDown(Buttons.DPadRight)
            ? 1
            : 0;
      }
    }

    /// <summary>
    /// A floating point in the range -1..1 for the state of the vertical axis.
    /// For use when only a single vertical axis is expected.
    /// </summary>
    public float AxisY
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        if(Math.Abs(thumbSticks.Left.Y) > 0.0001f)
          return currentState.ThumbSticks.Left.Y;
        // DPadDown is checked first, so holding both directions gives -1.
        if(currentState.IsButtonDown(Buttons.DPadDown))
          return -1;
        return currentState.IsButtonDown(Buttons.DPadUp)
            ? 1
            : 0;
      }
    }

    /// <summary>
    /// Gets whether the input device is active in a downwards direction this frame.
    /// </summary>
    public bool Down
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        // Edge-triggered: true only on the frame the stick first crosses the limit or the D-pad
        // first goes down. Holding gives false afterwards. Either source alone is enough.
        return (thumbSticks.Left.Y <= -ThumbstickDigitalLimit) && (previousState.ThumbSticks.Left.Y > -ThumbstickDigitalLimit)
            || (currentState.IsButtonDown(Buttons.DPadDown) && previousState.IsButtonUp(Buttons.DPadDown));
      }
    }

    /// <summary>
    /// Gets whether the input device is active in a left direction this frame.
    /// </summary>
    public bool Left
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        // Same edge rule as Down, on the negative X axis.
        return (thumbSticks.Left.X <= -ThumbstickDigitalLimit) && (previousState.ThumbSticks.Left.X > -ThumbstickDigitalLimit)
            || (currentState.IsButtonDown(Buttons.DPadLeft) && previousState.IsButtonUp(Buttons.DPadLeft));
      }
    }

    /// <summary>
    /// Gets whether the input device is active in a right direction this frame.
    /// </summary>
    public bool Right
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        // Reaching exactly the limit counts, and the previous frame must have been below it.
        return (thumbSticks.Left.X >= ThumbstickDigitalLimit) && (previousState.ThumbSticks.Left.X < ThumbstickDigitalLimit)
            || (currentState.IsButtonDown(Buttons.DPadRight) && previousState.IsButtonUp(Buttons.DPadRight));
      }
    }

    /// <summary>
    /// Gets whether the input device is active in an upwards direction this frame.
    /// </summary>
    public bool Up
    {
      get
      {
        GamePadThumbSticks thumbSticks = currentState.ThumbSticks;
        return (thumbSticks.Left.Y >= ThumbstickDigitalLimit) && (previousState.ThumbSticks.Left.Y < ThumbstickDigitalLimit)
            || (currentState.IsButtonDown(Buttons.DPadUp) && previousState.IsButtonUp(Buttons.DPadUp));
      }
    }

    /// <summary>
    /// Returns whether the specified button has just been pressed this frame.
    /// </summary>
    /// <param name="button">The button to test.</param>
    /// <returns>Whether the specified button has just been pressed this frame.</returns>
    public bool ButtonPressed(Buttons button)
    {
      return currentState.IsButtonDown(button) && previousState.IsButtonUp(button);
    }

    /// <summary>
    /// Returns whether the specified button has just been pressed this frame.
    /// </summary>
    /// <param name="button">The button to test.</param>
    /// <param name="alternateButton">An alternate button to test.</param>
    /// <returns>Whether the specified button has just been pressed this frame.</returns>
    public bool ButtonPressed(Buttons button, Buttons alternateButton)
    {
      // True when either button went down this frame.
      return (currentState.IsButtonDown(button) && previousState.IsButtonUp(button))
          || (currentState.IsButtonDown(alternateButton) && previousState.IsButtonUp(alternateButton));
    }

    /// <summary>
    /// Returns whether the specified button has just been pressed this frame.
    /// </summary>
    /// <param name="button">The button to test.</param>
    /// <param name="alternateButton">An alternate button to test.</param>
    /// <param name="inputDevice">The device this test was performed on.</param>
    /// <returns>Whether the specified button has just been pressed this frame.</returns>
    public bool ButtonPressed(Buttons button, Buttons alternateButton, out InputDevice inputDevice)
    {
      // Always set to this, even when neither button was pressed.
      inputDevice = this;
      return (currentState.IsButtonDown(button) && previousState.IsButtonUp(button))
          || (currentState.IsButtonDown(alternateButton) && previousState.IsButtonUp(alternateButton));
    }


    /// <summary>
    /// Implementations must copy currentState into previousState before writing the new state, or
    /// the edge tests never fire.
    /// </summary>
    public abstract void Update(float elapsedTime);
  }
}
