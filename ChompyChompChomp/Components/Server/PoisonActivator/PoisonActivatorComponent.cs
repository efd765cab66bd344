/*
 * Turns an eaten poison pick-up into a poison effect on the entity that ate it. For each
 * poison-activator entity whose pick-up picker-upper data reports an eaten pick-up, it scans all
 * pick-ups for poison ones marked as picked up by that entity. It then compares the two positions
 * and writes the poison effect data under the same entity id, which must also have picker-upper,
 * position and poison-effect data.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.PoisonActivator
{
  using System;
  using Microsoft.Xna.Framework;
  using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
  using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
  using LorlaZa.ChompyChompChomp.Components.Server.PoisonEffect;
  using LorlaZa.ChompyChompChomp.Components.Server.Position;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for poison activation.
  /// </summary>
  internal sealed class PoisonActivatorComponent : ServerComponent<PoisonActivatorData>
  {
    /// <summary>
    ///   Initialises a new instance of the PoisonActivatorComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    public PoisonActivatorComponent(GameData gameData)
      : base(gameData)
    {
    }

    /// <summary>
    ///   Updates this component.
    /// </summary>
    internal void Update()
    {
      foreach (DataItem<PoisonActivatorData> poisonActivator in this.Data)
      {
        DataItem<PickUpPickerUpperData> pickUpPickerUpper = this.GameData.Get<PickUpPickerUpperData>(poisonActivator.Data.EntityId);
        if (pickUpPickerUpper.Data.EatenPickUp)
        {
          foreach (DataItem<PickUpsData> pickUp in this.GameData.GetAllData<PickUpsData>())
          {
            if (pickUp.Data.PickUpType == PickUpsComponent.PickUpType.Poison && pickUp.Data.PickedUp && pickUp.Data.PickedUpByEntityId == poisonActivator.Data.EntityId)
            {
              Vector2 pickUpPosition = this.GameData.Get<PositionData>(pickUp.Data.EntityId).Data.Position;
              Vector2 chompyPosition = this.GameData.Get<PositionData>(poisonActivator.Data.EntityId).Data.Position;
              // Atan2 of the vector from pick-up to eater gives a direction in (-π, π]; negatives
              // are moved up by 2π so the angle lies in [0, 2π).
              Double angle = Math.Atan2(chompyPosition.Y - pickUpPosition.Y, chompyPosition.X - pickUpPosition.X);
              if (angle < 0)
              {
                angle += Math.PI * 2;
              }

              DataItem<PoisonEffectData> poisonEffect = this.GameData.Get<PoisonEffectData>(poisonActivator.Data.EntityId);
              poisonEffect.Data.Activated = true;
              // Dividing by π and truncating gives 0 for angles below π (eater at greater Y than
              // the pick-up, e.g. π/2) and 1 from π upward (e.g. -π/2 becomes 3π/2).
              poisonEffect.Data.PoisonType = (Int32)(angle / Math.PI);
              // Each matching pick-up overwrites these fields, so the last match sets the type and
              // timer.
              poisonEffect.Data.TimeRemaining = 2;
            }
          }
        }
      }
    }
  }
}
