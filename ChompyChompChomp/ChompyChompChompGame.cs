/*
 * Builds the game's screen graph: it attaches resource packs, creates one shared settings object,
 * then registers a factory for each screen that receives its resource pool, that settings object
 * and the transitions the screen may trigger. Screens are split into two pools: pool 1 holds the
 * menu, help and front-end screens, pool 2 the countdown, play, pause and game-over screens. No
 * screen is built here, because each lambda runs only when the screen manager invokes it, so the
 * transition calls inside a lambda are evaluated at that moment too. The returned type names the
 * screen to open first, which the settings constructor may replace through its ref argument.
 */
using System;
using LorlaZa.SandwichFramework;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings;

namespace LorlaZa.ChompyChompChomp
{
	/// <summary>
	/// Supplies the framework with this game's screens by overriding CreateScreens.
	/// </summary>
	sealed class ChompyChompChompGame : SandwichGame
	{
		#region Loading
		
		/// <summary>
		/// Registers every loader and screen factory on screens, then returns the type of the first
		/// screen: firstScreen as the settings constructor left it, which is IntroScreen unless
		/// that constructor reassigns it.
		/// </summary>
		protected override Type CreateScreens(ScreenManager screens)
		{
            // Attaches LevelData.pak to pool 1, the pool most screens below are registered with;
            // the return value is discarded here, whereas the two pool 2 registrations below hand
            // theirs to the settings object.
            screens.AddCustomResourceLoaderToPool(1, "LevelData.pak");

            // Held in a variable rather than returned directly because the settings constructor
            // takes it by ref and may assign a different type before it is returned at the end.
            Type firstScreen = typeof(IntroScreen);
            // One settings object is captured by every factory below, so all screens share the
            // same instance. Unlike the transitions inside the lambdas, these arguments are
            // evaluated immediately: both pool 2 loaders are registered and both transitions are
            // created now, before any screen factory is added. A ref argument must be a variable,
            // which is why firstScreen exists.
            ChompyChompChompSettings settings = new ChompyChompChompSettings(
                        screens.AddCustomResourceLoaderToPool(2, "LevelData.pak"),
                        screens.AddCustomResourceLoaderToPool(2, "MusicData.pak"),                        
                        screens.TransitionToScreen(typeof(MultiplayerSelectScreen)),    //If out of the box server invite
                        screens.TransitionToScreen(typeof(MainMenuScreen)),            //If out of the box gamer
                        ref firstScreen);

            // The loading screen is registered without a pool number, unlike every Add call below;
            // its factory still receives a resource pool like the others and is given a transition
            // to MainMenuScreen.
            screens.AddLoadingScreen<ChompyLoadingScreen>(
                resourcePool => new ChompyLoadingScreen(resourcePool, settings, screens.TransitionToScreen(typeof(MainMenuScreen))));
			
			// DemoScreen is registered before the other pool 1 screens and is the screen that many
			// menus below pass as their last transition. Registration order creates nothing; each
			// factory runs only when the manager calls it.
			screens.Add<DemoScreen>(
				1, resourcePool => new DemoScreen(resourcePool, settings, screens.TransitionToScreen(typeof(LevelSelectScreen))));

            // Always present
            screens.Add<IntroScreen>(
                1, resourcePool => new IntroScreen(resourcePool, settings, screens.TransitionToScreen(typeof(TitleScreen))));

            // TitleScreen gets two exits, MainMenuScreen and DemoScreen. Arguments are positional,
            // so the order of transitions in each constructor call must match that screen's
            // parameter order; swapping two would send a choice to the wrong screen.
            screens.Add<TitleScreen>(
                1, resourcePool => new TitleScreen(resourcePool, settings, screens.TransitionToScreen(typeof(MainMenuScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));
		
			// Quit to Dash should always work no matter what!
			screens.Add<ExitScreen>(
				1, resourcePool => new ExitScreen(
					resourcePool,
                    settings,
                    screens.TransitionOff(typeof(ExitScreen)),
                    screens.TransitionOffAll()));

			// Added to the screen manager when quit to main menu occurs.
			screens.Add<MenuQuitConfirmationScreen>(
				1, resourcePool => new MenuQuitConfirmationScreen(
					resourcePool,
                    settings,
                    screens.TransitionOff(typeof(MenuQuitConfirmationScreen)),
					screens.TransitionToScreen(typeof(MainMenuScreen))));

            // Both arcade select screens take the same three transitions in the same order:
            // EvadeScreen, then ArcadeModeSelectScreen, then DemoScreen.
            screens.Add<ArcadeSinglePlayerSelectScreen>(
                1, resourcePool => new ArcadeSinglePlayerSelectScreen(
                    resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(EvadeScreen)),
                    screens.TransitionToScreen(typeof(ArcadeModeSelectScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));

            // Kept identical in argument order to the single-player select screen above, so both
            // read their transitions by the same positions.
            screens.Add<ArcadeCoOpSelectScreen>(
                1, resourcePool => new ArcadeCoOpSelectScreen(
                    resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(EvadeScreen)),
                    screens.TransitionToScreen(typeof(ArcadeModeSelectScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));

            // The leaderboard's only exit leads back to ArcadeModeSelectScreen.
            screens.Add<MenuLeaderboardScreen>(
                1, resourcePool => new MenuLeaderboardScreen(
                    resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(ArcadeModeSelectScreen))));

            // ArcadeModeSelectScreen links to both select screens and the leaderboard, and the
            // leaderboard links straight back here, so these screens form a loop in the menu
            // graph.
            screens.Add<ArcadeModeSelectScreen>(
                1, resourcePool => new ArcadeModeSelectScreen(
                    resourcePool, 
                    settings, 
                    screens.TransitionToScreen(typeof(ArcadeSinglePlayerSelectScreen)),
                    screens.TransitionToScreen(typeof(ArcadeCoOpSelectScreen)),
                    screens.TransitionToScreen(typeof(MenuLeaderboardScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen))));

            // Mixes TransitionToScreen with TransitionOn: PreviewScreen and FullFeaturesScreen are
            // opened with TransitionOn, and each of those two screens is given only a
            // TransitionOff naming its own type, so closing one removes just that screen.
            screens.Add<BattleModeSelectScreen>(
                1, resourcePool => new BattleModeSelectScreen(
                    resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(LevelSelectScreen)),
                    screens.TransitionToScreen(typeof(MultiplayerSelectScreen)),
                    screens.TransitionOn(typeof(PreviewScreen)),
                    screens.TransitionOn(typeof(FullFeaturesScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));

            // MainMenuScreen has the most exits, nine. ExitScreen is opened with TransitionOn, and
            // ExitScreen in turn receives a TransitionOff for itself plus TransitionOffAll, so
            // from there it can either close itself or clear every screen.
            screens.Add<MainMenuScreen>(
                1, resourcePool => new MainMenuScreen(
                    resourcePool, 
                    settings,


                    screens.TransitionToScreen(typeof(ArcadeModeSelectScreen)),
                    screens.TransitionToScreen(typeof(LevelSelectScreen)),
                    screens.TransitionOn(typeof(PreviewScreen)),
                    screens.TransitionOn(typeof(FullFeaturesScreen)),
                    screens.TransitionToScreen(typeof(HelpOptionsScreen)),
                    screens.TransitionToScreen(typeof(CreditsScreen)),
                    screens.TransitionOn(typeof(ExitScreen)),
                    screens.TransitionToScreen(typeof(TitleScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));

            // LevelSelectScreen opens FullFeaturesScreen and MenuQuitConfirmationScreen with
            // TransitionOn. MainMenuScreen fills two of its positions, and each position receives
            // the result of a separate TransitionToScreen call.
            screens.Add<LevelSelectScreen>(
                1, resourcePool => new LevelSelectScreen(
                    resourcePool, 
                    settings,


                    screens.TransitionOn(typeof(FullFeaturesScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen)),
                    screens.TransitionToScreen(typeof(GameSettingsScreen)),
                    screens.TransitionOn(typeof(MenuQuitConfirmationScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen))));

			// Pressing back exits to menu. Does not quit whole game.
			screens.Add<ControlsHelpScreen>(
				1, resourcePool => new ControlsHelpScreen(
					resourcePool,
                    settings,
					screens.TransitionOn(typeof(HelpOptionsScreen))));

			// When starting multiplayer into gameplay session
			screens.Add<MultiplayerScreen>(
				1, resourcePool => new MultiplayerScreen(
					resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(MainMenuScreen)),                     //If cancel/hit the back button
                    screens.TransitionToScreen(typeof(LevelSelectScreen)),
                    screens.TransitionToScreen(typeof(MultiplayerSelectScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen))));

			// Options about game/controls
			screens.Add<OptionsScreen>(
				1, resourcePool => new OptionsScreen(
					resourcePool,
                    settings,
					screens.TransitionToScreen(typeof(HelpOptionsScreen)), 
                    screens.TransitionToScreen(typeof(DemoScreen))));

			// Gaming Instructions and Control Help Options
			screens.Add<HelpOptionsScreen>(
				1, resourcePool => new HelpOptionsScreen(
					resourcePool, 
                    settings,
					screens.TransitionToScreen(typeof(ControlsHelpScreen)), 
                    screens.TransitionToScreen(typeof(OptionsScreen)), 
                    screens.TransitionToScreen(typeof(InstructionsScreen)), 
                    screens.TransitionToScreen(typeof(MainMenuScreen)), 
                    screens.TransitionToScreen(typeof(DemoScreen))));
			
			// Instructions help screen
			screens.Add<InstructionsScreen>(
				1, resourcePool => new InstructionsScreen(
					resourcePool, 
                    settings,
                    screens.TransitionToScreen(typeof(HelpOptionsScreen)), 
                    screens.TransitionToScreen(typeof(DemoScreen))));

			// Each lambda captures the screens parameter as well as settings, so the manager
			// passed in must stay usable for as long as these factories may run.
			screens.Add<CreditsScreen>(
				1, resourcePool => new CreditsScreen(
					resourcePool,
                    settings,
					screens.TransitionToScreen(typeof(MainMenuScreen)), 
                    screens.TransitionToScreen(typeof(DemoScreen))));

			// Game settings
			screens.Add<GameSettingsScreen>(
				1, resourcePool => new GameSettingsScreen(
					resourcePool, 
                    settings,
					screens.TransitionToScreen(typeof(LevelSelectScreen)), 
                    screens.TransitionToScreen(typeof(MultiplayerSelectScreen)), 
                    screens.TransitionToScreen(typeof(MainMenuScreen)), 
                    screens.TransitionToScreen(typeof(DemoScreen))));

			// ---- Multiplayer trial screen. Does not quit whole game.
			screens.Add<TrialHelpScreen>(
				1, resourcePool => new TrialHelpScreen(
					resourcePool,
                    settings, 
					screens.TransitionToScreen(typeof(MultiplayerSelectScreen)), 
					screens.TransitionToScreen(typeof(GameplayScreen))));

			// ---- Handles multiple users, w8's for them to join, drops or presses start. Does not quit whole game.
			screens.Add<MultiplayerSelectScreen>(
				1, resourcePool => new MultiplayerSelectScreen(
					resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(GameSettingsScreen)),
                    screens.TransitionToScreen(typeof(GameplayScreen)),
					screens.TransitionOn(typeof(MenuQuitConfirmationScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen)),
                    screens.TransitionToScreen(typeof(DemoScreen)),
                    screens.TransitionToScreen(typeof(TrialHelpScreen))));

			// FullFeaturesScreen can only close itself: it receives a single TransitionOff for its
			// own type and is opened elsewhere with TransitionOn.
			screens.Add<FullFeaturesScreen>(
				1, resourcePool => new FullFeaturesScreen(
					resourcePool, 
                    settings,
					screens.TransitionOff(typeof(FullFeaturesScreen))));

			// This is the last pool 1 registration. The screens after it pass 2 as their pool,
			// which sets apart the countdown, gameplay, pause, game-over and leaderboard screens
			// from the menus above.
			screens.Add<PreviewScreen>(
				1, resourcePool => new PreviewScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(PreviewScreen))));

			#endregion


			#region Transient
			

			// Quit confirmation to main menu
			screens.Add<QuitConfirmationScreen>(
				2, resourcePool => new QuitConfirmationScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(QuitConfirmationScreen)), 
					screens.TransitionToScreen(typeof(MainMenuScreen))));

			// 3, 2, 1, go! transient screen to launch a game.
			screens.Add<CountdownScreen>(
				2, resourcePool => new CountdownScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(CountdownScreen))));
			
