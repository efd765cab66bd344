/*
 * Private or public visibility; Private is the zero default value.
 */
namespace LorlaZa.ChompyChompChomp.Settings.Configuration {
    internal enum VisibilitySetting {
        Private,
        Public,
    }
}
