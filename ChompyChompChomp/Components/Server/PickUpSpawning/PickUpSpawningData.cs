/*
 * Per-item spawn timing, plus one 280-entry flag array shared by every instance.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpSpawning
{
    internal struct PickUpSpawningData
    {
        #region Statics

        internal static readonly bool[] Spawned = new bool[280];

        #endregion

        #region Fields

        internal float SpawnTime;

        #endregion
    }
}
