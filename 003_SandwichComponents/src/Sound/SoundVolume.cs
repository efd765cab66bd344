/*
 * Holds the music and sound effect volume levels as two public, mutable fields set at
 * construction.
 */
namespace LorlaZa.SandwichComponents.Sound
{
    public sealed class SoundVolume
    {
        public float MusicVolume;
        public float SoundEffectVolume;

        public SoundVolume(float musicVolume, float soundEffectVolume)
        {
            MusicVolume = musicVolume;
            SoundEffectVolume = soundEffectVolume;
        }
    }
}
