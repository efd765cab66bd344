/*
 * Keeps each entity's facing in step with its movement: every update copies the velocity from its
 * movement data into the direction. A zero velocity is skipped, so a stopped entity keeps the last
 * direction it moved in.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Direction
{
    internal sealed class DirectionComponent : ServerComponent<DirectionData>
    {
        internal DirectionComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (DataItem<DirectionData> item in Data)
            {
                Vector2 velocity = GameData.Get<MovementData>(item.Data.EntityId).Data.Velocity;

                if (velocity.X != 0 || velocity.Y != 0)
                {
                    item.Data.Direction.X = velocity.X;
                    item.Data.Direction.Y = velocity.Y;
                }
            }
        }
    }
}
