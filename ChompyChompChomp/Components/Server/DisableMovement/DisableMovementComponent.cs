namespace LorlaZa.ChompyChompChomp.Components.Server.DisableMovement
{
  using System;
  using LorlaZa.ChompyChompChomp.Components.Server.Chomping;
  using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   The data associated with disabling movement.
  /// </summary>
  internal struct DisableMovementData
  {
    /// <summary>
    ///   The entity id.
    /// </summary>
    internal EntityId EntityId;

    /// <summary>
    ///   The amount of time remaining that movement should be disabled for.
    /// </summary>
    internal Single TimeRemaining;

    /// <summary>
    ///   Initialises a new instance of the DisableMovementData struct.
    /// </summary>
    /// <param name="entityId">
    ///   The entity id.
    /// </param>
    internal DisableMovementData(EntityId entityId)
    {
      this.EntityId = entityId;
      this.TimeRemaining = 0;
    }
  }

  /// <summary>
  ///   A server component implementation for disabling movement.
  /// </summary>
  internal sealed class DisableMovementComponent : ServerComponent<DisableMovementData>
  {
    /// <summary>
    ///   Initialises a new instance of the DisableMovementComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal DisableMovementComponent(GameData gameData)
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
      // Only entries with time left do anything. Chomping stays disabled while time remains.
      // Example: 0.1 left and 0.16 elapsed gives -0.06, which is clamped to 0 and re-enables
      // chomping. Acceleration is then not zeroed on that final frame.
      foreach (DataItem<DisableMovementData> disableMovement in this.Data)
      {
        if (disableMovement.Data.TimeRemaining > 0)
        {
          // The entity must also have ChompingData and MovementControllerData; both lookups are
          // used without a null check.
          DataItem<ChompingData> chomping = this.GameData.Get<ChompingData>(disableMovement.Data.EntityId);
          chomping.Data.Enabled = false;
          disableMovement.Data.TimeRemaining -= elapsedTime;
          if (disableMovement.Data.TimeRemaining <= 0)
          {
            disableMovement.Data.TimeRemaining = 0;
            chomping.Data.Enabled = true;
          }
          else
          {
            DataItem<MovementControllerData> movementController = this.GameData.Get<MovementControllerData>(disableMovement.Data.EntityId);
            movementController.Data.RequestedAcceleration.X = 0;
            movementController.Data.RequestedAcceleration.Y = 0;
          }
        }
      }
    }
  }
}
