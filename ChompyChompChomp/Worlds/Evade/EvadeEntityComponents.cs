/*
 * Creates every entity type used in the Evade world, registers each one with world.Entity, and
 * keeps it so it can drive per-frame updates and teardown. The constructor, Update and
 * DestroyEntities all handle the entities in the same order. Some entities receive the whole
 * world, while the timer, timer bar drop and splat entities receive only GameData and Client.
 */
namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    using Components.Entity.Blobbidy;
    using Components.Entity.Block;
    using Components.Entity.Chompy;
    using Components.Entity.FloatyText;
    using Components.Entity.Level;
    using Components.Entity.QueenBlobbidy;
    using Components.Entity.Score;
    using Components.Entity.Splat;
    using Components.Entity.Timer;
    using Components.Entity.TimerBarDrop;
    using Components.Entity.WaveEndSpot;
    using SandwichFramework.Resources;
    using Settings;
    using Components.Entity.PickUp;

    internal sealed class EvadeEntityComponents
    {
        private readonly BlobbidyEntity blobbidy;

        private readonly BlockEntity block;

        private readonly ChompyEntity chompy;

        private readonly FloatyTextEntity floatyText;

        private readonly LevelEntity level;

        private readonly QueenBlobbidyEntity queenBlobbidy;

        private readonly ScoreEntity score;

        private readonly SplatEntity splat;

        private readonly TimerEntity timer;

        private readonly TimerBarDropEntity timerBarDrop;

        private readonly WaveEndSpotEntity waveEndSpot;

        private readonly EvadeWorld world;

        private PickUpEntity pickUp;

        internal EvadeEntityComponents(EvadeWorld world, ResourcePool resourcePool, ChompyChompChompSettings settings)
        {
            this.world = world;

            // The value that Add returns is kept in a field so Update and DestroyEntities can call
            // the entity directly.
            this.blobbidy = world.Entity.Add<BlobbidyEntity>(new BlobbidyEntity(world, resourcePool));
            this.block = world.Entity.Add<BlockEntity>(new BlockEntity(world, resourcePool));
            this.chompy = world.Entity.Add<ChompyEntity>(new ChompyEntity(world, resourcePool, settings));
            this.floatyText = world.Entity.Add<FloatyTextEntity>(new FloatyTextEntity(world, resourcePool));
            this.level = world.Entity.Add<LevelEntity>(new LevelEntity(world, resourcePool));
            this.score = world.Entity.Add<ScoreEntity>(new ScoreEntity(world, resourcePool));
            // Unlike most of the others, these constructors receive GameData and Client on their
            // own instead of the world.
            this.timer = world.Entity.Add<TimerEntity>(new TimerEntity(this.world.GameData, this.world.Client, resourcePool));
            this.waveEndSpot = world.Entity.Add<WaveEndSpotEntity>(new WaveEndSpotEntity(world, resourcePool));
            this.timerBarDrop = world.Entity.Add<TimerBarDropEntity>(new TimerBarDropEntity(this.world.GameData, this.world.Client, resourcePool));
            this.splat = world.Entity.Add<SplatEntity>(new SplatEntity(this.world.GameData, this.world.Client, resourcePool));
            this.queenBlobbidy = world.Entity.Add<QueenBlobbidyEntity>(new QueenBlobbidyEntity(this.world, resourcePool));
            this.pickUp = world.Entity.Add<PickUpEntity>(new PickUpEntity(world, resourcePool));
        }

        /// <summary>
        /// Calls DestroyEntities on each entity type in the order used to create them.
        /// </summary>
        internal void DestroyEntities()
        {
            this.blobbidy.DestroyEntities();
            this.block.DestroyEntities();
            this.chompy.DestroyEntities();
            this.floatyText.DestroyEntities();
            this.level.DestroyEntities();
            this.score.DestroyEntities();
            this.timer.DestroyEntities();
            this.waveEndSpot.DestroyEntities();
            this.timerBarDrop.DestroyEntities();
            this.splat.DestroyEntities();
            this.queenBlobbidy.DestroyEntities();
            this.pickUp.DestroyEntities();
        }

        /// <summary>
        /// Moves each entity type forward by elapsedTime. Changing the order of these calls changes
        /// which entity's per-frame work runs first within a frame.
        /// </summary>
        internal void Update(float elapsedTime)
        {
            this.blobbidy.FrameworkUpdate(elapsedTime);
            this.block.FrameworkUpdate(elapsedTime);
            this.chompy.FrameworkUpdate(elapsedTime);
            this.floatyText.FrameworkUpdate(elapsedTime);
            this.level.FrameworkUpdate(elapsedTime);
            this.score.FrameworkUpdate(elapsedTime);
            this.timer.FrameworkUpdate(elapsedTime);
            this.waveEndSpot.FrameworkUpdate(elapsedTime);
            this.timerBarDrop.FrameworkUpdate(elapsedTime);
            this.splat.FrameworkUpdate(elapsedTime);
            this.queenBlobbidy.FrameworkUpdate(elapsedTime);
            this.pickUp.FrameworkUpdate(elapsedTime);
        }
    }
}
