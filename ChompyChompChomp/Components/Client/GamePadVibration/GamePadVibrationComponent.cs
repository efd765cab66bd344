/*
 * Drives gamepad rumble from timed requests. StartVibration records one player's duration and two
 * motor strengths, and Update must run each frame with the elapsed time: it counts every request
 * down, keeps the strongest live left and right values per player, sends them to all four pads and
 * then drops expired requests. Overlapping requests do not add up, because the highest one wins
 * until it runs out.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.GamePadVibration
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using LorlaZa.ChompyChompChomp.Framework;

    /// <summary>
    /// One rumble request, whose TimeRemaining Update counts down in place.
    /// </summary>
    internal sealed class GamePadVibrationData
    {
        internal float LeftMotor;

        internal PlayerIndex PlayerIndex;

        internal float RightMotor;

        internal float TimeRemaining;

        internal void Initialise(PlayerIndex playerIndex, float duration, float leftMotor, float rightMotor)
        {
            this.PlayerIndex = playerIndex;
            this.TimeRemaining = duration;
            this.LeftMotor = leftMotor;
            this.RightMotor = rightMotor;
        }
    }

    internal sealed class GamePadVibrationComponent
    {
        /// <summary>
        /// Strongest left-motor value for each pad during the current Update, indexed by the
        /// PlayerIndex cast to int, so four slots cover pads One to Four.
        /// </summary>
        private readonly float[] currentLeftMotor;

        private readonly float[] currentRightMotor;

        private readonly ClientData<GamePadVibrationData> data;

        private readonly Queue<GamePadVibrationData> deleteQueue;

        internal GamePadVibrationComponent(int numberOfItems)
        {
            this.data = new ClientData<GamePadVibrationData>(numberOfItems);
            this.deleteQueue = new Queue<GamePadVibrationData>(numberOfItems);
            this.currentLeftMotor = new float[4];
            this.currentRightMotor = new float[4];
        }

        internal void StartVibration(PlayerIndex playerIndex, float duration, float leftMotor, float rightMotor)
        {
            this.data.Add().Initialise(playerIndex, duration, leftMotor, rightMotor);
        }

        internal void Update(float elapsedTime)
        {
            this.deleteQueue.Clear();

            // Reset to zero so that a pad with no live request is switched off by the SetVibration
            // call below.
            for (var i = 0; i < 4; i++)
            {
                this.currentLeftMotor[i] = 0.0f;
                this.currentRightMotor[i] = 0.0f;
            }

            foreach (var motorData in this.data)
            {
                // Time is subtracted before the check, so a 0.5 request updated in steps of 0.2
                // goes to 0.3, then 0.1, then -0.1, and is dropped on the third Update after
                // rumbling for two.
                motorData.TimeRemaining -= elapsedTime;

                if (motorData.TimeRemaining > 0.0f)
                {
                    int playerIndex = (int)motorData.PlayerIndex;

                    if (motorData.LeftMotor > this.currentLeftMotor[playerIndex])
                    {
                        this.currentLeftMotor[playerIndex] = motorData.LeftMotor;
                    }

                    if (motorData.RightMotor > this.currentRightMotor[playerIndex])
                    {
                        this.currentRightMotor[playerIndex] = motorData.RightMotor;
                    }
                }
                else
                {
                    this.deleteQueue.Enqueue(motorData);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                GamePad.SetVibration((PlayerIndex)i, this.currentLeftMotor[i], this.currentRightMotor[i]);
            }

            // Removal waits until the loop is done so the collection is not changed while it is
            // being walked.
            while (this.deleteQueue.Count > 0)
            {
                this.data.Remove(this.deleteQueue.Dequeue());
            }
        }
    }
}
