/*
 * Four pick-up speed levels from Off up to Frantic; Off is zero.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum PickUpSpeedSetting {
        Off,
        NotFrantic,
        LessThanFrantic,
        Frantic
    }
}
