/*
 * Spawns and ages the short-lived splat left where a player is chomped. Create adds two sprites at
 * the position, a main one and a bits one, attaches a play-once animation to each and records all
 * four in a SplatData. Update ages every splat and fades it out over the last half unit of its
 * lifetime. Once a splat is past MaxTime, Update removes its sprites, animations and record.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.Splat
{
    internal sealed class SplatEntity : EntityComponent
    {
        /// <summary>
        /// Both arrays are indexed by playerIndex and hold two entries, so Create accepts only 0 or
        /// 1.
        /// </summary>
        private static readonly string[] ChompedAnimations = new[] { "Animations/Player/Chomped/Red", "Animations/Player/Chomped/Blue" };
        private static readonly string[] ChompedBitsAnimations = new[] { "Animations/Player/ChompedBits01/Red", "Animations/Player/ChompedBits01/Blue" };
        private const float MaxTime = 10f;
        private readonly ComponentCollection client;
        private readonly ClientData<SplatData> data;
        private readonly ResourcePool resourcePool;

        /// <summary>
        /// Holds expired splats found during the Update loop, so they are removed only after the
        /// enumeration of data finishes.
        /// </summary>
        private readonly Queue<SplatData> queue;

        internal SplatEntity(GameData gameData, ComponentCollection client, ResourcePool resourcePool) : base(gameData)
        {
            this.client = client;
            this.resourcePool = resourcePool;
            data = new ClientData<SplatData>(128);
            queue = new Queue<SplatData>(128);
        }

        internal void Create(Vector2 position, int playerIndex)
        {
            EntityId entityId = EntityId.Create(this);

            GraphicsData chomped = client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Players/Chomped").Texture, position, Layers.LayerDepth(entityId, Layers.Splat, position.Y, resourcePool.ScreenBounds.Height));
            chomped.Offset = new Vector2(0, -39);
            GraphicsData chompedBits = client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Players/ChompedBits01").Texture, position, Layers.LayerDepth(entityId, 0.4f, position.Y, resourcePool.ScreenBounds.Height));
            chompedBits.Offset = new Vector2(0, -39);

            AnimationData chompedAnimation = client.Get<AnimationComponent>().Add(chomped, ChompyAnimation.Animations[ChompedAnimations[playerIndex]]);
            AnimationData chompedBitsAnimation = client.Get<AnimationComponent>().Add(chompedBits, ChompyAnimation.Animations[ChompedBitsAnimations[playerIndex]]);
            chompedAnimation.PlayOnce();
            chompedBitsAnimation.PlayOnce();

            SplatData splatData = data.Add();
            splatData.Initialise(chomped, chompedBits, chompedAnimation, chompedBitsAnimation);
        }

        protected override void OnDestroy(EntityId entityId)
        {
        }

        protected override void Update(float elapsedTime)
        {
            bool waveEndOnceTriggered = GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggeredOnce;
            foreach (SplatData splatData in data)
            {
                if (waveEndOnceTriggered)
                {
                    // Once the wave end flag is set, age is reset to one below MaxTime before this
                    // frame's time is added, jumping the splat into its final stretch.
                    splatData.ElapsedTime = MaxTime - 1f;
                }
                splatData.ElapsedTime += elapsedTime;
                if (splatData.ElapsedTime >= (MaxTime - 0.5f))
                {
                    // Alpha falls linearly from 1 at MaxTime - 0.5 to 0 at MaxTime; for example,
                    // at an age of 9.75 it is (10 - 9.75) * 2 = 0.5.
                    float time = (MaxTime - splatData.ElapsedTime) * 2;
                    splatData.ChompedGraphics.Alpha = time;
                    splatData.ChompedBitsGraphics.Alpha = time;
                }
                // Removal waits until age is strictly past MaxTime, by which point alpha is at or
                // below zero.
                if (splatData.ElapsedTime > MaxTime)
                {
                    queue.Enqueue(splatData);
                }
            }

            // Each expired splat's sprites and animations are removed from the client components
            // before its record is dropped from data.
            while (queue.Count > 0)
            {
                SplatData splatData = queue.Dequeue();
                client.Get<GraphicsComponent>().Remove(splatData.ChompedGraphics);
                client.Get<GraphicsComponent>().Remove(splatData.ChompedBitsGraphics);
                client.Get<AnimationComponent>().Remove(splatData.ChompedAnimation);
                client.Get<AnimationComponent>().Remove(splatData.ChompedBitsAnimation);
                data.Remove(splatData);
            }
        }
    }
}
