/*
 * Bundles a countdown with triggered, finished and timer-running flags in one value struct.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger {
    internal struct ChompPauseData {
        internal float TimeRemaining;
        internal bool Triggered;
        internal bool Finished;
        internal bool TimerRunningValue;
    }
}
