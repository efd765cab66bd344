/*
 * Runs one round of play. The constructor wires a graph of components that share position,
 * movement, graphics, sound and scoring. Initialise resets each component, loads level data from
 * the resource pool, picks time-limit or points-limit rules from the game configuration, and fires
 * the countdown transition. While gameRunning is set, Update steps input, AI, movement, collision,
 * pick-ups and chomping in a fixed order. When the rules say the round should end, it plays the
 * end jingle and waits FinishedTime seconds before the game-over transition. HandleInput pauses on
 * Escape, Start or a disconnected pad. It calls Resume whenever the game is not running or is in a
 * multiplayer pause. In a network session only the host or an offline game runs AI, pick-up
 * collection and chomping.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.ChompyChompChomp.GameRules;
using LorlaZa.ChompyChompChomp.GameRules.Multiplayer;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence;
using LorlaZa.ChompyChompChomp.OldComponents.Chomping;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.Chompy;
using LorlaZa.ChompyChompChomp.OldComponents.Collision;
using LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.HumanController;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.Network;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.OldComponents.Splats;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
	internal sealed class GameplayScreen : Screen
	{
		/// <summary>
		/// Seconds spent after the round ends, with the jingle playing and effects still updating,
		/// before the game-over transition fires.
		/// </summary>
		private const float FinishedTime = 4.0f;

		private readonly SpriteSheetAnimationComponent animation;
		private readonly ArtificialIntelligenceComponent artificialIntelligence;
		private readonly ChompingComponent chomping;
		private readonly ChompyAnimationComponent chompyAnimation;
		private readonly ChompySpawningComponent chompySpawning;
		private readonly ChompyTargetComponent chompyTarget;
		private readonly CollisionComponent collision;
		private readonly ControllerVibrationComponent controllerVibration;
		private readonly ScreenTransition countdown;
		private readonly FloatyStuffComponent floatyStuff;
		private readonly ScreenTransition gameOver;
		private readonly Graphics2DComponent graphics;
		private readonly HumanControllerComponent humanController;
		private readonly string[] messageBoxButtons;
		private readonly AsyncCallback messageBoxEnd;
		private readonly MovementComponent movement;
		private readonly MultiplayerChompy multiplayerChompy;
		private readonly NetworkComponent network;
		private readonly ScreenTransition pause;
		private readonly PickUpsComponent pickUps;
		private readonly ScreenTransition playerPause;
		private readonly Position2DComponent position;
		private readonly ResourcePool resourcePool;
		private readonly ScoringComponent scoring;
		private readonly ScreenTransition sessionEnded;
		private readonly ChompyChompChompSettings settings;
		private readonly SoundComponent sound;
		private readonly SplatsComponent splats;
		private readonly TextComponent text;

		private int currentMusicIndex;
		private float elapsedFinishedTime;
		/// <summary>
		/// Latched once per round, so the switch to the fast music happens only the first time the
		/// rules report frantic.
		/// </summary>
		private bool frantic;
		private int franticMusicIndex;
		private int gameEndJingle;
		private bool gameFinished;
		private GameRules.GameRules gameRules;
		/// <summary>
		/// When false, Update skips the whole simulation, and HandleInput treats the game as paused
		/// and resumes it.
		/// </summary>
		private bool gameRunning;
		/// <summary>
		/// A lighter pause used when remote gamers are present. The simulation keeps running, but
		/// local controller input is replaced with no input.
		/// </summary>
		private bool multiplayerPause;
		private bool showingMessage;

		/// <summary>
		/// Edge latch: holding Escape down pauses only once, and the key must be released before it
		/// can pause again.
		/// </summary>
		private bool escapeKeyPressed;

		internal GameplayScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition countdown,
		                        ScreenTransition pause,
		                        ScreenTransition playerPause, ScreenTransition gameOver,
		                        ScreenTransition changeLevel, ScreenTransition sessionEnded)
		{
			this.resourcePool = resourcePool;
			this.settings = settings;
			this.countdown = countdown;
			this.gameOver = gameOver;
			this.pause = pause;
			this.playerPause = playerPause;
			this.sessionEnded = sessionEnded;

			// Clock ticks truncated to int. The same seed goes to both chompyAnimation and splats.
			var gameSeed = (int)DateTime.Now.Ticks;

			messageBoxButtons = new[] {"OK"};
			// The delegate is created once here and reused for every session-ended message box.
			messageBoxEnd = MessageBoxEnd;

			// The order matters because each component takes earlier ones as constructor
			// arguments. For example, movement needs position, and collision needs both.
			position = new Position2DComponent();
			graphics = new Graphics2DComponent(resourcePool, position);
			animation = new SpriteSheetAnimationComponent(graphics);
			sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
			text = new TextComponent(resourcePool);
			movement = new MovementComponent(position);
			collision = new CollisionComponent(resourcePool.ScreenBounds, position, movement);
			floatyStuff = new FloatyStuffComponent(position, graphics, text);
			scoring = new ScoringComponent(floatyStuff);
			chompyTarget = new ChompyTargetComponent(this.settings, resourcePool.ScreenBounds, sound, position,
			                                         graphics, movement, animation);
			chompyAnimation = new ChompyAnimationComponent(resourcePool.ScreenBounds, position, movement, graphics,
			                                               animation, chompyTarget, scoring, gameSeed);
			controllerVibration = new ControllerVibrationComponent(this.settings);
			pickUps = new PickUpsComponent(this.settings, resourcePool.ScreenBounds, position, graphics, sound,
			                               animation, movement, chompyAnimation, scoring, chompyTarget, floatyStuff,
			                               collision,
			                               controllerVibration);
			chompySpawning = new ChompySpawningComponent(this.settings, resourcePool.ScreenBounds, position, graphics,
			                                             animation,
			                                             movement, chompyAnimation, chompyTarget, floatyStuff, pickUps);
			artificialIntelligence = new ArtificialIntelligenceComponent(this.settings, position, movement, chompyTarget,
			                                                             chompyAnimation, pickUps, chompySpawning);
			humanController = new HumanControllerComponent(this.settings, position, movement, pickUps);
			splats = new SplatsComponent(resourcePool.ScreenBounds, position, graphics, animation, gameSeed);
			chomping = new ChompingComponent(this.settings, sound, chompyTarget, chompyAnimation,
			                                 chompySpawning, scoring, splats, pickUps, controllerVibration);
			network = new NetworkComponent(this.settings, resourcePool.ScreenBounds, changeLevel, position, graphics,
			                               movement, text, artificialIntelligence, chomping, pickUps, scoring);
			multiplayerChompy = new MultiplayerChompy(position, movement, chompySpawning, collision, chompyAnimation,
			                                          chompyTarget, humanController, controllerVibration,
			                                          artificialIntelligence, scoring, chomping, splats, pickUps,
			                                          floatyStuff, network);
		}

		protected override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

			graphics.Draw(spriteBatch);
			text.Draw(spriteBatch);

			spriteBatch.End();
		}

		protected override void HandleInput()
		{
			if (gameFinished)
			{
				return;
			}

			// Reached only while the game is neither running nor finished, or is under a
			// multiplayer pause. In both cases the next input pass restarts play.
			if (gameRunning && !multiplayerPause)
			{
				if (Microsoft.Xna.Framework.Input.Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape))
				{
					// PC ONLY
					if (!escapeKeyPressed)
					{
						escapeKeyPressed = true;
						Pause();
						pause.Transition();
					}
				}
				else
				{
					escapeKeyPressed = false;
				}

				foreach (PlayerSettings playerSettings in settings.PlayerSettings)
				{
					if (playerSettings.InputDevice != null)
					{
						bool disconnected = false;

						var gamePad = playerSettings.InputDevice as SandwichFramework.Input.XBox.XBoxGamePad;

						// The disconnect check runs only offline or when no remote gamers are in
						// the session. Otherwise a pulled pad never counts as a disconnect.
						if (!settings.NetworkManager.InSession || settings.NetworkManager.Session.RemoteGamers.Count == 0)
						{
							if (gamePad != null)
							{
								if (!Microsoft.Xna.Framework.Input.GamePad.GetState(gamePad.PlayerIndex).IsConnected)
								{
									disconnected = true;
								}
							}
						}

						if (disconnected || playerSettings.InputDevice.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.Start))
						{
							// In a session, Start or a disconnect from any device other than the
							// controlling player returns at once. No pause happens, and the
							// remaining players are not checked this frame.
							if (settings.NetworkManager.InSession && playerSettings.InputDevice != settings.ControllingPlayer)
							{
								// Can't pause a multiplayer game, or a non-controlling player.
								return;
							}

							Pause();
							pause.Transition();
							return;
						}
					}
				}
			}
			else
			{
				Resume();
			}
		}

		protected override void Initialise()
		{

			((SandwichFramework.Input.Pc.KeyboardMenuGamePad)ScreenInput.GetDevice(SandwichFramework.Input.Player.PlayerOne)).MenuMode = false;

			frantic = false;
			gameRunning = false;
			gameFinished = false;
			showingMessage = false;
			elapsedFinishedTime = 0;

			position.Initialise();
			graphics.Initialise();
			animation.Initialise();
			sound.Initialise();
			text.Initialise();

			// The sound indices are re-added after sound.Initialise, so each round gets fresh
			// indices.
			currentMusicIndex = sound.Add("Song");
			franticMusicIndex = sound.Add("SongFast");
			gameEndJingle = sound.Add("Audio/ChompyGameEndJingle");

			movement.Initialise();
			collision.Initialise();
			scoring.Initialise();
			chompyTarget.Initialise();
			chompyAnimation.Initialise();
			artificialIntelligence.Initialise();
			chompySpawning.Initialise();
			floatyStuff.Initialise();
			controllerVibration.Initialise();
			pickUps.Initialise();
			humanController.Initialise();
			splats.Initialise();
			chomping.Initialise();
			network.Initialise();

			LevelData levelData = resourcePool.Get<LevelData>("LevelData");

			// With BackToFront sorting, the background at depth 1.0 draws behind the foreground at
			// 0.65.
			graphics.Add(levelData.BackgroundTexture, resourcePool.ScreenBounds.Centre, 1.0f);
			graphics.Add(levelData.ForegroundTexture, resourcePool.ScreenBounds.Centre, 0.65f);

			chompyAnimation.SetHat(levelData.Hat);
			collision.AddLevelBlocks(levelData.LevelBlocks);
			chompySpawning.AddSpawnPoints(levelData.SpawnPoints);
			pickUps.AddPickUpPoints(levelData.PickUpPoints);
			artificialIntelligence.AddNavigationData(levelData.LevelBlocks, levelData.NavigationPoints);

			if (settings.GameConfiguration.MultiplayerGameMode == MultiplayerGameModeSetting.TimeLimit)
			{
				gameRules = new TimeLimitGameRules(resourcePool, settings, graphics, text, scoring, multiplayerChompy);
			}
			else if (settings.GameConfiguration.MultiplayerGameMode == MultiplayerGameModeSetting.PointsLimit)
			{
				gameRules = new PointsLimitGameRules(resourcePool, settings, graphics, text, scoring, multiplayerChompy);
			}

			// Smoothing positions and initial targets are set only after the level data has placed
			// blocks, spawn points and pick-ups. The countdown transition comes last, once
			// everything is ready.
			position.InitialiseSmoothingPositions();
			chompyTarget.AssignInitialTargets(settings.RandomSeed);

			countdown.Transition();
		}

		protected override void Update(float elapsedTime)
		{
			// NetworkManager.Update can end the session. A joined player then gets a message box,
			// unless the guide menu is already up, and the round pauses into the session-ended
			// transition.
			if (settings.NetworkManager.InSession)
			{
				settings.NetworkManager.Update();

				if (!settings.NetworkManager.InSession)
				{
					if (settings.GameConfiguration.MultiplayerNetworkMode == MultiplayerNetworkModeSetting.Joined &&
					    !SandwichGame.Platform.MenuVisible)
					{
						// Set before the box opens, so the MenuVisible check below does not also
						// fire the player-pause transition while the box is shown.
						showingMessage = true;
						SandwichGame.Platform.BeginShowMessageBox(settings.ControllingPlayer, "Session Ended",
						                                          "The host has left the game.", messageBoxButtons, 0,
						                                          MessageBoxIcon.Warning, messageBoxEnd, null);
					}

					Pause();
					sessionEnded.Transition();
					return;
				}
			}

			// Any visible platform menu not caused by this screen's own message box pauses the
			// game and moves to the player-pause transition.
			if (SandwichGame.Platform.MenuVisible && !showingMessage)
			{
				Pause();
				playerPause.Transition();
			}

			if (gameRunning)
			{
				// The finish timer uses strictly greater-than. At 1/60 second per frame, 240
				// frames give 4.0, which is not enough, and the transition fires on about the
				// 241st frame.
				if (gameFinished)
				{
					elapsedFinishedTime += elapsedTime;

					if (elapsedFinishedTime > FinishedTime)
					{
						gameRunning = false;
						controllerVibration.Pause();
						((SandwichFramework.Input.Pc.KeyboardMenuGamePad)ScreenInput.GetDevice(SandwichFramework.Input.Player.PlayerOne)).MenuMode = true;
						gameOver.Transition();
					}
				}
				else if (gameRules.GameShouldEnd(GameTime))
				{
					gameFinished = true;
					sound.StopMusic();
					sound.Play(gameEndJingle);
					chompySpawning.GameOver();
					pickUps.GameOver();
					chompyAnimation.GameOver();
				}

				if (!gameFinished)
				{
					if (!frantic && gameRules.Frantic)
					{
						frantic = true;
						sound.StopMusic();
						sound.PlayMusic(franticMusicIndex);
					}
				}

				if (settings.NetworkManager.InSession)
				{
					network.Update(elapsedTime);
				}

				animation.Update(elapsedTime);

				// Taken before this frame's movement steps change any position.
				position.StorePreviousPosition();

				chompyTarget.UpdateTargets(elapsedTime, gameFinished);

				// Input, AI, acceleration and spawning run only before the round finishes. After
				// that, only targets, pick-ups and visual updates continue.
				if (!gameFinished)
				{
					// Null inputs from the controller.

					if (!multiplayerPause)
					{
						humanController.Update(elapsedTime);
					}
					else
					{
						humanController.NoInput();
					}

					// AI runs only offline or on the host.
					if (!settings.NetworkManager.InSession || settings.NetworkManager.Session.IsHost)
					{
						artificialIntelligence.Update(elapsedTime);
					}
					movement.UpdateAcceleration();
					chompySpawning.Update(elapsedTime);
				}

				pickUps.Update(elapsedTime, gameFinished);

				// Pick-up hooks are interleaved with movement: acceleration is modified before
				// velocity is integrated, movement before position, and direction after it is
				// recomputed. Reordering these changes how pick-ups affect motion.
				if (!gameFinished)
				{
					pickUps.ModifyAcceleration();
					movement.UpdateVelocity(elapsedTime);
					pickUps.ModifyMovement();
					movement.UpdatePosition(elapsedTime);
					movement.UpdateDirection();
					pickUps.ModifyDirection();

					// Collisions are detected first and positions corrected afterwards, so
					// distances to targets are measured from corrected positions.
					collision.DetectCollisions();
					collision.FixPositions();

					chompyTarget.UpdateDistances();

					// Collecting pick-ups, chomping and spawning new pick-ups happen only offline
					// or on the host.
					if (!settings.NetworkManager.InSession || settings.NetworkManager.Session.IsHost)
					{
						pickUps.PickUpPickUps();
						chomping.Update();
						pickUps.SpawnPickUps(elapsedTime);
					}
				}

				// These updates also run during the finished wait, so floaty text, splats, scores
				// and vibration keep animating until game over.
				floatyStuff.Update(elapsedTime);

				chompyAnimation.Update();

				splats.Update(elapsedTime);
				scoring.Update(elapsedTime);
				controllerVibration.Update(elapsedTime);
			}
		}

		/// <summary>
		/// Completion callback for the session-ended box. Clearing showingMessage lets a visible
		/// menu pause the game again.
		/// </summary>
		private void MessageBoxEnd(IAsyncResult result)
		{
			SandwichGame.Platform.EndShowMessageBox(result);
			showingMessage = false;
		}

		/// <summary>
		/// Offline, or with no remote gamers, Pause stops the simulation entirely. With remote
		/// gamers, it only sets multiplayerPause so the shared game keeps running. Music and
		/// vibration pause in both cases.
		/// </summary>
		private void Pause()
		{
			if (!settings.NetworkManager.InSession || settings.NetworkManager.Session.RemoteGamers.Count == 0)
			{
				gameRunning = false;
			}
			else
			{
				multiplayerPause = true;
			}

			sound.PauseMusic();
			controllerVibration.Pause();
		}

		/// <summary>
		/// Clears both kinds of pause, restarts the music at currentMusicIndex and hands the rules
		/// the current GameTime.
		/// </summary>
		private void Resume()
		{
			gameRunning = true;
			multiplayerPause = false;
			controllerVibration.Resume();
			sound.PlayMusic(currentMusicIndex);
			gameRules.Resume(GameTime);
		}
	}
}
