/*
 * Plays an animation once on a piece of graphics, then fades it out and tears it down. Create
 * registers the animation with the shared AnimationComponent and records it in a preallocated
 * pool. Each Update skips entries that are still playing and ramps the rest from alpha 1 towards 0
 * over their fade time. Once that time has passed, it removes the graphics, the animation and the
 * pool entry, in that order.
 */
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Client.SinglePlayAnimation
{
    sealed class SinglePlayAnimationComponent
    {
        #region Fields and Properties

        readonly Queue<SinglePlayAnimationData> destroyQueue;
        readonly ClientData<SinglePlayAnimationData> data;
        readonly World world;

        #endregion

        #region Constructor

        internal SinglePlayAnimationComponent(World world)
        {
            this.world = world;
            data = new ClientData<SinglePlayAnimationData>(128);
            destroyQueue = new Queue<SinglePlayAnimationData>(128);
        }

        #endregion

        #region Internal Methods

        internal void Create(GraphicsData graphics, AnimationResource animationResource, float fadeOutTime)
        {
            var animation = world.Client.Get<AnimationComponent>().Add(graphics, animationResource);
            animation.PlayOnce();

            // The pool hands back an instance that may have been used before, so all per-use state
            // has to come from Intialise.
            data.Add().Intialise(animation, fadeOutTime);
        }

        internal void Update(float elapsedTime)
        {
            foreach (var item in data)
            {
                if (item.Animation.PlayingOnce)
                    continue;

                item.ElapsedTime += elapsedTime;
                // Example: with a fade time of 0.5 and 0.25 elapsed, alpha is 0.5; the frame that
                // passes 0.5 can set a slightly negative alpha just before removal.
                item.Animation.GraphicsData.Alpha = 1 - (item.ElapsedTime / item.FadeOutTime);
                if (item.ElapsedTime > item.FadeOutTime)
                    destroyQueue.Enqueue(item);
            }

            // Removal waits until after the loop because ClientData.Remove swaps the last active
            // entry into the freed slot, which the running enumerator would then skip.
            while (destroyQueue.Count > 0)
            {
                var destroyItem = destroyQueue.Dequeue();
                world.Client.Get<GraphicsComponent>().Remove(destroyItem.Animation.GraphicsData);
                world.Client.Get<AnimationComponent>().Remove(destroyItem.Animation);
                data.Remove(destroyItem);
            }
        }

        #endregion
    }
}
