/*
 * Builds a level from a wave's data. Create publishes the level's pick-up points on the world
 * entity and spawns one block per pair of block values. It plays the spawn sound if any block was
 * made and attaches static collision to the given entity. It also resets the bonus-round timer for
 * bonus waves and adds the background and foreground sprites on its first run. Destroying the
 * entity removes the world entity's data.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Entity.Block;
using LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPoints;
using LorlaZa.ChompyChompChomp.Components.Server.StaticCollision;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Worlds.Evade;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.Level
{
    internal sealed class LevelEntity : EntityComponent
    {
        private readonly ResourcePool resourcePool;
        private readonly World world;
        private GraphicsData background;
        /// <summary>
        /// Sound slot registered once in the constructor and replayed by each Create call that
        /// spawns blocks.
        /// </summary>
        private int spawnSoundId;

        internal LevelEntity(World world, ResourcePool resourcePool)
            : base(world.GameData)
        {
            this.world = world;
            this.resourcePool = resourcePool;
            spawnSoundId = this.world.Client.Get<SoundComponent>().Add("Audio/Effects/ArcadeLevelSpawn", 4);
        }

        internal void Create(EntityId entityId, WaveData waveData)
        {
            GameData.Add<PickUpPointsData>(GameData.WorldEntityId, new PickUpPointsData(waveData.Level.PickUpPoints));
            bool blockCreated = false;

            // Blocks is read two entries at a time. For a length of 6, blocks are created from
            // indices 0–1, 2–3 and 4–5, and an empty array creates none and plays no sound.
            for (int blockIndex = 0; blockIndex < waveData.Level.Blocks.Length; blockIndex += 2)
            {
                blockCreated = true;
                GameData.EntityFactory<BlockEntity>().Create(waveData.Level.Blocks[blockIndex], waveData.Level.Blocks[blockIndex + 1]);
            }

            if (blockCreated)
            {
                world.Client.Get<SoundComponent>().Play(spawnSoundId);
            }

            GameData.Add(entityId, new StaticCollisionData(waveData.Level.BlockCollisions));

            DataItem<WaveControllerData> currentWave = GameData.Get<WaveControllerData>(GameData.WorldEntityId);
            // A bonus round starts with the wave's TimeBonus and a zero count of auto-destroyed
            // blobbidees.
            if (currentWave.Data.BonusRound)
            {
                DataItem<BonusRoundTimerData> bonusTimer = GameData.Get<BonusRoundTimerData>(GameData.WorldEntityId);
                bonusTimer.Data.TimeLeft = currentWave.Data.CurrentWaveData.TimeBonus;
                bonusTimer.Data.AutoDestroyedBlobbideeCount = 0;
            }

            // background doubles as a first-run flag, so later Create calls on this instance do
            // not add the background and foreground sprites again.
            if (background == null)
            {
                GraphicsComponent graphics = world.Client.Get<GraphicsComponent>();
                background = graphics.Add(resourcePool.Get<TextureData>("ArcadeBackground").Texture, resourcePool.ScreenBounds.Centre, Layers.Background);
                graphics.Add(resourcePool.Get<TextureData>("ArcadeForeground").Texture, resourcePool.ScreenBounds.Centre , Layers.LevelForeground);
            }
        }

        protected override void OnDestroy(EntityId entityId)
        {
            GameData.Remove(GameData.WorldEntityId);
        }

        protected override void Update(float elapsedTime)
        {
        }
    }
}
