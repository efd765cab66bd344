/*
 * Holds, for one AI-driven entry, the ids that link it to its entries in the position, movement,
 * target and pick-up components, plus a few fields that can change. The first constructor starts
 * the record active, with ChompyAnimationId -1 and NetworkGamerId 0. The second takes both of
 * those values from its caller and starts inactive.
 */
namespace LorlaZa.ChompyChompChomp.Components.ArtificialIntelligence
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Artificial Intelligence Data.
    /// </summary>
    internal struct ArtificialIntelligenceData
    {
        /// <summary>
        /// The four ids are readonly and fixed when the struct is built; every other field can be
        /// changed afterwards.
        /// </summary>
        internal readonly int MovementId;

        internal readonly int PositionId;

        internal readonly int ChompyTargetId;

        internal readonly int PickUpsId;

        internal bool Active;

        internal int ChompyAnimationId;

        internal byte NetworkGamerId;

        internal Vector2 PreviousAcceleration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtificialIntelligenceData" /> struct.
        /// </summary>
        internal ArtificialIntelligenceData(int positionId, int movementId, int chompyTargetId, int pickUpsId)
        {
            PositionId = positionId;
            MovementId = movementId;
            ChompyTargetId = chompyTargetId;
            PickUpsId = pickUpsId;
            // Only this constructor uses -1; the six-argument one receives the animation id from
            // its caller.
            ChompyAnimationId = -1;
            NetworkGamerId = 0;
            Active = true;
            PreviousAcceleration = Vector2.Zero;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtificialIntelligenceData" /> struct.
        /// </summary>
        internal ArtificialIntelligenceData(int positionId, int movementId, int chompyTargetId, int pickUpsId, int chompyAnimationId, byte networkGamerId)
        {
            PositionId = positionId;
            MovementId = movementId;
            ChompyTargetId = chompyTargetId;
            PickUpsId = pickUpsId;
            ChompyAnimationId = chompyAnimationId;
            NetworkGamerId = networkGamerId;
            // Starts inactive, the opposite of the four-argument constructor.
            Active = false;
            PreviousAcceleration = Vector2.Zero;
        }
    }
}
