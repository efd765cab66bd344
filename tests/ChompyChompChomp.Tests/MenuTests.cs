/*
 * Drives the game through its menus by simulated key presses and checks which screen ends up on
 * top and active. Each test starts a fresh TestGame with its own storage folder. The restart tests
 * write settings or leaderboard data, dispose the game and start a new one on the same folder,
 * then check that the values come back. Menu navigation relies on cursor positions: Down moves to
 * the next item, Up from the first item wraps to the last, and a submenu reopens on the item it
 * was left on.
 */
using System;
using System.IO;
using System.Linq;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichFramework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorlaZa.ChompyChompChomp.Tests
{
    public sealed class MenuTests
    {
        /// <summary>
        /// Enter on the title is what opens the main menu.
        /// </summary>
        private static void ToMainMenu(TestGame game)
        {
            game.RunUntilShowing<TitleScreen>();
            game.Press(Keys.Enter);
            game.RunUntilShowing<MainMenuScreen>();
        }

        [Fact]
        public void TheIntroMovesOnToTheTitleWhenItsSplashEndsOrEarlierOnStart()
        {
            using (var game = new TestGame())
            {
                // With no input at all, the intro still reaches the title on its own.
                game.RunUntilShowing<TitleScreen>();
            }

            using (var game = new TestGame())
            {
                // Pressing Enter after 40 frames takes 6 more frames for the press; the title must
                // then be showing within 30 further frames, well before the splash would end.
                game.Frames(40);
                game.Press(Keys.Enter);
                game.Frames(30);
                Assert.True(game.Showing<TitleScreen>());
            }
        }

        [Fact]
        public void StartAtTheTitleReadsTheSavedSettingsAndLeaderboardThenOpensTheMainMenu()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                game.Settings.SoundVolume.MusicVolume = 0.3f;
                game.Settings.LeaderBoard.AddOnePlayerScore(500);
                game.Settings.WriteSettingsToFile();
                game.Settings.WriteLeaderboardToFile();

                // Restart disposes the first game but leaves its folder in place, and the new game
                // deletes it on dispose.
                using (TestGame again = game.Restart())
                {
                    again.RunUntilShowing<TitleScreen>();
                    // The storage device is still unset at the title, so the saved values can only
                    // be read after Start is pressed.
                    Assert.Null(again.Settings.StorageDevice);
                    again.Press(Keys.Enter);
                    again.RunUntilShowing<MainMenuScreen>();
                    Assert.Equal(0.3f, again.Settings.SoundVolume.MusicVolume);
                    Assert.Equal(500, again.Settings.LeaderBoard.OnePlayerScores[0]);
                }
            }
        }

        [Fact]
        public void EachMainMenuItemLeadsWhereTheCodeSendsItAndBackGoesToTheTitle()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                // The order of the main menu items, top to bottom; the cursor moves one item down
                // after each round trip.
                Type[] targets = { typeof(LevelSelectScreen), typeof(ArcadeModeSelectScreen), typeof(HelpOptionsScreen), typeof(CreditsScreen), typeof(ExitScreen) };
                for (int item = 0; item < targets.Length; item++)
                {
                    game.Press(Keys.Enter);
                    // The target type is only known at run time, so the test checks the top
                    // screen's type and uses Showing<Screen> just for the active state.
                    game.RunUntil(() => game.ActiveScreens.Last().GetType() == targets[item] && game.Showing<Screen>());
                    // On the exit screen, Enter on its default option goes back to the main menu,
                    // as the loop expects; every other screen goes back with Escape.
                    game.Press(item == 4 ? Keys.Enter : Keys.Escape);
                    game.RunUntilShowing<MainMenuScreen>();
                    game.Press(Keys.Down);
                }

                game.Press(Keys.Escape);
                game.RunUntilShowing<TitleScreen>();
            }
        }

        [Fact]
        public void SettingsAreSavedOnBackAndComeBackAfterARestartInTenPercentSteps()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                // Down, Down reaches the third main menu item, Help and Options.
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                game.RunUntilShowing<HelpOptionsScreen>();
                game.Press(Keys.Enter);
                game.RunUntilShowing<OptionsScreen>();
                // Two Lefts take music from 0.6 to 0.4. On sound effects, Right stays at the 1.0
                // cap and Left gives 0.9, as asserted below. Left on the next two items switches
                // rumble and the target helper off, and Escape saves and goes back.
                game.Press(Keys.Left, Keys.Left, Keys.Down, Keys.Right, Keys.Left, Keys.Down, Keys.Left, Keys.Down, Keys.Left, Keys.Escape);
                game.RunUntilShowing<HelpOptionsScreen>();

                using (TestGame again = game.Restart())
                {
                    ToMainMenu(again);
                    // The volumes are compared to 3 decimals because repeated 0.1 float steps do
                    // not land exactly.
                    Assert.Equal(0.4f, again.Settings.SoundVolume.MusicVolume, 3);
                    Assert.Equal(0.9f, again.Settings.SoundVolume.SoundEffectVolume, 3);
                    Assert.False(again.Settings.RumbleSetting);
                    Assert.False(again.Settings.TargetHelperSetting);
                }
            }
        }

        [Fact]
        public void HowToPlayTurnsItsSixPagesBothWaysAndControlsShowsTheControls()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                game.RunUntilShowing<HelpOptionsScreen>();
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<InstructionsScreen>();
                InstructionsScreen instructions = game.Screen<InstructionsScreen>();
                game.Press(Keys.Left);
                // The page number wraps: Left from the first page gives 5, and Right twice goes 5
                // to 0 to 1, so there are six pages.
                Assert.Equal(5, TestGame.Field(instructions, "pageNumber"));
                game.Press(Keys.Right, Keys.Right);
                Assert.Equal(1, TestGame.Field(instructions, "pageNumber"));

                game.Press(Keys.Escape);
                game.RunUntilShowing<HelpOptionsScreen>();
                // The help menu reopens on How to Play, so one Down reaches Controls.
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<ControlsHelpScreen>();
            }
        }

        [Fact]
        public void ExitAsksFirstThenClosesTheProgram()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                // Up from the first item wraps to Exit at the bottom.
                game.Press(Keys.Up, Keys.Enter);
                game.RunUntilShowing<ExitScreen>();
                // The second option confirms the exit, and the program ends with no active
                // screens.
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntil(() => game.ActiveScreens.Length == 0);
            }
        }

        [Fact]
        public void AGameCanBePausedResumedItsOptionsSavedAndQuitToTheMainMenu()
        {
            using (var game = new TestGame())
            {
                ToMainMenu(game);
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<ArcadeModeSelectScreen>();
                game.Press(Keys.Enter);
                game.RunUntilShowing<ArcadeSinglePlayerSelectScreen>();
                // The period key comes before Enter in the player select; the test only needs the
                // game to reach the Evade screen.
                game.Press(Keys.OemPeriod, Keys.Enter);
                // First waits for the loading to end with Evade as the bottom screen, then for
                // Evade itself to be on top.
                game.RunUntil(() => game.ActiveScreens.First() is EvadeScreen && game.Showing<Screen>());
                game.RunUntilShowing<EvadeScreen>();

                game.Press(Keys.Escape);
                game.RunUntilShowing<PauseScreen>();
                game.Press(Keys.Enter);
                game.RunUntilShowing<EvadeScreen>();

                game.Press(Keys.Escape);
                game.RunUntilShowing<PauseScreen>();
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<PauseOptionsScreen>();
                // Left takes music from 0.6 to 0.5, and Escape writes Settings.dat, which the next
                // assert checks.
                game.Press(Keys.Left, Keys.Escape);
                game.RunUntilShowing<PauseScreen>();
                Assert.True(File.Exists(Path.Combine(game.StorageFolder, "Chompy Chomp Chomp Settings", "Settings.dat")));
                Assert.Equal(0.5f, game.Settings.SoundVolume.MusicVolume, 3);

                // The pause menu reopens on Options, so one Down reaches Quit.
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<QuitConfirmationScreen>();
                game.Press(Keys.Down, Keys.Enter);
                game.RunUntilShowing<MainMenuScreen>();
                // Back at the main menu, the game has swapped back to resource pool 1.
                Assert.Equal(1, game.CurrentResourcePool);
            }
        }

        [Fact]
        public void ACorruptSettingsFileIsDeletedAndTheDefaultsApplied()
        {
            using (var game = new TestGame())
            {
                string file = Path.Combine(game.StorageFolder, "Chompy Chomp Chomp Settings", "Settings.dat");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // A five-byte file the settings reader cannot use.
                File.WriteAllBytes(file, new byte[] { 0, 0, 0x80, 0x3E, 1 });
                // These non-default values are set first, so the asserts show that the defaults
                // are put back and not just left as they were.
                game.Settings.GameConfiguration.PickUps[3] = false;
                game.Settings.GameConfiguration.GameMode = GameModeSetting.Multiplayer;

                ToMainMenu(game);
                Assert.False(File.Exists(file));
                Assert.Equal(0.6f, game.Settings.SoundVolume.MusicVolume);
                Assert.Equal(1.0f, game.Settings.SoundVolume.SoundEffectVolume);
                Assert.True(game.Settings.GameConfiguration.PickUps.All(pickUp => pickUp));
                Assert.Equal(GameModeSetting.Evade, game.Settings.GameConfiguration.GameMode);
            }
        }
    }
}
