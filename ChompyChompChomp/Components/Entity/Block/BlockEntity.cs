/*
 * Manages level block entities, each pairing a shadow sprite with a block sprite. Create gives a
 * new entity a BlockDestroyerData record in the shared game data. It then puts start-animation
 * graphics and animations on the client and keeps their handles in a per-entity record. When the
 * entity is destroyed, OnDestroy removes those start visuals and passes graphics for the end
 * animations to LevelDieComponent before dropping the record.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.Block {
    using Microsoft.Xna.Framework;

    using LorlaZa.ChompyChompChomp.Components.Client.Animation;
    using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
    using LorlaZa.ChompyChompChomp.Components.Client.LevelDie;
    using LorlaZa.ChompyChompChomp.Components.Server.BlockDestroyer;
    using LorlaZa.ChompyChompChomp.Data.Animation;
    using LorlaZa.ChompyChompChomp.Framework;
    using LorlaZa.ChompyChompChomp.Worlds.Evade;
    using LorlaZa.SandwichFramework.Resources;

    internal sealed class BlockEntity : EntityComponent {
        /// <summary>
        /// Per-entity record holding both BlockData inputs and the graphics and animation handles
        /// that OnDestroy must remove.
        /// </summary>
        readonly ServerData<LevelBlockData> data;

        readonly ResourcePool resourcePool;

        readonly World world;

        internal BlockEntity(World world, ResourcePool resourcePool) : base(world.GameData) {
            this.world = world;
            this.resourcePool = resourcePool;
            this.data = new ServerData<LevelBlockData>(128);
        }

        /// <summary>
        /// The shadow goes on the level shadow layer and the block on the foreground layer.
        /// Layers.LayerDepth computes each depth from the entity id, the layer, the sprite's Y
        /// position and the screen height. Both start animations play once.
        /// </summary>
        internal void Create(BlockData shadow, BlockData block) {
            EntityId entityId = EntityId.Create(this);
            this.GameData.Add(entityId, new BlockDestroyerData(entityId));
            AnimationResource shadowAnimation =
                ChompyAnimation.Animations[shadow.StartAnimation];
            AnimationResource blockAnimation =
                ChompyAnimation.Animations[block.StartAnimation];
            GraphicsData shadowGraphic =
                this.world.Client.Get<GraphicsComponent>().Add(
                    this.resourcePool.Get<TextureData>(shadowAnimation.TextureName).Texture,
                    shadow.TexturePosition,
                    Layers.LayerDepth(entityId, Layers.LevelShadow, shadow.TexturePosition.Y, this.resourcePool.ScreenBounds.Height));
            GraphicsData blockGraphic =
                this.world.Client.Get<GraphicsComponent>().Add(
                    this.resourcePool.Get<TextureData>(blockAnimation.TextureName).Texture,
                    block.TexturePosition,
                    Layers.LayerDepth(entityId, Layers.LevelForeground, block.TexturePosition.Y, this.resourcePool.ScreenBounds.Height));
            AnimationData shadowData = this.world.Client.Get<AnimationComponent>().Add(shadowGraphic, shadowAnimation);
            AnimationData blockData = this.world.Client.Get<AnimationComponent>().Add(blockGraphic, blockAnimation);
            shadowData.PlayOnce();
            blockData.PlayOnce();
            // This is stored last so that OnDestroy can find every handle it must remove. It
            // shares its entity id with the BlockDestroyerData added above.
            this.data.Add(entityId, new LevelBlockData(shadow, block, shadowGraphic, blockGraphic, shadowData, blockData));
        }

        /// <summary>
        /// Removes both start graphics and their animations. It then builds new graphics from the
        /// end animations, at the same positions and layers as at creation, and passes each to
        /// LevelDieComponent.
        /// </summary>
        protected override void OnDestroy(EntityId entityId) {
            this.world.Client.Get<GraphicsComponent>().Remove(this.data.Get(entityId).Data.ShadowStart);
            this.world.Client.Get<GraphicsComponent>().Remove(this.data.Get(entityId).Data.BlockStart);
            this.world.Client.Get<AnimationComponent>().Remove(this.data.Get(entityId).Data.ShadowStartAnimation);
            this.world.Client.Get<AnimationComponent>().Remove(this.data.Get(entityId).Data.BlockStartAnimation);
            // The shadow and block data are read here, before the record is removed at the end.
            BlockData shadow = this.data.Get(entityId).Data.Shadow;
            BlockData block = this.data.Get(entityId).Data.Block;
            AnimationResource shadowAnimation =
                ChompyAnimation.Animations[shadow.EndAnimation];
            AnimationResource blockAnimation =
                ChompyAnimation.Animations[block.EndAnimation];
            GraphicsData shadowGraphic =
                this.world.Client.Get<GraphicsComponent>().Add(
                    this.resourcePool.Get<TextureData>(shadowAnimation.TextureName).Texture,
                    shadow.TexturePosition,
                    Layers.LayerDepth(entityId, Layers.LevelShadow, shadow.TexturePosition.Y, this.resourcePool.ScreenBounds.Height));
            GraphicsData blockGraphic =
                this.world.Client.Get<GraphicsComponent>().Add(
                    this.resourcePool.Get<TextureData>(blockAnimation.TextureName).Texture,
                    block.TexturePosition,
                    Layers.LayerDepth(entityId, Layers.LevelForeground, block.TexturePosition.Y, this.resourcePool.ScreenBounds.Height));
            this.world.Client.Get<LevelDieComponent>().Create(shadowGraphic, shadowAnimation);
            this.world.Client.Get<LevelDieComponent>().Create(blockGraphic, blockAnimation);
            // Removed last because every earlier step looks up this record.
            this.data.Remove(entityId);
        }

        /// <summary>
        /// Blocks do no per-frame work.
        /// </summary>
        protected override void Update(float elapsedTime) {
        }
    }
}
