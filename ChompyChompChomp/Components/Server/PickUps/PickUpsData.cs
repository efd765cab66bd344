/*
 * Per-entity pick-up state. It starts not picked up, with a default EntityId in PickedUpByEntityId
 * until a collision fills it in. Link and Storable are kept exactly as passed in.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUps
{
  internal struct PickUpsData
  {
    internal EntityId EntityId;
    internal PickUpsComponent.PickUpType PickUpType;
    internal bool PickedUp;
    internal bool Storable;
    internal EntityId PickedUpByEntityId;
    internal int Link;

    internal PickUpsData(EntityId entityId, PickUpsComponent.PickUpType pickUpType, bool storable, int link)
    {
      EntityId = entityId;
      PickUpType = pickUpType;
      Storable = storable;
      PickedUp = false;
      PickedUpByEntityId = new EntityId();
      Link = link;
    }
  }
}
