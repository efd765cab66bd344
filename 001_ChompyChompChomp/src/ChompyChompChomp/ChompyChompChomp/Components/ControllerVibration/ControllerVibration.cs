/*
 * Drives timed gamepad rumble for one player. Each instance adds its left and right motor
 * strengths to static per-controller totals when started and takes them away once more than
 * maxVibrationTime has passed, so several instances on the same controller add together.
 * StartVibration restarts the timer, and Update must be called every frame with the elapsed time
 * so the pulse can end. Reset clears the whole total for the controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorlaZa.ChompyChompChomp.Components.ControllerVibration
{
	internal sealed class ControllerVibration
	{
		/// <summary>
		/// Shared by every instance and indexed by the player index cast to int (0 to 3), so Reset
		/// on one instance also zeroes what other instances on that controller added.
		/// </summary>
		private static readonly float[] CurrentVibrationLeft = new float[4];
		private static readonly float[] CurrentVibrationRight = new float[4];
		private readonly int controllerIndex;
		private readonly float maxVibrationTime;
		private readonly PlayerIndex playerIndex;
		private readonly float vibrationLeft;
		private readonly float vibrationRight;
		private bool vibrationOn;
		private float vibrationTime;

		internal ControllerVibration(PlayerIndex playerIndex, float vibrationLeft, float vibrationRight, float maxVibrationTime)
		{
			this.playerIndex = playerIndex;
			controllerIndex = (int) playerIndex;
			this.vibrationLeft = vibrationLeft;
			this.vibrationRight = vibrationRight;
			this.maxVibrationTime = maxVibrationTime;
		}

		internal void HaltVibration()
		{
			GamePad.SetVibration(playerIndex, 0f, 0f);
		}

		internal void Reset()
		{
			vibrationOn = false;
			vibrationTime = 0f;

			CurrentVibrationLeft[controllerIndex] = 0f;
			CurrentVibrationRight[controllerIndex] = 0f;

			HaltVibration();
		}

		internal void ResumeVibration()
		{
			GamePad.SetVibration(playerIndex, CurrentVibrationLeft[controllerIndex], CurrentVibrationRight[controllerIndex]);
		}

		internal void StartVibration()
		{
			// The guard stops a second start from adding the strengths twice; a repeat start only
			// restarts the timer.
			if (!vibrationOn)
			{
				vibrationOn = true;
				CurrentVibrationLeft[controllerIndex] += vibrationLeft;
				CurrentVibrationRight[controllerIndex] += vibrationRight;
			}
			
			vibrationTime = 0f;
			ResumeVibration();
		}

		internal void Update(float elapsedTime)
		{
			if (vibrationOn)
			{
				vibrationTime += elapsedTime;

				if (vibrationTime > maxVibrationTime)
				{
					vibrationOn = false;
					vibrationTime = 0f;

					// Only this instance's share comes off, so other pulses still running on the
					// controller keep vibrating.
					CurrentVibrationLeft[controllerIndex] -= vibrationLeft;
					CurrentVibrationRight[controllerIndex] -= vibrationRight;
					ResumeVibration();
				}
			}
		}
	}
}
