/*
 * Runs each player's spawn sequence. A spawn effect sprite is created per player, the player is
 * placed on a spawn point and held there while the effect animates, and then the effect is hidden
 * and the player's own animation is shown. AddSpawnPoints must be called before Add, because Add
 * reads the spawn point array by component id. CalculateSpawnPoint picks a respawn location far
 * from the enemy, QueueForSpawn restarts the sequence at that location, and Update advances every
 * active sequence each frame. GameOver only hides the effect sprites.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.ChompyTarget;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.Settings;

namespace LorlaZa.ChompyChompChomp.Components.ChompySpawning
{
    /// <summary>
    /// Per-player spawn state. The readonly ids link into other components, while the three mutable
    /// fields drive the sequence in Update.
    /// </summary>
    struct ChompySpawningData
    {
        internal ChompySpawningData(int positionId, int movementId, int chompyAnimationId, int chompyTargetId, 
                                    int floatyStuffId, int spawnGraphicsId, int spawnAnimationId)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.SpawnGraphicsId = spawnGraphicsId;
            this.SpawnAnimationId = spawnAnimationId;
            this.ChompyAnimationId = chompyAnimationId;
            this.ChompyTargetId = chompyTargetId;
            this.FloatyStuffId = floatyStuffId;

            this.SpawnPlayedOnce = false;
            // A new entry starts active, so the player is held at its spawn point from the first
            // Update call.
            this.SpawnActive = true;
            this.SpawnPointLevelCoordinateIndex = 0;
        }

        internal readonly int PositionId;
        internal readonly int MovementId;
        internal readonly int SpawnGraphicsId;
        internal readonly int SpawnAnimationId;
        internal readonly int ChompyAnimationId;
        internal readonly int ChompyTargetId;
        internal readonly int FloatyStuffId;

        internal bool SpawnPlayedOnce;
        internal bool SpawnActive;
        /// <summary>
        /// Index into LevelData.LevelCoordinates, not into the spawnPoints array; Add overwrites
        /// the initial zero with the player's first spawn point.
        /// </summary>
        internal int SpawnPointLevelCoordinateIndex;
    }


    /// <summary>
    /// Component used to spawn Player characters.
    /// </summary>
    sealed class ChompySpawningComponent
        : Component<ChompySpawningData>
    {
        readonly SpriteSheetAnimationComponent animation;
        readonly ChompyAnimationComponent chompyAnimation;
        readonly ChompyTargetComponent chompyTarget;
        readonly FloatyStuffComponent floatyStuff;
        readonly Graphics2DComponent graphics;
        readonly MovementComponent movement;
        readonly Position2DComponent position;
        /// <summary>
        /// Scale that turns a Y coordinate into a fraction of layer depth; see QueueForSpawn.
        /// </summary>
        readonly float positionOffset;
        readonly Random random;

        readonly ChompyChompChompSettings settings;

        /// <summary>
        /// spawnPoints holds level coordinate indices. The other two arrays are scratch space of
        /// the same length, reused by every CalculateSpawnPoint call, so no call allocates.
        /// </summary>
        int[] availableSpawnPoints;
        float[] spawnPointDistances;
        int[] spawnPoints;


        /// <summary>
        /// Default constructor.
        /// </summary>
        internal ChompySpawningComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds, Position2DComponent position, 
                                         Graphics2DComponent graphics, SpriteSheetAnimationComponent animation, MovementComponent movement,
                                         ChompyAnimationComponent chompyAnimation, ChompyTargetComponent chompyTarget, FloatyStuffComponent floatyStuff)
        {
            this.settings = settings;
            this.position = position;
            this.graphics = graphics;
            this.animation = animation;
            this.movement = movement;
            this.chompyAnimation = chompyAnimation;
            this.chompyTarget = chompyTarget;
            this.floatyStuff = floatyStuff;

            // Example: a screen height of 720 gives 1 / 5760, so a Y of 720 maps to 0.125.
            this.positionOffset = 1.0f / (8.0f * screenBounds.Height);

            // Seeded from the clock's ticks, so spawn choices differ between runs.
            this.random = new Random((int)DateTime.Now.Ticks);
        }

        /// <summary>
        /// Add a SpawnExpand component for a player entity.
        /// </summary>
        /// <returns>The id of the new SpawnExpand component.</returns>
        internal int Add(int playerId, int positionId, int movementId, int chompyAnimationId, int chompyTargetId, int floatyStuffId, Vector2 offset)
        {
            // Add the spawn effect
            var spawnGraphicsId = this.graphics.Add("Textures/Players/Spawn", positionId, 0.4f);
            // The rectangle selects one 128-pixel-tall row of the sheet per playerId; 3240 / 108
            // gives 30 frames of 108 pixels across that row, with a frame time of 1/30.
            var spawnAnimationId = this.animation.Add(spawnGraphicsId, 1.0f / 30.0f, 108, 128, new Rectangle(0, 128 * playerId, 3240, 128));

            this.graphics.SetOffset(spawnGraphicsId, offset);

            // Starting at frame 7 rather than 0 shortens the first sequence, since Update ends it
            // only after the animation has passed its midpoint and wrapped back.
            this.animation.SetCurrentFrame(spawnAnimationId, 7);

            var id = this.AddComponentData(new ChompySpawningData(positionId, movementId, chompyAnimationId, chompyTargetId, 
                                                                  floatyStuffId, spawnGraphicsId, spawnAnimationId));
            
            // The component id indexes both spawnPoints and PlayerSettings, so players must be
            // added in order and there must be at least as many spawn points as players.
            this.Data[id].SpawnPointLevelCoordinateIndex = this.spawnPoints[id];
            
            this.position.SetPosition(this.Data[id].PositionId, LevelData.LevelCoordinates[this.spawnPoints[id]]);

            // Human players' floaty text is the game difficulty followed by the name; other
            // players show only their name.
            if (this.settings.PlayerSettings[id].PlayerType == PlayerType.Human)
            {
                this.floatyStuff.SpawnFloatyText(this.Data[id].FloatyStuffId, this.settings.GameConfiguration.Difficulty  + " " + 
                                                 this.settings.PlayerSettings[id].Name);
            }
            else
            {
                this.floatyStuff.SpawnFloatyText(this.Data[id].FloatyStuffId, this.settings.PlayerSettings[id].Name);
            }
            
            return id;
        }

        /// <summary>
        /// Keeps a reference to the caller's array rather than a copy, and sizes both scratch
        /// arrays to match it.
        /// </summary>
        internal void AddSpawnPoints(int[] newSpawnPoints)
        {
            this.spawnPoints = newSpawnPoints;
            this.spawnPointDistances = new float[this.spawnPoints.Length];
            this.availableSpawnPoints = new int[this.spawnPoints.Length];
        }

        /// <summary>
        /// Returns a level coordinate index for a respawn. It avoids the spawn point nearest the
        /// entity referenced by Target, and any point in the nearer half of the enemy's range of
        /// distances.
        /// </summary>
        internal int CalculateSpawnPoint(int playerId)
        {
            var target = this.chompyTarget[this.Data[playerId].ChompyTargetId];

            // Both positions are found through the target component's Enemy and Target entries,
            // each resolved to its own position id.
            var enemyPosition = this.position[this.chompyTarget[target.Enemy].PositionId].CurrentPosition;
            var chompyPosition = this.position[this.chompyTarget[target.Target].PositionId].CurrentPosition;

            var shortestDistance = float.PositiveInfinity;
            var shortestDistanceIndex = 0;

            var shortestSpawnPointDistance = float.PositiveInfinity;
            var longestSpawnPointDistance = 0.0f;

            // A single pass finds the spawn point closest to the target, records each point's
            // squared distance from the enemy, and tracks the minimum and maximum of those
            // distances.
            for (var i = 0; i < this.spawnPoints.Length; i++)
            {
                // Squared distances keep the ordering without taking square roots.
                var distance = Vector2.DistanceSquared(chompyPosition, LevelData.LevelCoordinates[this.spawnPoints[i]]);

                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    shortestDistanceIndex = i;
                }

                var distanceFromPlayer = Vector2.DistanceSquared(enemyPosition, LevelData.LevelCoordinates[this.spawnPoints[i]]);

                if (distanceFromPlayer < shortestSpawnPointDistance)
                {
                    shortestSpawnPointDistance = distanceFromPlayer;
                }

                if (distanceFromPlayer > longestSpawnPointDistance)
                {
                    longestSpawnPointDistance = distanceFromPlayer;
                }

                this.spawnPointDistances[i] = distanceFromPlayer;
            }

            // The nearest spawn point to this Chompy has the shortest possible distance to a player 
            // (and may be co-incident with one). So exclude that spawn point.
            this.spawnPointDistances[shortestDistanceIndex] = 0.0f;

            var sqrtShortestDistance = Math.Sqrt(shortestSpawnPointDistance);
            var sqrtLongestDistance = Math.Sqrt(longestSpawnPointDistance);

            // Midpoint between the nearest and farthest real distances. For example, squared
            // values of 100 and 900 give roots of 10 and 30, a midpoint of 20 and, after squaring,
            // a threshold of 400.
            var halfDistance = sqrtShortestDistance + ((sqrtLongestDistance - sqrtShortestDistance) / 2.0f);

            halfDistance *= halfDistance;   // Square it up to skip using Math.Sqrt()

            // Find the available spawn points
            var availableIndex = 0;

            for (var i = 0; i < this.spawnPoints.Length; i++)
            {
                // The comparison is strict, so the zeroed entry and the point at the minimum
                // distance never qualify. With the example threshold of 400, a squared distance of
                // 400 is rejected and 401 is accepted.
                if (this.spawnPointDistances[i] > halfDistance)
                {
                    // Greater than 50% of the way from one player to the other
                    this.availableSpawnPoints[availableIndex++] = i;
                }
            }
           
            // Picks uniformly among the qualifying entries and maps the array position back to its
            // level coordinate index.
            return this.spawnPoints[this.availableSpawnPoints[this.random.Next(availableIndex)]];
        }

        /// <summary>
        /// Reset all spawn effects for game over
        /// </summary>
        internal void GameOver()
        {
            // Only the effect sprites are hidden; SpawnActive and the other flags are left
            // unchanged.
            var data = this.Data;
            var number = this.NumberOfItems;
            
            for (var i = 0; i < number; i++)
            {
                this.graphics.SetVisible(data[i].SpawnGraphicsId, false);
            }
        }
        
        /// <summary>
        /// Queues the spawning of the spawn effect for a player
        /// </summary>
        internal void QueueForSpawn(int playerId, int spawnPointIndex)
        {
            var data = this.Data;

            // spawnPointIndex is a level coordinate index, such as the value returned by
            // CalculateSpawnPoint.
            data[playerId].SpawnPointLevelCoordinateIndex = spawnPointIndex;

            // Replaces the player's visible sprite with the spawn effect and restarts the effect
            // from frame 0.
            this.chompyAnimation.SetVisible(data[playerId].ChompyAnimationId, false);
            this.graphics.SetVisible(data[playerId].SpawnGraphicsId, true);

            this.animation.SetCurrentFrame(data[playerId].SpawnAnimationId, 0);

            // Lower points on screen get a larger value, and the small per-player term separates
            // players at the same Y. Example: with a height of 720, Y of 360 and playerId 0, the
            // value is 0.0625 + 0.0001 = 0.0626, giving a layer depth of 0.3374.
            var depth = LevelData.LevelCoordinates[data[playerId].SpawnPointLevelCoordinateIndex].Y * this.positionOffset + ((playerId + 1) / 10000.0f);
            this.graphics.SetLayerDepth(data[playerId].SpawnGraphicsId, 0.4f - depth);

            // Clearing SpawnPlayedOnce and setting SpawnActive makes Update run the
            // hold-then-release sequence again.
            this.Data[playerId].SpawnPlayedOnce = false;
            this.Data[playerId].SpawnActive = true;
        }

        /// <summary>
        /// Update all spawning component objects.
        /// </summary>
        internal void Update(float elapsedTime)
        {
            var data = this.Data;
            var number = this.NumberOfItems;

            for (var i = 0; i < number; i++)
            {
                // While active, the player is pinned to the spawn point every frame. The position
                // and both smoothing endpoints are set, so nothing interpolates it away, and both
                // accelerations are zeroed.
                if (data[i].SpawnActive)
                {
                    var position = LevelData.LevelCoordinates[data[i].SpawnPointLevelCoordinateIndex];

                    this.position.SetPosition(data[i].PositionId, position);
                    this.position.SetSmoothingOldPosition(data[i].PositionId, position);
                    this.position.SetSmoothingNewPosition(data[i].PositionId, position);

                    this.movement.SetInputAcceleration(data[i].MovementId, Vector2.Zero);
                    this.movement.SetAcceleration(data[i].MovementId, Vector2.Zero);

                    var animation = this.animation[data[i].SpawnAnimationId];

                    // The spawn ends only after the animation has been past its midpoint and then
                    // returns to the first half. With 30 frames, frames 16 and above set the flag,
                    // and a later frame of 15 or below ends the spawn.
                    if (animation.CurrentFrame > this.animation[data[i].SpawnAnimationId].NumberOfFrames / 2)
                    {
                        data[i].SpawnPlayedOnce = true;
                    }
                    else if (data[i].SpawnPlayedOnce)
                    {
                        data[i].SpawnActive = false;
                        // On release the player faces along +Y, and its normal animation replaces
                        // the effect.
                        this.movement.SetDirection(data[i].MovementId, new Vector2(0.0f, 1.0f));
                        this.graphics.SetVisible(data[i].SpawnGraphicsId, false);
                        this.chompyAnimation.SetVisible(data[i].ChompyAnimationId, true);
                    }
                }
            }
        }
    }
}
