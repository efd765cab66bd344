/*
 * Plays the queen's despawn sequence on the client. Create starts a one-shot anticipation
 * animation and registers a record. Update waits for that animation to finish, swaps in the jump
 * animation, then moves the sprite along Y under constant acceleration until it passes the
 * off-screen threshold. Finished records are queued during the loop and removed afterwards, which
 * tears down their animation and graphics entries before the record itself is dropped.
 */
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichFramework.Resources;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;

namespace LorlaZa.ChompyChompChomp.Components.Client.QueenDespawn
{
    internal sealed class QueenDespawnComponent
    {
        /// <summary>
        /// Active despawn records. They are enumerated every Update and removed only through
        /// destroyQueue.
        /// </summary>
        private readonly ClientData<QueenDespawnData> data;
        /// <summary>
        /// Collects the records to remove, so that data is not changed while it is being
        /// enumerated.
        /// </summary>
        private readonly Queue<QueenDespawnData> destroyQueue;
        private readonly ResourcePool resources;
        private readonly World world;

        internal QueenDespawnComponent(World world, ResourcePool resources)
        {
            this.world = world;
            this.resources = resources;
            data = new ClientData<QueenDespawnData>(128);
            destroyQueue = new Queue<QueenDespawnData>(128);
        }

        /// <summary>
        /// The caller supplies the graphics and animation entries. This method points them at the
        /// anticipation animation and hands both to a new record.
        /// </summary>
        internal void Create(GraphicsData graphics, AnimationData animation)
        {
            AnimationResource anticipation = ChompyAnimation.Animations["Animations/QueenBlobbidy/DespawnAnticipation"];
            graphics.Texture = resources.Get<TextureData>(anticipation.TextureName).Texture;

            animation.Animation = anticipation;
            animation.PlayOnce();

            data.Add().Intialise(graphics, animation);
        }

        internal void Update(float elapsedTime)
        {
            foreach (QueenDespawnData queenDespawnData in data)
            {
                if (queenDespawnData.BeforeJump)
                {
                    // When PlayingOnce clears, the one-shot anticipation has ended. The jump
                    // animation is then assigned without calling PlayOnce.
                    if (!queenDespawnData.Animation.PlayingOnce)
                    {
                        queenDespawnData.BeforeJump = false;
                        AnimationResource jumpAnimation = ChompyAnimation.Animations["Animations/QueenBlobbidy/DespawnJump"];
                        queenDespawnData.Graphics.Texture = resources.Get<TextureData>(jumpAnimation.TextureName).Texture;
                        queenDespawnData.Animation.Animation = jumpAnimation;
                    }
                }
                else
                {
                    // Velocity grows by 1200 per second. At an elapsedTime of 1/60 it gains 20
                    // each frame, and the position then moves by the new velocity times
                    // elapsedTime.
                    queenDespawnData.Velocity += 1200f * elapsedTime;
                    queenDespawnData.Position.Y += queenDespawnData.Velocity * elapsedTime;
                    queenDespawnData.Graphics.Position = queenDespawnData.Position;
                    if (queenDespawnData.Graphics.Position.Y < queenDespawnData.OffScreenPosition)
                    {
                        destroyQueue.Enqueue(queenDespawnData);
                    }
                }
            }
            while (destroyQueue.Count > 0)
            {
                QueenDespawnData queenDespawnData = destroyQueue.Dequeue();
                world.Client.Get<AnimationComponent>().Remove(queenDespawnData.Animation);
                world.Client.Get<GraphicsComponent>().Remove(queenDespawnData.Graphics);
                data.Remove(queenDespawnData);
            }
        }
    }
}
