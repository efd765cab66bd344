/*
 * Names the network game options, from visibility to spawn invincibility, numbered zero to six in
 * order.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum NetworkGameOptions {
        Visibility,
        GameMode,
        SelectedLevel,
        PointsOrTimeLimit,
        PickUpSpeed,
        Difficulty,
        SpawnInvincible
    }
}
