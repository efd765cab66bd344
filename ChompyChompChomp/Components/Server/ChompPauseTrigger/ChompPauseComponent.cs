/*
 * Freezes the world timer briefly whenever a player chomps. For each pause record, a player with a
 * nonzero Chomped count stops the timer and arms a 0.1-second countdown. When the countdown runs
 * out, the timer's earlier Running state is restored. Triggered and Finished are per-frame flags:
 * they are cleared at the start of each Update and set only on the frame a pause starts or ends.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Chomping;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger
{
    internal sealed class ChompPauseComponent : ServerComponent<ChompPauseData>
    {
        internal ChompPauseComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            DataItem<ChompingData> chompingData;
            DataItem<TimerData> timerData;
            DataItem<TimerData> playerTimerData;
            foreach (DataItem<ChompPauseData> chompPauseDataItem in Data)
            {
                chompPauseDataItem.Data.Triggered = false;
                chompPauseDataItem.Data.Finished = false;

                foreach (DataItem<PlayerData> playerDataItem in GameData.GetAllData<PlayerData>())
                {
                    chompingData = GameData.Get<ChompingData>(playerDataItem.Data.EntityId);
                    if (chompingData.Data.Chomped > 0)
                    {
                        playerTimerData = GameData.Get<TimerData>(GameData.WorldEntityId);
                        // The timer's prior state is saved only when no pause is running.
                        // Otherwise a chomp during a pause would save the already-cleared false
                        // and leave the timer stopped afterwards.
                        if (chompPauseDataItem.Data.TimeRemaining <= 0f)
                        {
                            chompPauseDataItem.Data.TimerRunningValue = playerTimerData.Data.Running;
                        }
                        playerTimerData.Data.Running = false;
                        chompPauseDataItem.Data.TimeRemaining = 0.1f;
                        chompPauseDataItem.Data.Triggered = true;
                    }
                }

                if (chompPauseDataItem.Data.TimeRemaining > 0f)
                {
                    // The countdown also runs on the frame that triggers it. At an elapsedTime of
                    // 1/60, the 0.1 seconds last about six frames before the timer is restored.
                    chompPauseDataItem.Data.TimeRemaining -= elapsedTime;
                    timerData = GameData.Get<TimerData>(GameData.WorldEntityId);
                    if (chompPauseDataItem.Data.TimeRemaining <= 0f)
                    {
                        chompPauseDataItem.Data.Finished = true;
                        timerData.Data.Running = chompPauseDataItem.Data.TimerRunningValue;
                    }
                }
            }
        }
    }
}
