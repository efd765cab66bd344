/*
 * Loads each named sound effect once through the resource pool and hands out an id, requesting
 * more playback instances when the name is added again. Playing uses the shared sound-effect
 * volume unless one is given. One looped music track is tracked by sound id plus the instance
 * index from PlayLooped, so pause, stop and volume changes reach that instance; -1 means no music
 * is tracked.
 */
using System;
using System.Collections.Generic;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Sound
{
  public sealed class SoundComponent : Component<SoundData>
  {
    #region Fields

    private readonly ResourcePool resourcePool;
    /// <summary>
    /// Maps sound names to ids so repeat adds reuse the existing entry.
    /// </summary>
    private readonly Dictionary<string, int> soundEffects;
    private readonly SoundVolume soundVolume;

    private int musicInstanceId;
    private int musicSoundId;

    #endregion

    #region Constructors

    public SoundComponent(SoundVolume soundVolume, ResourcePool resourcePool)
    {
      this.resourcePool = resourcePool;
      this.soundVolume = soundVolume;
      
      soundEffects = new Dictionary<string, int>();
      musicSoundId = -1;
    }

    #endregion

    #region Public Methods

    public int Add(string soundEffect)
    {
      return Add(soundEffect, 1);
    }

    public int Add(string soundEffect, int numberOfInstances)
    {
      if (soundEffects.ContainsKey(soundEffect))
      {
        int index = soundEffects[soundEffect];

        // A repeat add gives the existing entry more instances and returns its original id.
        Data[index].AddInstances(numberOfInstances);

        return index;
      }
      
      int id = AddComponentData(new SoundData(resourcePool.Get<SoundEffectData>(soundEffect), numberOfInstances));
      
      soundEffects.Add(soundEffect, id);

      return id;
    }

    public override void Initialise()
    {
      // Entries are initialised before base.Initialise, which sets the count to zero and would end
      // this loop at once.
      for (int i = 0; i < NumberOfItems; i++)
      {
        Data[i].Initialise();
      }

      soundEffects.Clear();

      musicSoundId = -1;

      base.Initialise();

      // Prompt the garbage collector to immediately deallocate the objects in the soundEffects dictionary.
      GC.Collect();
	    GC.WaitForPendingFinalizers();
    }

    public void PauseMusic()
    {
      if (musicSoundId != -1)
      {
        Data[musicSoundId].Pause(musicInstanceId);
      }
    }

    public void Play(int soundId)
    {
      Data[soundId].Play(soundVolume.SoundEffectVolume);
    }

    public void Play(int soundId, float overrideVolume)
    {
      Data[soundId].Play(overrideVolume);
    }

    public void PlayMusic(int soundId)
    {
      musicSoundId = soundId;
      musicInstanceId = Data[soundId].PlayLooped(soundVolume.MusicVolume);
    }

    public void ResumeMusic()
    {
      // Resuming goes through PlayLooped again and keeps the instance index it returns.
      if (musicSoundId != -1)
      {
        musicInstanceId = Data[musicSoundId].PlayLooped(soundVolume.MusicVolume);
      }
    }
    
    public void StopMusic()
    {
      if (musicSoundId != -1)
      {
        Data[musicSoundId].Stop(musicInstanceId);
        musicSoundId = -1;
      }
    }

    public void UpdateMusicVolume()
    {
      if (musicSoundId != -1)
      {
        Data[musicSoundId].AdjustMusicVolume(soundVolume.MusicVolume, musicInstanceId);
      }
    }
    
    #endregion
  }
}
