/*
 * Local, hosted or joined multiplayer modes; Local is the zero default.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum MultiplayerNetworkModeSetting {
        Local,
        Hosted,
        Joined,
    }
}
