/*
 * Works out a requested acceleration for each blobbidy and copies it into that entity's
 * MovementControllerData. While the world timer has time left, the players with an active
 * AttractRepel set the direction. If a player's target type matches the blobbidy's victim type,
 * the blobbidy is pulled toward its chomping data's ClosestEnemyPosition; otherwise it is pushed
 * away from ClosestTargetPosition. With no such player, it loops through its navigation points at
 * MeanderSpeed. EndPointIsVisible picks the points that are not cut off by static collision
 * blocks. Once the timer is out, the acceleration is zero.
 */
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;
namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyController
{
    /// <summary>
    /// Represents the blobbidy controller component
    /// </summary>
    sealed class BlobbidyControllerComponent : ServerComponent<BlobbidyControllerData>
    {
        /// <summary>
        /// Performs initialization for the blobbidy controller component
        /// </summary>
        /// <param name="gameData">The game data models to be created from</param>
        internal BlobbidyControllerComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            // The blocks are fetched once per update and shared by every visibility test below.
            ServerData<StaticCollision.StaticCollisionData> blocks = GameData.GetAllData<StaticCollision.StaticCollisionData>();

            foreach (DataItem<BlobbidyControllerData> blobbidy in Data)
            {
                if (GameData.Get<Timer.TimerData>(GameData.WorldEntityId).Data.TimeLeft > 0f)
                {
                    Vector2 position = GameData.Get<Position.PositionData>(blobbidy.Data.EntityId).Data.Position;
                    DataItem<Chomping.ChompingData> chompData = GameData.Get<Chomping.ChompingData>(blobbidy.Data.EntityId);
                    DataItem<Movement.MovementData> movementData = GameData.Get<Movement.MovementData>(blobbidy.Data.EntityId);

                    bool noAttractingPlayer = true;
                    // Because this starts at infinity, the first active player always passes the
                    // distance test and clears noAttractingPlayer. A later player only overwrites
                    // the acceleration if it is strictly closer.
                    float closestDistSq = float.PositiveInfinity;

                    int blobbidytype = GameData.Get<ChompingVictim.ChompingVictimData>(blobbidy.Data.EntityId).Data.Type;
                    foreach (DataItem<Player.PlayerData> player in GameData.GetAllData<Player.PlayerData>())
                    {
                        if (GameData.Get<AttractRepel.AttractRepelData>(player.Data.EntityId).Data.Active)
                        {
                            float distSq;
                            // Squared distances are compared, so no square root is needed and the
                            // order of distances stays the same.
                            Vector2.DistanceSquared(ref position, ref GameData.Get<Position.PositionData>(player.Data.EntityId).Data.Position, out distSq);
                            if (distSq < closestDistSq)
                            {
                                closestDistSq = distSq;
                                noAttractingPlayer = false;

                                if (GameData.Get<ChompingTarget.ChompingTargetData>(player.Data.EntityId).Data.TargetType1 == blobbidytype)
                                {
                                    Vector2 blobbidyPosition = GameData.Get<Position.PositionData>(blobbidy.Data.EntityId).Data.Position;
                                    // The acceleration is the raw difference, so its length equals
                                    // the distance. For example, from (100,100) toward (40,20) it
                                    // is (-60,-80).
                                    blobbidy.Data.Acceleration.X = chompData.Data.ClosestEnemyPosition.X - blobbidyPosition.X;
                                    blobbidy.Data.Acceleration.Y = chompData.Data.ClosestEnemyPosition.Y - blobbidyPosition.Y;
                                }
                                else
                                {
                                    Vector2 blobbidyPosition = GameData.Get<Position.PositionData>(blobbidy.Data.EntityId).Data.Position;
                                    // The reversed subtraction points the vector away from the
                                    // target. The position used comes from the blobbidy's chomping
                                    // data, not from the player found above.
                                    blobbidy.Data.Acceleration.X = blobbidyPosition.X - chompData.Data.ClosestTargetPosition.X;
                                    blobbidy.Data.Acceleration.Y = blobbidyPosition.Y - chompData.Data.ClosestTargetPosition.Y;
                                }
                            }
                        }
                    }

                    if (noAttractingPlayer)
                    {
                        // The nearest-point search only runs on updates where this flag is set,
                        // and it clears the flag.
                        if (blobbidy.Data.FindNearestPoint == true)
                        {
                            blobbidy.Data.FindNearestPoint = false;
                            int nearestPointIndex = -1;
                            float nearestDistSq = float.PositiveInfinity;

                            for (int i = 0; i < blobbidy.Data.NavigationPoints.Length; ++i)
                            {                   
                                // 17 pixels of clearance is added around every block, so that a
                                // path brushing a block counts as blocked.
                                if (EndPointIsVisible(position, blobbidy.Data.NavigationPoints[i], blocks, 17f))
                                {
                                    float distSq;
                                    Vector2.DistanceSquared(ref position, ref blobbidy.Data.NavigationPoints[i], out distSq);
                                    if (distSq < nearestDistSq)
                                    {
                                        nearestPointIndex = i;
                                        nearestDistSq = distSq;
                                    }
                                }
                            }

                            // If no point is visible, NavigationIndex keeps its previous value.
                            if (nearestPointIndex > -1)
                            {
                                blobbidy.Data.NavigationIndex = nearestPointIndex;
                            }
                        }

                        blobbidy.Data.Acceleration = blobbidy.Data.NavigationPoints[blobbidy.Data.NavigationIndex] - position;
                        movementData.Data.PixelsPerSecond = blobbidy.Data.MeanderSpeed;

                        float blobbidyMovementDistSq;
                        Vector2.DistanceSquared(ref position, ref blobbidy.Data.NavigationPoints[blobbidy.Data.NavigationIndex], out blobbidyMovementDistSq);
                        // 100 is 10 squared, so the blobbidy moves to the next point once it is
                        // within 10 pixels. The modulo wraps the index: with 4 points, index 3
                        // becomes 0.
                        if (blobbidyMovementDistSq <= 100)
                        {
                            blobbidy.Data.NavigationIndex = (blobbidy.Data.NavigationIndex + 1) % blobbidy.Data.NavigationPoints.Length;
                        }
                    }
                }
                else
                {
                    blobbidy.Data.Acceleration.X = 0f;
                    blobbidy.Data.Acceleration.Y = 0f;
                }

                // This runs in every branch, so a blobbidy whose timer has run out receives a zero
                // request.
                DataItem<MovementController.MovementControllerData> movementController = GameData.Get<MovementController.MovementControllerData>(blobbidy.Data.EntityId);
                movementController.Data.RequestedAcceleration.X = blobbidy.Data.Acceleration.X;
                movementController.Data.RequestedAcceleration.Y = blobbidy.Data.Acceleration.Y;
            }
        }

        /// <summary>
        /// Returns true when the line from start to end misses every block grown by distance on
        /// each side. With no blocks, it returns true.
        /// </summary>
        private static bool EndPointIsVisible(Vector2 startPoint, Vector2 endPoint, ServerData<StaticCollision.StaticCollisionData> blocks, float distance)
        {
            bool isVisible = true;

            // The terms u, v and c form the line u*x + v*y + c = 0 through both points.
            // Substituting the start point gives 0.
            float u = endPoint.Y - startPoint.Y;
            float v = startPoint.X - endPoint.X;
            float c = endPoint.X * startPoint.Y - startPoint.X * endPoint.Y;

            foreach (DataItem<StaticCollision.StaticCollisionData> blockade in blocks)
            {
                int i = 0;
                while (isVisible && i < blockade.Data.Blocks.Length)
                {
                    Levels.LevelBlock block = blockade.Data.Blocks[i++];
                    float left = block.Left - distance;
                    float right = block.Right + distance;
                    float top = block.Top - distance;
                    float bottom = block.Bottom + distance;

                    float ulx = u * left;
                    float urx = u * right;
                    float vty = v * top;
                    float vby = v * bottom;

                    // Each corner of the grown block is put into the line equation. If all four
                    // results share a sign, the infinite line passes beside the box.
                    float s0 = ulx + vty + c;
                    float s1 = urx + vty + c;
                    float s2 = urx + vby + c;
                    float s3 = ulx + vby + c;

                    if (s0 <= 0f && s1 <= 0f && s2 <= 0f && s3 <= 0f ||
                        s0 >= 0f && s1 >= 0f && s2 >= 0f && s3 >= 0f ||
                        startPoint.X > right && endPoint.X > right ||
                        startPoint.X < left && endPoint.X < left ||
                        startPoint.Y < top && endPoint.Y < top ||
                        startPoint.Y > bottom && endPoint.Y > bottom)
                    {
                        continue;
                    }                    

                    // Once this is false, every remaining while loop stops at once, so the result
                    // stays false.
                    isVisible = false;
                }
            }

            return isVisible;
        }
    }
}
