/*
 * Fades out a set of sprites over a fixed time and then deletes them. Create registers an entry
 * that holds the graphics, the animation and the fade duration. Each Update adds the frame time to
 * every entry, lowers the alpha on the animation's graphics, and marks entries whose time has run
 * out. After the loop, marked entries have their graphics and animation removed from the world's
 * client components, and then their own data is removed.
 */
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;
namespace LorlaZa.ChompyChompChomp.Components.Client.FadeOut
{
    /// <summary>
    /// Represents the FadeOut component for the simulation
    /// </summary>
    sealed class FadeOutComponent
    {
        /// <summary>
        /// The FadeOut data
        /// </summary>
        readonly ClientData<FadeOutData> data;

        /// <summary>
        /// Holds the entries whose fade has finished, so that removal waits until the enumeration
        /// of data has ended.
        /// </summary>
        readonly Queue<FadeOutData> destroyQueue;

        /// <summary>
        /// The resources associated with the FadeOut component
        /// </summary>
        readonly ResourcePool resources;

        readonly World world;

        internal FadeOutComponent(World world, ResourcePool resources)
        {
            this.world = world;
            this.resources = resources;

            data = new ClientData<FadeOutData>(128);
            destroyQueue = new Queue<FadeOutData>(128);
        }

        internal void Create(GraphicsData graphics, AnimationData animation, float fadeOutTime)
        {
            data.Add().Intialise(graphics, animation, fadeOutTime);
        }

        internal void Update(float elapsedTime)
        {
            foreach (FadeOutData element in data)
            {
                element.ElapsedTime += elapsedTime;
                // For example, with a FadeOutTime of 2 and an ElapsedTime of 0.5 the alpha is
                // 0.75. On the frame that passes the limit the alpha drops below zero, for
                // instance -0.05 at 2.1.
                element.Animation.GraphicsData.Alpha = 1 - (element.ElapsedTime/element.FadeOutTime);
                // The test is a strict greater-than, so an entry whose ElapsedTime is exactly
                // FadeOutTime stays for one more frame, at alpha 0.
                if(element.ElapsedTime > element.FadeOutTime)
                {
                    destroyQueue.Enqueue(element);
                }
            }

            while (destroyQueue.Count > 0)
            {
                FadeOutData element = destroyQueue.Dequeue();
                // The alpha was set through Animation.GraphicsData, but removal uses the Graphics
                // reference stored in the entry.
                world.Client.Get<GraphicsComponent>().Remove(element.Graphics);
                world.Client.Get<AnimationComponent>().Remove(element.Animation);
                data.Remove(element);
            }
        }
    }
}