			// Solitaire arcade game
			screens.Add<EvadeScreen>(
				2, resourcePool => new EvadeScreen(
					resourcePool,
                    settings,
					screens.TransitionOn(typeof(CountdownScreen)), 
					screens.TransitionOn(typeof(PauseScreen)),
                    screens.TransitionToScreen(typeof(EvadeGameOverScreen)))); // If time elapsed

			// Main gameplay screen
			screens.Add<GameplayScreen>(
				2, resourcePool => new GameplayScreen(
					resourcePool, 
                    settings,
					screens.TransitionOn(typeof(CountdownScreen)), 
					screens.TransitionOn(typeof(PauseScreen)), 
					screens.TransitionOn(typeof(PlayerPauseScreen)),
                    screens.TransitionToScreen(typeof(MultiplayerGameOverScreen)),
                    screens.TransitionToScreen(typeof(MultiplayerSelectScreen)),
                    screens.TransitionToScreen(typeof(MainMenuScreen))));

            // One player whilst using multiplayer with many players. Does not quit whole game.
			screens.Add<PlayerPauseScreen>(
				2, resourcePool => new PlayerPauseScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(PlayerPauseScreen))));

			// Pause menu, active screen when game is paused
			screens.Add<PauseScreen>(
				2, resourcePool => new PauseScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(PauseScreen)),
					screens.TransitionOn(typeof(PauseOptionsScreen)),
					screens.TransitionOn(typeof(QuitConfirmationScreen))));                 // Opens quit confirmation screen

			// Pause options
			screens.Add<PauseOptionsScreen>(
				2, resourcePool => new PauseOptionsScreen(
					resourcePool,
                    settings,
					screens.TransitionOff(typeof(PauseOptionsScreen))));

			// Solitaire game over
			screens.Add<EvadeGameOverScreen>(
				2, resourcePool => new EvadeGameOverScreen(
					resourcePool,
                    settings,
					screens.TransitionToScreen(typeof(LeaderboardScreen))));	// Goes to Leaderboard

			// Multiplayer game over
			screens.Add<MultiplayerGameOverScreen>(
				2, resourcePool => new MultiplayerGameOverScreen(
					resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(LevelSelectScreen)),
                    screens.TransitionToScreen(typeof(MultiplayerSelectScreen)),
					screens.TransitionOn(typeof(QuitConfirmationScreen)),
					screens.TransitionToScreen(typeof(MainMenuScreen))));

			// Displays the leaderboard screen for the solitaire arcade game
			screens.Add<LeaderboardScreen>(
				2, resourcePool => new LeaderboardScreen(
					resourcePool,
                    settings,
                    screens.TransitionToScreen(typeof(EvadeScreen)), 
                    screens.TransitionToScreen(typeof(MainMenuScreen))));
			#endregion

            // firstScreen is read only after every registration, so whatever type the settings
            // constructor assigned through ref is the screen the framework opens; with no
            // reassignment it is IntroScreen.
            return firstScreen;
		}
	}
}
