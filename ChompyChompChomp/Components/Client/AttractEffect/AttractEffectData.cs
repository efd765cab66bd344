/*
 * Holds the references one attract effect needs: the entity it belongs to, its main graphics and
 * animation, and a separate spotlight graphic. Initialise overwrites all four, so calling it again
 * fully replaces the earlier values.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Client.AttractEffect
{
    internal sealed class AttractEffectData
    {
        internal AnimationData Animation;

        internal EntityId EntityId;

        internal GraphicsData Graphics;

        internal GraphicsData SpotlightGraphics;

        internal void Initialise(EntityId entityId, GraphicsData graphics, AnimationData animation, GraphicsData spotlightGraphics)
        {
            EntityId = entityId;

            Graphics = graphics;
            Animation = animation;

            SpotlightGraphics = spotlightGraphics;
        }
    }
}
