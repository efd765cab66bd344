using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Direction
{
    /// <summary>
    /// The direction data. Contains the direction that the entity is pointing in
    /// </summary>
    internal struct DirectionData
    {
        /// <summary>
        /// The direction the entity is moving
        /// </summary>
        internal Vector2 Direction;

        /// <summary>
        /// The entity that this data corresponds to
        /// </summary>
        internal EntityId EntityId;

        /// <summary>
        /// Initialises a new instance of the DirectionData struct.
        /// </summary>
        /// <param name="entityId">The entity that this data corresponds to</param>
        internal DirectionData(EntityId entityId)
        {
            this.EntityId = entityId;
            // Starts as the zero vector, which has no length. Code that normalises Direction must
            // allow for zero before it is first set.
            this.Direction = Vector2.Zero;
        }
    }
}
