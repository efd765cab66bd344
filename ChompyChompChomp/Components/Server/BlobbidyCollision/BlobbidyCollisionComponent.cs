/*
 * Finds pairs of Blobbidies whose collision circles overlap. When a pair is accelerating in close
 * to the same direction, the one behind is slowed by setting its SlowDown time to 2 seconds.
 * Positions, accelerations and slow-down timers are all read from or written to other components'
 * data through GameData.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCollision
{
    using System;

    using Framework;
    using Microsoft.Xna.Framework;

    internal sealed class BlobbidyCollisionComponent : ServerComponent<BlobbidyCollisionData>
    {
        /// <summary>
        /// This value, cos 45° ≈ 0.707, is compared with the raw dot product of two accelerations.
        /// For vectors of length 1, (1,0) and (0.8,0.6) give 0.8, which passes the test.
        /// </summary>
        private static readonly float Angle = (float)Math.Cos(Math.PI / 4);

        internal BlobbidyCollisionComponent(GameData gameData)
            : base(gameData)
        {
        }

        /// <summary>
        /// Checks if a Blobbidy has hit another Blobbidy.
        /// </summary>
        internal void Update()
        {
            for (var i = 0; i < this.Data.Count; i++)
            {
                var blobbidy1 = this.Data[i];
                var positionData1 = GameData.Get<Components.Server.Position.PositionData>(blobbidy1.Data.EntityId);
                // Starting j at i + 1 checks each unordered pair once and never pairs a Blobbidy
                // with itself.
                for (var j = i + 1; j < this.Data.Count; j++)
                {
                    var blobbidy2 = this.Data[j];
                    var positionData2 = GameData.Get<Components.Server.Position.PositionData>(blobbidy2.Data.EntityId);

                    var distance = 0.0f;
                    Vector2.DistanceSquared(ref positionData1.Data.Position, ref positionData2.Data.Position, out distance);

                    var radii = blobbidy1.Data.CollisionRadius + blobbidy2.Data.CollisionRadius;
                    // Comparing squared values avoids a square root. For example, radii of 10 and
                    // 15 overlap when the squared distance is at most 625.
                    if (distance <= radii * radii)
                    {
                        var cosAngle = 0.0f;
                        Vector2.Dot(
                            ref GameData.Get<Components.Server.Velocity.VelocityData>(blobbidy1.Data.EntityId).Data.Acceleration,
                            ref GameData.Get<Components.Server.Velocity.VelocityData>(blobbidy2.Data.EntityId).Data.Acceleration,
                            out cosAngle);
                        if (cosAngle > Angle)
                        {
                            // The direction points from blobbidy2 to blobbidy1. A negative dot
                            // product with blobbidy1's acceleration means blobbidy1 is pushing
                            // toward blobbidy2 from behind. For example, positions (0,0) and
                            // (10,0) with acceleration (1,0) give -10, so blobbidy1 is slowed. A
                            // result of exactly zero slows blobbidy2.
                            var direction = positionData1.Data.Position - positionData2.Data.Position;
                            Vector2.Dot(
                                ref direction,
                                ref GameData.Get<Components.Server.Velocity.VelocityData>(blobbidy1.Data.EntityId).Data.Acceleration,
                                out cosAngle);
                            if (cosAngle < 0.0f)
                            {
                                GameData.Get<Components.Server.SlowDown.SlowDownData>(blobbidy1.Data.EntityId).Data.TimeRemaining = 2.0f;
                            }
                            else
                            {
                                GameData.Get<Components.Server.SlowDown.SlowDownData>(blobbidy2.Data.EntityId).Data.TimeRemaining = 2.0f;
                            }
                        }
                    }
                }
            }
        }
    }
}
