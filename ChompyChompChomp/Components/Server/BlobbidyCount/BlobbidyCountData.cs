/*
 * Holds a single integer count as a mutable value struct.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount {
    internal struct BlobbidyCountData {
        internal int Count;
    }
}
