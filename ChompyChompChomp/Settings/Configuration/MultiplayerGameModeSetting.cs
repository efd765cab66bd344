/*
 * Chooses a time limit or a points limit; TimeLimit is the zero default.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum MultiplayerGameModeSetting {
        TimeLimit,
        PointsLimit
    }
}
