/*
 * Holds the state of one pooled pick-up effect: up to three graphics ids and an animation id, its
 * bounds, remaining time, creating player and animation progress flags. A new entry starts
 * inactive, with empty bounds, CreatingPlayer -1 and CheckAnimation set.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    internal struct PoolData
    {
        internal bool Active;
        internal bool AnimationFinished;
        internal int AnimationId;
        internal bool AnimationStarted;
        internal Rectangle Bounds;
        internal bool CheckAnimation;
        internal int CreatingPlayer;
        internal int GraphicsId;
        internal int GraphicsId2;
        internal int GraphicsId3;
        internal float RandomNumber;
        internal float TimeLeft;

        /// <summary>
        /// For effects with a single graphic, the second and third graphics ids are set to -1.
        /// </summary>
        internal PoolData(int graphicsId, int animationId) : this(graphicsId, -1, -1, animationId)
        {
        }

        internal PoolData(int graphicsId, int graphicsId2, int graphicsId3, int animationId)
        {
            GraphicsId = graphicsId;
            GraphicsId2 = graphicsId2;
            GraphicsId3 = graphicsId3;
            AnimationId = animationId;
            Bounds = Rectangle.Empty;
            TimeLeft = 0;
            CreatingPlayer = -1;
            AnimationStarted = false;
            AnimationFinished = false;
            CheckAnimation = true;
            Active = false;
            RandomNumber = 0;
        }
    }
}
