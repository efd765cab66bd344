using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingDeath
{
    /// <summary>
    /// The Chomping death data. Contains which entity it corresponds to
    /// </summary>
    internal struct ChompingDeathData
    {
        /// <summary>
        /// The entity that this data corresponds to
        /// </summary>
        internal EntityId EntityId;

        /// <summary>
        /// Initialises a new instance of the ChompingDeathData struct.
        /// </summary>
        /// <param name="entityId">The entity that this data corresponds to</param>
        internal ChompingDeathData(EntityId entityId)
        {
            // The only field, so this is the entity's whole link to the component.
            this.EntityId = entityId;
        }
    }

    /// <summary>
    /// The chomping death component. Destroys entities if they are chomped
    /// </summary>
    internal sealed class ChompingDeathComponent : ServerComponent<ChompingDeathData>
    {
        /// <summary>
        /// Initialises a new instance of the ChompingDeathComponent class.
        /// </summary>
        /// <param name="gameData">The game data</param>
        internal ChompingDeathComponent(GameData gameData) : base(gameData)
        {
        }

        /// <summary>
        /// This is the update function for this component, it is called every game loop
        /// </summary>
        internal void Update()
        {
            // Assumes every entity with death data also has ChompingVictimData, because the lookup
            // below is not guarded.
            foreach (DataItem<ChompingDeathData> chompingDeathDataItem in Data)
            {
                // Any Chomped count above zero counts as chomped. Zero or less leaves the entity
                // alive.
                if (
                    GameData.Get<ChompingVictimData>(chompingDeathDataItem.Data.EntityId).Data.Chomped > 0)
                {
                    // Destroyed whichever entity did the chomping. The chomper is ignored here,
                    // unlike in the points component.
                    chompingDeathDataItem.Data.EntityId.DestroyEntity();
                }
            }
        }
    }
}
