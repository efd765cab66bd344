/*
 * Wraps one shared SoundEffectData and forwards instance handling to it. Playing takes the
 * instance at NextIndex, sets its volume and resumes it, while pause, stop and volume changes
 * address an instance by an index the caller kept.
 */
using Microsoft.Xna.Framework.Audio;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Sound
{
  public struct SoundData
  {
    #region Fields

    private readonly SoundEffectData soundEffectData;

    #endregion

    #region Constructor

    internal SoundData(SoundEffectData soundEffectData, int numberOfInstances)
    {
      this.soundEffectData = soundEffectData;
      // Instances are requested at construction, so the entry can play as soon as it is added.
      this.soundEffectData.AddInstances(numberOfInstances);
    }

    #endregion

    #region Methods

    internal void AddInstances(int numberOfInstances)
    {
      soundEffectData.AddInstances(numberOfInstances);
    }

    internal void AdjustMusicVolume(float volume, int index)
    {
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
      // The instance comes from NextIndex and no index is returned, so a one-shot play cannot be
      // addressed later.
      var soundEffectInstance = soundEffectData.SoundEffectInstances[soundEffectData.NextIndex];
      soundEffectInstance.Volume = volume;
      soundEffectInstance.Resume();
    }

    /// <summary>
    /// Play loop audio.
    /// </summary>
    /// <param name="volume">Playback volume.</param>
    /// <returns>Index into soundeffectinstances array</returns>
    internal int PlayLooped(float volume)
    {
      int instanceIndex = soundEffectData.NextIndex;
      var soundEffectInstance = soundEffectData.SoundEffectInstances[instanceIndex];
      soundEffectInstance.Volume = volume;
      
      // IsLooped is set only when off, leaving an already looped instance unchanged.
      if (!soundEffectInstance.IsLooped)
      {
          soundEffectInstance.IsLooped = true;
      }

      soundEffectInstance.Resume();

      // SoundComponent keeps this index to pause, stop or adjust this track.
      return instanceIndex;
    }

    /// <summary>
    /// Resume playing looped audio
    /// </summary>
    /// <param name="volume">Playback volume</param>
    internal int ResumeLooped(float volume)
    {
        int instanceIndex = soundEffectData.NextIndex;
        var soundEffectInstance = soundEffectData.SoundEffectInstances[instanceIndex];
        soundEffectInstance.Volume = volume;

        if (!soundEffectInstance.IsLooped)
        {
            soundEffectInstance.IsLooped = true;
        }

        soundEffectInstance.Resume();
        return instanceIndex;
    }

    internal void Stop(int index)
    {
      // Stop(true) halts the instance at once instead of letting it finish.
      soundEffectData.SoundEffectInstances[index].Stop(true);
    }

    #endregion
  }
}
