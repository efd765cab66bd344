/*
 * Lightweight handle over a shared SoundEffectData that reserves playback instances and plays,
 * loops, pauses or stops them. One-shot and looped playback both take the next instance from the
 * shared rotation. The looped calls return that instance's index, so the caller can later adjust
 * its volume, pause it or stop it.
 */
using Microsoft.Xna.Framework.Audio;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Sound
    {
    struct SoundData
        {
        /// <summary>
        /// SoundEffectData is a class, so every copy of this struct refers to the same instances
        /// and rotation position.
        /// </summary>
        private readonly SoundEffectData soundEffectData;

        internal SoundData(SoundEffectData soundEffectData, int numberOfInstances)
            {
            this.soundEffectData = soundEffectData;
            // Reserves the instances at construction; they are created now if the effect is
            // already loaded, and otherwise when it loads.
            this.soundEffectData.AddInstances(numberOfInstances);
            }

        internal void AddInstances(int numberOfInstances)
            {
            soundEffectData.AddInstances(numberOfInstances);
            }

        internal void AdjustMusicVolume(float volume, int index)
            {
            // The index must be one returned by PlayLooped or ResumeLooped.
            soundEffectData.SoundEffectInstances[index].Volume = volume;
            }

        internal void Initialise()
            {
            soundEffectData.Initialise();
            }

        internal void Pause(int index)
            {
            soundEffectData.SoundEffectInstances[index].Pause();
            }

        internal void Play(float volume)
            {
            // Slots are taken in rotation regardless of whether the instance in that slot is still
            // playing.
            SoundEffectInstance effectInstance = soundEffectData.SoundEffectInstances[soundEffectData.NextIndex];
            effectInstance.Volume = volume;
            effectInstance.Resume();
            }

        internal int PlayLooped(float volume)
            {
            int index = soundEffectData.NextIndex;

            SoundEffectInstance effectInstance = soundEffectData.SoundEffectInstances[index];

            effectInstance.Volume = volume;
            // IsLooped is written only when it is not already set.
            if (!effectInstance.IsLooped)
                effectInstance.IsLooped = true;
            
            effectInstance.Resume();
            return index;
            }

        internal int ResumeLooped(float volume)
            {
            int index = soundEffectData.NextIndex;

            SoundEffectInstance effectInstance = soundEffectData.SoundEffectInstances[index];

            effectInstance.Volume = volume;
            if (!effectInstance.IsLooped)
                effectInstance.IsLooped = true;

            effectInstance.Resume();
            return index;
            }

        internal void Stop(int index)
            {
            // Passing true stops the instance immediately instead of letting it finish.
            soundEffectData.SoundEffectInstances[index].Stop(true);
            }
        }
    }
