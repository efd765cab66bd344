/*
 * Shakes the view sideways by writing a fading sine offset into the X translation (M41) of a
 * shared matrix on each Update. Shake restarts the effect with a new duration and strength. Before
 * the first Shake, magnitude is zero, so the offset is zero.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.ScreenShake {
    using System;

    using LorlaZa.ChompyChompChomp.Framework;

    using XnaMatrix = Microsoft.Xna.Framework.Matrix;

    internal sealed class ScreenShakeComponent {
        readonly DataItem<XnaMatrix> matrix;
        float screenShake;

        float timeLeft;

        float duration;

        float magnitude;

        internal ScreenShakeComponent(DataItem<XnaMatrix> matrix) {
            this.matrix = matrix;
            this.duration = 1.0f;
            this.timeLeft = 1.0f;
        }

        internal void Shake(float newDuration, float newMagnitude) {
            this.duration = newDuration;
            this.magnitude = newMagnitude;
            this.timeLeft = newDuration;
            this.screenShake = 0.0f;
        }

        /// <summary>
        /// The sine runs at eight cycles per second of elapsed shake time and fades linearly as
        /// timeLeft falls. For example, with duration 0.5, magnitude 10 and 0.03125 elapsed, the
        /// sine is sin(π/2) = 1 and the offset is 10 × 0.46875 / 0.5 = 9.375.
        /// </summary>
        internal void Update(float elapsedTime) {
            if (this.timeLeft > 0) {
                this.timeLeft -= elapsedTime;
                if (this.timeLeft <= 0.0f) {
                    this.timeLeft = 0.0f;
                }
                this.screenShake = (float)Math.Sin((this.duration - this.timeLeft) * Math.PI * 16);
            }
            // This is written on every call, so once timeLeft reaches zero the offset stays at
            // zero until the next Shake.
            this.matrix.Data.M41 = this.screenShake * this.magnitude * (this.timeLeft / this.duration);
        }
    }
}
