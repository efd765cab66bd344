/*
 * Builds, animates and tears down the player "chompy" entities. Create attaches a fixed set of
 * server-side game data to an entity, sets up its sprite, spawn animation, spotlight and
 * dizzy-star visuals, and stores their handles in a per-entity ChompyData record. Update runs over
 * every record each frame: it copies the score into settings and picks an animation status and one
 * of 16 direction frames from server state. It also turns points, poison, invincibility,
 * attract/repel, target-change and chomp-pause state into floaty text, tint, alpha, sounds and
 * animation activity. OnDestroy flags the entity for respawn with its current target index, fires
 * vibration, shake and a splat, then removes the client objects Create made.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.AttractEffect;
using LorlaZa.ChompyChompChomp.Components.Client.GamePadVibration;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Client.ScreenShake;
using LorlaZa.ChompyChompChomp.Components.Entity.FloatyText;
using LorlaZa.ChompyChompChomp.Components.Entity.Splat;
using LorlaZa.ChompyChompChomp.Components.Server.AttractRepel;
using LorlaZa.ChompyChompChomp.Components.Server.BonusPoints;
using LorlaZa.ChompyChompChomp.Components.Server.Chomping;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingDeath;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingPoints;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseEffect;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.ChompySpawning;
using LorlaZa.ChompyChompChomp.Components.Server.Collision;
using LorlaZa.ChompyChompChomp.Components.Server.DisableMovement;
using LorlaZa.ChompyChompChomp.Components.Server.Direction;
using LorlaZa.ChompyChompChomp.Components.Server.HumanController;
using LorlaZa.ChompyChompChomp.Components.Server.Invincibility;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpCombinationSpawning;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.PointsMultiplier;
using LorlaZa.ChompyChompChomp.Components.Server.PoisonActivator;
using LorlaZa.ChompyChompChomp.Components.Server.PoisonEffect;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.TimeBonus;
using LorlaZa.ChompyChompChomp.Components.Server.TimePenalty;
using LorlaZa.ChompyChompChomp.Components.Server.Velocity;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndDisableMovement;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;
using LorlaZa.SandwichFramework.Resources;
using Chomping = LorlaZa.ChompyChompChomp.Components.Server.Chomping.ChompingData;
using Direction = LorlaZa.ChompyChompChomp.Components.Server.Direction.DirectionData;
using Points = LorlaZa.ChompyChompChomp.Components.Server.Points.PointsData;
using Position = LorlaZa.ChompyChompChomp.Components.Server.Position.PositionData;
using Velocity = LorlaZa.ChompyChompChomp.Components.Server.Velocity.VelocityData;
using WaveControllerData = LorlaZa.ChompyChompChomp.Components.Server.WaveController.WaveControllerData;

namespace LorlaZa.ChompyChompChomp.Components.Entity.Chompy
{
	internal sealed class ChompyEntity : EntityComponent
	{
		#region Colours

		/// <summary>
		/// The order fixes the first index of Animations and Textures, and Create indexes it with
		/// dataIndex, so dataIndex has to lie in 0 to 3.
		/// </summary>
		private static readonly string[] Colours = { "Red", "Blue", "Orange", "Purple" };

		#endregion

		#region Animations

		/// <summary>
		/// Indexed as [colour][status][direction], which is 4 by 6 by 16. Status numbers follow the
		/// statuses array in the static constructor, from 0 for StandardIdle to 5 for BigChomp, and
		/// Update picks them by those numbers.
		/// </summary>
		private static readonly AnimationResource[][][] Animations;

		/// <summary>
		/// Holds texture names parallel to Animations, so Update can fetch the texture for the same
		/// colour, status and direction without going through the animation.
		/// </summary>
		private static readonly string[][][] Textures;

		#endregion

		#region Texts

		/// <summary>
		/// Keyed by the points change of a PickedUpMultiplier entry, so Update can only show
		/// changes of 1 to 5; any other value has no key here.
		/// </summary>
		private static readonly Dictionary<int, string> MultiplierStrings = new Dictionary<int, string>
		{
			{ 1, "x1" },
			{ 2, "x2" },
			{ 3, "x3" },
			{ 4, "x4" },
			{ 5, "x5" }
		};

		/// <summary>
		/// Keyed by the integer value of Points.PointsType. Update looks it up only for types other
		/// than MultiplierBonus, PickedUpMultiplier and Blobbidy.
		/// </summary>
		private static readonly Dictionary<int, string> PointsDescriptions = new Dictionary<int, string>
		{
			{ 1, string.Empty },
			{ 2, " Cupcake" },
			{ 3, " Golden Blobbidy" },
			{ 4, " Chain Bonus" },
			{ 5, " Perfect Wave" },
			{ 6, " Multplier Bonus" },
			{ 7, " Sequence" },
			{ 8, " Super Sequence Bonus" }
		};

		#endregion

		#region Colours

		/// <summary>
		/// Index 0 colours the spotlight when the target type is 3, and index 1 colours it for any
		/// other target type, both in Create and on a target change in Update.
		/// </summary>
		private static readonly Color[] TargetColours =
		{
			new Color(81, 0, 128),
			new Color(255, 218, 26)
		};

		#endregion

		#region Sounds

		/// <summary>
		/// Each of these sound ids is returned by SoundComponent.Add in the constructor and later
		/// passed to SoundComponent.Play.
		/// </summary>
		private readonly int attractRepelSound;

		private readonly int chompingSoundId;

		private readonly int colourChangeSound;

		private readonly int dizzySoundId;

		private readonly int eatPickUpSoundId;

		private readonly int invincibilitySound;

		private readonly int poisonSoundId;

		#endregion

		/// <summary>
		/// Holds presentation state and client handles for each entity id. Create adds the entry,
		/// Update iterates over the entries and OnDestroy removes the entry.
		/// </summary>
		private readonly ServerData<ChompyData> data;

		private readonly ResourcePool resourcePool;

		private readonly ChompyChompChompSettings settings;

		private readonly World world;

		static ChompyEntity()
		{
			// Gives 16 steps of 22.5 degrees, written with the invariant culture and with '.'
			// turned into '_' to form path segments: i = 1 gives "22_5" and i = 4 gives "90".
			var directions = new string[16];
			for (var i = 0; i < 16; i++)
			{
				directions[i] = (i * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
			}

			// The position in this array is the status number that Update chooses, for example 2
			// for ChompRun and 5 for BigChomp.
			var statuses = new[]
			{
				"StandardIdle",
				"StandardRun",
				"ChompRun",
				"FearIdle",
				"FearRun",
				"BigChomp"
			};

			Animations = new AnimationResource[Colours.Length][][];
			Textures = new string[Colours.Length][][];
			for (var colour = 0; colour < Colours.Length; colour++)
			{
				Animations[colour] = new AnimationResource[statuses.Length][];
				Textures[colour] = new string[statuses.Length][];
				for (var status = 0; status < statuses.Length; status++)
				{
					Animations[colour][status] = new AnimationResource[directions.Length];
					Textures[colour][status] = new string[directions.Length];
					for (var direction = 0; direction < directions.Length; direction++)
					{
						// For example, colour 0, status 1 and direction 2 give
						// "Animations/Players/StandardRun/45/Red".
						var path = "Animations/Players/" + statuses[status] + "/" + directions[direction] + "/" + Colours[colour];
						var animation = ChompyAnimation.Animations[path];
						Animations[colour][status][direction] = animation;
						Textures[colour][status][direction] = animation.TextureName;
					}
				}
			}
		}

		internal ChompyEntity(World world,
			ResourcePool resourcePool,
			ChompyChompChompSettings settings)
			: base(world.GameData)
		{
			this.world = world;
			this.resourcePool = resourcePool;
			this.settings = settings;
			data = new ServerData<ChompyData>(2);

			poisonSoundId = world.Client.Get<SoundComponent>().Add("Audio/Effects/SlowDown", 4);
			chompingSoundId = world.Client.Get<SoundComponent>().Add("Audio/Effects/Chomp", 16);
			eatPickUpSoundId = world.Client.Get<SoundComponent>().Add("Audio/Effects/ChompPickup", 4);
			dizzySoundId = world.Client.Get<SoundComponent>().Add("Audio/Effects/Dizzy", 4);
			invincibilitySound = world.Client.Get<SoundComponent>().Add("Audio/Effects/Invincible", 4);
			attractRepelSound = world.Client.Get<SoundComponent>().Add("Audio/Effects/ArcadeAttractRepel", 4);
			colourChangeSound = world.Client.Get<SoundComponent>().Add("Audio/Effects/ArcadeColourChange", 16);
		}

		/// <summary>
		/// types and targets are parallel arrays read at initialTargetIndex. The same arrays go to
		/// the target-change and victim-type-change data so later changes start from that index.
		/// dataIndex selects the spawn colour and is stored in PlayerData.
		/// </summary>
		internal void Create(EntityId entityId, int dataIndex, Vector2 spawnPosition, int[] types, int[] targets, int initialTargetIndex, InputDevice inputDevice)
		{
			world.GameData.Add(entityId, new Position(spawnPosition));
			world.GameData.Add(entityId, new Velocity(entityId));
			world.GameData.Add(entityId, new MovementControllerData(entityId));
			world.GameData.Add(entityId, new MovementData(entityId, 450f));
			world.GameData.Add(entityId, new Direction(entityId));
			world.GameData.Add(entityId, new CollisionData(entityId, 25f));
			world.GameData.Add(entityId, new ChompingTargetData(entityId, targets[initialTargetIndex], -1));
			world.GameData.Add(entityId, new ChompingTargetChangeData(entityId, targets, initialTargetIndex));
			world.GameData.Add(entityId, new ChompingVictimData(entityId, types[initialTargetIndex]));
			world.GameData.Add(entityId, new Chomping(entityId, 55f));
			world.GameData.Add(entityId, new ChompingPointsData(entityId));
			world.GameData.Add(entityId, new TimePenaltyData(entityId));
			world.GameData.Add(entityId, new DisableMovementData(entityId));
			world.GameData.Add(entityId, new ChompingVictimTypeChangeData(entityId, types, initialTargetIndex));
			world.GameData.Add(entityId, new ChompingDeathData(entityId));
			world.GameData.Add(entityId, new PickUpPickerUpperData(entityId, 55f));
			world.GameData.Add(entityId, new PointsMultiplierData(entityId));
			world.GameData.Add(entityId, new BonusPointsData(entityId));
			world.GameData.Add(entityId, new AttractRepelData(entityId));
			world.GameData.Add(entityId, new TimeBonusEffectData(entityId));
			world.GameData.Add(entityId, new PoisonActivatorData(entityId));
			world.GameData.Add(entityId, new PoisonEffectData(entityId));
			world.GameData.Add(entityId, new PlayerData(entityId, dataIndex));
			world.GameData.Add(entityId, new WaveEndDisableMovementData(entityId));
			world.GameData.Add(entityId, new ChompPauseEffectData(entityId));
			world.GameData.Add(entityId, new PickUpCombinationSpawningData(entityId));
			world.GameData.Add(entityId, new InvincibilityData(entityId));

			// The new entity starts with 2 seconds of invincibility. Update hides that effect
			// while spawning, so at 2 or less it goes straight to the flashing alpha once spawning
			// ends.
			world.GameData.Get<InvincibilityData>(entityId).Data.TimeRemaining = 2f;

			world.GameData.Get<ChompingVictimData>(entityId).Data.Enabled = false;

			// Only an entity with an input device gets HumanControllerData.
			if (inputDevice != null)
			{
				world.GameData.Add(entityId, new HumanControllerData(entityId, inputDevice));
			}

			// Movement is blocked for 0.76 seconds from creation.
			world.GameData.Get<DisableMovementData>(entityId).Data.TimeRemaining = 0.76f;

			// The main sprite starts with the spawn texture. Update keeps it until the spawn
			// animation stops playing, then switches to the direction-based textures.
			var graphics = world.Client.Get<GraphicsComponent>().Add();
			graphics.LayerDepth = Layers.LayerDepth(entityId, Layers.Player, spawnPosition.Y, resourcePool.ScreenBounds.Height);
			// The offset draws the sprite 39 units above the entity position.
			graphics.Offset = new Vector2(0, -39);
			graphics.Texture = resourcePool.Get<TextureData>("Textures/Players/Spawn").Texture;

			var animation = world.Client.Get<AnimationComponent>().Add(graphics);
			// The spawn animation plays once from frame 7. Update ends the spawning phase when
			// PlayingOnce turns false.
			animation.CurrentFrame = 7;
			animation.PlayingOnce = true;
			animation.Animation = ChompyAnimation.Animations["Animations/Player/Spawn/" + Colours[dataIndex]];

			// Add Spotlight.
			var spotlightAnimation = ChompyAnimation.Animations["Animations/Spotlight/Spotlight"];
			var spotlightGraphics = world.Client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>(spotlightAnimation.TextureName).Texture, Vector2.Zero, Layers.LayerDepth(entityId, Layers.Spotlight, spawnPosition.Y, resourcePool.ScreenBounds.Height));
			// Uses the same target-type rule that Update applies when the target changes.
			spotlightGraphics.Colour = targets[initialTargetIndex] == 3 ? TargetColours[0] : TargetColours[1];
			var spotlightComponent = world.Client.Get<AnimationComponent>().Add(spotlightGraphics, spotlightAnimation);

			var dizzyAnimation = ChompyAnimation.Animations["Animations/PickUps/DizzyStars"];
			// The dizzy stars start hidden, with layer depth 0 and no position. Update shows them
			// and moves them only while Dizzy poison lasts.
			var dizzyGraphics = world.Client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>(dizzyAnimation.TextureName).Texture, Vector2.Zero, 0);
			dizzyGraphics.Active = false;
			dizzyGraphics.Offset = new Vector2(0, -59);
			var dizzyComponent = world.Client.Get<AnimationComponent>().Add(dizzyGraphics, dizzyAnimation);

			// Registered by entity id, and OnDestroy removes it by the same id.
			world.Client.Get<AttractEffectComponent>().Add(entityId, spotlightGraphics);

			// PlayerIndex is null for any input device that is not an XBoxGamePad, including a
			// null device. OnDestroy vibrates only when it is set.
			data.Add(entityId, new ChompyData(
				entityId,
				(inputDevice as XBoxGamePad)?.PlayerIndex,
				types,
				targets,
				graphics,
				animation,
				dataIndex,
				spotlightGraphics,
				spotlightComponent,
				dizzyGraphics,
				dizzyComponent));
		}

		protected override void OnDestroy(EntityId entityId)
		{
			var chompy = data.Get(entityId);

			// A death resets this entity's multiplier and clears PerfectWave for the whole wave.
			world.GameData.Get<Points>(entityId).Data.ResetMultiplier();
			world.GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.PerfectWave = false;

			var spawning = world.GameData.Get<ChompySpawningData>(chompy.Data.EntityId);
			var chompyTargets = world.GameData.Get<ChompingTargetChangeData>(chompy.Data.EntityId).Data.Targets;
			var targetType = world.GameData.Get<ChompingTargetData>(chompy.Data.EntityId).Data.TargetType1;
			// Finds the first index whose target equals the current target; setting i to the
			// length ends the loop. With targets {3, 5, 3} and current target 3 the result is 0.
			// If nothing matches, InitialTargetIndex keeps its earlier value.
			for (var i = 0; i < chompyTargets.Length; i++)
			{
				if (chompyTargets[i] == targetType)
				{
					spawning.Data.InitialTargetIndex = i;
					i = chompyTargets.Length;
				}
			}
			spawning.Data.NeedsSpawn = true;

			var chomped = world.GameData.Get<ChompingVictimData>(chompy.Data.EntityId).Data.Chomped;
			// Shake is called once per chomp, so 2 chomps give two calls.
			if (chomped > 0)
			{
				if (chompy.Data.PlayerIndex != null)
				{
					world.Client.Get<GamePadVibrationComponent>().StartVibration((PlayerIndex)chompy.Data.PlayerIndex, 0.6f, 0.8f, 0.2f);
				}
				for (var i = 0; i < chomped; i++)
				{
					world.Client.Get<ScreenShakeComponent>().Shake(0.5f, 20f);
				}
			}

			// The splat uses the entity's last position and its colour index.
			world.Entity.Get<SplatEntity>().Create(world.GameData.Get<Position>(entityId).Data.Position, chompy.Data.Colour);

			// Each animation is removed before the graphics it drives, in the reverse of the order
			// Create added them.
			world.Client.Get<AnimationComponent>().Remove(chompy.Data.DizzyStarsAnimation);
			world.Client.Get<GraphicsComponent>().Remove(chompy.Data.DizzyStars);

			world.Client.Get<AttractEffectComponent>().Remove(entityId);
			world.Client.Get<AnimationComponent>().Remove(chompy.Data.SpotlightAnimation);
			world.Client.Get<GraphicsComponent>().Remove(chompy.Data.SpotlightGraphics);

			world.Client.Get<AnimationComponent>().Remove(chompy.Data.Animation);
			world.Client.Get<GraphicsComponent>().Remove(chompy.Data.Graphics);

			data.Remove(entityId);
		}

		protected override void Update(float elapsedTime)
		{
			// These locals are declared once outside the loop and reused for every chompy.
			int status;
			DataItem<Position> position;
			DataItem<Chomping> chomping;
			DataItem<PickUpPickerUpperData> pickUp;
			DataItem<Velocity> velocity;
			bool hasVelocity;
			DataItem<Direction> direction;
			int directionIndex;
			DataItem<Points> points;
			int recentPointsChange;
			Points.PointsType recentPointsType;
			DataItem<PoisonEffectData> poisonEffect;
			float g;
			DataItem<InvincibilityData> invincibility;
			DataItem<AttractRepelData> attractRepel;
			foreach (var chompy in data)
			{
				// The score is copied into settings every frame, at the chompy's ScoreIndex.
				settings.PlayerSettings[chompy.Data.ScoreIndex].Score = world.GameData.Get<Points>(chompy.Data.EntityId).Data.Score;

				position = world.GameData.Get<Position>(chompy.Data.EntityId);
				chompy.Data.Graphics.Position = position.Data.Position;

				// Spawning ends when the one-shot spawn animation stops playing.
				if (chompy.Data.Spawning && !chompy.Data.Animation.PlayingOnce)
				{
					chompy.Data.Spawning = false;
				}

				chomping = world.GameData.Get<Chomping>(chompy.Data.EntityId);
				pickUp = world.GameData.Get<PickUpPickerUpperData>(chompy.Data.EntityId);
				// While spawning, the spawn texture and animation are left in place.
				if (!chompy.Data.Spawning)
				{
					// A chomp and a pick-up in the same frame both call PlayOnce and play both
					// sounds.
					if (chomping.Data.Chomped > 0)
					{
						chompy.Data.PlayingBigChomp = true;
						chompy.Data.Animation.PlayOnce();
						world.Client.Get<SoundComponent>().Play(chompingSoundId);
						world.Client.Get<ScreenShakeComponent>().Shake(0.5f, 10f);
					}
					if (pickUp.Data.EatenPickUp)
					{
						chompy.Data.PlayingBigChomp = true;
						chompy.Data.Animation.PlayOnce();
						world.Client.Get<SoundComponent>().Play(eatPickUpSoundId);
					}

					// Status 5 is held until the one-shot big chomp animation finishes.
					if (chompy.Data.PlayingBigChomp && !chompy.Data.Animation.PlayingOnce)
					{
						chompy.Data.PlayingBigChomp = false;
					}

					if (chompy.Data.PlayingBigChomp)
					{
						// BigChomp
						status = 5;
					}
					else
					{
						velocity = world.GameData.Get<Velocity>(chompy.Data.EntityId);
						// Counts as moving when either acceleration component exceeds 0.05 in
						// magnitude.
						hasVelocity = Math.Abs(velocity.Data.Acceleration.X) > 0.05f || Math.Abs(velocity.Data.Acceleration.Y) > 0.05f;
						// The squared distance is compared with 140 * 140 = 19600, so a moving
						// chompy within 140 units of its closest target uses ChompRun.
						if (chomping.Data.DistanceToClosestTargetSquared < 140 * 140)
						{
							// ChompRun or StandardIdle
							status = hasVelocity ? 2 : 0;
						}
						else
						{
							// StandardRun or StandardIdle
							status = hasVelocity ? 1 : 0;
						}
					}

					direction = world.GameData.Get<Direction>(chompy.Data.EntityId);

					// Atan2 of the negated direction plus Pi gives an angle from 0 to 2 Pi.
					// Dividing by Pi / 8 (22.5 degrees) and rounding picks a step, and % 16 wraps
					// 16 back to 0. Direction (1, 0) gives Atan2(-1, -0) = -Pi/2, then Pi/2, then
					// index 4 ("90"). Direction (0, -1) gives index 8 ("180").
					directionIndex = (int)Math.Round(((float)Math.Atan2(-direction.Data.Direction.X, -direction.Data.Direction.Y) + MathHelper.Pi) / (MathHelper.Pi / 8)) % 16;

					chompy.Data.Graphics.Texture = resourcePool.Get<TextureData>(Textures[chompy.Data.Colour][status][directionIndex]).Texture;
					chompy.Data.Animation.Animation = Animations[chompy.Data.Colour][status][directionIndex];
				}

				chompy.Data.SpotlightGraphics.Position = position.Data.Position;

				// Assign Recent Points.
				points = GameData.Get<Points>(chompy.Data.EntityId);
				// The recent points act as a ring buffer. One entry is shown per frame, so when
				// the points index has moved several entries ahead, the backlog drains over that
				// many frames.
				if (points.Data.RecentPointsIndex != chompy.Data.RecentPointsIndex)
				{
					recentPointsChange = points.Data.RecentPointsChanges[chompy.Data.RecentPointsIndex];
					recentPointsType = points.Data.RecentPointsTypes[chompy.Data.RecentPointsIndex];
					// A MultiplierBonus entry shows no text, but the index still advances past it.
					if (recentPointsType != Points.PointsType.MultiplierBonus)
					{
						if (recentPointsType == Points.PointsType.PickedUpMultiplier)
						{
							world.Entity.Get<FloatyTextEntity>().Create(chompy.Data.EntityId, MultiplierStrings[recentPointsChange], recentPointsChange);
						}
						else if (recentPointsType == Points.PointsType.Blobbidy)
						{
							// A Blobbidy entry shows the change times the current multiplier, so
							// 10 at x3 shows 30.
							world.Entity.Get<FloatyTextEntity>().Create(chompy.Data.EntityId, recentPointsChange * points.Data.Multiplier, points.Data.Multiplier);
						}
						else
						{
							world.Entity.Get<FloatyTextEntity>().Create(chompy.Data.EntityId, recentPointsChange, PointsDescriptions[(int)recentPointsType]);
						}
					}

					chompy.Data.RecentPointsIndex = (chompy.Data.RecentPointsIndex + 1) % points.Data.RecentPointsChanges.Length;
				}

				// Assign Poison Graphics.
				poisonEffect = world.GameData.Get<PoisonEffectData>(chompy.Data.EntityId);
				if (poisonEffect.Data.TimeRemaining > 0f)
				{
					if (poisonEffect.Data.Activated)
					{
						world.Client.Get<SoundComponent>().Play(poisonEffect.Data.PoisonType == PoisonType.Slow ? poisonSoundId : dizzySoundId);
					}
					// The phase advances 7.5 radians per second, so g swings between 0.5 and 0.7.
					// Lowering red and blue against full green gives a pulsing green tint.
					chompy.Data.PoisonTime += 7.5f * elapsedTime;
					g = 0.2f * ((float)Math.Sin(chompy.Data.PoisonTime) + 1.0f) / 2.0f + 0.5f;
					chompy.Data.Graphics.Colour = new Color(g, 1f, g);

					if (poisonEffect.Data.PoisonType == PoisonType.Dizzy)
					{
						chompy.Data.DizzyStars.Position = position.Data.Position;
						chompy.Data.DizzyStars.Active = true;
					}
					else
					{
						chompy.Data.DizzyStars.Active = false;
					}
				}
				else
				{
					chompy.Data.DizzyStars.Active = false;
					chompy.Data.Graphics.Colour = Color.White;
					// Resetting the phase makes the next poison start at sin(0), where g is 0.6.
					chompy.Data.PoisonTime = 0f;
				}

				// Assign Invincibility Graphics.
				invincibility = world.GameData.Get<InvincibilityData>(chompy.Data.EntityId);
				// Invincibility visuals are skipped while spawning, which leaves the alpha at 1.
				if (invincibility.Data.TimeRemaining > 0f && !chompy.Data.Spawning)
				{
					if (invincibility.Data.Activated)
					{
						world.Client.Get<SoundComponent>().Play(invincibilitySound);
					}
					// Above 2 seconds the sprite stays at half alpha. At 2 seconds or less the
					// alpha flashes between 0.2 and 1.0 as sin(15 t) * 0.4 + 0.6.
					if (invincibility.Data.TimeRemaining > 2f)
					{
						chompy.Data.Graphics.Alpha = 0.5f;
					}
					else
					{
						chompy.Data.Graphics.Alpha = (float)Math.Sin(invincibility.Data.TimeRemaining * 15f) * 0.4f + 0.6f;
					}
				}
				else
				{
					chompy.Data.Graphics.Alpha = 1f;
				}

				attractRepel = world.GameData.Get<AttractRepelData>(chompy.Data.EntityId);
				// The sound plays only when Active and Activated are both set.
				if (attractRepel.Data.Active && attractRepel.Data.Activated)
				{
					world.Client.Get<SoundComponent>().Play(attractRepelSound);
				}

				if (world.GameData.Get<ChompingTargetChangeData>(chompy.Data.EntityId).Data.TargetChanged)
				{
					chompy.Data.SpotlightGraphics.Colour = world.GameData.Get<ChompingTargetData>(chompy.Data.EntityId).Data.TargetType1 == 3 ? TargetColours[0] : TargetColours[1];
					world.Client.Get<SoundComponent>().Play(colourChangeSound);
				}

				// The world-wide chomp pause freezes all three animations, while positions and
				// colours above are still updated.
				if (world.GameData.Get<ChompPauseData>(world.GameData.WorldEntityId).Data.TimeRemaining > 0f)
				{
					chompy.Data.Animation.Active = false;
					chompy.Data.SpotlightAnimation.Active = false;
					chompy.Data.DizzyStarsAnimation.Active = false;
				}
				else
				{
					chompy.Data.Animation.Active = true;
					chompy.Data.SpotlightAnimation.Active = true;
					chompy.Data.DizzyStarsAnimation.Active = true;
				}

				// Layer depths are recomputed from the current Y every frame with the same calls
				// Create used, so they follow the entity as it moves.
				chompy.Data.Graphics.LayerDepth = Layers.LayerDepth(
					chompy.Data.EntityId,
					Layers.Player,
					world.GameData.Get<Position>(chompy.Data.EntityId).Data.Position.Y,
					resourcePool.ScreenBounds.Height);

				chompy.Data.SpotlightGraphics.LayerDepth = Layers.LayerDepth(
					chompy.Data.EntityId,
					Layers.Spotlight,
					world.GameData.Get<Position>(chompy.Data.EntityId).Data.Position.Y,
					resourcePool.ScreenBounds.Height);
			}
		}
	}
}
