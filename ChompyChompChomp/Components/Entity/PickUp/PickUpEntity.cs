/*
 * Spawns pick-up entities and tears them down again. Create registers server-side position,
 * pick-up, optional timed-destruction and wave-end-destruction data in the shared game data, then
 * builds the client graphic and animation for the pick-up type. The graphics and animation
 * handles, plus the link value, are kept in a per-entity store so that OnDestroy can release them.
 * A linked pick-up (link other than -1) starts fully transparent and comes with a spawn effect and
 * sound. Update fades it in. If it is destroyed without being picked up, it goes to the fade-out
 * component with a despawn effect instead of being removed at once.
 */
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.PickUp
{
    sealed class PickUpEntity : EntityComponent
    {
        /// <summary>
        /// Create looks up the pick-up type here to get a key into ChompyAnimation.Animations, so
        /// spawning a type missing from this table throws KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<Server.PickUps.PickUpsComponent.PickUpType, string> Animations =
            new Dictionary<Server.PickUps.PickUpsComponent.PickUpType, string>
            {
                { Server.PickUps.PickUpsComponent.PickUpType.AttractRepel, "Animations/PickUps/AttractRepel" },
                { Server.PickUps.PickUpsComponent.PickUpType.Multiplier, "Animations/PickUps/Multipliers/Multiplier0" },
                { Server.PickUps.PickUpsComponent.PickUpType.BonusPoints, "Animations/PickUps/BonusPoints" },
                { Server.PickUps.PickUpsComponent.PickUpType.SpeedBoost, "Animations/PickUps/SpeedBoost" },
                { Server.PickUps.PickUpsComponent.PickUpType.TimeBonus, "Animations/PickUps/TimeBonus" },
                { Server.PickUps.PickUpsComponent.PickUpType.Poison, "Animations/PickUps/Poison" },
                { Server.PickUps.PickUpsComponent.PickUpType.Invincibility, "Animations/PickUps/Invincibility" },
                { Server.PickUps.PickUpsComponent.PickUpType.Freeze, "Animations/PickUps/Freeze" }
            };

        readonly ServerData<PickUpEntityData> data;
        readonly ResourcePool resourcePool;
        readonly World world;
        /// <summary>
        /// Sound handle registered once in the constructor and played by Create only for linked
        /// pick-ups.
        /// </summary>
        readonly int spawnSound;

        internal PickUpEntity(World world, ResourcePool resourcePool)
            : base(world.GameData)
        {
            this.world = world;
            this.resourcePool = resourcePool;
            data = new ServerData<PickUpEntityData>(128);
            spawnSound = this.world.Client.Get<SandwichComponents.Sound.SoundComponent>().Add("Audio/Effects/ArcadePickupSpawn",
                                                                                               8);
        }

        /// <summary>
        /// A lifeTime of zero or less adds no timed destruction, so the pick-up stays until the
        /// wave ends or it is collected. Link defaults to -1, meaning unlinked.
        /// </summary>
        internal void Create(Server.PickUps.PickUpsComponent.PickUpType pickUpType,
                             Microsoft.Xna.Framework.Vector2 spawnPosition, float lifeTime, int link = -1)
        {
            var entityId = EntityId.Create(this);

            world.GameData.Add(entityId, new Server.Position.PositionData(spawnPosition));
            world.GameData.Add(entityId, new Server.PickUps.PickUpsData(entityId, pickUpType, false, link));

            if (lifeTime > 0.0f)
                world.GameData.Add(entityId, new Server.TimedDestruction.TimedDestructionData(entityId, lifeTime));

            // Added for every pick-up whatever its lifetime, so no pick-up outlives its wave.
            world.GameData.Add(entityId, new Server.WaveEndDestruction.WaveEndDestructionData(entityId));

            // Two lookups: the pick-up type gives an animation key, and the key gives the
            // animation definition whose TextureName selects the texture.
            var animationType = Data.Animation.ChompyAnimation.Animations[Animations[pickUpType]];

            // Layer depth is computed from the entity id and the spawn Y against the screen
            // height. SpecialSpawn uses the same call, so the effects sort at the pick-up's depth.
            var graphicsData = world.Client.Get<Client.Graphics.GraphicsComponent>()
                                    .Add(resourcePool.Get<TextureData>(animationType.TextureName).Texture, spawnPosition,
                                         Layers.LayerDepth(entityId, 0.4f, spawnPosition.Y, resourcePool.ScreenBounds.Height));
            graphicsData.Offset = new Microsoft.Xna.Framework.Vector2(0.0f, -26.0f);
            var animationData = world.Client.Get<Client.Animation.AnimationComponent>().Add(graphicsData, animationType);

            if (link != -1)
            {
                // Update raises alpha by 2 per second, so a linked pick-up reaches full opacity
                // after about 0.5 s (0 + 2 × 0.5 = 1).
                graphicsData.Alpha = 0.0f;
                SpecialSpawn(entityId, spawnPosition, "Animations/PickUps/SpawnEffects/PowerUpSpawn");
                world.Client.Get<SandwichComponents.Sound.SoundComponent>().Play(spawnSound);
            }

            // Stored last. OnDestroy fetches these handles by entity id, so every created pick-up
            // must have an entry here.
            data.Add(entityId, new PickUpEntityData(graphicsData, animationData, link));
        }

        /// <summary>
        /// Reads PickUpsData from GameData, so the pick-up's server data must still be present when
        /// this runs.
        /// </summary>
        protected override void OnDestroy(EntityId entityId)
        {
            var data = this.data.Get(entityId);

            // Only a linked pick-up that was not collected gets the 0.25 s fade-out plus despawn
            // effect. Collected or unlinked pick-ups have their animation and graphic removed
            // immediately.
            if (data.Data.Link != -1 && !GameData.Get<Server.PickUps.PickUpsData>(entityId).Data.PickedUp)
            {
                world.Client.Get<Client.FadeOut.FadeOutComponent>().Create(data.Data.Graphics, data.Data.Animation, 0.25f);
                SpecialSpawn(entityId, world.GameData.Get<Server.Position.PositionData>(entityId).Data.Position,
                             "Animations/PickUps/SpawnEffects/PowerUpDespawn");
            }
            else
            {
                world.Client.Get<Client.Animation.AnimationComponent>().Remove(data.Data.Animation);
                world.Client.Get<Client.Graphics.GraphicsComponent>().Remove(data.Data.Graphics);
            }

            // Dropped in both branches, so Update stops touching the graphic even while the
            // fade-out component holds it.
            this.data.Remove(entityId);
        }

        protected override void Update(float elapsedTime)
        {
            // Only linked pick-ups fade in, and only while alpha is still below 1.
            foreach (var data in this.data)
                if (data.Data.Link != -1 && data.Data.Graphics.Alpha < 1.0f)
                    data.Data.Graphics.Alpha += 2.0f * elapsedTime;
        }

        /// <summary>
        /// Creates a separate graphic that the single-play animation component plays once. It is
        /// not recorded in data, so OnDestroy never removes it.
        /// </summary>
        void SpecialSpawn(EntityId entityId, Microsoft.Xna.Framework.Vector2 spawnPosition, string animation)
        {
            var type = Data.Animation.ChompyAnimation.Animations[animation];
            var graphics = world.Client.Get<Client.Graphics.GraphicsComponent>().Add();
            graphics.Texture = resourcePool.Get<TextureData>(type.TextureName).Texture;
            graphics.Offset = new Microsoft.Xna.Framework.Vector2(0.0f, -36.0f);
            graphics.Position = spawnPosition;
            graphics.LayerDepth = Layers.LayerDepth(entityId, 0.4f, spawnPosition.Y, resourcePool.ScreenBounds.Height);
            world.Client.Get<Client.SinglePlayAnimation.SinglePlayAnimationComponent>().Create(graphics, type, 0.0f);
        }
    }
}
