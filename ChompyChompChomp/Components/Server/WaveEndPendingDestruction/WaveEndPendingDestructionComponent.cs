using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndPendingDestruction
{
    /// <summary>
    /// The wave ending component. This destroys entities when the wave is ending
    /// </summary>
    internal sealed class WaveEndPendingDestructionComponent : ServerComponent<WaveEndPendingDestructionData>
    {
        /// <summary>
        /// Initialises a new instance of the WaveEndPendingDestructionComponent class.
        /// </summary>
        /// <param name="gameData">The game data</param>
        internal WaveEndPendingDestructionComponent(GameData gameData) : base(gameData)
        {
        }

        /// <summary>
        /// This is the update function for this component, it is called every game loop
        /// </summary>
        internal void Update()
        {
            // One flag on the world entity's WaveControllerData controls destruction for every
            // entity that has this data.
            if (GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.NewWavePending)
            {
                foreach (DataItem<WaveEndPendingDestructionData> waveEndPendingDestructionDataItem in Data)
                {
                    // Every tagged entity is destroyed on each loop while the flag is set. This
                    // method only reads the flag and never clears it.
                    waveEndPendingDestructionDataItem.Data.EntityId.DestroyEntity();
                }
            }
        }
    }
}
