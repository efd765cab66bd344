/*
 * Each Update copies every entity's requested acceleration into its velocity data, overwriting
 * both axes. The velocity's acceleration therefore always matches the latest request.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Velocity;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.MovementController
{
    internal sealed class MovementControllerComponent : ServerComponent<MovementControllerData>
    {
        internal MovementControllerComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            DataItem<VelocityData> velocityDataItem;
            foreach (DataItem<MovementControllerData> movementDataItem in Data)
            {
                velocityDataItem = GameData.Get<VelocityData>(movementDataItem.Data.EntityId);
                velocityDataItem.Data.Acceleration.X = movementDataItem.Data.RequestedAcceleration.X;
                velocityDataItem.Data.Acceleration.Y = movementDataItem.Data.RequestedAcceleration.Y;
            }
        }
    }
}
