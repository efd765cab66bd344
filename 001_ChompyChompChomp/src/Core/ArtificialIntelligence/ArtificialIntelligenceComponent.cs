/*
 * Steers computer-controlled chompies. AddNavigationData stores the level's blocks and navigation
 * points. It builds a cost table between nodes: direct line-of-sight distances first, then
 * indirect routes added pass by pass. Update runs a think step at an interval set by difficulty.
 * On a think step, each active item may fire its stored pick-up, then picks a direction: flee
 * toward a corner from a close enemy, go straight at a visible target, or route through the node
 * graph. The direction is kept in PreviousAcceleration and passed to movement every frame.
 * AddNavigationData must run before Update, which reads navigationNodes and levelBlocks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.ChompyTarget;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.PickUps;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;

namespace LorlaZa.ChompyChompChomp.Components.ArtificialIntelligence {
    internal sealed class ArtificialIntelligenceComponent : Component<ArtificialIntelligenceData> {
        /// <summary>
        /// Fleeing starts only when the enemy is within this distance. The squared form is compared
        /// against squared distances, which avoids square roots.
        /// </summary>
        const float RunAwayDistance = 200.0f;
        const float RunAwayDistanceSquared = RunAwayDistance * RunAwayDistance;
        readonly ChompyAnimationComponent chompyAnimation;
        readonly ChompyTargetComponent chompyTarget;
        readonly MovementComponent movement;
        readonly PickUpsComponent pickUps;
        readonly Position2DComponent position;
        readonly ChompyChompChompSettings settings;
        /// <summary>
        /// Rectangles that block sight; EndPointIsVisible tests every one of them.
        /// </summary>
        LevelBlock[] levelBlocks;
        NavigationNode[] navigationNodes;
        /// <summary>
        /// Indices into LevelData.LevelCoordinates; node i of navigationNodes corresponds to entry
        /// i.
        /// </summary>
        int[] navigationPoints;
        /// <summary>
        /// Time between think steps: 0.4 on Easy, 0.3 on Normal, 0.2 on Hard.
        /// </summary>
        float thinkingInterval;
        float timeSinceLastThink;

        internal ArtificialIntelligenceComponent(ChompyChompChompSettings settings, Position2DComponent position, MovementComponent movement, ChompyTargetComponent chompyTarget, ChompyAnimationComponent chompyAnimation, PickUpsComponent pickUps) {
            this.settings = settings;
            this.position = position;
            this.movement = movement;
            this.chompyTarget = chompyTarget;
            this.chompyAnimation = chompyAnimation;
            this.pickUps = pickUps;
        }

        /// <summary>
        /// If the difficulty matches none of the three branches, thinkingInterval keeps its
        /// previous value. On a fresh instance that value is 0, which makes every Update a think
        /// step.
        /// </summary>
        public override void Initialise() {
            base.Initialise();
            timeSinceLastThink = 0.0f;
            if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Easy) {
                thinkingInterval = 0.4f;
            }
            else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Normal) {
                thinkingInterval = 0.3f;
            }
            else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Hard) {
                thinkingInterval = 0.2f;
            }
        }

        /// <summary>
        /// Switches on every inactive item whose stored gamer id matches. SetComputerControlled
        /// must run before ChompyAnimationId is overwritten with -1, because it needs the old id.
        /// </summary>
        internal void Activate(byte networkGamerId) {
            ArtificialIntelligenceData[] totalData = Data;
            for (int i = 0, totalItems = NumberOfItems; i < totalItems; i++) {
                if (!totalData[i].Active && totalData[i].NetworkGamerId == networkGamerId) {
                    chompyAnimation.SetComputerControlled(totalData[i].ChompyAnimationId, true);
                    totalData[i].NetworkGamerId = 0;
                    totalData[i].ChompyAnimationId = -1;
                    totalData[i].Active = true;
                }
            }
        }

        internal int Add(int positionId, int movementId, int chompyTargetId, int pickUpsId) {
            return AddComponentData(new ArtificialIntelligenceData(positionId, movementId, chompyTargetId, pickUpsId));
        }

        /// <summary>
        /// This overload also records the animation id and gamer id, which Activate later matches
        /// and then clears.
        /// </summary>
        internal int Add(int positionId, int movementId, int chompyTargetId, int pickUpsId, int chompyAnimationId, byte networkGamerId) {
            return AddComponentData(new ArtificialIntelligenceData(positionId, movementId, chompyTargetId, pickUpsId, chompyAnimationId, networkGamerId));
        }

        /// <summary>
        /// Stores the array references passed in, then fills a symmetric n×n cost matrix. A finite
        /// entry is a route cost; PositiveInfinity means no route has been found yet.
        /// </summary>
        internal void AddNavigationData(LevelBlock[] newLevelBlocks, int[] newNavigationPoints) {
            // Copy the data
            levelBlocks = newLevelBlocks;
            navigationPoints = newNavigationPoints;

            // Generate the initial visibility and distance graph, giving Infinity where the node is not visible to another one
            float[][] visibilityGraph = new float[navigationPoints.Length][];
            for (int i = 0; i < navigationPoints.Length; i++) {
                // New float arrays start at zero, so each node's cost to itself stays 0.
                visibilityGraph[i] = new float[navigationPoints.Length];
            }
            navigationNodes = new NavigationNode[navigationPoints.Length];
            for (int i = 0; i < navigationPoints.Length; i++) {
                // Starting j at i tests each pair once, and the result is written to both [i][j]
                // and [j][i].
                for (int j = i; j < navigationPoints.Length; j++) {
                    if (i != j) {
                        // Each node to every other node
                        Vector2 firstNodeCoordinates = LevelData.LevelCoordinates[navigationPoints[i]];
                        Vector2 secondNodeCoordinates = LevelData.LevelCoordinates[navigationPoints[j]];
                        float isNodeVisible = EndPointIsVisible(firstNodeCoordinates, secondNodeCoordinates) ? Vector2.Distance(firstNodeCoordinates, secondNodeCoordinates) : float.PositiveInfinity;
                        visibilityGraph[i][j] = visibilityGraph[j][i] = isNodeVisible;
                    }
                }
                // Store the path information
                navigationNodes[i] = new NavigationNode(navigationPoints[i], visibilityGraph[i]);
            }

            // Continue until all nodes are connected to the network
            bool hasConnectedEveryNode = true;
            // Repeats while the last pass filled at least one entry. A pass that adds nothing ends
            // the loop, and pairs with no route at all stay infinite.
            while (hasConnectedEveryNode) {
                hasConnectedEveryNode = false;

                for (int i = 0; i < navigationPoints.Length; i++) {
                    for (int j = 0; j < navigationPoints.Length; j++) {
                        // Only entries that are still infinite get filled; an entry that is
                        // already finite is never revised.
                        if (visibilityGraph[i][j] == float.PositiveInfinity) {
                            // Not yet connected, so search for the vertex where the distance is lowest
                            float lowestIndirectPath = float.PositiveInfinity;
                            for (int k = 0; k < navigationPoints.Length; k++) {
                                // Don't look for oneself and ignore any nodes that are not linked
                                if (i != k && visibilityGraph[i][k] != float.PositiveInfinity) {
                                    // Set up temporary variables
                                    Vector2 firstPoint = LevelData.LevelCoordinates[navigationPoints[k]];
                                    Vector2 secondPoint = LevelData.LevelCoordinates[navigationPoints[j]];
                                    // Get the distance from the path to the node, then later to the target node, if they can be seen
                                    if (EndPointIsVisible(firstPoint, secondPoint)) {
                                        // Pad it out slightly, so it is pushed towards a straight route
                                        float distance = visibilityGraph[i][k] + Vector2.Distance(firstPoint, secondPoint) * 1.1f;
                                        if (distance < lowestIndirectPath) {
                                            lowestIndirectPath = distance;
                                        }
                                    }
                                }
                            }
                            // Found a new path to another node, but see if we haven't yet got a target node in sight
                            if (lowestIndirectPath < float.PositiveInfinity) {
                                // Written to both halves to keep the matrix symmetric. An entry
                                // filled earlier in this pass can already serve as a stepping node
                                // later in the same pass.
                                visibilityGraph[i][j] = visibilityGraph[j][i] = lowestIndirectPath;
                                hasConnectedEveryNode = true;
                            }
                        }
                    }
                }
            }
        }

        internal void Update(float elapsedTime) {
            ArtificialIntelligenceData[] totalData = Data;
            int totalItems = NumberOfItems;
            bool hasThought = false;

            // Subtracting the interval keeps the leftover time. With an interval of 0.3 and 0.35
            // accumulated, a think happens and 0.05 carries over. There is at most one think per
            // call, even if elapsedTime spans several intervals.
            timeSinceLastThink += elapsedTime;
            if (timeSinceLastThink >= thinkingInterval) {
                timeSinceLastThink -= thinkingInterval;
                hasThought = true;
            }

            for (int i = 0; i < totalItems; i++) {
                if (totalData[i].Active) {
                    if (hasThought) {
                        // Network code
                        if (pickUps[totalData[i].PickUpsId].StoredPickUp >= 0) {
                            if (settings.NetworkManager.InSession) {
                                // In a network session the request goes to the host as a packet
                                // instead: the identifier byte, the pick-ups id as a byte, then
                                // the position packed as a HalfVector2. Outside a session the
                                // pick-up is activated directly.
                                settings.NetworkManager.PacketWriter.Write((byte)GameplayPacketIdentifier.RequestedSpawnPickUp);
                                settings.NetworkManager.PacketWriter.Write((byte)totalData[i].PickUpsId);
                                settings.NetworkManager.PacketWriter.Write(new HalfVector2(position[totalData[i].PositionId].CurrentPosition).PackedValue);
                                settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
                            }
                            else {
                                pickUps.ActivateStoredPickUp(totalData[i].PickUpsId);
                            }
                        }

                        ChompyTargetData compData = chompyTarget[totalData[i].ChompyTargetId];
                        // All three positions are read from PreviousPosition.
                        Vector2 compCurrentPos = position[totalData[i].PositionId].PreviousPosition;
                        Vector2 enemyChompyPosition = position[chompyTarget[compData.Enemy].PositionId].PreviousPosition;
                        Vector2 foodiePosition = position[chompyTarget[compData.Target].PositionId].PreviousPosition;

                        // Determine if the foodie is visible to the computer and how close the enemy player is
                        float distanceSquaredToFoodie = float.PositiveInfinity;
                        if (EndPointIsVisible(compCurrentPos, foodiePosition)) {
                            distanceSquaredToFoodie = Vector2.DistanceSquared(compCurrentPos, foodiePosition);
                        }
                        float distanceToEnemyPlayerSquared = Vector2.DistanceSquared(compCurrentPos, enemyChompyPosition);

                        // If the enemy player is nearby, then it'll run away
                        if (distanceToEnemyPlayerSquared < RunAwayDistanceSquared && distanceToEnemyPlayerSquared < distanceSquaredToFoodie) {
                            // Run away to a corner
                            float furthestAwayCorner = 0.0f;
                            int furthestCornerIndex = 0;
                            for (int j = 0; j < LevelData.Corners.Length; j++) {
                                float cornerDistance = Vector2.DistanceSquared(enemyChompyPosition, LevelData.Corners[j]);
                                if (cornerDistance > furthestAwayCorner) {
                                    furthestAwayCorner = cornerDistance;
                                    furthestCornerIndex = j;
                                }
                            }

                            // Pick the corner after, which should avoid running along the same corner
                            furthestCornerIndex = (furthestCornerIndex + 1) % LevelData.Corners.Length;

                            if (navigationNodes.Length > 0) {
                                // We have navigation paths, so use them
                                int closestNodeIndex = ClosestNodeToTargetIndex(LevelData.Corners[furthestCornerIndex]);
                                int nodeToHeadFor = NodeToHeadFor(compCurrentPos, closestNodeIndex);
                                // The direction is the raw offset to the chosen node's coordinates
                                // and is not normalised.
                                totalData[i].PreviousAcceleration = LevelData.LevelCoordinates[navigationNodes[nodeToHeadFor].LevelPositionIndex] - compCurrentPos;
                            }
                            else {
                                // No navigation paths, so walk in a straight line
                                totalData[i].PreviousAcceleration = LevelData.Corners[furthestCornerIndex] - compCurrentPos;
                            }
                        }
                        else if (EndPointIsVisible(compCurrentPos, foodiePosition) || navigationNodes.Length == 0) {
                            // Head in a straight line towards the foodie
                            totalData[i].PreviousAcceleration = foodiePosition - compCurrentPos;
                        }
                        else {
                            // Target the node closest to the foodie, then head to the nearest node
                            int closestNodeIndex = ClosestNodeToTargetIndex(foodiePosition);
                            int nodeToHeadFor = NodeToHeadFor(compCurrentPos, closestNodeIndex);
                            // Head for the target
                            totalData[i].PreviousAcceleration = LevelData.LevelCoordinates[navigationNodes[nodeToHeadFor].LevelPositionIndex] - compCurrentPos;
                        }
                    }

                    // Tell the movement component to do it
                    movement.SetInputAcceleration(totalData[i].MovementId, totalData[i].PreviousAcceleration);
                }
            }
        }

        /// <summary>
        /// Returns the nearest node, by squared distance, that the target can see. Falls back to
        /// index 0 when the target can see no node.
        /// </summary>
        int ClosestNodeToTargetIndex(Vector2 targetPosition) {
            float distance = float.PositiveInfinity;
            int nodeIndex = 0;
            for (int i = 0; i < navigationNodes.Length; i++) {
                Vector2 nodePosition = LevelData.LevelCoordinates[navigationNodes[i].LevelPositionIndex];
                // Ignore nodes which the target cannot see
                if (EndPointIsVisible(targetPosition, nodePosition)) {
                    float distanceToNode = Vector2.DistanceSquared(targetPosition, nodePosition);
                    if (distanceToNode < distance) {
                        distance = distanceToNode;
                        nodeIndex = i;
                    }
                }
            }
            return nodeIndex;
        }

        /// <summary>
        /// Builds the line through both points in the form a·x + b·y + c = 0 and evaluates it at a
        /// block's four corners. If all four results share a sign, the line misses the block. If
        /// they differ, the block still doesn't count when both endpoints lie past the same side of
        /// it. The scan stops at the first block that blocks the view.
        /// </summary>
        bool EndPointIsVisible(Vector2 startPoint, Vector2 endPoint) {
            bool endPointVisible = true;
            int blockIndex = 0;
            LevelBlock currentBlock;
            float firstTest;
            float secondTest;
            float thirdTest;
            float fourthTest;
            float constant;
            float constantLeft;
            float constantRight;
            float constantTop;
            float constantBottom;

            // y = mx + b
            // x = (y - b) / m
            // constant = (y - b) - (mx)
            constant = endPoint.Y - startPoint.Y;
            constantLeft = startPoint.X - endPoint.X;
            constantRight = endPoint.X * startPoint.Y - startPoint.X * endPoint.Y;

            while (endPointVisible && blockIndex < levelBlocks.Length) {
                // Get the details of this block
                currentBlock = levelBlocks[blockIndex++];
                constantTop = constantLeft * currentBlock.Top;
                constantBottom = constantLeft * currentBlock.Bottom;

                //Generate all of the tests
                firstTest = constant * currentBlock.Left + constantTop + constantRight;
                secondTest = constant * currentBlock.Right + constantTop + constantRight;
                thirdTest = constant * currentBlock.Right + constantBottom + constantRight;
                fourthTest = constant * currentBlock.Left + constantBottom + constantRight;

                // The line crosses the block within the range of both points
                if (!(firstTest <= 0.0f && secondTest <= 0.0f && thirdTest <= 0.0f && fourthTest <= 0.0f) &&
                    !(firstTest >= 0.0f && secondTest >= 0.0f && thirdTest >= 0.0f && fourthTest >= 0.0f) &&
                    !(startPoint.X > currentBlock.Right && endPoint.X > currentBlock.Right) &&
                    !(startPoint.X < currentBlock.Left && endPoint.X < currentBlock.Left) &&
                    !(startPoint.Y < currentBlock.Top && endPoint.Y < currentBlock.Top) &&
                    !(startPoint.Y > currentBlock.Bottom && endPoint.Y > currentBlock.Bottom)) {
                    endPointVisible = false;
                }
            }

            // Return the result
            return endPointVisible;
        }

        /// <summary>
        /// Picks the visible node that minimises the straight distance to it plus that node's
        /// stored cost to the target node. Example: a node 50 away with cost 200 totals 250, and
        /// one 120 away with cost 100 totals 220, so the second wins. Infinite costs never win. The
        /// result falls back to 0 when no node qualifies.
        /// </summary>
        int NodeToHeadFor(Vector2 currentPosition, int targetNodeIndex) {
            float lowestDistanceAway = float.PositiveInfinity;
            int possibleNodeIndex = 0;
            for (int i = 0; i < navigationNodes.Length; i++) {
                Vector2 possibleNodePosition = LevelData.LevelCoordinates[navigationNodes[i].LevelPositionIndex];
                // Pick the node that can be seen but has the lowest distance from it
                if (EndPointIsVisible(currentPosition, possibleNodePosition)) {
                    float distanceAway = Vector2.Distance(currentPosition, possibleNodePosition) + navigationNodes[i].DistanceToNode[targetNodeIndex];
                    if (distanceAway < lowestDistanceAway) {
                        lowestDistanceAway = distanceAway;
                        possibleNodeIndex = i;
                    }
                }
            }
            return possibleNodeIndex;
        }
    }
}
