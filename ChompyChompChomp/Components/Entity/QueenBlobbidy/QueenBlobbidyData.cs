/*
 * Per-entity state for a queen Blobbidy: its graphics and animation handles, its spawning position
 * and speed, and flags for spawning, falling and the big chomp. The constructor starts a new queen
 * spawning and falling at a spawning velocity of 900, with the big chomp not playing.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.QueenBlobbidy
{
    using Client.Animation;
    using Client.Graphics;
    using Framework;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Because this is a struct, changing a copy does not change the value stored elsewhere.
    /// </summary>
    internal struct QueenBlobbidyData
    {
        internal readonly EntityId EntityId;

        internal readonly AnimationData Animation;

        internal readonly GraphicsData Graphics;

        internal bool Falling;

        internal bool PlayingBigChomp;

        internal bool Spawning;

        internal Vector2 SpawningPosition;

        internal float SpawningVelocity;

        internal QueenBlobbidyData(EntityId entityId, GraphicsData graphics, AnimationData animation, Vector2 spawningPosition)
        {
            EntityId = entityId;
            Graphics = graphics;
            Animation = animation;
            SpawningPosition = spawningPosition;

            SpawningVelocity = 900.0f;
            Spawning = true;
            Falling = true;
            PlayingBigChomp = false;
        }
    }
}
