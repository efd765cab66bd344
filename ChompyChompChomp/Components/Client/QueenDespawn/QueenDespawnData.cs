/*
 * Holds the state of one queen despawn effect: its graphic and animation, a working position
 * copied from the graphic, a starting velocity and a jump flag.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Client.QueenDespawn
{
    internal sealed class QueenDespawnData
    {
        #region Fields

        internal AnimationData Animation;
        internal bool BeforeJump;
        internal GraphicsData Graphics;
        internal float OffScreenPosition;
        internal Vector2 Position;
        internal float Velocity;

        #endregion

        /// <summary>
        /// BeforeJump starts true and Velocity starts at -1800. OffScreenPosition is minus half the
        /// texture height, so a 128-pixel-high texture gives -64.
        /// </summary>
        internal void Intialise(GraphicsData graphics, AnimationData animation)
        {
            Graphics = graphics;
            Animation = animation;
            BeforeJump = true;
            OffScreenPosition = -graphics.Texture.Height / 2.0f;
            Position = graphics.Position;
            Velocity = -1800;
        }
    }
}
