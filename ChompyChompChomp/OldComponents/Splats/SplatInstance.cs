namespace LorlaZa.ChompyChompChomp.OldComponents.Splats
{
    /// <summary>
    /// The data associated with an instance of a splat.
    /// </summary>
    internal struct SplatInstance
    {
        internal readonly int BitsAnimationId;
        internal readonly int BitsGraphicsId;
        internal readonly int PositionId;
        internal readonly int SplatAnimationId;
        internal readonly int SplatGraphicsId;
        /// <summary>
        /// The ids are readonly, so an instance stays bound to the same position, graphics and
        /// animation entries.
        /// </summary>
        internal bool Active;
        internal bool Fading;
        internal float FadingTime;
        internal bool PlayedOnce;

        /// <summary>
        /// Initialises a new instance of the SplatInstance structure.
        /// </summary>
        /// <param name="positionId">The data id for the instance's 2D position.</param>
        /// <param name="splatGraphicsId">The id for the instance's 2D graphics.</param>
        /// <param name="bitsGraphicsId">The id for the instance's bits graphics.</param>
        /// <param name="splatAnimationId">The id for the instance's 2D animations.</param>
        /// <param name="bitsAnimationId">The id for the instance's bits animations.</param>
        internal SplatInstance(int positionId, int splatGraphicsId, int bitsGraphicsId, int splatAnimationId, int bitsAnimationId)
        {
            // A struct constructor must assign every field, so the state is set explicitly. A new
            // instance starts inactive, not fading, not yet played, with zero fading time.
            this.PositionId = positionId;
            this.SplatGraphicsId = splatGraphicsId;
            this.BitsGraphicsId = bitsGraphicsId;
            this.SplatAnimationId = splatAnimationId;
            this.BitsAnimationId = bitsAnimationId;
            this.Fading = false;
            this.Active = false;
            this.PlayedOnce = false;
            this.FadingTime = 0.0f;
        }
    }
}
