/*
 * Spawns a chompy for each entry whose NeedsSpawn flag is set. Update spends one life and clears
 * the flag, so each request is served once. It then finds the spawn point for the player's colour
 * in the current wave's level and hands the stored setup values to the chompy entity factory under
 * the entry's own entity id.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Entity.Chompy;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Levels;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompySpawning
{
    internal sealed class ChompySpawningComponent : ServerComponent<ChompySpawningData>
    {
        internal ChompySpawningComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (DataItem<ChompySpawningData> item in Data)
                if (item.Data.NeedsSpawn)
                {
                    item.Data.LivesLeft--;
                    item.Data.NeedsSpawn = false;

                    // SpawnPoints maps the player colour to an index into
                    // LevelData.LevelCoordinates, which holds the actual position.
                    Vector2 spawnPoint =
                        LevelData.LevelCoordinates[
                            GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.CurrentWaveData.Level.
                                SpawnPoints[item.Data.PlayerColour]];

                    GameData.EntityFactory<ChompyEntity>().Create(item.Data.EntityId, item.Data.PlayerColour, spawnPoint,
                                                                  item.Data.Types,
                                                                  item.Data.Targets, item.Data.InitialTargetIndex,
                                                                  item.Data.InputDevice);
                }
        }
    }
}
