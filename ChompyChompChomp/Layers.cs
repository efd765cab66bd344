/*
 * Defines named sprite depths and turns a layer, a vertical position and an entity id into one
 * draw depth.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp
{
    internal static class Layers
    {
        internal const float AboveMenu = 0.7f;
        internal const float AbovePlayer = 0.3f;
        internal const float Background = 1.0f;
        internal const float BetweenMenu = 0.75f;
        internal const float DroppedPickUp = 0.8f;
        internal const float LevelShadow = 0.7f;
        internal const float LevelForeground = 0.65f;
        internal const float Menu = 0.8f;
        internal const float Player = 0.4f;
        internal const float ScoreText = 0.2f;
        internal const float Splat = 0.9f;
        internal const float Spotlight = 0.72f;
        internal const float SpotlightEnd = 0.71f;
        
        /// <summary>
        /// A full screen height lowers the depth by 0.125, and id/1,000,000 separates ties; e.g.
        /// Player 0.4, Y 360, height 720, id 3 gives 0.4 − 0.0625 + 0.000003 = 0.337503.
        /// </summary>
        internal static float LayerDepth(EntityId entityId, float layer, float positionY, float screenHeight)
        {
            return layer - positionY*(1.0f/(8.0f*screenHeight)) + entityId.Id/1000000.0f;
        }
    }
}
