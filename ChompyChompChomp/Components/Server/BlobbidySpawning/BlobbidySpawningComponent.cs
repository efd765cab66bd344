/*
 * Spawns a wave's enemies once each time the wave controller's SpawnBlobbidees flag turns on. Each
 * spawning record's Spawned flag latches after the first spawn and is cleared only when the flag
 * goes off, so a flag held on over many frames spawns one set. Outside bonus rounds one queen is
 * created per player; every blobbidy listed in the current level is created in every round.
 */
using LorlaZa.ChompyChompChomp.Components.Entity.Blobbidy;
using LorlaZa.ChompyChompChomp.Components.Entity.QueenBlobbidy;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidySpawning
{
    internal sealed class BlobbidySpawningComponent : ServerComponent<BlobbidySpawningData>
    {
        internal BlobbidySpawningComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            DataItem<WaveControllerData> data = GameData.Get<WaveControllerData>(GameData.WorldEntityId);

            foreach (DataItem<BlobbidySpawningData> blobbidySpawningData in Data)
            {
                if (data.Data.SpawnBlobbidees)
                {
                    if (!blobbidySpawningData.Data.Spawned)
                    {
                        blobbidySpawningData.Data.Spawned = true;
                        if (!data.Data.BonusRound)
                        {
                            foreach (DataItem<PlayerData> item in GameData.GetAllData<PlayerData>())
                            {
                                // Each player's queen starts at the first navigation point of the
                                // level queen at that player's DataIndex and meanders at three
                                // quarters of the wave's meander speed.
                                GameData.EntityFactory<QueenBlobbidyEntity>().Create(
                                    data.Data.CurrentWaveData.Level.Queens[item.Data.DataIndex].NavigationPoints[0],
                                    data.Data.CurrentWaveData.MeanderSpeed * 0.75f, item.Data.EntityId, 1, 2);
                            }
                        }

                        foreach (Worlds.Evade.Blobbidy bee in data.Data.CurrentWaveData.Level.Blobbidies)
                        {
                            // Type 3 blobbidies get 2 for the third argument; every other type
                            // gets 1.
                            GameData.EntityFactory<BlobbidyEntity>()
                                .Create(bee.NavigationPoints, bee.Type, bee.Type == 3 ? 2 : 1,
                                        data.Data.CurrentWaveData.MeanderSpeed, data.Data.CurrentWaveData.ChaseSpeed,
                                        data.Data.CurrentWaveData.EvadeSpeed);
                        }
                    }
                }
                else
                {
                    blobbidySpawningData.Data.Spawned = false;
                }
            }
        }
    }
}
