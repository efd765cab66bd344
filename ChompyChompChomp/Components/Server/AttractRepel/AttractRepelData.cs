using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.AttractRepel
{
    /// <summary>
    /// Per-point object pickup data. Records whether it is attracting, repelling or has been picked up
    /// </summary>
    internal struct AttractRepelData
    {
        /// <summary>
        /// The entity that this data corresponds to
        /// </summary>
        internal readonly EntityId EntityId;

        /// <summary>
        /// Attract or repel
        /// </summary>
        internal bool Active;

        /// <summary>
        /// If the power has been activated.
        /// </summary>
        internal bool Activated;

        /// <summary>
        /// Initialises a new instance of the AttractRepelData struct.
        /// </summary>
        /// <param name="entityId">The entity that this data corresponds to</param>
        internal AttractRepelData(EntityId entityId)
        {
            // EntityId is readonly, so it can only be set here. A data item stays tied to the same
            // entity for its whole life.
            this.EntityId = entityId;
            // Both flags start false. The point neither attracts nor repels, and its power is not
            // activated until something sets them.
            this.Active = false;
            this.Activated = false;
        }
    }
}
