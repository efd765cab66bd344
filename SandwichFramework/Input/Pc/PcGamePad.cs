/*
 * Turns a DirectInput joystick into an XNA GamePadState, so a PC pad can be read like an Xbox
 * controller. The constructor reads the button and point-of-view counts and the ranges of four
 * absolute axes. Update acquires the device if needed and polls it. It maps buttons by position,
 * the first hat to the D-pad, and the axes to thumbsticks with a dead zone. A lost or failed read
 * leaves an empty state, and acquisition is retried on the next Update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlimDX.DirectInput;
using Joystick = SlimDX.DirectInput.Joystick;
using JoystickState = SlimDX.DirectInput.JoystickState;

namespace LorlaZa.SandwichFramework.Input.Pc
{
	internal sealed class PcGamePad : BaseInputDevice
	{
		#region Constants

		/// <summary>
		/// Device button n maps to entry n; device buttons beyond this list are ignored.
		/// </summary>
		private static readonly Buttons[] ButtonOrder = {
		                                                	Buttons.A, Buttons.B, Buttons.X, Buttons.Y,
		                                                	Buttons.LeftShoulder, Buttons.RightShoulder,
		                                                	Buttons.Back, Buttons.Start,
		                                                	Buttons.LeftStick, Buttons.RightStick,
		                                                	Buttons.BigButton
		                                                };

		/// <summary>
		/// Only these four axes are read; in order they feed left stick X and Y, then right stick X
		/// and Y.
		/// </summary>
		private static readonly Dictionary<Guid, int> Indices = new Dictionary<Guid, int>
		{
			{ObjectGuid.XAxis, 0},
			{ObjectGuid.YAxis, 1},
			{ObjectGuid.RotationalXAxis, 2},
			{ObjectGuid.RotationalYAxis, 3}
		};

		#endregion

		#region Fields

		private readonly float[] axisCentre;
		private readonly float[] axisMax;
		private readonly float[] axisMin;
		private readonly int buttonCount;
		private readonly Joystick joystick;
		private readonly int povCount;
		internal Guid Guid;
		private bool currentlyAcquired;
		private JoystickState joystickState;

		#endregion

		#region Initialisation

		internal PcGamePad(DirectInput directInput, Guid instanceGuid, int gamePadNumber)
			: base("Game Pad " + gamePadNumber, 2 + gamePadNumber)
		{
			Guid = instanceGuid;
			joystick = new Joystick(directInput, instanceGuid);
			joystickState = new JoystickState();
			buttonCount = joystick.Capabilities.ButtonCount;
			povCount = joystick.Capabilities.PovCount;
			IList<DeviceObjectInstance> axes = joystick.GetObjects(ObjectDeviceType.AbsoluteAxis);
			axisCentre = new float[4];
			axisMin = new float[4];
			axisMax = new float[4];
			foreach (DeviceObjectInstance axis in axes)
			{
				ObjectProperties objectProperties = joystick.GetObjectPropertiesById((int)axis.ObjectType);
				int lowerRange = objectProperties.LowerRange;
				int upperRange = objectProperties.UpperRange;
				int index;
				if (Indices.TryGetValue(axis.ObjectTypeGuid, out index))
				{
					index = Indices[axis.ObjectTypeGuid];
					if (axis.ObjectTypeGuid != ObjectGuid.Slider)
					{
						// Example: a range of 0 to 65535 gives centre 32768, min -32768 and max
						// 32767.
						axisCentre[index] = (lowerRange + upperRange + 1)/2f;
						axisMin[index] = lowerRange - axisCentre[index];
						axisMax[index] = upperRange - axisCentre[index];
					}
				}
			}
		}

		#endregion

		#region Actions

		public override void Update(float elapsedTime)
		{
			// The state is saved before any early return, so a failed read still shifts the
			// previous state along.
			previousState = currentState;
			if (!currentlyAcquired)
			{
				try
				{
					// While input is lost, currentState keeps its old value and nothing is polled.
					if (joystick.Acquire() == ResultCode.InputLost)
					{
						return;
					}
					currentlyAcquired = true;
				}
				catch (DirectInputException)
				{
					currentState = new GamePadState();
					return;
				}
			}
			if (joystick.Poll() == ResultCode.InputLost || joystick.GetCurrentState(ref joystickState) == ResultCode.InputLost)
			{
				// Clearing the flag makes the next Update try to acquire the device again.
				currentlyAcquired = false;
				currentState = new GamePadState();
				return;
			}
			Buttons buttons = 0;
			bool[] buttonState = joystickState.GetButtons();
			int totalButtons = Math.Min(ButtonOrder.Length, buttonCount);
			for (int i = 0; i < totalButtons; i++)
			{
				if (buttonState[i])
				{
					buttons |= ButtonOrder[i];
				}
			}
			var dPad = new GamePadDPad();
			if (povCount > 0)
			{
				int relativePov = joystickState.GetPointOfViewControllers()[0];
				// The hat reports hundredths of a degree clockwise from up; a low word of 0xFFFF
				// means centred.
				if ((ushort)relativePov != 0xffff)
				{
					// Arguments are up, down, left, right. A value of 4500 presses up and right;
					// exactly 9000 presses only right, because every test is strict.
					dPad = new GamePadDPad((relativePov > 27000 || relativePov < 9000) ? ButtonState.Pressed : ButtonState.Released,
					                       (relativePov > 9000 && relativePov < 27000) ? ButtonState.Pressed : ButtonState.Released,
					                       (relativePov > 18000 && relativePov < 36000) ? ButtonState.Pressed : ButtonState.Released,
					                       (relativePov > 0 && relativePov < 18000) ? ButtonState.Pressed : ButtonState.Released);
				}
			}
			// XNA thumbsticks treat positive Y as up, and the device's Y axes are negated to
			// match.
			Vector2 left = new Vector2(ReadAxis(joystickState.X, 0), -ReadAxis(joystickState.Y, 1));
			Vector2 right = new Vector2(ReadAxis(joystickState.RotationX, 2), -ReadAxis(joystickState.RotationY, 3));
			// Dead zone: each axis reads zero until it is pushed past half its travel.
			if (Math.Abs(left.X) < 0.5f)
			{
				left.X = 0f;
			}
			if (Math.Abs(left.Y) < 0.5f)
			{
				left.Y = 0f;
			}
			if (Math.Abs(right.X) < 0.5f)
			{
				right.X = 0f;
			}
			if (Math.Abs(right.Y) < 0.5f)
			{
				right.Y = 0f;
			}
			// The triggers are always left at zero.
			currentState = new GamePadState(new GamePadThumbSticks(left, right), new GamePadTriggers(), new GamePadButtons(buttons), dPad);
		}

		private float ReadAxis(float state, int index)
		{
			// An axis the device lacks keeps a zero range and reads as zero, which also avoids
			// dividing by zero.
			if (axisMin[index] == 0f && axisMax[index] == 0f)
			{
				return 0f;
			}
			// Below centre the code divides by the negative min, so both sides land in -1..1: with
			// the example range, 0 gives -1 and 65535 gives 1.
			return state < axisCentre[index] ? (axisCentre[index] - state)/axisMin[index] : (state - axisCentre[index])/axisMax[index];
		}

		#endregion
	}
}
