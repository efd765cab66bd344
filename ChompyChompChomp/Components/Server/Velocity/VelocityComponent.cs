/*
 * Turns each entity's requested acceleration into the velocity stored in its movement data. With a
 * non-zero acceleration, speed ramps up along that direction until it passes 1 and is then held at
 * unit length; with none, velocity decays toward zero. The Accelerating flag carries the
 * ramp-or-hold choice between updates, so movement data must exist for every velocity entity id.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Velocity
{
  using System;
  using Microsoft.Xna.Framework;
  using LorlaZa.ChompyChompChomp.Components.Server.Movement;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for velocity.
  /// </summary>
  internal sealed class VelocityComponent : ServerComponent<VelocityData>
  {
    /// <summary>
    ///   Initialises a new instance of the VelocityComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal VelocityComponent(GameData gameData)
      : base(gameData)
    {
    }

    /// <summary>
    ///   Updates this component.
    /// </summary>
    /// <param name="elapsedTime">
    ///   The elapsed time.
    /// </param>
    internal void Update(Single elapsedTime)
    {
      foreach (DataItem<VelocityData> velocity in this.Data)
      {
        DataItem<MovementData> movement = this.GameData.Get<MovementData>(velocity.Data.EntityId);
        Vector2 velocityToUpdate = movement.Data.Velocity;
        if (velocity.Data.Acceleration != Vector2.Zero)
        {
          // Only the direction is kept, so requested magnitude never affects speed.
          velocity.Data.Acceleration.Normalize();
          if (velocity.Data.Accelerating)
          {
            // Speed grows by 4 per second along the new direction: speed 0.5 with elapsed 0.1
            // gives 0.9.
            Single magnitude = velocityToUpdate.Length();
            velocityToUpdate.X = velocity.Data.Acceleration.X * magnitude + 4 * velocity.Data.Acceleration.X * elapsedTime;
            velocityToUpdate.Y = velocity.Data.Acceleration.Y * magnitude + 4 * velocity.Data.Acceleration.Y * elapsedTime;
            // Past unit speed the velocity is clamped to length 1 and ramping stops until input is
            // released.
            if (velocityToUpdate.LengthSquared() > 1)
            {
              velocityToUpdate.Normalize();
              velocity.Data.Accelerating = false;
            }
          }
          else
          {
            // Once ramping has finished, velocity is the unit direction, so turns take effect at
            // full speed at once.
            velocityToUpdate = velocity.Data.Acceleration;
          }
        }
        else
        {
          // Each update scales velocity by 1 − 8·elapsed, e.g. 0.6 at elapsed 0.05.
          velocityToUpdate.X = velocityToUpdate.X - 8 * velocityToUpdate.X * elapsedTime;
          velocityToUpdate.Y = velocityToUpdate.Y - 8 * velocityToUpdate.Y * elapsedTime;
          // Tiny residual velocity is snapped to zero so the decay ends.
          if (Math.Abs(velocityToUpdate.X) < 0.01f && Math.Abs(velocityToUpdate.Y) < 0.01f)
          {
            velocityToUpdate = Vector2.Zero;
          }

          // Re-arms ramping so the next input starts from the current decayed speed.
          velocity.Data.Accelerating = true;
        }

        movement.Data.Velocity.X = velocityToUpdate.X;
        movement.Data.Velocity.Y = velocityToUpdate.Y;
      }
    }
  }
}
