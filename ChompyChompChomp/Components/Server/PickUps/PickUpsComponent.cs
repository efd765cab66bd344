/*
 * Destroys pick-ups once they are picked up, or all of them once the world timer has run out,
 * taking any linked pick-ups with them.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUps
{
    internal sealed class PickUpsComponent : ServerComponent<PickUpsData>
    {
        internal enum PickUpType
        {
            /// <summary>
            /// None is zero, so a default value of this enum means no pick-up type.
            /// </summary>
            None = 0,
            Multiplier,
            BonusPoints,
            SpeedBoost,
            TimeBonus,
            Poison,
            Invincibility,
            Freeze,
            AttractRepel
        }

        internal PickUpsComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            bool forceDestroy = GameData.Get<TimerData>(GameData.WorldEntityId).Data.TimeLeft <= 0;

            foreach (DataItem<PickUpsData> pickUpsData in Data)
            {
                if (pickUpsData.Data.PickedUp || forceDestroy)
                {
                    // A Link of -1 means unlinked; otherwise every pick-up sharing that Link value
                    // is destroyed, this one included, since the inner loop also visits it.
                    if (pickUpsData.Data.Link != -1)
                    {
                        foreach (DataItem<PickUpsData> linkPickUpsData in Data)
                        {
                            if (pickUpsData.Data.Link == linkPickUpsData.Data.Link)
                            {
                                linkPickUpsData.Data.EntityId.DestroyEntity();
                            }
                        }
                    }
                    pickUpsData.Data.EntityId.DestroyEntity();
                }
            }
        }
    }
}
