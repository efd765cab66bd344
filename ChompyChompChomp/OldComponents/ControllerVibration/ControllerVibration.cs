/*
 * Mixes timed rumble requests on up to four game pads: each instance is one vibration source, and
 * the static totals per controller sum the strengths of every source currently on. StartVibration
 * adds its strengths once and restarts its timer, Update removes them once the elapsed time
 * exceeds maxVibrationTime, and each change re-applies the current totals to the pad. For example,
 * sources of 0.3 and 0.5 on the same pad give 0.8, dropping to 0.5 when the first one expires.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration
{
    internal sealed class ControllerVibration
    {
        /// <summary>
        /// Indexed by the PlayerIndex value, 0 to 3 for PlayerIndex.One to Four.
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

        internal ControllerVibration(PlayerIndex playerIndex, float vibrationLeft, float vibrationRight,
            float maxVibrationTime)
        {
            this.playerIndex = playerIndex;
            this.controllerIndex = (int)playerIndex;
            this.vibrationLeft = vibrationLeft;
            this.vibrationRight = vibrationRight;
            this.maxVibrationTime = maxVibrationTime;
        }

        /// <summary>
        /// Stops the motors without touching the totals, so ResumeVibration can restore them later.
        /// </summary>
        internal void HaltVibration()
        {
            GamePad.SetVibration(this.playerIndex, 0f, 0f);
        }

        /// <summary>
        /// Zeroes this controller's shared totals, which also drops strengths added by other
        /// instances on the same pad.
        /// </summary>
        internal void Reset()
        {
            this.vibrationOn = false;
            this.vibrationTime = 0f;
            CurrentVibrationLeft[this.controllerIndex] = 0f;
            CurrentVibrationRight[this.controllerIndex] = 0f;
            this.HaltVibration();
        }

        internal void ResumeVibration()
        {
            GamePad.SetVibration(this.playerIndex, CurrentVibrationLeft[this.controllerIndex],
                CurrentVibrationRight[this.controllerIndex]);
        }

        internal void StartVibration()
        {
            if (!this.vibrationOn)
            {
                this.vibrationOn = true;
                CurrentVibrationLeft[this.controllerIndex] += this.vibrationLeft;
                CurrentVibrationRight[this.controllerIndex] += this.vibrationRight;
            }

            this.vibrationTime = 0f;
            this.ResumeVibration();
        }

        internal void Update(float elapsedTime)
        {
            if (this.vibrationOn)
            {
                this.vibrationTime += elapsedTime;
                if (this.vibrationTime > this.maxVibrationTime)
                {
                    this.vibrationOn = false;
                    this.vibrationTime = 0f;
                    CurrentVibrationLeft[this.controllerIndex] -= this.vibrationLeft;
                    CurrentVibrationRight[this.controllerIndex] -= this.vibrationRight;
                    this.ResumeVibration();
                }
            }
        }
    }
}
