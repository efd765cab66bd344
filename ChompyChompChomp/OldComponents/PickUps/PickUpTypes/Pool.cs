/*
 * Holds the per-instance state of a pooled pick-up as a value type: the graphics, animation,
 * movement and collision ids it uses, its bounds and timer, who created it, and flags for its
 * animation and whether it is active. Three chained constructors fill in -1 for any id not
 * supplied and then set the same starting state.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    internal struct PoolData
    {
        internal bool Active;
        internal bool AnimationFinished;
        internal int AnimationId;
        internal bool AnimationStarted;
        internal Rectangle Bounds;
        internal bool CheckAnimation;
        internal int CollisionId;
        internal int CreatingPlayer;
        internal int CustomData;
        internal short EntityId;
        internal int GraphicsId;
        internal int GraphicsId2;
        internal int GraphicsId3;
        internal int MovementId;
        internal float RandomNumber;
        internal float TimeLeft;

        /// <summary>
        /// Uses a single graphic: the second and third graphics ids become -1 here, and the
        /// movement and collision ids become -1 in the next constructor.
        /// </summary>
        internal PoolData(int graphicsId, int animationId)
            : this(graphicsId, -1, -1, animationId)
        {
            
        }

        internal PoolData(int graphicsId, int graphicsId2, int graphicsId3, int animationId)
            : this(graphicsId, graphicsId2, graphicsId3, animationId, -1, -1)
        {
            
        }

        internal PoolData(int graphicsId, int graphicsId2, int graphicsId3, int animationId, int movementId, int collisionId)
        {
            GraphicsId = graphicsId;
            GraphicsId2 = graphicsId2;
            GraphicsId3 = graphicsId3;
            AnimationId = animationId;
            MovementId = movementId;
            CollisionId = collisionId;

            Bounds = Rectangle.Empty;

            TimeLeft = 0.0f;

            CreatingPlayer = -1;
            AnimationStarted = false;
            AnimationFinished = false;
            // A new entry starts inactive, with empty bounds, zero time left, -1 for creating
            // player and entity, and animation checking switched on.
            CheckAnimation = true;
            Active = false;
            RandomNumber = 0.0f;

            CustomData = 0;

            EntityId = -1;
        }
    }
}
