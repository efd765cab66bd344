namespace LorlaZa.ChompyChompChomp.Components.Server.LevelSpawning
{
  using LorlaZa.ChompyChompChomp.Components.Entity.Level;
  using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for spawning a level.
  /// </summary>
  internal sealed class LevelSpawningComponent : ServerComponent<LevelSpawningData>
  {
    /// <summary>
    ///   Initialises a new instance of the LevelSpawningComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal LevelSpawningComponent(GameData gameData)
      : base(gameData)
    {
    }

    /// <summary>
    ///   Updates this component.
    /// </summary>
    internal void Update()
    {
      // The wave controller lives on the world entity and is read once for all spawners.
      DataItem<WaveControllerData> waveController = this.GameData.Get<WaveControllerData>(this.GameData.WorldEntityId);
      foreach (DataItem<LevelSpawningData> levelSpawning in this.Data)
      {
        if (waveController.Data.SpawnLevel)
        {
          // Spawned acts as a latch, so the level is created once while SpawnLevel stays true, not
          // on every update.
          if (!levelSpawning.Data.Spawned)
          {
            levelSpawning.Data.Spawned = true;
            this.GameData.EntityFactory<LevelEntity>().Create(levelSpawning.Data.EntityId, waveController.Data.CurrentWaveData);
          }
        }
        else
        {
          // Clearing the latch when SpawnLevel drops lets the next wave spawn its level again.
          levelSpawning.Data.Spawned = false;
        }
      }
    }
  }
}
