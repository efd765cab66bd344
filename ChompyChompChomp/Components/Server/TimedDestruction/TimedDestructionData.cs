using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.TimedDestruction
{
    /// <summary>
    /// The (per-entity) data for the timed destruction system. Contains how long existed for, and when it should be destroyed
    /// </summary>
    internal struct TimedDestructionData
    {
        /// <summary>
        /// The time the entity has existed for
        /// </summary>
        internal float ElapsedTime;

        /// <summary>
        /// The entity that this data corresponds to
        /// </summary>
        internal EntityId EntityId;

        /// <summary>
        /// How many seconds until the entity is destroyed 
        /// </summary>
        internal float NumberOfSeconds;

        /// <summary>
        /// Initialises a new instance of the TimedDestructionData struct.
        /// </summary>
        /// <param name="entityId">The entity that this data corresponds to</param>
        /// <param name="numberOfSeconds">How many seconds until the entity is destroyed</param>
        internal TimedDestructionData(EntityId entityId, float numberOfSeconds)
        {
            this.EntityId = entityId;
            // In seconds, the same unit as ElapsedTime. For example, 2.5 means the entity should
            // go once it has existed for 2.5 seconds.
            this.NumberOfSeconds = numberOfSeconds;

            // Starts at zero, so the full NumberOfSeconds remains at creation.
            this.ElapsedTime = 0f;
        }
    }
}
