/*
 * Per-slot state for a splat effect: ids for a position, a splat sprite and a bits sprite with
 * their animations, plus flags tracking whether the slot is active, fading or has played once.
 */
namespace LorlaZa.ChompyChompChomp.Components.Splats
{
    internal struct SplatInstance
    {
        internal readonly int BitsAnimationId;
        internal readonly int BitsGraphicsId;
        internal readonly int PositionId;
        internal readonly int SplatAnimationId;
        internal readonly int SplatGraphicsId;
        internal bool Active;
        internal bool Fading;
        internal float FadingTime;
        internal bool PlayedOnce;

        internal SplatInstance(int positionId, int splatGraphicsId, int bitsGraphicsId, int splatAnimationId, int bitsAnimationId)
        {
            this.PositionId = positionId;
            this.SplatGraphicsId = splatGraphicsId;
            this.BitsGraphicsId = bitsGraphicsId;
            this.SplatAnimationId = splatAnimationId;
            this.BitsAnimationId = bitsAnimationId;

            // Every slot starts inactive, not fading, not yet played, and with zero fading time.
            this.Fading = false;
            this.Active = false;
            this.PlayedOnce = false;
            this.FadingTime = 0.0f;
        }
    }
}
