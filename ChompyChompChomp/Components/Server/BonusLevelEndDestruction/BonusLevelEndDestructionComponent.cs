/*
 * During a bonus round, arms the tracked entities one by one as the round timer runs down, then
 * destroys each one five seconds after it is armed and counts it on the round timer. The NotSet
 * flag makes sure each entry is armed only once. Armed entries count down by elapsedTime on every
 * Update.
 */
using LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BonusLevelEndDestruction
{
    sealed class BonusLevelEndDestructionComponent : ServerComponent<BonusLevelEndDestructionData>
    {
        #region Constructor
        
        internal BonusLevelEndDestructionComponent(GameData gameData)
            : base(gameData)
        {
        }

        #endregion

        #region Internal Methods

        internal void Update(float elapsedTime)
        {
            if (GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.BonusRound)
            {
                var bonusRoundTimerDataItem = GameData.Get<BonusRoundTimerData>(GameData.WorldEntityId);

                int count = 0;
                foreach (var child in Data)
                {
                    // The threshold grows by 0.05 s per entry in enumeration order: entry 0 arms
                    // at 5.0 s left and entry 4 at 5.2 s, so later entries arm first.
                    if (child.Data.NotSet && (bonusRoundTimerDataItem.Data.TimeLeft <= 5.0f + count * 0.05f))
                    {
                        child.Data.NotSet = false;
                        child.Data.TimeToDestruction = 5.0f;
                    }

                    // The countdown stops once it reaches zero or below, so each entity is counted
                    // and destroyed once.
                    if (child.Data.TimeToDestruction > 0)
                    {
                        child.Data.TimeToDestruction -= elapsedTime;
                        if (child.Data.TimeToDestruction <= 0)
                        {
                            bonusRoundTimerDataItem.Data.AutoDestroyedBlobbideeCount++;
                            child.Data.EntityId.DestroyEntity();
                        }
                    }

                    ++count;
                }
            }
        }
    
        #endregion
    }
}
