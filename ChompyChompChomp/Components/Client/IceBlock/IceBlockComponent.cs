/*
 * Draws an ice block over each entity while that entity's server-side FreezeData says it is
 * frozen. Add gives each entity a graphic and an animation that start hidden. Update checks
 * FreezeData every frame: it plays the sound and the spawn animation when a freeze activates,
 * keeps the block on the entity while it is active, and despawns it when the freeze time is used
 * up. Despawn hides the block and passes a separate one-shot graphic to the single-play animation
 * component for the break effect. Remove tears down every block for an entity, running the despawn
 * effect first for any block that is showing.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.IceBlock
{
    using System.Collections.Generic;
    using Framework;
    using Microsoft.Xna.Framework;
    using LorlaZa.SandwichFramework.Resources;
    using LorlaZa.SandwichComponents.Sound;
    using LorlaZa.ChompyChompChomp.Data.Animation;
    using LorlaZa.ChompyChompChomp.Components.Server.Freeze;

    internal sealed class IceBlockComponent
    {
        private readonly ClientData<IceBlockData> data;

        /// <summary>
        /// Remove collects matching items here and deletes them from data only after its loop over
        /// data has finished, not while that loop is running.
        /// </summary>
        private readonly Queue<IceBlockData> destroyQueue;

        private readonly ResourcePool resources;

        private readonly World world;

        private readonly int freezeSound;


        internal IceBlockComponent(World world, ResourcePool resources)
        {
            this.world = world;
            this.resources = resources;
            this.data = new ClientData<IceBlockData>(128);
            this.destroyQueue = new Queue<IceBlockData>(128);
            // Update passes this returned handle to Play each time a freeze activates.
            this.freezeSound = this.world.Client.Get<SoundComponent>().Add("Audio/Effects/ArcadeFreeze", 4);
        }

        internal void Add(EntityId entityId, Vector2 offset, string spawnAnimation, string despawnAnimation)
        {
            var item = this.data.Add();

            var graphicsData = this.world.Client.Get<Components.Client.Graphics.GraphicsComponent>().Add();
            graphicsData.Offset = offset;
            // The graphic and the animation both start inactive, so nothing is drawn or animated
            // until Update sees a freeze.
            graphicsData.Active = false;

            var animationData = this.world.Client.Get<Components.Client.Animation.AnimationComponent>().Add(graphicsData, ChompyAnimation.Animations[spawnAnimation]);
            animationData.Active = false;

            item.Initialise(entityId, graphicsData, animationData, ChompyAnimation.Animations[spawnAnimation], ChompyAnimation.Animations[despawnAnimation]);
        }

        internal void Remove(EntityId entityId)
        {
            // Every item whose EntityId matches is queued, so if Add was called more than once for
            // an entity, all of its blocks are removed.
            foreach (var item in this.data)
            {
                if (item.EntityId == entityId)
                {
                    // A block that is showing first gets its despawn effect, so removing a frozen
                    // entity still shows the ice breaking.
                    if (item.Activated)
                    {
                        this.Despawn(item);
                    }

                    this.destroyQueue.Enqueue(item);
                }
            }

            while (this.destroyQueue.Count > 0)
            {
                var remove = this.destroyQueue.Dequeue();
                this.world.Client.Get<Components.Client.Animation.AnimationComponent>().Remove(remove.Animation);
                this.world.Client.Get<Components.Client.Graphics.GraphicsComponent>().Remove(remove.Graphics);
                this.data.Remove(remove);
            }
        }

        internal void Update()
        {
            foreach (var item in this.data)
            {
                var freezeData = this.world.GameData.Get<FreezeData>(item.EntityId);

                // FreezeComponent rewrites Activated on each update and sets it only on the frame
                // of a pick-up, so this branch runs once per pick-up; a second pick-up during a
                // freeze plays the sound and spawn animation again.
                if (freezeData.Data.Activated)
                {
                    this.world.Client.Get<SoundComponent>().Play(this.freezeSound);

                    item.Activated = true;
                    item.Graphics.Texture = this.resources.Get<TextureData>(item.SpawnAnimationResource.TextureName).Texture;
                    item.Graphics.Active = true;
                    item.Animation.Animation = item.SpawnAnimationResource;
                    item.Animation.PlayOnce();
                }

                if (item.Activated)
                {
                    var position = this.world.GameData.Get<Components.Server.Position.PositionData>(item.EntityId).Data.Position;
                    item.Graphics.Position = position;
                    // The depth follows the entity's Y position against the screen height each
                    // frame and is 0.01 less than the value Layers returns, which separates the
                    // block from sprites at that depth in draw order.
                    item.Graphics.LayerDepth = Layers.LayerDepth(item.EntityId, 0.4f, position.Y, this.resources.ScreenBounds.Height) - 0.01f; 

                    // FreezeComponent clamps TimeRemaining to exactly zero when the freeze expires
                    // or the wave ends, so either case removes the block here.
                    if (freezeData.Data.TimeRemaining <= 0.0f)
                    {
                        this.Despawn(item);
                    }
                }
            }
        }

        private void Despawn(IceBlockData item)
        {
            // Once Activated is false, Update no longer moves this graphic, and it stays hidden
            // until the next freeze.
            item.Activated = false;
            item.Graphics.Active = false;
            item.Animation.Active = false;

            // The break effect gets a new graphic, so the item's own graphic is left for the next
            // freeze. Offset, position and depth are copied so the effect appears where the block
            // was, and this class does not keep the new graphic.
            var graphicsData = this.world.Client.Get<Components.Client.Graphics.GraphicsComponent>().Add();
            graphicsData.Texture = this.resources.Get<TextureData>(item.DespawnAnimationResource.TextureName).Texture;
            graphicsData.Offset = item.Graphics.Offset;
            graphicsData.Position = item.Graphics.Position;
            graphicsData.LayerDepth = item.Graphics.LayerDepth;
            this.world.Client.Get<Components.Client.SinglePlayAnimation.SinglePlayAnimationComponent>().Create(graphicsData, item.DespawnAnimationResource, 0.0f);
        }
    }
}
