/*
 * Registers sound effects from a resource pool under integer ids and plays them, with one effect
 * at a time able to loop as music. Add returns the existing id for a path it already has and only
 * grows that effect's instance count. The ids index the base component's data. Music state is a
 * data id plus the instance id from PlayLooped, with -1 meaning no music.
 */
namespace LorlaZa.SandwichComponents.Sound
{
    using System.Collections.Generic;
    using LorlaZa.SandwichFramework.Resources;

    internal sealed class SoundComponent : Component<SoundData>
    {
        private readonly ResourcePool resourcePool;
        /// <summary>
        /// Maps each resource path to its data id, so a path is fetched from the pool once per
        /// registration.
        /// </summary>
        private readonly Dictionary<string, int> soundEffects;
        private readonly SoundVolume soundVolume;
        private int musicInstanceId;
        private int musicSoundId;

        internal SoundComponent(SoundVolume soundVolume, ResourcePool resourcePool)
        {
            this.resourcePool = resourcePool;
            this.soundVolume = soundVolume;
            this.soundEffects = new Dictionary<string, int>();
            this.musicSoundId = -1;
        }

        internal int Add(string soundEffect)
        {
            return this.Add(soundEffect, 1);
        }

        /// <summary>
        /// Example: Add("Audio/CharSelect", 8) creates data with eight instances; a later Add of
        /// that path with 1 returns the same id and asks the data to add one more instance.
        /// </summary>
        internal int Add(string soundEffect, int numberOfInstances)
        {
            // if the soundeffect has already been allocated instances, allocate some more and return the already allocated id.
            if (this.soundEffects.ContainsKey(soundEffect))
            {
                var toReturn = this.soundEffects[soundEffect];
                this.Data[toReturn].AddInstances(numberOfInstances);
                return toReturn;
            }

            var data = new SoundData(this.resourcePool.Get<SoundEffectData>(soundEffect), numberOfInstances);
            var id = this.AddComponentData(data);
            this.soundEffects.Add(soundEffect, id);
            return id;
        }

        internal override void Initialise()
        {
            for (var i = 0; i < this.NumberOfItems; i++)
            {
                this.Data[i].Initialise();
            }

            // With the map cleared, an Add after Initialise fetches the path from the pool again
            // instead of finding an existing id.
            this.soundEffects.Clear();
            this.musicSoundId = -1;
            base.Initialise();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        internal void PauseMusic()
        {
            if (this.musicSoundId != -1)
            {
                // Pausing keeps musicSoundId, so ResumeMusic can start the same effect again.
                this.Data[this.musicSoundId].Pause(this.musicInstanceId);
            }
        }

        internal void Play(int soundId)
        {
            // The volume is read at play time, so a changed SoundEffectVolume applies from the
            // next play.
            this.Data[soundId].Play(this.soundVolume.SoundEffectVolume);
        }

        internal void Play(int soundId, float overrideVolume)
        {
            this.Data[soundId].Play(overrideVolume);
        }

        internal void PlayMusic(int soundId)
        {
            this.musicSoundId = soundId;
            this.musicInstanceId = this.Data[soundId].PlayLooped(this.soundVolume.MusicVolume);
        }

        internal void ResumeMusic()
        {
            if (this.musicSoundId != -1)
            {
                // Resuming starts a new looped play at the current music volume and stores its new
                // instance id.
                this.musicInstanceId = this.Data[this.musicSoundId].PlayLooped(this.soundVolume.MusicVolume);
            }
        }

        internal void StopMusic()
        {
            if (this.musicSoundId != -1)
            {
                this.Data[this.musicSoundId].Stop(this.musicInstanceId);
                // Clearing the id makes PauseMusic, ResumeMusic and UpdateMusicVolume do nothing
                // until PlayMusic runs again.
                this.musicSoundId = -1;
            }
        }

        internal void UpdateMusicVolume()
        {
            if (this.musicSoundId != -1)
            {
                this.Data[this.musicSoundId].AdjustMusicVolume(this.soundVolume.MusicVolume, this.musicInstanceId);
            }
        }
    }
}
