/*
 * Destroys each registered entity once a wave end has been triggered. The Destroyed flag limits
 * this to one destroy call per trigger. The flag is cleared whenever the world's wave-end flag is
 * false, so the next trigger destroys again.
 */
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.LevelDestroyer
{
    internal sealed class LevelDestroyerComponent : ServerComponent<LevelDestroyerData>
    {
        internal LevelDestroyerComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (DataItem<LevelDestroyerData> item in Data)
                if (GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggeredOnce)
                {
                    if (!item.Data.Destroyed)
                    {
                        item.Data.Destroyed = true;
                        item.Data.EntityId.DestroyEntity();
                    }
                }
                else
                    item.Data.Destroyed = false;
        }
    }
}
