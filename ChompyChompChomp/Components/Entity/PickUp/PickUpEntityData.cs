/*
 * Holds a pick-up entity's graphics and animation handles plus an integer Link; all three are
 * readonly, so only the constructor sets them.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Entity.PickUp
{
    internal struct PickUpEntityData
    {
        internal readonly AnimationData Animation;
        internal readonly GraphicsData Graphics;
        internal readonly int Link;

        internal PickUpEntityData(GraphicsData graphics, AnimationData animation, int link)
        {
            Graphics = graphics;
            Animation = animation;
            Link = link;
        }
    }
}
