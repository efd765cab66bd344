using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange
{
    /// <summary>
    /// Data for a victim that wants to change it's type
    /// </summary>
    internal struct ChompingVictimTypeChangeData
    {
        /// <summary>
        /// The index of the current type in the type array
        /// </summary>
        internal int CurrentTypeIndex;

        /// <summary>
        /// The entity that this data corresponds to
        /// </summary>
        internal EntityId EntityId;

        /// <summary>
        /// Sets to true if the type has changed this game loop, so the physics can be changed when the game loop has finished
        /// </summary>
        internal bool TypeChanged;

        /// <summary>
        /// The different types of this victim
        /// </summary>
        internal int[] Types;

        /// <summary>
        /// Initialises a new instance of the ChompingVictimTypeChangeData struct.
        /// </summary>
        /// <param name="entityId">The victim</param>
        /// <param name="types">The different types this victim can be chomped as</param>
        /// <param name="initialIndex">The index of the initial chopamp type in the array</param>
        internal ChompingVictimTypeChangeData(EntityId entityId, int[] types, int initialIndex)
        {
            this.EntityId = entityId;
            // Arrays are references, so the caller's array is shared and later changes to it are
            // seen here.
            this.Types = types;
            // Not range-checked here. It must be a valid index into Types, e.g. 0 to 2 for a
            // three-type array.
            this.CurrentTypeIndex = initialIndex;

            // Starts false. It is set when the type changes during a loop, so physics can be
            // updated after the loop finishes.
            this.TypeChanged = false;
        }
    }
}
