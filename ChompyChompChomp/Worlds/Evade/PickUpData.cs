/*
 * An immutable description of one pickup to be placed in the Evade world: its type, position,
 * start delay and lifetime, all fixed at construction.
 */
namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    using Microsoft.Xna.Framework;
    using LorlaZa.ChompyChompChomp.Components.Server.PickUps;

    internal sealed class PickUpData
    {
        internal readonly PickUpsComponent.PickUpType PickUpType;

        internal readonly Vector2 Position;

        internal readonly float Delay;

        internal readonly float PickUpLifetime;

        internal PickUpData(PickUpsComponent.PickUpType pickUpType, Vector2 position, float delay, float pickUpLifetime)
        {
            this.PickUpType = pickUpType;
            this.Position = position;
            this.Delay = delay;
            this.PickUpLifetime = pickUpLifetime;
        }
    }
}
