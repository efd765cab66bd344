/*
 * Holds the music and sound-effect volume levels as two mutable fields, set first by the
 * constructor.
 */
namespace LorlaZa.SandwichComponents.Sound
{
    internal sealed class SoundVolume
    {
        internal float MusicVolume;

        internal float SoundEffectVolume;

        internal SoundVolume(float musicVolume, float soundEffectVolume)
        {
            this.MusicVolume = musicVolume;
            this.SoundEffectVolume = soundEffectVolume;
        }
    }
}
