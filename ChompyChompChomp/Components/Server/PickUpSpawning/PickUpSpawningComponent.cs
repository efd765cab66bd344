/*
 * Spawns each of the current level's pick-ups once its delay has passed since the wave began.
 * Spawn time accumulates per record, but the Spawned flags are static and so shared by every
 * record. A triggered wave end marks all flags as spawned to stop further pick-ups, and a new wave
 * resets both the time and the flags.
 */
using LorlaZa.ChompyChompChomp.Components.Entity.PickUp;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Worlds.Evade;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Text;


namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpSpawning
{
    internal sealed class PickUpSpawningComponent : ServerComponent<PickUpSpawningData>
    {
        internal PickUpSpawningComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            DataItem<WaveControllerData> waveControllerDataItem = GameData.Get<WaveControllerData>(GameData.WorldEntityId);
            int index;

            foreach (DataItem<PickUpSpawningData> pickUpSpawningDataItem in Data)
            {
                pickUpSpawningDataItem.Data.SpawnTime += elapsedTime;

                if (waveControllerDataItem.Data.WaveEndTriggeredOnce)
                {
                    for (index = 0; index < PickUpSpawningData.Spawned.Length; index++)
                    {
                        PickUpSpawningData.Spawned[index] = true;
                    }
                }

                // This runs after the wave-end block, so if both flags are set in the same frame
                // the reset wins and the new wave's pick-ups can spawn.
                if (waveControllerDataItem.Data.NewWave)
                {
                    pickUpSpawningDataItem.Data.SpawnTime = 0f;
                    for (index = 0; index < PickUpSpawningData.Spawned.Length; index++)
                    {
                        PickUpSpawningData.Spawned[index] = false;
                    }
                }
                

                for (index = 0; index < waveControllerDataItem.Data.CurrentWaveData.Level.PickUpData.Length; index++)
                {
                    PickUpData pickUpData = waveControllerDataItem.Data.CurrentWaveData.Level.PickUpData[index];
                    // The delay test is strict: a pick-up with a Delay of 3 spawns on the first
                    // frame its SpawnTime exceeds 3. Spawned then keeps it from spawning again in
                    // that wave.
                    if (!PickUpSpawningData.Spawned[index] && (pickUpSpawningDataItem.Data.SpawnTime > pickUpData.Delay))
                    {
                        PickUpSpawningData.Spawned[index] = true;
                        GameData.EntityFactory<PickUpEntity>().Create(pickUpData.PickUpType, pickUpData.Position, pickUpData.PickUpLifetime, -1);
                    }
                }
            }
        }
    }
}
