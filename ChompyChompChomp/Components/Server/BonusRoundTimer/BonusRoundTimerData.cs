/*
 * Pairs remaining time with a count of automatically destroyed blobbidees.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer {
    internal struct BonusRoundTimerData {
        internal float TimeLeft;
        internal int AutoDestroyedBlobbideeCount;
    }
}
