/*
 * Steers each queen entity by writing a requested acceleration to its movement controller on every
 * update. While the world timer runs, a queen with a clear line of sight heads straight for its
 * player. It also keeps, as its end point, the visible pick-up point nearest that player. Without
 * sight it travels between pick-up points and picks a new one when within 8 pixels. It prefers
 * points ahead of its facing, indexed by the player's bearing. Visibility tests a segment against
 * every static collision block, each inflated by a margin.
 */
using System;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Server.Direction;
using LorlaZa.ChompyChompChomp.Components.Server.DisableMovement;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPoints;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.StaticCollision;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Levels;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.QueenBlobbidyController {
	internal sealed class QueenBlobbidyControllerComponent : ServerComponent<QueenBlobbidyControllerData> {
		/// <summary>
		/// The maximum angle between facing and target that still counts as in front is a quarter
		/// turn, 90 degrees, on either side.
		/// </summary>
		private const Single InFrontAngle = (Single)Math.PI / 2.0f;
		/// <summary>
		/// Blocks are grown by this many pixels on every side during line-of-sight tests, so paths
		/// that only graze a corner count as blocked.
		/// </summary>
		private const Single CornerDistance = 20.0f;

		/// <summary>
		/// These are scratch lists, cleared and refilled on each choice of end point, with capacity
		/// for every level coordinate.
		/// </summary>
		private readonly List<Int32> availablePoints;
		private readonly List<Int32> visiblePoints;

		public QueenBlobbidyControllerComponent(GameData gameData) : base(gameData) {
			this.availablePoints = new List<Int32>(LevelData.LevelCoordinates.Length);
			this.visiblePoints = new List<Int32>(LevelData.LevelCoordinates.Length);
		}

		internal void Update(Single elapsedTime) {
			foreach( DataItem<QueenBlobbidyControllerData> item in this.Data ) {
				if( GameData.Get<TimerData>(GameData.WorldEntityId).Data.TimeLeft > 0.0f ) {
					ServerData<StaticCollisionData> staticCollisionData =
						GameData.GetAllData<StaticCollisionData>();
					Int32[] points =
						GameData.Get<PickUpPointsData>(GameData.WorldEntityId).Data.PickUpPoints;
					Vector2 position = GameData.Get<PositionData>(item.Data.EntityId).Data.Position;
					Vector2 playerPosition =
						GameData.Get<PositionData>(item.Data.PlayerEntityId).Data.Position;

					// While the player is visible, the requested acceleration is the raw offset to
					// the player, and the movement code reads only its direction.
					if( EndPointIsVisible(position, playerPosition, staticCollisionData, CornerDistance) ) {
						item.Data.Acceleration.X = playerPosition.X - position.X;
						item.Data.Acceleration.Y = playerPosition.Y - position.Y;
						// The nearest point is stored even while chasing, so a queen that loses
						// sight first heads to where the player was last reachable.
						Int32 index = NearestPoint(position, playerPosition, points, staticCollisionData,
							CornerDistance);
						Single pixelsPerSecond =
							GameData.Get<MovementData>(item.Data.EntityId).Data.PixelsPerSecond;
						// This stops the queen when it is close to the player. For example, with
						// 100 pixels per second and 0.016 seconds elapsed, the limit is 160, which
						// is about 12.6 pixels.
						if( item.Data.Acceleration.LengthSquared() <
						    pixelsPerSecond * pixelsPerSecond * elapsedTime ) {
							// Facing is turned toward the player only while movement is not
							// disabled.
							if( GameData.Get<DisableMovementData>(item.Data.EntityId).Data.TimeRemaining <=
							    0.0f ) {
								GameData.Get<DirectionData>(item.Data.EntityId).Data.Direction =
									item.Data.Acceleration;
							}
							item.Data.Acceleration = Vector2.Zero;
						}
						if( index < 0 ) {
							item.Data.EndPoint = null;
						}
						else {
							item.Data.EndPoint = index;
						}
					}
					else {
						// With no end point the distance stays 0, which passes the 8-pixel test
						// below and forces a new choice.
						Single distanceToEndPointSquared = 0;
						if( item.Data.EndPoint != null ) {
							Vector2.DistanceSquared(ref position,
								ref LevelData.LevelCoordinates[item.Data.EndPoint.Value],
								out distanceToEndPointSquared);
						}
						// A new end point is chosen only on arrival, within 8 pixels (64 = 8
						// squared), or when there is none.
						if( distanceToEndPointSquared <= 64.0f ) {
							this.visiblePoints.Clear();
							this.availablePoints.Clear();

							foreach( Int32 pickUpPoint in points ) {
								Vector2 pickUpPointPosition = LevelData.LevelCoordinates[pickUpPoint];
								// Points no farther than the current end point are skipped, so the
								// point just reached is not picked again.
								if( Vector2.DistanceSquared(position, pickUpPointPosition) >
								    distanceToEndPointSquared &&
								    EndPointIsVisible(position, pickUpPointPosition, staticCollisionData,
									    CornerDistance) ) {
									this.visiblePoints.Add(pickUpPoint);
									if( EndPointInFront(
										GameData.Get<DirectionData>(item.Data.EntityId).Data.Direction,
										pickUpPointPosition - position) ) {
										this.availablePoints.Add(pickUpPoint);
									}
								}
							}

							// The player's bearing is mapped to a ratio in [0, 1). For example, a
							// player straight below gives π/2, so the ratio is 0.25, and with 4
							// candidates that picks index 1.
							Double angleToPlayer = Math.Atan2(playerPosition.Y - position.Y,
								playerPosition.X - position.X);
							if( angleToPlayer < 0.0 ) {
								angleToPlayer += Math.PI * 2.0;
							}

							Single angleRatio = (Single)(angleToPlayer / (Math.PI * 2));

							// Points ahead are preferred, then any visible point, and if neither
							// exists the queen stops.
							if( this.availablePoints.Count > 0 ) {
								item.Data.EndPoint =
									this.availablePoints[(Int32)(angleRatio * this.availablePoints.Count)];
							}
							else if( this.visiblePoints.Count > 0 ) {
								item.Data.EndPoint =
									this.visiblePoints[(Int32)(angleRatio * this.visiblePoints.Count)];
							}
							else {
								item.Data.EndPoint = null;
							}
						}
						if( item.Data.EndPoint != null ) {
							item.Data.Acceleration = LevelData.LevelCoordinates[item.Data.EndPoint.Value] -
							                         position;
						}
						else {
							item.Data.Acceleration.X = 0;
							item.Data.Acceleration.Y = 0;
						}
					}
				}
				else {
					item.Data.Acceleration.X = 0;
					item.Data.Acceleration.Y = 0;
				}

				// The request is written on every update, including a zero request once the timer
				// has run out.
				DataItem<MovementControllerData> movement =
					GameData.Get<MovementControllerData>(item.Data.EntityId);
				movement.Data.RequestedAcceleration.X = item.Data.Acceleration.X;
				movement.Data.RequestedAcceleration.Y = item.Data.Acceleration.Y;
			}
		}

		/// <summary>
		/// Among pick-up points visible from the queen, this returns the one closest to the player
		/// by squared distance. If none is visible it returns -1, and on a tie the earlier point in
		/// the array wins.
		/// </summary>
		private static Int32 NearestPoint(Vector2 position, Vector2 playerPosition, Int32[] pickUpPoints,
			ServerData<StaticCollisionData> blocks, Single distance) {
			Single shortestDistance = Single.PositiveInfinity;
			Int32 shortestPoint = -1;

			Single distanceToPlayerSquared;
			foreach( Int32 pickUpPoint in pickUpPoints ) {
				if( EndPointIsVisible(position, LevelData.LevelCoordinates[pickUpPoint], blocks, distance) ) {
					Vector2.DistanceSquared(ref LevelData.LevelCoordinates[pickUpPoint], ref playerPosition,
						out distanceToPlayerSquared);
					if( distanceToPlayerSquared < shortestDistance ) {
						shortestDistance = distanceToPlayerSquared;
						shortestPoint = pickUpPoint;
					}
				}
			}

			return shortestPoint;
		}

		/// <summary>
		/// This takes the angle between the vectors from their normalized dot product, clamped
		/// against rounding before Acos. A zero-length vector makes the division NaN, and NaN fails
		/// the comparison, so that point is not treated as in front.
		/// </summary>
		private static Boolean EndPointInFront(Vector2 direction, Vector2 vectorToTarget) {
			Single dot = Vector2.Dot(direction, vectorToTarget);
			Single dotNormalized = dot / (direction.Length() * vectorToTarget.Length());
			Single acos = (Single)Math.Acos(MathHelper.Clamp(dotNormalized, -1.0f, 1.0f));
			return acos <= InFrontAngle;
		}

		/// <summary>
		/// The segment is written as the line a·x + b·y + c = 0, which both endpoints satisfy. A
		/// block hides the end point when its inflated corners lie on both sides of the line and
		/// the segment's endpoints are not both beyond the same edge. With no blocks, the result is
		/// true.
		/// </summary>
		private static Boolean EndPointIsVisible(Vector2 startPoint, Vector2 endPoint,
			ServerData<StaticCollisionData> blocks, Single distance) {
			Boolean pointVisible = true;

			// Example: from (0,0) to (100,0), a is 0, b is -100 and c is 0, so d = -100·y. A block
			// spanning y 10 to 30, inflated by 20, gives -10 and 50. That yields d values of 1000
			// and -5000, which have mixed signs, so the line crosses the block.
			Single a = endPoint.Y - startPoint.Y;
			Single b = startPoint.X - endPoint.X;
			Single c = (endPoint.X * startPoint.Y) - (startPoint.X * endPoint.Y);

			foreach( DataItem<StaticCollisionData> collisionInfo in blocks ) {
				Int32 index = 0;
				// Once one block hides the point, the loop stops checking the rest, including
				// later collision entries.
				while( pointVisible == true && index < collisionInfo.Data.Blocks.Length ) {
					LevelBlock block = collisionInfo.Data.Blocks[index++];
					Single left = block.Left - distance;
					Single right = block.Right + distance;
					Single top = block.Top - distance;
					Single bottom = block.Bottom + distance;
					Single aLeft = a * left;
					Single aRight = a * right;
					Single bTop = b * top;
					Single bBottom = b * bottom;
					Single d1 = aLeft + bTop + c;
					Single d2 = aRight + bTop + c;
					Single d3 = aRight + bBottom + c;
					Single d4 = aLeft + bBottom + c;

					// A corner lying exactly on the line (d = 0) fits either same-side test, so a
					// line that only touches the inflated corner is not blocked.
					if( !(d1 <= 0 && d2 <= 0 && d3 <= 0 && d4 <= 0) &&
					    !(d1 >= 0 && d2 >= 0 && d3 >= 0 && d4 >= 0) &&
					    !(startPoint.X > right && endPoint.X > right) &&
					    !(startPoint.X < left && endPoint.X < left) &&
					    !(startPoint.Y < top && endPoint.Y < top) &&
					    !(startPoint.Y > bottom && endPoint.Y > bottom) ) {
						pointVisible = false;
					}
				}
			}
			return pointVisible;
		}
	} // QueenBlobbidyControllerComponent
} // LorlaZa.ChompyChompChomp.Components.Server.QueenBlobbidyController
