/*
 * Marks a player as computer, local or remote; Computer is zero.
 */
namespace LorlaZa.ChompyChompChomp.Settings {
    internal enum PlayerType {
        Computer,
        Local,
        Remote,
    }
}
