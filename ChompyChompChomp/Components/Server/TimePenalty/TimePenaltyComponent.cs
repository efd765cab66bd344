/*
 * On each Update, takes 6 off the world timer for every tracked entity whose ChompingVictimData
 * reports Chomped above zero. The penalty applies per entity and per call, so two chomped entities
 * over three calls remove 36. Every tracked entity needs ChompingVictimData, because the lookup
 * result is dereferenced directly.
 */
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.TimePenalty
{
    sealed class TimePenaltyComponent : ServerComponent<TimePenaltyData>
    {
        #region Constructor
        
        internal TimePenaltyComponent(GameData gameData)
            : base(gameData)
        {
        }

        #endregion

        #region Internal methods

        internal void Update()
        {
            DataItem<ChompingVictimData> targetChildDataItem;

            foreach (var child in Data)
            {
                targetChildDataItem = GameData.Get<ChompingVictimData>(child.Data.EntityId);
                if (targetChildDataItem.Data.Chomped > 0)
                    GameData.Get<TimerData>(GameData.WorldEntityId).Data.IncreaseTime(-6.0f);
            }
        }
    
        #endregion    
    }
}
