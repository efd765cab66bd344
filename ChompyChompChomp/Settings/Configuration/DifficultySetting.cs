/*
 * Three difficulty levels; Easy, as the first member, is the default value.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum DifficultySetting {
        Easy,
        Normal,
        Hard,
    }
}
