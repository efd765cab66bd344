/*
 * Steers computer-controlled chompies. AddNavigationData turns the level blocks and waypoint
 * indices into a table of path lengths between waypoints. Once per thinkingInterval, Update picks
 * a point for each active entry to head for, and on every frame it feeds the stored offset to the
 * movement component. Each decision either flees toward a level corner when the enemy is near, or
 * chases the target: straight when the line of sight is clear, otherwise via the waypoint
 * NodeToHeadFor chooses. Line of sight comes from EndPointIsVisible testing segments against the
 * level blocks, so AddNavigationData must run before Update. Initialise sets the thinking interval
 * from the difficulty, and Activate hands entries created for a network gamer over to this
 * component.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;

namespace LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence
{
	/// <summary>
	/// Defines a component that handles ArtificialIntelligenceData.
	/// </summary>
	internal sealed class ArtificialIntelligenceComponent : Component<ArtificialIntelligenceData>
	{
		#region Constants

		///<summary>The distance at which the chompy runs away</summary>
		private const float RunAwayDistance = 200;

		///<summary>The distance at which the chompy runs away, squared</summary>
		private const float RunAwayDistanceSquared = RunAwayDistance*RunAwayDistance;

		#endregion

		#region Fields

		private readonly ChompyAnimationComponent chompyAnimation;
		private readonly ChompySpawningComponent chompySpawning;
		private readonly ChompyTargetComponent chompyTarget;
		private readonly MovementComponent movement;
		private readonly PickUpsComponent pickUps;
		private readonly Position2DComponent position;
		private readonly ChompyChompChompSettings settings;

		/// <summary>
		/// Obstacle rectangles tested by EndPointIsVisible; an empty array makes every segment
		/// visible.
		/// </summary>
		private LevelBlock[] levelBlocks;
		/// <summary>
		/// One node per navigation point, in the same order, so a node index is also a row and
		/// column of the distance table built in AddNavigationData.
		/// </summary>
		private NavigationNode[] navigationNodes;
		/// <summary>
		/// Indices into LevelData.LevelCoordinates giving each waypoint's position.
		/// </summary>
		private int[] navigationPoints;
		/// <summary>
		/// Time between decisions, in the units of Update's elapsedTime; set only by Initialise.
		/// </summary>
		private float thinkingInterval;
		/// <summary>
		/// Time accumulated toward the next decision; the remainder after each decision is kept so
		/// the rhythm does not drift.
		/// </summary>
		private float timeSinceLastThink;

		#endregion Fields

		#region Con-/Destructors

		internal ArtificialIntelligenceComponent(ChompyChompChompSettings settings, Position2DComponent position, MovementComponent movement,
			ChompyTargetComponent chompyTarget, ChompyAnimationComponent chompyAnimation, PickUpsComponent pickUps,
			ChompySpawningComponent chompySpawning)
		{
			this.settings = settings;
			this.position = position;
			this.movement = movement;
			this.chompyTarget = chompyTarget;
			this.chompyAnimation = chompyAnimation;
			this.pickUps = pickUps;
			this.chompySpawning = chompySpawning;
		}

		#endregion Con-/Destructors

		#region Methods

		internal override void Initialise()
		{
			base.Initialise();

			timeSinceLastThink = 0;

			// Easy thinks every 0.4, Normal every 0.35 and Hard every 0.2 time units; any other
			// difficulty leaves the interval as it was.
			if (settings.GameConfiguration.Difficulty == DifficultySetting.Easy)
			{
				thinkingInterval = 0.4f;
			}
			else if (settings.GameConfiguration.Difficulty == DifficultySetting.Normal)
			{
				thinkingInterval = 0.35f;
			}
			else if (settings.GameConfiguration.Difficulty == DifficultySetting.Hard)
			{
				thinkingInterval = 0.2f;
			}
		}

		/// <summary>
		/// Takes over each inactive entry whose NetworkGamerId matches, marks its animation
		/// computer controlled and, on Easy, lowers its default speed to 95 percent (200 becomes
		/// 190). Setting Active excludes the entry from later calls, so the speed cut is applied
		/// only once.
		/// </summary>
		internal void Activate(byte networkGamerId)
		{
			ArtificialIntelligenceData[] localData = Data;
			int numberOfItems = NumberOfItems;
			for (int index = 0; index < numberOfItems; index++)
			{
				if (!localData[index].Active && localData[index].NetworkGamerId == networkGamerId)
				{
					chompyAnimation.SetComputerControlled(localData[index].ChompyAnimationId, true);
					if (settings.GameConfiguration.Difficulty == DifficultySetting.Easy)
					{
						movement.SetDefaultPixelsPerSecond(localData[index].MovementId,
							movement[localData[index].MovementId].DefaultPixelsPerSecond*0.95f);
					}
					// The animation id is read above before being reset to -1 here, so the
					// SetComputerControlled call must stay ahead of these lines.
					localData[index].NetworkGamerId = 0;
					localData[index].ChompyAnimationId = -1;
					localData[index].Active = true;
				}
			}
		}

		internal int Add(int positionId, int movementId, int chompyTargetId, int pickUpsId, int chompySpawningId)
		{
			return AddComponentData(new ArtificialIntelligenceData(positionId, movementId, chompyTargetId, pickUpsId,
				chompySpawningId));
		}

		/// <summary>
		/// Entries created with an animation id and network gamer id are the ones Activate can
		/// later match by that gamer id.
		/// </summary>
		internal int Add(int positionId, int movementId, int chompyTargetId, int pickUpsId, int chompySpawningId,
			int chompyAnimationId, byte networkGamerId)
		{
			return AddComponentData(new ArtificialIntelligenceData(positionId, movementId, chompyTargetId, pickUpsId,
				chompySpawningId, chompyAnimationId, networkGamerId));
		}

		/// <summary>
		/// Builds the waypoint distance table in two steps; passing new arrays replaces the
		/// previous navigation data.
		/// </summary>
		internal void AddNavigationData(LevelBlock[] newLevelBlocks, int[] newNavigationPoints)
		{
			levelBlocks = newLevelBlocks;
			navigationPoints = newNavigationPoints;

			// setup initial data - which points are visible to each other
			float[][] waypointDistances = new float[navigationPoints.Length][];
			int index;
			// A jagged n by n table whose diagonal stays 0; rows must exist before the pair loop,
			// because each pair is written into two rows.
			for (index = 0; index < navigationPoints.Length; index++)
			{
				waypointDistances[index] = new float[navigationPoints.Length];
			}

			navigationNodes = new NavigationNode[navigationPoints.Length];
			int startWaypoint, endWaypoint;
			Vector2 startPosition, endPosition;
			float distance;

			for (startWaypoint = 0; startWaypoint < navigationPoints.Length; startWaypoint++)
			{
				// Starting endWaypoint at startWaypoint visits each unordered pair once, and the
				// double assignment mirrors it. By the time node i is created, the entries below i
				// were already written through the mirror by earlier outer iterations, so its row
				// is complete.
				for (endWaypoint = startWaypoint; endWaypoint < navigationPoints.Length; endWaypoint++)
				{
					if (startWaypoint != endWaypoint)
					{
						startPosition = LevelData.LevelCoordinates[navigationPoints[startWaypoint]];
						endPosition = LevelData.LevelCoordinates[navigationPoints[endWaypoint]];
						// Blocked pairs get positive infinity, which Step 2 treats as not yet
						// reachable.
						distance = EndPointIsVisible(startPosition, endPosition)
							? Vector2.Distance(startPosition, endPosition) : float.PositiveInfinity;
						waypointDistances[startWaypoint][endWaypoint] = waypointDistances[endWaypoint][startWaypoint] = distance;
					}
				}
				// The node receives this row array of the table, and Step 2 keeps writing into the
				// same row arrays.
				navigationNodes[startWaypoint] = new NavigationNode(navigationPoints[startWaypoint],
					waypointDistances[startWaypoint]);
			}

			// end of Step 1, start of Step 2

			// find indirect navigation path length between waypoints
			bool needAnother = true;
			int startPoint;
			int endPoint, midPoint;
			float startPointToMidPoint, midPointToEndPoint, indirectDistance;
			int midPointNode;
			Vector2 midPointPosition;
			Vector2 endPointPosition;

			// Repeats passes until one assigns nothing. Each assignment turns an infinite entry
			// finite, and only infinite entries are examined, so there are at most n squared
			// assignments and the loop ends; pairs with no chain of visible hops stay infinite.
			while (needAnother)
			{
				needAnother = false;
				for (startPoint = 0; startPoint < navigationPoints.Length; startPoint++)
				{
					for (endPoint = 0; endPoint < navigationPoints.Length; endPoint++)
					{
						// Finite entries, including ones found earlier in this same pass, are not
						// revisited, so an indirect length stays as first found.
						if (waypointDistances[startPoint][endPoint] == float.PositiveInfinity)
						{
							distance = float.PositiveInfinity;
							for (midPointNode = 0; midPointNode < navigationPoints.Length; midPointNode++)
							{
								// A midpoint qualifies when the start already has a finite length
								// to it and it can see the end point directly.
								if (startPoint != midPointNode &&
									waypointDistances[startPoint][midPointNode] != float.PositiveInfinity)
								{
									midPointPosition = LevelData.LevelCoordinates[navigationPoints[midPointNode]];
									endPointPosition = LevelData.LevelCoordinates[navigationPoints[endPoint]];
									if (EndPointIsVisible(midPointPosition, endPointPosition))
									{
										// The last leg is weighted by 1.1: with 100 to the
										// midpoint and a straight leg of 50, the indirect length
										// is 100 + 55 = 155.
										indirectDistance = waypointDistances[startPoint][midPointNode] + 
											Vector2.Distance(midPointPosition, endPointPosition) * 1.1f;
										if (indirectDistance < distance)
										{
											distance = indirectDistance;
										}
									}
								}
							}

							if (distance < float.PositiveInfinity)
							{
								// Written symmetrically so the reverse pair is not recomputed
								// later in the pass.
								waypointDistances[startPoint][endPoint] = waypointDistances[endPoint][startPoint] = distance;
								needAnother = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs every frame: at most one decision round per call, while the stored acceleration is
		/// re-applied to every active entry each frame.
		/// </summary>
		internal void Update(float elapsedTime)
		{
			ArtificialIntelligenceData[] localData = Data;
			int numberOfItems = NumberOfItems;
			bool newDecision = false;
			timeSinceLastThink += elapsedTime;
			if (timeSinceLastThink >= thinkingInterval)
			{
				// Subtracting rather than zeroing keeps the overshoot: with interval 0.35 and 0.40
				// accumulated, 0.05 carries into the next period. A call spanning several
				// intervals still yields only one decision.
				timeSinceLastThink -= thinkingInterval;
				newDecision = true;
			}

			for (int index = 0; index < numberOfItems; index++)
			{
				if (localData[index].Active)
				{
					if (newDecision)
					{
						// A negative StoredPickUp counts as nothing held.
						if (pickUps[localData[index].PickUpsId].StoredPickUp >= 0)
						{
							// In a session the host applies the pick-up. The message carries the
							// message type, the pick-up entry id narrowed to a byte and the
							// position packed as a HalfVector2 value, and it is sent reliably.
							// Offline the pick-up is activated here.
							if (settings.NetworkManager.InSession)
							{
								settings.NetworkManager.PacketWriter.Write(
									(byte) MessageType.ComputerUsingPickUp);
								settings.NetworkManager.PacketWriter.Write((byte) localData[index].PickUpsId);
								settings.NetworkManager.PacketWriter.Write(
									new HalfVector2(position[localData[index].PositionId].CurrentPosition).
										PackedValue);
								settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
							}
							else
							{
								pickUps.ActivateStoredPickUp(localData[index].PickUpsId);
							}
						}

						ChompyTargetData targetData = chompyTarget[localData[index].ChompyTargetId];
						// Decisions use PreviousPosition for this chompy and for the others alike.
						Vector2 callingPlayerPosition = position[localData[index].PositionId].PreviousPosition;
						Vector2 callingPlayerEnemyPosition = position[chompyTarget[targetData.Enemy].PositionId].PreviousPosition;
						// On Easy and Normal, while this chompy's own spawn is still playing, it
						// aims at OtherPlayer instead of its Target; on Hard it always aims at
						// Target.
						Vector2 otherPlayerPosition = (settings.GameConfiguration.Difficulty != DifficultySetting.Hard &&
							chompySpawning[localData[index].ChompySpawningId].SpawnActive)
							? position[chompyTarget[targetData.OtherPlayer].PositionId].PreviousPosition
							: position[chompyTarget[targetData.Target].PositionId].PreviousPosition;
						// An unseen target counts as infinitely far, so then any enemy within
						// range triggers fleeing.
						float distanceToPlayer = float.PositiveInfinity;
						if (EndPointIsVisible(callingPlayerPosition, otherPlayerPosition))
						{
							distanceToPlayer = Vector2.DistanceSquared(callingPlayerPosition, otherPlayerPosition);
						}
						float distanceToEnemy = Vector2.DistanceSquared(callingPlayerPosition, callingPlayerEnemyPosition);
						// Flees when the enemy is within 200 (40000 squared) and nearer than a
						// visible target; both sides are squared distances, so the comparison
						// holds.
						if (distanceToEnemy < RunAwayDistanceSquared && distanceToEnemy < distanceToPlayer)
						{
							// find a corner furthest from the human
							float furthestSquaredDistance = 0;
							// Ties keep the lower index, and starting from distance 0 and index 0
							// means corner 0 is kept if no corner is farther than zero.
							int cornerPointFarthestFromEnemies = 0;
							for (int cornerIndex = 0; cornerIndex < LevelData.Corners.Length; cornerIndex++)
							{
								float distanceSquared =
									Vector2.DistanceSquared(callingPlayerEnemyPosition, LevelData.Corners[cornerIndex]);
								if (distanceSquared > furthestSquaredDistance)
								{
									furthestSquaredDistance = distanceSquared;
									cornerPointFarthestFromEnemies = cornerIndex;
								}
							}

							// The goal is the corner after the farthest one, wrapping round: with
							// four corners, farthest index 3 gives corner 0. Corners must be
							// non-empty, or the modulo divides by zero.
							cornerPointFarthestFromEnemies = (cornerPointFarthestFromEnemies + 1)%LevelData.Corners.Length;
							// Without waypoints the chompy heads straight for the corner even if
							// that line is blocked.
							if (navigationNodes.Length > 0)
							{
								// so we aim for this corner
								int targetNodeIndex =
									ClosestNodeToTargetIndex(LevelData.Corners[cornerPointFarthestFromEnemies]);
								int aimFor = NodeToHeadFor(callingPlayerPosition, targetNodeIndex);
								// The stored value is the raw offset to the waypoint, not
								// normalised, so its length grows with distance.
								localData[index].PreviousAcceleration =
									LevelData.LevelCoordinates[navigationNodes[aimFor].LevelPositionIndex] -
										callingPlayerPosition;
							}
							else
							{
								localData[index].PreviousAcceleration =
									LevelData.Corners[cornerPointFarthestFromEnemies] - callingPlayerPosition;
							}
						}
						else
						{
							// Chases straight when the target is visible or no waypoints exist;
							// otherwise it steers toward the waypoint with the shortest path to
							// the node nearest the target.
							if (EndPointIsVisible(callingPlayerPosition, otherPlayerPosition) || navigationNodes.Length == 0)
							{
								localData[index].PreviousAcceleration = otherPlayerPosition - callingPlayerPosition;
							}
							else
							{
								int targetNodeIndex = ClosestNodeToTargetIndex(otherPlayerPosition);
								int aimFor = NodeToHeadFor(callingPlayerPosition, targetNodeIndex);
								localData[index].PreviousAcceleration =
									LevelData.LevelCoordinates[navigationNodes[aimFor].LevelPositionIndex] -
										callingPlayerPosition;
							}
						}
					}

					// Outside decision frames this re-applies the last decision, so the chompy
					// keeps heading the same way between thoughts.
					movement.SetInputAcceleration(localData[index].MovementId, localData[index].PreviousAcceleration);
				}
			}
		}

		/// <summary>
		/// Returns the node nearest targetPosition by squared distance, among the nodes visible
		/// from it; if none is visible the result falls back to node 0.
		/// </summary>
		private int ClosestNodeToTargetIndex(Vector2 targetPosition)
		{
			// find the node that is closest to the target
			float closestDistance = float.PositiveInfinity;
			int targetNodeIndex = 0;
			for (int targetIndex = 0; targetIndex < navigationNodes.Length; targetIndex++)
			{
				Vector2 nodePosition = LevelData.LevelCoordinates[navigationNodes[targetIndex].LevelPositionIndex];
				if (EndPointIsVisible(targetPosition, nodePosition))
				{
					float distance = Vector2.DistanceSquared(targetPosition, nodePosition);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						targetNodeIndex = targetIndex;
					}
				}
			}
			return targetNodeIndex;
		}

		/// <summary>
		/// Tests the segment against each level block in turn. The three terms form the line
		/// equation f(x, y) = (endY - startY)x + (startX - endX)y + (endX*startY - startX*endY),
		/// which is zero at both endpoints; its sign at a corner tells which side of the line that
		/// corner lies on.
		/// </summary>
		private bool EndPointIsVisible(Vector2 startPoint, Vector2 endPoint)
		{
			// check for intersection of 4 lines, ie 8 vectors, from 4 points
			bool isVisible = true;
			int index = 0;
			// For a zero-length segment all three terms are zero, every corner evaluates to 0, and
			// the segment counts as visible.
			float endYMinusStartY = endPoint.Y - startPoint.Y;
			float startXMinusEndX = startPoint.X - endPoint.X;
			float endXStartYMinusStartXEndY = endPoint.X*startPoint.Y - startPoint.X*endPoint.Y;

			while (isVisible && index < levelBlocks.Length)
			{
				LevelBlock levelBlock = levelBlocks[index++];
				float endYMinusStartYTimesLeft = endYMinusStartY*levelBlock.Left;
				float endYMinusStartYTimesRight = endYMinusStartY*levelBlock.Right;
				float startXMinusEndXTimesTop = startXMinusEndX*levelBlock.Top;
				float startXMinusEndXTimesBottom = startXMinusEndX*levelBlock.Bottom;
				float pointCalcTopLeft = endYMinusStartYTimesLeft + startXMinusEndXTimesTop + endXStartYMinusStartXEndY;
				float pointCalcTopRight = endYMinusStartYTimesRight + startXMinusEndXTimesTop + endXStartYMinusStartXEndY;
				float pointCalcBottomRight = endYMinusStartYTimesRight + startXMinusEndXTimesBottom + endXStartYMinusStartXEndY;
				float pointCalcBottomLeft = endYMinusStartYTimesLeft + startXMinusEndXTimesBottom + endXStartYMinusStartXEndY;

				// All four corners on one side, with zero counting for both sides, means the
				// infinite line misses the block, so a line just touching a corner does not block.
				if (!(pointCalcTopLeft <= 0 
					&& pointCalcTopRight <= 0 
					&& pointCalcBottomRight <= 0 
					&& pointCalcBottomLeft <= 0))
				{
					if (!(pointCalcTopLeft >= 0 
						&& pointCalcTopRight >= 0 
						&& pointCalcBottomRight >= 0 
						&& pointCalcBottomLeft >= 0))
					{
						// The line crosses the block, but the segment is still clear if both
						// endpoints lie past the same edge; Top is treated as the smaller Y and
						// Bottom as the larger.
						if (!(startPoint.X > levelBlock.Right && endPoint.X > levelBlock.Right))
						{
							if (!(startPoint.X < levelBlock.Left && endPoint.X < levelBlock.Left))
							{
								if (!(startPoint.Y < levelBlock.Top && endPoint.Y < levelBlock.Top))
								{
									if (!(startPoint.Y > levelBlock.Bottom && endPoint.Y > levelBlock.Bottom))
									{
										// Visibility fails at the first obstructing block, which
										// also ends the loop.
										isVisible = false;
									}
								}
							}
						}
					}
				}
			}

			return isVisible;
		}

		/// <summary>
		/// Chooses the visible node that minimises the straight distance to it plus its table
		/// length to targetNodeIndex: a node 30 away with 100 to go (130) beats one 10 away with
		/// 150 (160). Nodes with infinite length never win, and node 0 is returned if nothing
		/// qualifies.
		/// </summary>
		private int NodeToHeadFor(Vector2 currentPosition, int targetNodeIndex)
		{
			// find the waypoint that is closest to the current position
			float closestDistance = float.PositiveInfinity;
			int targetWaypointNode = 0;
			for (int index = 0; index < navigationNodes.Length; index++)
			{
				Vector2 nodePosition = LevelData.LevelCoordinates[navigationNodes[index].LevelPositionIndex];
				if (EndPointIsVisible(currentPosition, nodePosition))
				{
					float distance =
						Vector2.Distance(currentPosition, nodePosition) + navigationNodes[index].DistanceToNode[targetNodeIndex];
					if (distance < closestDistance)
					{
						closestDistance = distance;
						targetWaypointNode = index;
					}
				}
			}

			return targetWaypointNode;
		}

		#endregion
	}
}
