namespace LorlaZa.ChompyChompChomp.Components.Server.BonusPoints
{
  using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
  using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
  using LorlaZa.ChompyChompChomp.Components.Server.Points;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for bonus points.
  /// </summary>
  internal sealed class BonusPointsComponent : ServerComponent<BonusPointsData>
  {
    /// <summary>
    ///   Initialises a new instance of the BonusPointsComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal BonusPointsComponent(GameData gameData)
      : base(gameData)
    {
    }

    /// <summary>
    ///   Updates this component.
    /// </summary>
    internal void Update()
    {
      // Every pick-up is scanned for each bonus-points entity, so the cost grows with entities
      // times pick-ups.
      foreach (DataItem<BonusPointsData> bonusPoints in this.Data)
      {
        DataItem<PickUpPickerUpperData> pickUpPickerUpper = this.GameData.Get<PickUpPickerUpperData>(bonusPoints.Data.EntityId);
        // The full pick-up scan only runs when this entity ate something this update.
        if (pickUpPickerUpper.Data.EatenPickUp)
        {
          foreach (DataItem<PickUpsData> pickUp in this.GameData.GetAllData<PickUpsData>())
          {
            // AteCupcake is called once for each matching pick-up, so several matches in one
            // update award it several times.
            if (pickUp.Data.PickUpType == PickUpsComponent.PickUpType.BonusPoints && pickUp.Data.PickedUp && pickUp.Data.PickedUpByEntityId == bonusPoints.Data.EntityId)
            {
              DataItem<PointsData> points = this.GameData.Get<PointsData>(bonusPoints.Data.EntityId);
              points.Data.AteCupcake();
            }
          }
        }
      }
    }
  }
}
