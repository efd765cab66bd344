/*
 * Bundles a level block and its shadow, each with the graphics and animation it starts with; all
 * six fields are readonly, so values are fixed once the constructor runs.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Worlds.Evade;

namespace LorlaZa.ChompyChompChomp.Components.Entity.Block
{
    internal struct LevelBlockData
    {
        internal readonly BlockData Block;
        internal readonly GraphicsData BlockStart;
        internal readonly AnimationData BlockStartAnimation;
        internal readonly BlockData Shadow;
        internal readonly GraphicsData ShadowStart;
        internal readonly AnimationData ShadowStartAnimation;

        /// <summary>
        /// Parameters come shadow first, then block, in each pair, while the fields are declared
        /// block first; callers must follow the parameter order, not the field order.
        /// </summary>
        internal LevelBlockData(BlockData shadow,
                                BlockData block,
                                GraphicsData shadowStart,
                                GraphicsData blockStart,
                                AnimationData shadowStartAnimation,
                                AnimationData blockStartAnimation)
        {
            Shadow = shadow;
            Block = block;
            ShadowStart = shadowStart;
            BlockStart = blockStart;
            ShadowStartAnimation = shadowStartAnimation;
            BlockStartAnimation = blockStartAnimation;
        }
    }
}
