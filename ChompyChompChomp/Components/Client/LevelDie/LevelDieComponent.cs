/*
 * Plays a one-shot animation on a graphic, fades the graphic out over the later frames and removes
 * it when playback ends. Create starts the animation and stores it. Update sets alpha and queues
 * finished entries, then removes each one's graphic, animation and stored entry in that order.
 */
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Client.LevelDie
{
    internal sealed class LevelDieComponent
    {
        #region Components

        private readonly Queue<LevelDieData> destroyQueue;
        private readonly ClientData<LevelDieData> data;
        private readonly World world;

        #endregion

        #region Constructors

        internal LevelDieComponent(World world)
        {
            this.world = world;
            data = new ClientData<LevelDieData>(128);
            destroyQueue = new Queue<LevelDieData>(128);
        }

        #endregion

        #region Public Methods

        internal void Create(GraphicsData graphics, AnimationResource animationResource)
        {
            AnimationData animation = world.Client.Get<AnimationComponent>().Add(graphics, animationResource);
            animation.PlayOnce();
            data.Add().Intialise(animation);
        }

        internal void Update(float elapsedTime)
        {
            foreach (LevelDieData item in data)
            {
                // Fading starts once the frame passes half the frame count and reaches 0 on the
                // last frame: with 21 frames, frame 15 gives 1 - 15/20 = 0.25. The 1.0f keeps the
                // division in floating point.
                if (item.Animation.CurrentFrame > item.Animation.Animation.NumberOfFrames / 2)
                    item.Animation.GraphicsData.Alpha = 1 - (item.Animation.CurrentFrame /
                                                             (item.Animation.Animation.NumberOfFrames - 1.0f));

                if (!item.Animation.PlayingOnce)
                    destroyQueue.Enqueue(item);
            }

            // Removal waits for the scan to finish so the data collection is not changed while it
            // is being enumerated.
            while (destroyQueue.Count > 0)
            {
                LevelDieData item = destroyQueue.Dequeue();
                world.Client.Get<GraphicsComponent>().Remove(item.Animation.GraphicsData);
                world.Client.Get<AnimationComponent>().Remove(item.Animation);
                data.Remove(item);
            }
        }

        #endregion
    }
}
