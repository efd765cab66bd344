/*
 * Once WaveEndTriggeredOnce is set on the world's WaveControllerData, each call to Update destroys
 * the entity of every BlockDestroyerData record.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;

namespace LorlaZa.ChompyChompChomp.Components.Server.BlockDestroyer
{
    internal sealed class BlockDestroyerComponent : ServerComponent<BlockDestroyerData>
    {
        internal BlockDestroyerComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            var gameFinished = GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggeredOnce;
            
            if (gameFinished)
            {
                foreach (var data in Data)
                {
                    data.Data.EntityId.DestroyEntity();
                }
            }
        }
    }
}
