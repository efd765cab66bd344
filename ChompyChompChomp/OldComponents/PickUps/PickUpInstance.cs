/*
 * Groups the ids of the position, graphics, shadow graphics and animation items for one pick-up.
 * Those ids stay fixed, while PickUpId starts at -1 and is left writable.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps
{
  internal struct PickUpInstance
  {
    internal readonly int AnimationId;
    internal readonly int GraphicsId;
    internal readonly int PositionId;
    internal readonly int ShadowGraphicsId;
    internal int PickUpId;

    internal PickUpInstance(int positionId, int graphicsId, int shadowGraphicsId, int animationId)
    {
      PositionId = positionId;
      GraphicsId = graphicsId;
      ShadowGraphicsId = shadowGraphicsId;
      AnimationId = animationId;
      PickUpId = -1;
    }
  }
}
