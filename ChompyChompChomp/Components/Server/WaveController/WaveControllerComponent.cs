/*
 * Runs the wave cycle. It detects that all blobbidies are gone and spawns end spots for the
 * players, then waits until every end trigger has fired. After that it picks the next normal or
 * bonus wave, walks players to their new spawn points, and counts down the staged spawning. A run
 * of perfect waves equal to the required count switches to a bonus wave. Each full pass through
 * the normal waves raises that required count by one. Flags on the data tell other components when
 * to spawn the level, the blobbidies and the new wave.
 */
using System;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount;
using LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger;
using LorlaZa.ChompyChompChomp.Components.Entity.WaveEndSpot;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Worlds.Evade;
using LorlaZa.ChompyChompChomp.Levels;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveController {
	/// <summary>
	/// Holds the state for one wave cycle. NextRound and NextBonusRound are indexes into the two
	/// wave arrays, and WaveEndTime is the countdown in seconds.
	/// </summary>
	internal struct WaveControllerData {
		internal readonly WaveData[] BonusWaveData;
		internal readonly WaveData[] WaveData;

		internal Int32 NextRound;
		internal WaveData CurrentWaveData;
		internal Boolean NewWave;
		internal Boolean NewWavePending;
		internal Boolean PerfectWave;
		internal Int32 PerfectWaves;
		internal Boolean SpawnBlobbidees;
		internal Boolean SpawnLevel;
		internal Single WaveEndTime;
		internal Boolean WaveEndTriggered;
		internal Boolean WaveEndTriggeredOnce;
		internal Int32 NextBonusRound;
		internal Boolean BonusRound;
		internal Int32 PerfectRoundsNeededForBonus;
		internal Boolean Walking;

		/// <summary>
		/// The normal wave array must not be empty. NewWavePending starts true, so the first update
		/// goes straight into ending the wave and loading wave data.
		/// </summary>
		internal WaveControllerData(WaveData[] waveData, WaveData[] bonusWaveData) {
			this.WaveData = waveData;
			this.BonusWaveData = bonusWaveData;
			this.NewWave = false;
			this.NewWavePending = true;
			this.NextRound = 0;
			this.NextBonusRound = 0;
			this.CurrentWaveData = this.WaveData[0];
			this.WaveEndTriggered = false;
			this.WaveEndTime = 1.5f;
			this.WaveEndTriggeredOnce = false;
			this.SpawnLevel = false;
			this.SpawnBlobbidees = false;
			this.PerfectWaves = 0;
			this.PerfectWave = false;
			this.BonusRound = false;
			this.PerfectRoundsNeededForBonus = 2;
			this.Walking = false;
		}
	} // WaveControllerData

	internal sealed class WaveControllerComponent : ServerComponent<WaveControllerData> {
		internal WaveControllerComponent(GameData gameData) : base(gameData) {
		}

		/// <summary>
		/// Nothing advances, not even the end-of-wave walk, once the world timer has reached zero.
		/// </summary>
		internal void Update(Single elapsedTime) {
			if( this.GameData.Get<TimerData>(this.GameData.WorldEntityId).Data.TimeLeft <= 0 ) {
				return;
			}
			foreach( DataItem<WaveControllerData> item in this.Data ) {
				// These two flags only stay true for the update that sets them.
				item.Data.NewWave = false;
				item.Data.WaveEndTriggeredOnce = false;
				#region Create new wave
				// A wave counts as finished when the blobbidy count is zero and no wave end is
				// already pending or running.
				if( this.GameData.Get<BlobbidyCountData>(this.GameData.WorldEntityId).Data.Count == 0 &&
				    item.Data.NewWavePending == false && item.Data.WaveEndTriggered == false ) {
					item.Data.NewWavePending = true;

					if( item.Data.BonusRound == true ) {
						DataItem<BonusRoundTimerData> bonusRoundData =
							GameData.Get<BonusRoundTimerData>(GameData.WorldEntityId);
						// A bonus wave cleared with no blobbidies auto-destroyed ends the bonus
						// timer and credits every player.
						if( bonusRoundData.Data.AutoDestroyedBlobbideeCount == 0 ) {
							bonusRoundData.Data.TimeLeft = 0.0f;
							foreach( DataItem<PlayerData> player in GameData.GetAllData<PlayerData>() ) {
								GameData.Get<PointsData>(player.Data.EntityId).Data.ClearedBonusLevel();
							}
						}
					}
					else {
						foreach( DataItem<PlayerData> player in GameData.GetAllData<PlayerData>() ) {
							// End spots are placed at the current level's end point for each
							// player's data index.
							GameData.EntityFactory<WaveEndSpotEntity>().Create(LevelData.LevelCoordinates[item.Data.CurrentWaveData.Level.EndPoints[player.Data.DataIndex]],
								player.Data.EntityId, player.Data.DataIndex);
						}
					}
				}
				#endregion Create new wave

				#region End wave
				// The wave ends only when every end trigger has fired. With no triggers, as after
				// a bonus wave, this happens at once.
				if( item.Data.NewWavePending == true ) {
					item.Data.WaveEndTriggered = true;
					foreach( DataItem<WaveEndTriggerData> trigger in this.GameData.GetAllData<WaveEndTriggerData>() ) {
						if( trigger.Data.Triggered == false ) {
							item.Data.WaveEndTriggered = false;
						}
					}
					if( item.Data.WaveEndTriggered == true ) {
						DataItem<TimerData> timer = this.GameData.Get<TimerData>(this.GameData.WorldEntityId);
						timer.Data.Running = false;
						item.Data.WaveEndTriggeredOnce = true;

						foreach( DataItem<WaveEndTriggerData> trigger in this.GameData.GetAllData<WaveEndTriggerData>() ) {
							trigger.Data.EntityId.DestroyEntity();
						}

						item.Data.NewWavePending = false;
						item.Data.Walking = true;

						#region Bonus round
						if( item.Data.BonusRound == false ) {
							// The time bonus is read from the entry at NextRound, before the
							// normal branch below advances it. Bonus waves leave the perfect
							// streak unchanged.
							timer.Data.IncreaseTime(item.Data.WaveData[item.Data.NextRound].TimeBonus);
							if( item.Data.PerfectWave ) {
								item.Data.PerfectWaves += 1;
							}
							else {
								item.Data.PerfectWaves = 0;
							}
						}

						// After a bonus, the streak is reset to 0, so the next end always loads a
						// normal wave. Bonus waves are taken in turn: with 3 bonus waves and
						// NextBonusRound at 2, wave 2 loads and the index wraps to 0.
						if( item.Data.PerfectWaves == item.Data.PerfectRoundsNeededForBonus ) {
							item.Data.WaveEndTime = 4.0f;
							item.Data.PerfectWaves = 0;
							item.Data.CurrentWaveData = item.Data.BonusWaveData[item.Data.NextBonusRound];
							item.Data.NextBonusRound = (item.Data.NextBonusRound + 1) % item.Data.BonusWaveData.Length;

							item.Data.BonusRound = true;
							Int32 type = item.Data.CurrentWaveData.Level.Blobbidies[0].Type;
							foreach( DataItem<PlayerData> player in this.GameData.GetAllData<PlayerData>() ) {
								DataItem<ChompingTargetData> targetData =
									this.GameData.Get<ChompingTargetData>(player.Data.EntityId);
								// Players whose target type differs from the bonus level's first
								// blobbidy type are told to switch targets.
								if( targetData.Data.TargetType1 != type ) {
									this.GameData.Get<ChompingTargetChangeData>(player.Data.EntityId).Data.
										TargetChanging = true;
									this.GameData.Get<ChompingVictimTypeChangeData>(player.Data.EntityId).Data.
										TypeChanged = true;
								}
							}
						}
						else {
							item.Data.WaveEndTime = 2.0f;
							item.Data.CurrentWaveData = item.Data.WaveData[item.Data.NextRound];
							item.Data.NextRound += 1;
							// After the last normal wave the index wraps to 0, and one more
							// perfect wave is needed for a bonus. For example, with 5 waves,
							// loading wave 4 sets NextRound to 0 and the requirement goes from 2
							// to 3.
							if( item.Data.NextRound == item.Data.WaveData.Length ) {
								item.Data.NextRound -= item.Data.WaveData.Length;
								item.Data.PerfectRoundsNeededForBonus += 1;
							}
							item.Data.BonusRound = false;
						}
						#endregion Bonus round
						// PerfectWave starts true for each new wave.
						item.Data.PerfectWave = true;
					} // waveEndTriggered
				} // newWavePending
				#endregion End wave

				if( item.Data.WaveEndTriggered ) {
					#region Move players
					// Walking stays true until every player has reached the new level's spawn
					// point for its data index.
					if( item.Data.Walking ) {
						item.Data.Walking = false;
						foreach( DataItem<PlayerData> player in this.GameData.GetAllData<PlayerData>() ) {
							Vector2 endPoint = LevelData.LevelCoordinates[item.Data.CurrentWaveData.Level.SpawnPoints
								[player.Data.DataIndex]];
							DataItem<PositionData> position =
								this.GameData.Get<PositionData>(player.Data.EntityId);
							Single distanceSquared;
							Vector2.DistanceSquared(ref endPoint, ref position.Data.Position, out distanceSquared);

							Vector2 acceleration = endPoint - position.Data.Position;
							// A zero offset is not normalized, because normalizing a zero-length
							// vector would give NaN.
							if( acceleration.X != 0 || acceleration.Y != 0 ) {
								acceleration.Normalize();
							}
							// Each step covers 500 pixels per second. For example, at 0.02 seconds
							// a step is 10 pixels, and a player within 10 pixels (100 squared)
							// snaps onto the point.
							acceleration *= 500 * elapsedTime;

							if( distanceSquared <= acceleration.LengthSquared() ) {
								position.Data.Position = endPoint;
							}
							else {
								DataItem<MovementControllerData> controller =
									this.GameData.Get<MovementControllerData>(player.Data.EntityId);
								controller.Data.RequestedAcceleration = acceleration;
								this.GameData.Get<MovementData>(player.Data.EntityId).Data.PixelsPerSecond =
									500.0f;
								item.Data.Walking = true;
								// The countdown is kept at 1.6 or more while walking, so it starts
								// above the 1.5 level-spawn stage.
								if( item.Data.WaveEndTime < 1.6f ) {
									item.Data.WaveEndTime = 1.6f;
								}
							}
						}
					}
					if( item.Data.Walking == false ) {
						item.Data.WaveEndTime -= elapsedTime;
					}
					#endregion Move players

					// Only one stage fires per update. If the time drops from 1.6 to 0.9 in a
					// single step, the level spawn flag is set now and the blobbidy flag on the
					// next update.
					if( item.Data.SpawnLevel == false && item.Data.WaveEndTime <= 1.5f ) {
						item.Data.SpawnLevel = true;
					}
					else if( item.Data.SpawnBlobbidees == false && item.Data.WaveEndTime <= 1.0f ) {
						item.Data.SpawnBlobbidees = true;
					}
					else if( item.Data.WaveEndTime <= 0.0f ) {
						item.Data.NewWave = true;
						item.Data.WaveEndTriggered = false;
						item.Data.SpawnLevel = false;
						item.Data.SpawnBlobbidees = false;

						// The world timer resumes only for normal waves, because bonus waves run
						// on the bonus timer.
						GameData.Get<TimerData>(GameData.WorldEntityId).Data.Running =
							!item.Data.BonusRound;
					}
				}
			} // foreach data
		}
	} // WaveControllerComponent
} // LorlaZa.ChompyChompChomp.Components.Server.WaveController
