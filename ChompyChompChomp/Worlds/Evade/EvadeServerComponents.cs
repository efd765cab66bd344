/*
 * Creates the server-side components of the Evade world and drives them once per frame. The
 * constructor adds each component to world.Server, giving every one world.GameData, and keeps the
 * returned references in readonly fields. Only the collision component takes extra input, a bounds
 * rectangle derived from the world's width and height. Update turns the frame's GameTime into
 * elapsed and total seconds and calls the components in one fixed sequence: spawning, control and
 * movement disabling first, then movement, collision, chomping, pick-up effects and timers, with
 * the destruction steps last. Reordering the calls can change which results each component sees
 * within a frame.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Components.Server.Collision;
using LorlaZa.ChompyChompChomp.Components.Server.BlockDestroyer;
using LorlaZa.ChompyChompChomp.Components.Server.TimedDestruction;
using LorlaZa.ChompyChompChomp.Components.Server.Invincibility;
using LorlaZa.ChompyChompChomp.Components.Server.DisableMovement;
using LorlaZa.ChompyChompChomp.Components.Server.Direction;
using LorlaZa.ChompyChompChomp.Components.Server.LevelSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Components.Server.HumanController;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Components.Server.LevelDestroyer;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingStun;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.Velocity;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndDestruction;
using LorlaZa.ChompyChompChomp.Components.Server.Chomping;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingDeath;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingPoints;
using LorlaZa.ChompyChompChomp.Components.Server.ChompySpawning;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPoints;
using LorlaZa.ChompyChompChomp.Components.Server.QueenBlobbidyController;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyController;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCollision;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidySpawning;
using LorlaZa.ChompyChompChomp.Components.Server.TimeBonus;
using LorlaZa.ChompyChompChomp.Components.Server.PoisonEffect;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseEffect;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
using LorlaZa.ChompyChompChomp.Components.Server.TimePenalty;
using LorlaZa.ChompyChompChomp.Components.Server.SlowDown;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpCombinationSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.AttractRepel;
using LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndPendingDestruction;
using LorlaZa.ChompyChompChomp.Components.Server.BonusLevelEndDestruction;
using LorlaZa.ChompyChompChomp.Components.Server.Freeze;
using LorlaZa.ChompyChompChomp.Components.Server.PoisonActivator;
using LorlaZa.ChompyChompChomp.Components.Server.StaticCollision;
using LorlaZa.ChompyChompChomp.Components.Server.BonusPoints;
using LorlaZa.ChompyChompChomp.Components.Server.PointsMultiplier;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndDisableMovement;
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
	/// <summary>
	/// Holds nothing but component references, so that Update can call the components in its own
	/// fixed order.
	/// </summary>
	internal sealed class EvadeServerComponents
	{
		/// <summary>
		/// Each of these is assigned once in the constructor from the value world.Server.Add
		/// returns and, being readonly, is never reassigned.
		/// </summary>
		private readonly BlobbidyCollisionComponent blobbidyCollision;
		private readonly BlobbidyControllerComponent blobbidyController;
		private readonly BlobbidyCountComponent blobbidyCount;
		private readonly BlobbidySpawningComponent blobbidySpawning;
		private readonly BlockDestroyerComponent blockDestroyer;
		private readonly BonusPointsComponent bonusPoints;
		private readonly ChompPauseComponent chompPause;
		private readonly ChompPauseEffectComponent chompPauseEffect;
		private readonly ChompingComponent chomping;
		private readonly ChompingDeathComponent chompingDeath;
		private readonly ChompingPointsComponent chompingPoints;
		private readonly ChompingStunComponent chompingStun;
		private readonly ChompingTargetComponent chompingTarget;
		private readonly ChompingTargetChangeComponent chompingTargetChange;
		private readonly ChompingVictimComponent chompingVictim;
		private readonly ChompingVictimTypeChangeComponent chompingVictimTypeChange;
		private readonly ChompySpawningComponent chompySpawning;
		private readonly CollisionComponent collision;
		private readonly DirectionComponent direction;
		private readonly DisableMovementComponent disableMovement;
		private readonly HumanControllerComponent humanController;
		private readonly LevelDestroyerComponent levelDestroyer;
		private readonly LevelSpawningComponent levelSpawning;
		private readonly MovementComponent movement;
		private readonly MovementControllerComponent movementController;
		private readonly PickUpCombinationSpawningComponent pickUpCombinationSpawning;
		private readonly PickUpPickerUpperComponent pickUpPickerUpper;
		private readonly PickUpPointsComponent pickUpPoints;
		private readonly PickUpSpawningComponent pickUpSpawning;
		private readonly PickUpsComponent pickUps;
		private readonly PlayerComponent playersComponent;
		private readonly PointsComponent points;
		private readonly PointsMultiplierComponent pointsMultiplier;
		private readonly PoisonEffectComponent poisonEffect;
		private readonly PositionComponent position;
		private readonly QueenBlobbidyControllerComponent queenBlobbidyController;
		private readonly SlowDownComponent slowDown;
		private readonly StaticCollisionComponent staticCollision;
		private readonly TimeBonusEffectComponent timeBonusEffect;
		private readonly TimePenaltyComponent timePenalty;
		private readonly TimedDestructionComponent timedDestruction;
		private readonly TimerComponent timer;
		private readonly VelocityComponent velocity;
		private readonly WaveControllerComponent waveController;
		private readonly WaveEndDestructionComponent waveEndDestruction;
		private readonly WaveEndDisableMovementComponent waveEndDisableMovement;
		private readonly WaveEndTriggerComponent waveEndTrigger;
		private readonly AttractRepelComponent attractRepel;
		private readonly InvincibilityComponent invincibility;
		private readonly FreezeComponent freeze;
		private readonly BonusRoundTimerComponent bonusRoundTimer;
		private readonly WaveEndPendingDestructionComponent waveEndPendingDestruction;
		private readonly BonusLevelEndDestructionComponent bonusLevelEndDestruction;
		private readonly PoisonActivatorComponent poisonActivator;

		/// <summary>
		/// width and height are read only for the collision bounds; apart from that, every
		/// component receives the same world.GameData.
		/// </summary>
		internal EvadeServerComponents(World world, int width, int height)
		{
			//Add core components
			position = world.Server.Add(new PositionComponent(world.GameData));
			timer = world.Server.Add(new TimerComponent(world.GameData));

			//Add player control components
			humanController = world.Server.Add(new HumanControllerComponent(world.GameData));
			movementController = world.Server.Add(new MovementControllerComponent(world.GameData));
			velocity = world.Server.Add(new VelocityComponent(world.GameData));
			movement = world.Server.Add(new MovementComponent(world.GameData));
			// XNA's Rectangle takes x, y, width and height, so an 800 by 600 world gives bounds
			// starting at (101, 122) that are 700 wide and 539 high.
			collision = world.Server.Add(new CollisionComponent(world.GameData,
					new Rectangle(101, 122, width - 100, height - 61)));
			chompingTargetChange = world.Server.Add(new ChompingTargetChangeComponent(world.GameData));
			chompingTarget = world.Server.Add(new ChompingTargetComponent(world.GameData));

			//Add the Chompy and blobbidy spawning
			blobbidyCount = world.Server.Add(new BlobbidyCountComponent(world.GameData));
			blobbidySpawning = world.Server.Add(new BlobbidySpawningComponent(world.GameData));
			// Chomping, victim, death and points are registered together here, but Update calls
			// them in a different sequence further down.
			chomping = world.Server.Add(new ChompingComponent(world.GameData));
			chompingVictim = world.Server.Add(new ChompingVictimComponent(world.GameData));
			chompingDeath = world.Server.Add(new ChompingDeathComponent(world.GameData));
			points = world.Server.Add(new PointsComponent(world.GameData));
			chompingPoints = world.Server.Add(new ChompingPointsComponent(world.GameData));
			blobbidyController = world.Server.Add(new BlobbidyControllerComponent(world.GameData));
			direction = world.Server.Add(new DirectionComponent(world.GameData));
			chompingStun = world.Server.Add(new ChompingStunComponent(world.GameData));
			disableMovement = world.Server.Add(new DisableMovementComponent(world.GameData));
			chompingVictimTypeChange = world.Server.Add(new ChompingVictimTypeChangeComponent(world.GameData));
			chompySpawning = world.Server.Add(new ChompySpawningComponent(world.GameData));
			blobbidyCollision = world.Server.Add(new BlobbidyCollisionComponent(world.GameData));

			//Add the pick ups
			pickUpSpawning = world.Server.Add(new PickUpSpawningComponent(world.GameData));
			pickUps = world.Server.Add(new PickUpsComponent(world.GameData));
			pickUpPickerUpper = world.Server.Add(new PickUpPickerUpperComponent(world.GameData));

			//Add the pick ups effects
			pointsMultiplier = world.Server.Add(new PointsMultiplierComponent(world.GameData));
			bonusPoints = world.Server.Add(new BonusPointsComponent(world.GameData));
			timedDestruction = world.Server.Add(new TimedDestructionComponent(world.GameData));

			//Add the wave control bits
			waveController = world.Server.Add(new WaveControllerComponent(world.GameData));
			staticCollision = world.Server.Add(new StaticCollisionComponent(world.GameData));
			pickUpPoints = world.Server.Add(new PickUpPointsComponent(world.GameData));

			//Add the level spawning bits
			levelSpawning = world.Server.Add(new LevelSpawningComponent(world.GameData));
			levelDestroyer = world.Server.Add(new LevelDestroyerComponent(world.GameData));
			playersComponent = world.Server.Add(new PlayerComponent(world.GameData));

			//Add the wave spawning bits
			waveEndTrigger = world.Server.Add(new WaveEndTriggerComponent(world.GameData));
			blockDestroyer = world.Server.Add(new BlockDestroyerComponent(world.GameData));
			timePenalty = world.Server.Add(new TimePenaltyComponent(world.GameData));
			slowDown = world.Server.Add(new SlowDownComponent(world.GameData));
			waveEndDisableMovement = world.Server.Add(new WaveEndDisableMovementComponent(world.GameData));
			waveEndDestruction = world.Server.Add(new WaveEndDestructionComponent(world.GameData));
			timeBonusEffect = world.Server.Add(new TimeBonusEffectComponent(world.GameData));
			poisonEffect = world.Server.Add(new PoisonEffectComponent(world.GameData));
			chompPause = world.Server.Add(new ChompPauseComponent(world.GameData));
			chompPauseEffect = world.Server.Add(new ChompPauseEffectComponent(world.GameData));
			pickUpCombinationSpawning = world.Server.Add(new PickUpCombinationSpawningComponent(world.GameData));
			queenBlobbidyController = world.Server.Add(new QueenBlobbidyControllerComponent(world.GameData));
			attractRepel = world.Server.Add(new AttractRepelComponent(world.GameData));
			invincibility = world.Server.Add(new InvincibilityComponent(world.GameData));
			freeze = world.Server.Add(new FreezeComponent(world.GameData));
			bonusRoundTimer = world.Server.Add(new BonusRoundTimerComponent(world.GameData));
			waveEndPendingDestruction = world.Server.Add(new WaveEndPendingDestructionComponent(world.GameData));
			bonusLevelEndDestruction = world.Server.Add(new BonusLevelEndDestructionComponent(world.GameData));
			poisonActivator = world.Server.Add(new PoisonActivatorComponent(world.GameData));
		}

		/// <summary>
		/// Expects one call per frame with the game's GameTime; nothing here skips or gates a step,
		/// so pausing has to happen outside this method or inside the components.
		/// </summary>
		internal void Update(GameTime gameTime)
		{
			// Seconds since the previous frame, about 0.0167 at 60 frames per second; handed to
			// each component whose step depends on elapsed time.
			float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// Seconds since the game started; only timer receives it, so timer works from this
			// running total while the others take the per-frame delta.
			float time = (float)gameTime.TotalGameTime.TotalSeconds;

			//---------------------------------------------------------
			// TIMING CRITICAL
			//---------------------------------------------------------
			levelSpawning.Update();
			chompySpawning.Update();
			blobbidySpawning.Update();
			pickUpSpawning.Update(seconds);
			points.Update();
			position.Update();
			// Human input and wave control run here, ahead of the controllers and movement steps
			// below, so their results feed into the same frame.
			humanController.Update();
			waveController.Update(seconds);
			chompingTargetChange.Update();
			chompingVictimTypeChange.Update();
			queenBlobbidyController.Update(seconds);
			blobbidyController.Update();
			slowDown.Update(seconds);
			disableMovement.Update(seconds);
			// Both movement disablers finish in this first group, so a disable set this frame is
			// in place before velocity and movement run further down.
			waveEndDisableMovement.Update();

			//---------------------------------------------------------
			// NOT TIMING CRITICAL
			//---------------------------------------------------------
			waveEndTrigger.Update(seconds);
			chompPauseEffect.Update();
			// Controller, poison, velocity and movement run in this sequence, so any value an
			// earlier one writes is seen by the later ones this frame instead of the next;
			// swapping them delays an effect by one frame.
			movementController.Update();
			poisonEffect.Update(seconds);
			velocity.Update(seconds);
			movement.Update(seconds);
			direction.Update();
			// Both collision passes follow movement, so they work on whatever movement has just
			// written this frame.
			blobbidyCollision.Update();
			collision.Update();
			// The chomping steps follow collision in a fixed chain of victim, chomping, pick-up
			// combination spawning, pause, stun, points and then death, each seeing what the
			// earlier ones wrote this frame.
			chompingVictim.Update();
			chomping.Update();
			pickUpCombinationSpawning.Update();
			chompPause.Update(seconds);
			chompingStun.Update();
			chompingPoints.Update();
			chompingDeath.Update();
			timePenalty.Update();
			// Picking up comes before the effect components that follow it, from poisonActivator
			// to timeBonusEffect, so an item taken this frame can be acted on in the same frame.
			pickUpPickerUpper.Update();
			poisonActivator.Update();
			freeze.Update(seconds);
			invincibility.Update(seconds);
			attractRepel.Update();
			pointsMultiplier.Update();
			bonusPoints.Update();
			timeBonusEffect.Update();
			timer.Update(time);
			pickUps.Update();
			// bonusRoundTimer and timedDestruction count with the frame delta, so their timing
			// follows elapsed time rather than the number of frames.
			bonusRoundTimer.Update(seconds);
			timedDestruction.Update(seconds);
			// Level, block and wave-end destruction close the frame after every other component
			// has run, so no earlier step this frame works on anything these steps go on to
			// remove.
			levelDestroyer.Update();
			blockDestroyer.Update();
			waveEndPendingDestruction.Update();
			waveEndDestruction.Update();
			// The only destruction step that is given the frame delta, and the last call of the
			// frame.
			bonusLevelEndDestruction.Update(seconds);
		}
	}
}
