namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyController
{
  using System;
  using Microsoft.Xna.Framework;
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A struct containing blobbidy controller data.
  /// </summary>
  internal struct BlobbidyControllerData
  {
    /// <summary>
    ///   The acceleration.
    /// </summary>
    internal Vector2 Acceleration;

    /// <summary>
    ///   The distance within which the entity will chase. Actually, it's the distance squared.
    /// </summary>
    internal Single ChaseDistanceSquared;

    /// <summary>
    ///   The chase speed.
    /// </summary>
    internal Single ChaseSpeed;

    /// <summary>
    ///   The entity id.
    /// </summary>
    internal EntityId EntityId;

    /// <summary>
    ///   The distance within which the entity will stop evading. Actually, it's the distance squared.
    /// </summary>
    internal Single EvadeEndDistanceSquared;

    /// <summary>
    ///   The evade speed.
    /// </summary>
    internal Single EvadeSpeed;

    /// <summary>
    ///   The distance within which the entity will evade. Actually, it's the distance squared.
    /// </summary>
    internal Single EvadeStartDistanceSquared;

    /// <summary>
    ///   Whether or not the entity is evading.
    /// </summary>
    internal Boolean Evading;

    /// <summary>
    ///   The meander speed.
    /// </summary>
    internal Single MeanderSpeed;

    /// <summary>
    ///   The new direction.
    /// </summary>
    internal Vector2 NewDirection;

    /// <summary>
    ///   The navigation points.
    /// </summary>
    internal Vector2[] NavigationPoints;

    /// <summary>
    ///   The index of the navigation point that we're heading towards.
    /// </summary>
    internal Int32 NavigationIndex;

    /// <summary>
    ///   Whether or not to find the nearest point, rather than the next one along.
    /// </summary>
    internal Boolean FindNearestPoint;

    /// <summary>
    ///   Initialises a new instance of the BlobbidyControllerData struct.
    /// </summary>
    /// <param name="entityId">
    ///   The entity id.
    /// </param>
    /// <param name="navigationPoints">
    ///   The navigation points.
    /// </param>
    /// <param name="chaseDistance">
    ///   The chase distance.
    /// </param>
    /// <param name="evadeStartDistance">
    ///   The distance within which the entity will evade.
    /// </param>
    /// <param name="evadeEndDistance">
    ///   The distance within which the entity will stop evading.
    /// </param>
    /// <param name="meanderSpeed">
    ///   The meander speed.
    /// </param>
    /// <param name="chaseSpeed">
    ///   The chase speed.
    /// </param>
    /// <param name="evadeSpeed">
    ///   The evade speed.
    /// </param>
    internal BlobbidyControllerData(EntityId entityId, Vector2[] navigationPoints, Single chaseDistance, Single evadeStartDistance, Single evadeEndDistance, Single meanderSpeed, Single chaseSpeed, Single evadeSpeed)
    {
      this.EntityId = entityId;
      // Distances are kept squared so they can be compared with squared lengths without a square
      // root. A chase distance of 10 is stored as 100. Squaring drops the sign, so -10 and 10 give
      // the same threshold.
      this.ChaseDistanceSquared = chaseDistance * chaseDistance;
      this.EvadeStartDistanceSquared = evadeStartDistance * evadeStartDistance;
      this.EvadeEndDistanceSquared = evadeEndDistance * evadeEndDistance;
      // A new controller starts with no acceleration, no new direction, and not evading.
      this.Acceleration = Vector2.Zero;
      this.Evading = false;
      this.MeanderSpeed = meanderSpeed;
      this.ChaseSpeed = chaseSpeed;
      this.EvadeSpeed = evadeSpeed;
      this.NewDirection = Vector2.Zero;
      // The array is stored by reference, not copied, so later changes to the caller's array show
      // up here.
      this.NavigationPoints = navigationPoints;
      // Navigation starts towards the second point, index 1, not the first. A point list with
      // fewer than two entries has nothing at this index.
      this.NavigationIndex = 1;
      this.FindNearestPoint = false;
    }
  }
}
