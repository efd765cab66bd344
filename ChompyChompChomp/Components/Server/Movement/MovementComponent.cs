/*
 * Moves every entity that has movement data by its velocity each frame, writing straight into that
 * entity's position data. It only does this while the world timer still has time left.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Movement
{
    using Framework;
    using SlimDX;
    using Server.Timer;
    using Server.Position;

    internal sealed class MovementComponent : ServerComponent<MovementData>
    {
        #region Constructors and Destructors

        internal MovementComponent(GameData gameData)
            : base(gameData)
        {
        }

        #endregion

        #region Public Methods

        internal void Update(float elapsedTime)
        {
            if (this.GameData.Get<TimerData>(this.GameData.WorldEntityId).Data.TimeLeft > 0F)
            {
                foreach (DataItem<MovementData> dataItem in this.Data)
                {
                    DataItem<PositionData> position = this.GameData.Get<PositionData>(dataItem.Data.EntityId);

                    float length = dataItem.Data.PixelsPerSecond * elapsedTime;
                    position.Data.Position.X += dataItem.Data.Velocity.X * length;
                    // Vertical motion is scaled by 0.8, so a unit velocity at 100 pixels per
                    // second over 0.5 moves 50 across but only 40 down.
                    position.Data.Position.Y += dataItem.Data.Velocity.Y * length * 0.8F;

                    // Speed goes back to the default after each move, so a changed PixelsPerSecond
                    // lasts one frame and must be set again before the next Update.
                    dataItem.Data.PixelsPerSecond = dataItem.Data.DefaultPixelsPerSecond;
                }
            }
        }

        #endregion
    }
}
