namespace LorlaZa.ChompyChompChomp.Components.Entity.Chompy
{
    /// <summary>
    /// The kinds of poison held in PoisonEffectData.PoisonType.
    /// </summary>
    internal static class PoisonType
    {
        /// <summary>
        /// Stored as int. Update checks Slow for the sound and Dizzy for the stars.
        /// </summary>
        internal const int Slow = 0;
        internal const int Dizzy = 1;
    }
}
