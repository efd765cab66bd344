/*
 * Holds one flag recording whether spawning has happened.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidySpawning {
    internal struct BlobbidySpawningData {
        internal bool Spawned;
    }
}
