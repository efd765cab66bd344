/*
 * Shows a spotlight-end animation over entities whose attract-repel power is active, tinted and
 * placed to match each entity's spotlight. Add creates a hidden graphics item and an animation
 * through the client's GraphicsComponent and AnimationComponent. It records them with the entity
 * and the spotlight graphics to follow. Remove releases all three for an entity, and Update reads
 * the server's AttractRepelData and PositionData each frame.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.AttractEffect {
    using System.Collections.Generic;

    using Animation;

    using Data.Animation;

    using Components.Server.AttractRepel;

    using Framework;

    using Graphics;

    using Microsoft.Xna.Framework;

    using Components.Server.Position;

    using SandwichFramework.Resources;

    internal sealed class AttractEffectComponent {
        private readonly ClientData<AttractEffectData> data;
        private readonly Queue<AttractEffectData> destroyQueue;
        private readonly ResourcePool resources;
        private readonly World world;

        internal AttractEffectComponent(World world, ResourcePool resources) {
            this.world = world;
            this.resources = resources;
            this.data = new ClientData<AttractEffectData>(128);
            this.destroyQueue = new Queue<AttractEffectData>(128);
        }

        internal void Add(EntityId entityId, GraphicsData spotlightGraphics) {
            AttractEffectData item = this.data.Add();

            AnimationResource animation = Data.Animation.ChompyAnimation.Animations["Animations/Spotlight/SpotlightEnd"];

            GraphicsData itemGraphics = this.world.Client.Get<GraphicsComponent>().Add();
            // The effect starts hidden, and Update decides its visibility every frame.
            itemGraphics.Active = false;
            itemGraphics.Scale = new Vector2(1.2f);
            itemGraphics.Texture = resources.Get<TextureData>(animation.TextureName).Texture;

            AnimationData itemAnimation = this.world.Client.Get<AnimationComponent>().Add(itemGraphics, animation);

            item.Initialise(entityId, itemGraphics, itemAnimation, spotlightGraphics);
        }

        internal void Remove(EntityId entityId) {
            foreach (AttractEffectData item in this.data) {
                if (item.EntityId == entityId) {
                    // Matches are queued and released after the loop, so the pool is not changed
                    // while it is being enumerated.
                    this.destroyQueue.Enqueue(item);
                }
            }

            while (this.destroyQueue.Count > 0) {
                AttractEffectData item = this.destroyQueue.Dequeue();
                this.world.Client.Get<AnimationComponent>().Remove(item.Animation);
                this.world.Client.Get<GraphicsComponent>().Remove(item.Graphics);
                this.data.Remove(item);
            }
        }

        internal void Update() {
            bool activated = false;
            Color activatedColour = Color.Black;

            // If several entities are active, the colour kept is that of the last active one met
            // in pool order.
            foreach (AttractEffectData item in this.data) {
                if (this.world.GameData.Get<AttractRepelData>(item.EntityId).Data.Active) {
                    activated = true;
                    activatedColour = item.SpotlightGraphics.Colour;
                }
            }

            foreach (AttractEffectData item in this.data) {
                // Layer depth follows the spotlight with a small offset, so the effect never
                // shares the spotlight's depth.
                item.Graphics.LayerDepth = item.SpotlightGraphics.LayerDepth + 0.01f;
                item.Graphics.Colour = item.SpotlightGraphics.Colour;
                // Only effects whose spotlight colour equals that colour are shown. With a red and
                // a blue player and only blue active, just the blue effect is visible.
                item.Graphics.Active = activated && item.SpotlightGraphics.Colour == activatedColour;
                item.Graphics.Position = this.world.GameData.Get<PositionData>(item.EntityId).Data.Position;
            }
        }
    }
}
