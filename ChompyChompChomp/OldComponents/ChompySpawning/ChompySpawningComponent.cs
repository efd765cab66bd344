/*
 * Manages the spawn effect and the choice of spawn point for players. Add creates a spawn graphic
 * and animation per player and places the player at an initial spawn point. CalculateSpawnPoint
 * picks a level coordinate away from the player's enemy, QueueForSpawn starts the spawn animation
 * there, and Update pins the player in place until that animation has cycled once. AddSpawnPoints
 * must run before Add or CalculateSpawnPoint, because both read spawnPoints. Entry indices double
 * as player indices into settings.PlayerSettings and spawnPoints.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning
{
	internal sealed class ChompySpawningComponent : Component<ChompySpawningData>
	{
		#region Fields

		private readonly SpriteSheetAnimationComponent animation;
		private readonly ChompyAnimationComponent chompyAnimation;
		private readonly ChompyTargetComponent chompyTarget;
		private readonly FloatyStuffComponent floatyStuff;
		private readonly Graphics2DComponent graphics;
		private readonly MovementComponent movement;
		private readonly PickUpsComponent pickUps;
		private readonly Position2DComponent position;
		/// <summary>
		/// Scale that turns a Y coordinate into a layer-depth offset; with a screen height of 720
		/// it is 1/5760, so Y = 360 adds 0.0625.
		/// </summary>
		private readonly float positionOffset;
		private readonly Random random;
		private readonly ChompyChompChompSettings settings;

		/// <summary>
		/// Scratch buffers reused by every CalculateSpawnPoint call, sized to the spawn point count
		/// in AddSpawnPoints.
		/// </summary>
		private int[] availableSpawnPoints;
		private float[] spawnPointDistances;
		private int[] spawnPoints;

		#endregion

		#region Con-/Destructors

		internal ChompySpawningComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds,
			Position2DComponent position, Graphics2DComponent graphics, SpriteSheetAnimationComponent animation,
			MovementComponent movement, ChompyAnimationComponent chompyAnimation, ChompyTargetComponent chompyTarget,
			FloatyStuffComponent floatyStuff, PickUpsComponent pickUps)
		{
			this.settings = settings;
			this.position = position;
			this.graphics = graphics;
			this.animation = animation;
			this.movement = movement;
			this.chompyAnimation = chompyAnimation;
			this.chompyTarget = chompyTarget;
			this.floatyStuff = floatyStuff;
			this.pickUps = pickUps;

			positionOffset = 1f/(8f*screenBounds.Height);
			// Seeded from the clock ticks truncated to int.
			random = new Random((int) DateTime.Now.Ticks);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initial placement uses spawnPoints[index], where index is the returned entry index, so
		/// there must be at least as many spawn points as players added. The sprite sheet row is
		/// chosen by playerId, at 256 pixels per row. The floating text of local players shows the
		/// difficulty followed by the name; other players show the name only.
		/// </summary>
		internal int Add(int playerId, int positionId, int movementId, int chompyAnimationId, int chompyTargetId,
			int floatyStuffId, Vector2 offset)
		{
			int spawnGraphicsId = graphics.Add("Textures/Players/Spawn", positionId, 0.4f);
			int spawnAnimationId = animation.Add(spawnGraphicsId, 1f/30f, 108, 128,
				new Rectangle(0, 256*playerId, 1620, 256));
			graphics.SetOffset(spawnGraphicsId, offset);
			animation.SetCurrentFrame(spawnAnimationId, 7);
			int index = AddComponentData(new ChompySpawningData(positionId, movementId, chompyAnimationId,
				chompyTargetId, floatyStuffId, spawnGraphicsId, spawnAnimationId));
			Data[index].SpawnPointLevelCoordinateIndex = spawnPoints[index];
			position.SetPosition(Data[index].PositionId, LevelData.LevelCoordinates[spawnPoints[index]]);
			if (settings.PlayerSettings[index].PlayerType == PlayerType.Local)
			{
				floatyStuff.SpawnFloatyText(Data[index].FloatyStuffId,
					settings.GameConfiguration.Difficulty + " " + settings.PlayerSettings[index].Name);
			}
			else
			{
				floatyStuff.SpawnFloatyText(Data[index].FloatyStuffId, settings.PlayerSettings[index].Name);
			}
			return index;
		}

		internal void AddSpawnPoints(int[] newSpawnPoints)
		{
			spawnPoints = newSpawnPoints;
			spawnPointDistances = new float[spawnPoints.Length];
			availableSpawnPoints = new int[spawnPoints.Length];
		}

		/// <summary>
		/// Returns a level coordinate index, not a slot in spawnPoints; QueueForSpawn expects that
		/// value.
		/// </summary>
		internal int CalculateSpawnPoint(int playerId)
		{
			ChompyTargetData playerTarget = chompyTarget[Data[playerId].ChompyTargetId];
			Vector2 playerEnemyPosition = position[chompyTarget[playerTarget.Enemy].PositionId].CurrentPosition;
			Vector2 playerTargetPosition = position[chompyTarget[playerTarget.Target].PositionId].CurrentPosition;
			float distanceSquared = float.PositiveInfinity;
			int spawnPointIndex = 0;
			float closestDistanceSquared = float.PositiveInfinity;
			float furthestDistanceSquared = 0;

			int index;
			float distanceToTargetSquared, distanceToEnemySquared;
			// One pass records each spawn point's squared distance to the enemy, the closest and
			// farthest of those distances, and the spawn point nearest the player's target.
			for (index = 0; index < spawnPoints.Length; index++)
			{
				distanceToTargetSquared = Vector2.DistanceSquared(playerTargetPosition, LevelData.LevelCoordinates[spawnPoints[index]]);
				if (distanceToTargetSquared < distanceSquared)
				{
					distanceSquared = distanceToTargetSquared;
					spawnPointIndex = index;
				}
				distanceToEnemySquared = Vector2.DistanceSquared(playerEnemyPosition, LevelData.LevelCoordinates[spawnPoints[index]]);
				if (distanceToEnemySquared < closestDistanceSquared)
				{
					closestDistanceSquared = distanceToEnemySquared;
				}
				if (distanceToEnemySquared > furthestDistanceSquared)
				{
					furthestDistanceSquared = distanceToEnemySquared;
				}
				spawnPointDistances[index] = distanceToEnemySquared;
			}
			// Zeroing the entry nearest the target keeps it out of the candidates, because the
			// threshold is never negative and the test below is strict.
			spawnPointDistances[spawnPointIndex] = 0;

			//find spawn points that are at least half way to the enemy
			double closestDistance = Math.Sqrt(closestDistanceSquared);
			double furthestDistance = Math.Sqrt(furthestDistanceSquared);
			// The threshold is halfway between the closest and farthest enemy distances,
			// unsquared, then squared to compare with the stored values: closest 100 and farthest
			// 500 give 300, which is 90000.
			double distanceCheck = closestDistance + (furthestDistance - closestDistance)/2;
			distanceCheck *= distanceCheck;
			int foundIndex = 0;

			for (int i = 0; i < spawnPoints.Length; i++)
			{
				if (spawnPointDistances[i] > distanceCheck)
				{
					availableSpawnPoints[foundIndex++] = i;
				}
			}

			// If no point passes, foundIndex is 0 and Random.Next(0) returns 0, so the result uses
			// whatever availableSpawnPoints[0] holds from an earlier call, or 0 at first.
			return spawnPoints[availableSpawnPoints[random.Next(foundIndex)]];
		}

		internal void GameOver()
		{
			ChompySpawningData[] localData = Data;
			int numberOfItems = NumberOfItems;
			for (int index = 0; index < numberOfItems; index++)
			{
				graphics.SetVisible(localData[index].SpawnGraphicsId, false);
			}
		}

		/// <summary>
		/// spawnPointIndex is stored as a level coordinate index, the value CalculateSpawnPoint
		/// returns. The chompy is hidden and the spawn animation restarts at frame 0.
		/// </summary>
		internal void QueueForSpawn(int playerId, int spawnPointIndex)
		{
			ChompySpawningData[] localData = Data;
			localData[playerId].SpawnPointLevelCoordinateIndex = spawnPointIndex;
			chompyAnimation.SetVisible(localData[playerId].ChompyAnimationId, false);
			graphics.SetVisible(localData[playerId].SpawnGraphicsId, true);
			animation.SetCurrentFrame(localData[playerId].SpawnAnimationId, 0);
			// Points lower on screen get a smaller depth below 0.4, and each player adds (playerId
			// + 1)/10000 so overlapping spawns do not share a depth: with the 1/5760 scale, Y =
			// 360 and player 0 give 0.4 - 0.0626 = 0.3374.
			float layerDepth = LevelData.LevelCoordinates[localData[playerId].SpawnPointLevelCoordinateIndex].Y*positionOffset +
				(playerId + 1)/10000f;
			graphics.SetLayerDepth(localData[playerId].SpawnGraphicsId, 0.4f - layerDepth);
			localData[playerId].SpawnPlayedOnce = false;
			localData[playerId].SpawnActive = true;
		}

		internal void Update(float elapsedTime)
		{
			ChompySpawningData[] localData = Data;
			int numberOfItems = NumberOfItems;
			for (int index = 0; index < numberOfItems; index++)
			{
				if (localData[index].SpawnActive)
				{
					// Invincibility is re-applied on every frame the spawn is active.
					if (settings.GameConfiguration.SpawnInvincible)
					{
						pickUps.PlayerSpawnInvincible(index);
					}

					// Position, both smoothing positions and both accelerations are reset each
					// frame, so nothing can move the player off the spawn point until the spawn
					// finishes.
					Vector2 levelPosition = LevelData.LevelCoordinates[localData[index].SpawnPointLevelCoordinateIndex];
					position.SetPosition(localData[index].PositionId, levelPosition);
					position.SetSmoothingOldPosition(localData[index].PositionId, levelPosition);
					position.SetSmoothingNewPosition(localData[index].PositionId, levelPosition);
					movement.SetInputAcceleration(localData[index].MovementId, Vector2.Zero);
					movement.SetAcceleration(localData[index].MovementId, Vector2.Zero);
					SpriteSheetAnimationData animationData = animation[localData[index].SpawnAnimationId];

					// The spawn completes when the frame passes the midpoint and then returns to
					// the first half. With 15 frames (half = 7 by integer division), frames 8 to
					// 14 set the flag and the wrap back to 0 ends the spawn; starting at frame 0
					// with the flag cleared keeps it waiting.
					if (animationData.CurrentFrame > animation[localData[index].SpawnAnimationId].NumberOfFrames/2)
					{
						localData[index].SpawnPlayedOnce = true;
					}
					else
					{
						if (localData[index].SpawnPlayedOnce)
						{
							localData[index].SpawnActive = false;
							// The chompy reappears facing (0, 1).
							movement.SetDirection(localData[index].MovementId, new Vector2(0, 1));
							graphics.SetVisible(localData[index].SpawnGraphicsId, false);
							chompyAnimation.SetVisible(localData[index].ChompyAnimationId, true);
						}
					}
				}
			}
		}

		#endregion
	}
}
