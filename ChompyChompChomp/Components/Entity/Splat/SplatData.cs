/*
 * Holds the two graphic and animation pairs that make up a chomped splat, the main splat and its
 * bits, plus a time counter. Initialise sets all four handles and resets ElapsedTime to zero, so
 * an instance that is initialised again starts its timing over.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.Splat
{
    using Client.Animation;
    using Client.Graphics;

    /// <summary>
    /// As a class, an instance passed around is shared, so changes to its fields are seen by
    /// everyone holding it.
    /// </summary>
    internal sealed class SplatData
    {
        internal AnimationData ChompedAnimation;

        internal AnimationData ChompedBitsAnimation;

        internal GraphicsData ChompedBitsGraphics;

        internal GraphicsData ChompedGraphics;

        internal float ElapsedTime;

        internal void Initialise(
            GraphicsData chompedGraphics,
            GraphicsData chompedBitsGraphics,
            AnimationData chompedAnimation,
            AnimationData chompedBitsAnimation)
        {
            this.ChompedGraphics = chompedGraphics;
            this.ChompedBitsGraphics = chompedBitsGraphics;
            this.ChompedAnimation = chompedAnimation;
            this.ChompedBitsAnimation = chompedBitsAnimation;
            this.ElapsedTime = 0.0f;
        }
    }
}
