using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Player
{
    /// <summary>
    /// The player data
    /// </summary>
    internal struct PlayerData
    {
        /// <summary>
        /// The data index
        /// </summary>
        internal readonly int DataIndex;

        /// <summary>
        /// The entity id
        /// </summary>
        internal readonly EntityId EntityId;

        /// <summary>
        /// Initialises a new instance of the PlayerData struct.
        /// </summary>
        /// <param name="entityId">The entity id</param>
        /// <param name="dataIndex">The data index</param>
        internal PlayerData(EntityId entityId, int dataIndex)
        {
            // DataIndex indexes the level's EndPoints and SpawnPoints per player, so it must lie
            // within both arrays.
            this.EntityId = entityId;
            this.DataIndex = dataIndex;
        }
    }
}
