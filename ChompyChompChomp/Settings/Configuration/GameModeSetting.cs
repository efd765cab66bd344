/*
 * Two game modes, Evade and Multiplayer; Evade is the zero default.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum GameModeSetting {
        Evade,
        Multiplayer
    }
}
