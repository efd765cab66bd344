/*
 * Links one ice block to its entity, its graphics and animation, and the resources of its spawn
 * and despawn animations. Initialise stores these references and clears Activated, so a reused
 * instance always starts out not activated.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.IceBlock
{
    using Framework;
    using LorlaZa.ChompyChompChomp.Components.Client.Animation;
    using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
    using LorlaZa.ChompyChompChomp.Data.Animation;

    internal sealed class IceBlockData
    {
        internal bool Activated;
        internal AnimationData Animation;
        internal AnimationResource DespawnAnimationResource;
        internal EntityId EntityId;
        internal GraphicsData Graphics;
        internal AnimationResource SpawnAnimationResource;

        internal void Initialise(EntityId entityId, GraphicsData graphics, AnimationData animation, AnimationResource spawnAnimationResource, AnimationResource despawnAnimationResource)
        {
            this.Activated = false;
            this.EntityId = entityId;
            this.Graphics = graphics;
            this.Animation = animation;
            this.SpawnAnimationResource = spawnAnimationResource;
            this.DespawnAnimationResource = despawnAnimationResource;
        }
    }
}
