/*
 * Holds the state of one player's chompy: readonly links to the graphics and animations of its
 * body, spotlight and dizzy stars, plus flags and timers that change during play. As a struct,
 * changes to the mutable fields last only when made on the stored value, not on a copy. A new
 * value starts spawning, with no poison time, no big chomp and a recent points index of 0.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.Chompy
{
    using Client.Animation;
    using Client.Graphics;
    using Framework;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// The data of a player's chompy: its graphics and what is shown of it.
    /// </summary>
    internal struct ChompyData
    {
        internal readonly EntityId EntityId;
        internal readonly PlayerIndex? PlayerIndex;
        internal readonly GraphicsData Graphics;
        internal readonly AnimationData Animation;
        internal readonly int ScoreIndex;
        internal readonly int Colour;
        internal readonly GraphicsData SpotlightGraphics;
        internal readonly AnimationData SpotlightAnimation;
        internal readonly GraphicsData DizzyStars;
        internal readonly AnimationData DizzyStarsAnimation;

        internal bool PlayingBigChomp;
        internal float PoisonTime;
        internal int RecentPointsIndex;
        internal bool Spawning;

        internal ChompyData(EntityId entityId, PlayerIndex? playerIndex, int[] types, int[] targets, GraphicsData graphics,
                            AnimationData animation, int scoreIndex, GraphicsData spotlightGraphics,
                            AnimationData spotlightAnimation, GraphicsData dizzyStars, AnimationData dizzyStarsAnimation)
        {
            EntityId = entityId;
            PlayerIndex = playerIndex;
            Graphics = graphics;
            Animation = animation;
            ScoreIndex = scoreIndex;
            // The colour is taken from the score index, so each score slot keeps its own colour.
            Colour = scoreIndex;
            SpotlightGraphics = spotlightGraphics;
            SpotlightAnimation = spotlightAnimation;
            DizzyStars = dizzyStars;
            DizzyStarsAnimation = dizzyStarsAnimation;

            PlayingBigChomp = false;
            PoisonTime = 0f;
            RecentPointsIndex = 0;
            // Every chompy starts in its spawning state.
            Spawning = true;
        }
    }
}
