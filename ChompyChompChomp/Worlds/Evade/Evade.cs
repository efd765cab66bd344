/*
 * Builds and drives one evade-mode match. The constructor wires the server, client and entity
 * component sets, registers the song, populates the world, then runs a zero-time update so the
 * first draw has a ready scene. Each frame, UpdateServer steps the server components and then
 * destroys entities, and UpdateClient steps entity and then client components by elapsed seconds.
 * All the sets share the world's GameData, where CreateWorld places the wave tables and the world
 * and per-player persistent records. While paused, PausedUpdate updates only the timer component
 * with its Running flag held false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Client.TimeUp;
using LorlaZa.ChompyChompChomp.Components.Entity;
using LorlaZa.ChompyChompChomp.Components.Entity.Chompy;
using LorlaZa.ChompyChompChomp.Components.Entity.Level;
using LorlaZa.ChompyChompChomp.Components.Entity.Score;
using LorlaZa.ChompyChompChomp.Components.Entity.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidySpawning;
using LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.ChompySpawning;
using LorlaZa.ChompyChompChomp.Components.Server.LevelDestroyer;
using LorlaZa.ChompyChompChomp.Components.Server.LevelSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Worlds.Evade.Levels;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    internal sealed class EvadeWorld : World
    {
        private static readonly Level[] BonusLevels = new[]
                                                          {
                                                              LevelData.Level6(), LevelData.Level10(), LevelData.Level7(),
                                                              LevelData.Level8(), LevelData.Level9()
                                                          };
        private static readonly Level[] Levels = new[]
                                               {
                                                   LevelData.Level7(), LevelData.Level1(), LevelData.Level2(),
                                                   LevelData.Level3(), LevelData.Level4(), LevelData.Level5()
                                               };
        /// <summary>
        /// Regular waves in play order; each pairs a level layout with that wave's tuning numbers,
        /// and the table goes to WaveControllerData together with the bonus table.
        /// </summary>
        private static readonly WaveData[] WaveDatas = new[]
                                                           {
                                                               new WaveData(LevelData.Level1(), 400f, 60, 40, 20, 15, 0.2f, 0.4f),
                                                               new WaveData(LevelData.Level2(), 400f, 50, 20, 20, 20, 0.2f, 0.4f),
                                                               new WaveData(LevelData.Level3(), 400f, 50, 30, 20, 25, 0.2f, 0.4f),
                                                               new WaveData(LevelData.Level4(), 400f, 50, 20, 20, 25, 0.2f, 0.4f),
                                                               new WaveData(LevelData.Level5(), 400f, 50, 20, 20, 25, 0.2f, 0.4f),
                                                               new WaveData(LevelData.QueenTutorial(), 400f, 50, 20, 20, 15, 0.2f, 0.4f)
                                                           };

        /// <summary>
        /// Bonus waves use their own levels and pass zero where the regular waves pass their third
        /// and fourth numbers.
        /// </summary>
        private static readonly WaveData[] BonusWaveData = new[]
                                                               {
                                                                   new WaveData(LevelData.BonusLevel1(), 400f, 0, 0, 20, 20, 0.2f, 0.4f),
                                                                   new WaveData(LevelData.BonusLevel2(), 400f, 0, 0, 20, 20, 0.2f, 0.4f),
                                                                   new WaveData(LevelData.BonusLevel3(), 400f, 0, 0, 20, 20, 0.2f, 0.4f),
                                                                   new WaveData(LevelData.BonusLevel4(), 400f, 0, 0, 20, 20, 0.2f, 0.4f),
                                                                   new WaveData(LevelData.BonusLevel5(), 400f, 0, 0, 20, 20, 0.2f, 0.4f)
                                                               };

        private readonly EvadeClientComponents clientComponents;
        private readonly EvadeEntityComponents entityComponents;
        /// <summary>
        /// Index returned when the song is registered; Resume uses it to restart the music.
        /// </summary>
        private readonly int musicIndex;
        private readonly EvadeServerComponents serverComponents;
        private readonly ChompyChompChompSettings settings;

        internal EvadeWorld(ResourcePool resourcePool, ChompyChompChompSettings settings)
        {
            this.settings = settings;
            // Screen size is truncated to whole pixels for the server components.
            serverComponents = new EvadeServerComponents(this, (int) resourcePool.ScreenBounds.Width,
                                                         (int) resourcePool.ScreenBounds.Height);
            clientComponents = new EvadeClientComponents(this, resourcePool, this.settings);
            entityComponents = new EvadeEntityComponents(this, resourcePool, settings);
            musicIndex = Client.Get<SoundComponent>().Add("Song");
            // The world is populated before the zero-time updates, so entity and client components
            // have entities to set up before the first draw.
            CreateWorld();
            // Zero elapsed time lets the components set up the new entities without advancing any
            // movement or animation.
            entityComponents.Update(0f);
            clientComponents.Update(0f);
        }

        internal void DrawClient(SpriteBatch spriteBatch)
        {
            clientComponents.Draw(spriteBatch);
        }

        internal void Pause()
        {
            Client.Get<SoundComponent>().StopMusic();
        }

        internal void PausedUpdate(GameTime gameTime)
        {
            DataItem<TimerData> timerData;
            bool running;

            timerData = GameData.Get<TimerData>(GameData.WorldEntityId);
            running = timerData.Data.Running;
            timerData.Data.Running = false;
            // The timer component is updated with total game time while Running is held false,
            // then the saved flag is put back, so pausing does not change whether the timer was
            // running.
            Server.Get<TimerComponent>().Update((float) gameTime.TotalGameTime.TotalSeconds);
            timerData.Data.Running = running;
        }

        internal void Resume()
        {
            Client.Get<SoundComponent>().PlayMusic(musicIndex);
        }

        internal bool StillRunning()
        {
            // The match counts as running while time is left or while the time-up message is still
            // on screen, so the message gets to finish.
            return
                GameData.Get<TimerData>(GameData.WorldEntityId).Data.TimeLeft > 0f ||
                    Client.Get<TimeUpComponent>().ShowingMessage();
        }

        internal void UpdateClient(GameTime gameTime)
        {
            float elapsedTime;

            elapsedTime = (float) gameTime.ElapsedGameTime.TotalSeconds;

            // Entity components run before client components, the same order as the constructor's
            // priming updates.
            entityComponents.Update(elapsedTime);
            clientComponents.Update(elapsedTime);
        }

        internal void UpdateServer(GameTime gameTime)
        {
            serverComponents.Update(gameTime);
            // Entities are destroyed only after every server component has run for this frame.
            entityComponents.DestroyEntities();
        }

        /// <summary>
        /// Creates all the entities needed for a functioning world.
        /// </summary>
        private void CreateWorld()
        {
            // The level entity id is made first because both the level spawning and level
            // destroyer records are keyed to it.
            EntityId levelEntityId;

            levelEntityId = EntityId.Create(Entity.Get<LevelEntity>());

            // Wave data must exist before the player loop, which reads the current wave's spawn
            // points.
            GameData.AddPersistent<WaveControllerData>(
                GameData.WorldEntityId, new WaveControllerData(WaveDatas, BonusWaveData));

            GameData.AddPersistent<BlobbidyCountData>(GameData.WorldEntityId, new BlobbidyCountData());
            GameData.AddPersistent<BlobbidySpawningData>(GameData.WorldEntityId, new BlobbidySpawningData());
            GameData.AddPersistent<PickUpSpawningData>(GameData.WorldEntityId, new PickUpSpawningData());
            GameData.AddPersistent<LevelSpawningData>(GameData.WorldEntityId, new LevelSpawningData(levelEntityId));
            GameData.AddPersistent<LevelDestroyerData>(GameData.WorldEntityId, new LevelDestroyerData(levelEntityId));
            GameData.AddPersistent<ChompPauseData>(GameData.WorldEntityId, new ChompPauseData());
            GameData.AddPersistent<BonusRoundTimerData>(GameData.WorldEntityId, new BonusRoundTimerData());

            Entity.Get<TimerEntity>().Create(20f);
            Entity.Get<ScoreEntity>().Create();
            Entity.Get<LevelEntity>().Create(levelEntityId, WaveData.Empty);

            int[] redQueenIndices;
            int[] blueQueenIndices;

            // Queen index sets shared by all players: the same two arrays are passed to each
            // spawning record and each chompy.
            redQueenIndices = new int[] {1, 2};
            blueQueenIndices = new int[] {3, 4};

            for (int i = 0; i < settings.NumberOfPlayers; i++)
            {
                EntityId playerEntityId;

                playerEntityId = EntityId.Create(Entity.Get<ChompyEntity>());
                // The points record is also stored in settings, so scores can be read outside the
                // world.
                settings.PointsData[i] = GameData.AddPersistent<PointsData>(playerEntityId,
                                                                             new PointsData(playerEntityId));
                GameData.AddPersistent<ChompySpawningData>(playerEntityId,
                                                           new ChompySpawningData(playerEntityId, i, redQueenIndices,
                                                                                  blueQueenIndices,
                                                                                  settings.PlayerSettings[i].InputDevice,
                                                                                  3));
                // Player i spawns at the level coordinate named by the current wave's i-th spawn
                // point, so the level must list at least NumberOfPlayers spawn points.
                GameData.EntityFactory<ChompyEntity>().Create(playerEntityId, i,
                                                              LevelData.LevelCoordinates[
                                                                  GameData.Get<WaveControllerData>(
                                                                      GameData.WorldEntityId).Data.CurrentWaveData.Level.
                                                                      SpawnPoints[i]], redQueenIndices, blueQueenIndices,
                                                              0, settings.PlayerSettings[i].InputDevice);
            }
        }
    }
}
