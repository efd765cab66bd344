/*
 * Drives Battle through the real screens of a TestGame, from level select to the podium, by
 * pressing keys for players 1 and 2 and stepping frames. Each test makes a new TestGame in a using
 * block. Helpers such as Show, Arena and Play jump to a screen with TransitionToScreen, then step
 * frames until a condition holds, failing after 1200 frames. Inside a battle, Get reads the
 * GameplayScreen's fields. The scoring, target and pick-up components it returns are then called
 * directly to set up a case before more frames run. Arena needs players set up first, and calls
 * Players itself when player 1 has no input device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorlaZa.ChompyChompChomp.GameRules.Multiplayer;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.OldComponents.Chomping;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorlaZa.ChompyChompChomp.Tests
{
    /// <summary>
    /// Battle, from the level select to the podium, with players 1 and 2 on the keyboards (arrows and ".", WASD and "V").
    /// </summary>
    public sealed class BattleTests
    {
        [Fact]
        public void LevelSelectListsTheActiveLevelsUpDownPicksAThemeLeftRightALevelStartConfirms()
        {
            using (var game = new TestGame())
            {
                Show<LevelSelectScreen>(game);
                // The expected list is the active levels grouped by theme, with each group a list
                // of resource pool numbers. GroupBy keeps the order in which themes first appear,
                // so the screen's levelLookup must match it group for group.
                var themes = game.ResourcePools[1].Get<LevelDescriptionData>("LevelData").Levels.Where(level => level.Active).GroupBy(level => level.Theme).ToArray();
                var listed = ((Dictionary<int, List<int>>)TestGame.Field(game.Screen<LevelSelectScreen>(), "levelLookup")).Values;
                Assert.Equal(themes.Select(theme => theme.Select(level => level.ResourcePool)), listed);

                // Down moves to the second theme, Right to its second level, and Enter confirms.
                // For that to pick themes[1]'s second level, at least two themes must be active
                // and the second must hold two active levels.
                game.Press(Keys.Down, Keys.Right, Keys.Enter);
                Assert.Equal(themes[1].ElementAt(1).ResourcePool, game.Settings.LevelResourceLoader.SelectedResourcePool);
                game.RunUntilShowing<GameSettingsScreen>();

                // A seasonal level is listed only inside its window of days, also across the new year.
                DateTime today = DateTime.Now.Date;
                // The last two arguments are the first and last day of the window, built relative
                // to today so the asserts hold on any date.
                Assert.False(new LevelDescription("T", "L", "P", 1, true, today.AddDays(1), today.AddDays(2)).Active);
                Assert.True(new LevelDescription("T", "L", "P", 1, true, today.AddMonths(-1), today.AddMonths(1)).Active);
                Assert.True(new LevelDescription("T", "L", "P", 1, true, today.AddMonths(-1), today).Active); // all through its last day
            }
        }

        [Fact]
        public void GameSettingsSetModeLimitPowerUpSpeedSpawnInvincibleAndXTicksPickUpTypesInTheGrid()
        {
            using (var game = new TestGame())
            {
                Show<GameSettingsScreen>(game);
                game.Press(Keys.Right, Keys.Down, Keys.Right);         // Points, the Points Limit (not the Time Limit), 200
                game.Press(Keys.Down, Keys.Right);                      // Power Ups: Less Than Frantic
                game.Press(Keys.Down, Keys.Left);                       // Spawn Invincible: Off
                game.Press(Keys.Space, Keys.Enter);                     // the grid; Invincibility off
                game.Press(Keys.Down, Keys.Right, Keys.Enter);          // Speed Up, then Slippy in the next column: off
                game.Press(Keys.Right, Keys.Enter, Keys.Enter);         // Multipliers off and on again
                game.Press(Keys.Space, Keys.Enter);

                GameConfiguration configuration = game.Settings.GameConfiguration;
                // Tuples compare element by element, so one assert checks mode, limit, pick-up
                // speed and spawn invincibility together, and a failure shows all four values.
                Assert.Equal((MultiplayerGameModeSetting.PointsLimit, 200, PickUpSpeedSetting.LessThanFrantic, false), (configuration.MultiplayerGameMode, configuration.PointsLimit, configuration.PickUpSpeed, configuration.SpawnInvincible));
                // PickUps holds one flag per pick-up type, by index. The grid presses above leave
                // indexes 0 and 4 off, and Multipliers, toggled twice, is back on.
                Assert.Equal(new[] { false, true, true, true, false, true, true, true, true }, configuration.PickUps);
                game.RunUntilShowing<MultiplayerSelectScreen>();
            }
        }

        [Fact]
        public void TwoPlayersJoinAndReadyTheEmptySlotsAreComputersXCyclesTheirDifficulty()
        {
            using (var game = new TestGame())
            {
                Show<MultiplayerSelectScreen>(game);
                game.Press(Keys.OemPeriod, Keys.V, Keys.OemPeriod, Keys.Enter);   // player 2 is not ready yet
                // Enter was ignored because a joined player, player 2, is not ready.
                Assert.True(game.Showing<MultiplayerSelectScreen>());
                // V readies player 2. Space then cycles the computers' difficulty to Hard, and the
                // next Space to Easy, so the cycle wraps after Hard.
                game.Press(Keys.V, Keys.Space);
                Assert.Equal(DifficultySetting.Hard, game.Settings.GameConfiguration.Difficulty);
                game.Press(Keys.Space);
                Assert.Equal(DifficultySetting.Easy, game.Settings.GameConfiguration.Difficulty);
                game.Press(Keys.Enter);

                PlayerSettings[] players = game.Settings.PlayerSettings;
                // Slots follow join order: player 1 has ScreenInput device 1 and player 2 has
                // device 2. Slots no key joined have no device and become computer players.
                Assert.Equal(new[] { Screen.ScreenInput.GetDevice(1), Screen.ScreenInput.GetDevice(2), null, null }, players.Select(p => p.InputDevice));
                Assert.Equal(new[] { PlayerType.Local, PlayerType.Local, PlayerType.Computer, PlayerType.Computer }, players.Select(p => p.PlayerType));
                game.RunUntilShowing<TrialHelpScreen>();    // the first battle shows how to play
            }
        }

        [Fact]
        public void TheSixHowToPlayPagesLeadToTheArenaAndItsCountdown()
        {
            using (var game = new TestGame())
            {
                Players(game);
                Show<TrialHelpScreen>(game);
                // Five Enters turn five of the six pages. The help screen must still show and
                // SeenHelpScreen must stay false until the sixth page is passed.
                game.Press(Keys.Enter, Keys.Enter, Keys.Enter, Keys.Enter, Keys.Enter);
                Assert.False(!game.Showing<TrialHelpScreen>() || game.Settings.GameConfiguration.SeenHelpScreen);
                game.Press(Keys.Enter);
                Assert.True(game.Settings.GameConfiguration.SeenHelpScreen);
                // After the last page, GameplayScreen is at the bottom of the active screens with
                // the countdown on top. While the countdown shows, gameRunning stays false.
                Until(game, () => game.ActiveScreens.Last() is CountdownScreen && game.ActiveScreens[0] is GameplayScreen);
                Assert.False(Get<bool>(game, "gameRunning"));
                // The countdown removes itself, leaving GameplayScreen alone, and only then is the
                // battle running.
                Until(game, () => game.ActiveScreens.Length == 1);
                Assert.True(Get<bool>(game, "gameRunning"));
            }
        }

        [Fact]
        public void ChompingTheTargetScoresTenTimesTheMultiplierComputersHuntTheirTargetsAUsesAPickUp()
        {
            using (var game = new TestGame())
            {
                GameConfiguration configuration = game.Settings.GameConfiguration;
                // Spawn invincibility is off so the victim can be chomped at once. Frantic speed
                // is set so that pick-ups spawn.
                configuration.SpawnInvincible = false;
                configuration.PickUpSpeed = PickUpSpeedSetting.Frantic;
                // After clearing every flag, Invincibility at index 0 is the only type that can
                // spawn. The pick-up player 1 walks onto later is therefore known to be type 0.
                Array.Clear(configuration.PickUps);
                configuration.PickUps[0] = true;    // only Invincibility
                Play(game);
                var scoring = Get<ScoringComponent>(game, "scoring");
                var targets = Get<ChompyTargetComponent>(game, "chompyTarget");
                var pickUps = Get<PickUpsComponent>(game, "pickUps");

                // Player 1, on a x3 multiplier, chomps its target.
                int victim = targets[0].Target;
                // Player 1 stands 10 units from the victim's inset corner while every other chompy
                // sits in its own corner.
                Spread(game, 0, Corner(victim) + new Vector2(0, 10));
                // Two multiplier steps take player 1 to x3. The victim gets 20 points and one
                // multiplier step, so the chomp's effect on both can be read.
                scoring.AddScoreMultiplier(0);
                scoring.AddScoreMultiplier(0);
                scoring.AddScore(victim, 20);
                scoring.AddScoreMultiplier(victim);
                int before = scoring[0].Score;
                // Distances are refreshed after Spread moved the chompies, ahead of the chomping
                // update.
                targets.UpdateDistances();
                Get<ChompingComponent>(game, "chomping").Update();
                // Worked numbers: player 1 gains 10 × 3 = 30. The victim's 20 drops to 15 and its
                // multiplier index to 0.
                Assert.Equal((before + 30, 15, 0), (scoring[0].Score, scoring[victim].Score, scoring[victim].ScoreMultiplierIndex));
                // The score in the scoring component must also appear in player 1's
                // PlayerSettings.
                Assert.Equal(scoring[0].Score, game.Settings.PlayerSettings[0].Score);

                // A computer player runs down its target, an idle player, and chomps it.
                int computer = targets[2].Target < 2 ? 2 : 3;
                // The target stands 150 units off the chosen computer, so the computer has to move
                // to reach it. Until fails if it has not scored within 1200 frames.
                Spread(game, computer, Corner(targets[computer].Target) + new Vector2(0, 150));
                before = scoring[computer].Score;
                Until(game, () => scoring[computer].Score > before);

                // Player 1 walks onto a new pick-up and "." uses it.
                pickUps.SpawnPickUps(2);
                // The last entry of unpickedUpPickUps is taken as the pick-up just spawned. Player
                // 1 is put on the position of its instance.
                int pickUp = ((List<int>)TestGame.Field(pickUps, "unpickedUpPickUps")).Last();
                Spread(game, 0, Position(game, ((PickUpInstance[])TestGame.Field(pickUps, "pickUpInstances"))[pickUp].PositionId));
                // Walking onto it stores type 0, Invincibility, in player 1's slot.
                Until(game, () => pickUps[0].StoredPickUp == 0);
                game.Press(Keys.OemPeriod);
                // After "." the slot is empty (-1), type 0's timer is running, and player 1 cannot
                // be chomped.
                Assert.True(pickUps[0].StoredPickUp == -1 && pickUps[0].ActivePickupsTimeRemaining[0] > 0 && !pickUps[0].Chompable);
            }
        }

        [Fact]
        public void ThePointsLimitEndsTheBattleThePodiumCrownsTheWinnerWithTheArenaHatAStatsStartNewArenaBackQuits()
        {
            using (var game = new TestGame())
            {
                game.Settings.GameConfiguration.MultiplayerGameMode = MultiplayerGameModeSetting.PointsLimit;
                // With a limit of 100, the 80 points below is four fifths, which turns on frantic,
                // and 20 more reach the limit.
                game.Settings.GameConfiguration.PointsLimit = 100;
                Play(game);
                var scoring = Get<ScoringComponent>(game, "scoring");
                scoring.AddScore(1, 80);
                Frame(game);
                Assert.True(Get<bool>(game, "frantic"));
                // Frantic also switches the music: the sound component's current music id must
                // equal the gameplay screen's frantic track index.
                Assert.Equal(Get<int>(game, "franticMusicIndex"), TestGame.Field(Get<SoundComponent>(game, "sound"), "musicSoundId"));
                scoring.AddScore(1, 20);
                // Player 2, at index 1, now has 80 + 20 = 100, the limit, and the battle finishes
                // on this frame.
                Frame(game);
                Assert.True(Get<bool>(game, "gameFinished"));
                Until(game, () => game.Showing<MultiplayerGameOverScreen>());

                var podium = game.Screen<MultiplayerGameOverScreen>();
                var graphics = (Graphics2DComponent)TestGame.Field(podium, "graphics");
                var crowns = ((int[])TestGame.Field(podium, "crowns")).Select(crown => graphics[crown]).ToArray();
                // Only the crown at index 1, player 2 and the only scorer, is visible. Wins
                // records one win for that player alone.
                Assert.Equal(new[] { false, true, false, false }, crowns.Select(crown => crown.InternalVisible));
                // The winner's crown texture is the one held by resource pool 2, the same object
                // and not an equal copy.
                Assert.Same(game.ResourcePools[2].Get<TextureData>("Textures/Players/Crown/Victory"), crowns[1].InternalTextureData);
                Assert.Equal(new[] { 0, 1, 0, 0 }, game.Settings.PlayerSettings.Select(p => p.Wins));

                Func<bool[]> stats = () => ((StatsPage[])TestGame.Field(podium, "stats")).Select(page => (bool)TestGame.Field(page, "visible")).ToArray();
                // V belongs to player 2, so it shows only stats page 1.
                game.Press(Keys.V);
                Assert.Equal(new[] { false, true, false, false }, stats());
                // The press of "." shows player 1's page and the computers' pages 2 and 3 as well.
                game.Press(Keys.OemPeriod);         // player 1 also shows the computers' pages
                Assert.Equal(new[] { true, true, true, true }, stats());
                // V again hides page 1, so each press toggles the page.
                game.Press(Keys.V);
                Assert.Equal(new[] { true, false, true, true }, stats());

                game.Press(Keys.Escape);
                // The confirmation opens on top of the podium.
                Assert.IsType<QuitConfirmationScreen>(game.ActiveScreens.Last());
                game.Press(Keys.Escape, Keys.Enter);
                Until(game, () => game.Showing<LevelSelectScreen>());
            }
        }

        [Fact]
        public void TargetsAreReshuffledEveryFiveToThirtySecondsIntoARingWithNoChompyItsOwnTargetsTarget()
        {
            using (var game = new TestGame())
            {
                Arena(game);
                var targets = Get<ChompyTargetComponent>(game, "chompyTarget");
                int[] previous = null;
                // Three hundred reshuffles are checked in a row, so rare random outcomes get a
                // chance to break the rules below.
                for (int shuffle = 0; shuffle < 300; shuffle++)
                {
                    float waited = 0;
                    int[] current;
                    // The loop steps in quarter seconds, so each wait is measured to within 0.25
                    // s. It stops at 31 s so that a ring which never changes fails the assert
                    // instead of looping forever.
                    do
                    {
                        targets.UpdateTargets(0.25f, false);
                        waited += 0.25f;
                        current = Enumerable.Range(0, 4).Select(i => targets[i].Target).ToArray();
                    }
                    while (previous != null && current.SequenceEqual(previous) && waited < 31);

                    // The first pass only records the starting ring. Later passes must have waited
                    // 5 to 30 s.
                    Assert.True(previous == null || (waited >= 5 && waited <= 30), "reshuffled after " + waited + " s");
                    for (int i = 0; i < 4; i++)
                    {
                        // No chompy targets itself and no two target each other. Together with
                        // four distinct targets, this leaves a single 4-cycle, e.g. 0→2→1→3→0.
                        Assert.True(current[i] != i && current[current[i]] != i, string.Join(",", current));
                        // Enemy is the inverse of Target: the chompy that targets i.
                        Assert.Equal(i, targets[current[i]].Enemy);
                    }

                    Assert.Equal(4, current.Distinct().Count());
                    previous = current;
                }
            }
        }

        [Fact]
        public void PickUpsSpawnAtThePowerUpsSpeedOnlyOfTheTickedTypesPoisonBeingSlowDownOrDizzy()
        {
            using (var game = new TestGame())
            {
                Arena(game);
                var pickUps = Get<PickUpsComponent>(game, "pickUps");
                int[] points = game.ResourcePools[2].Get<LevelData>("LevelData").PickUpPoints;
                // Each case gives a speed, the ticked types, and the fewest and most unpicked
                // pick-ups allowed after 240 spawn calls. It ends with the distinct types
                // expected. Ticking 8 may also yield 9, and Off spawns nothing.
                var cases = new[]
                {
                    (PickUpSpeedSetting.Off, new[] { 0, 1 }, 0, 0, new int[0]),
                    (PickUpSpeedSetting.NotFrantic, new[] { 2, 8 }, 24, 48, new[] { 2, 8, 9 }),
                    (PickUpSpeedSetting.LessThanFrantic, new[] { 7 }, 48, 120, new[] { 7 }),
                    (PickUpSpeedSetting.Frantic, new[] { 0, 1, 3, 4, 5, 6 }, 120, 240, new[] { 0, 1, 3, 4, 5, 6 }),
                };
                foreach (var (speed, ticked, fewest, most, types) in cases)
                {
                    GameConfiguration configuration = game.Settings.GameConfiguration;
                    configuration.PickUpSpeed = speed;
                    for (int type = 0; type < configuration.PickUps.Length; type++)
                    {
                        configuration.PickUps[type] = ticked.Contains(type);
                    }

                    // Initialise runs before every case so the previous case's pick-ups do not
                    // count. The level's pick-up points are added again after it.
                    pickUps.Initialise();
                    pickUps.AddPickUpPoints(points);
                    for (int second = 0; second < 240; second++)
                    {
                        // 240 calls with 1, counted as seconds by the loop variable.
                        pickUps.SpawnPickUps(1);
                    }

                    var instances = ((List<int>)TestGame.Field(pickUps, "unpickedUpPickUps")).Select(i => ((PickUpInstance[])TestGame.Field(pickUps, "pickUpInstances"))[i]).ToArray();
                    Assert.InRange(instances.Length, fewest, most);
                    Assert.Equal(types, instances.Select(instance => instance.PickUpId).Distinct().OrderBy(type => type));
                    // Each pick-up must lie on one of the level's pick-up points, found through
                    // LevelCoordinates by point index.
                    Assert.All(instances, instance => Assert.Contains(Position(game, instance.PositionId), points.Select(point => LevelData.LevelCoordinates[point])));
                }
            }
        }

        [Fact]
        public void TheTimeLimitEndsTheBattleFranticInItsLastSixthThePointsLimitWhenAPlayerReachesItFranticFromFourFifths()
        {
            using (var game = new TestGame())
            {
                // A 3-minute limit is 180 s. The first call below, at 10 s, starts the clock, so
                // the end comes at 10 + 180 = 190.
                game.Settings.GameConfiguration.TimeLimit = TimeSpan.FromMinutes(3);
                Arena(game);
                var time = Get<TimeLimitGameRules>(game, "gameRules");
                Func<double, GameTime> at = seconds => new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1 / 60.0));
                Assert.False(time.GameShouldEnd(at(10)));   // the clock starts
                // The last sixth is 30 s, so frantic begins after 10 + 150 = 160. At exactly 160
                // it is not yet on; at 161.5 it is.
                Assert.False(time.GameShouldEnd(at(160)) || time.Frantic);
                Assert.False(time.GameShouldEnd(at(161.5)));
                Assert.True(time.Frantic);
                Assert.False(time.GameShouldEnd(at(189.5)));
                Assert.True(time.GameShouldEnd(at(190)));

                // Arena again starts a new battle, so the game rules are built again, now as
                // PointsLimitGameRules.
                game.Settings.GameConfiguration.MultiplayerGameMode = MultiplayerGameModeSetting.PointsLimit;
                game.Settings.GameConfiguration.PointsLimit = 200;
                Arena(game);
                var points = Get<PointsLimitGameRules>(game, "gameRules");
                PlayerSettings[] players = game.Settings.PlayerSettings;
                // Four fifths of 200 is 160, so 155 leaves frantic off and 160 turns it on.
                players[3].Score = 155;
                Assert.False(points.GameShouldEnd(at(20)) || points.Frantic);
                players[2].Score = 160;
                Assert.False(points.GameShouldEnd(at(21)));
                Assert.True(points.Frantic);
                players[1].Score = 195;
                Assert.False(points.GameShouldEnd(at(22)));
                // 195 did not end the game; reaching 200 does.
                players[1].Score = 200;
                Assert.True(points.GameShouldEnd(at(23)));
            }
        }

        /// <summary>
        /// A field of the battle screen, or of the engine it builds.
        /// </summary>
        private static T Get<T>(TestGame game, string name) => (T)TestGame.Field(game.Screen<GameplayScreen>(), name);

        /// <summary>
        /// A frame without drawing, for the long waits (loading, countdown, the end of a battle).
        /// </summary>
        private static void Frame(TestGame game)
        {
            // SuppressDraw skips the draw of this frame only, so RunOneFrame just updates.
            game.Game.SuppressDraw();
            game.Game.RunOneFrame();
        }

        private static void Until(TestGame game, Func<bool> condition)
        {
            // The condition is checked before each frame, so one that is already true costs no
            // frame.
            for (int frame = 0; !condition(); frame++)
            {
                Assert.True(frame < 1200, "the game did not get there in 1200 frames");
                Frame(game);
            }
        }

        private static void Show<T>(TestGame game) where T : Screen
        {
            // TransitionToScreen takes the screen's index in game.Screens.
            game.Game.TransitionToScreen(Array.IndexOf(game.Screens, game.Screen<T>()));
            Until(game, game.Showing<T>);
        }

        /// <summary>
        /// Players 1 and 2 on the keyboards, 3 and 4 computers, in the Kitchen's first arena.
        /// </summary>
        private static void Players(TestGame game)
        {
            for (int i = 0; i < 4; i++)
            {
                // Slots 0 and 1 get input devices 1 and 2, and slots 2 and 3 get none.
                game.Settings.PlayerSettings[i].Initialise(null, i < 2 ? Screen.ScreenInput.GetDevice(i + 1) : null);
            }

            game.Settings.LevelResourceLoader.SelectedResourcePool = 8;
        }

        /// <summary>
        /// Into the arena (again: the battle starts anew) and its countdown.
        /// </summary>
        private static void Arena(TestGame game)
        {
            // Players is called only when player 1 has no device, so a test that set its players
            // earlier keeps them.
            if (game.Settings.PlayerSettings[0].InputDevice == null)
            {
                Players(game);
            }

            game.Game.TransitionToScreen(Array.IndexOf(game.Screens, game.Screen<GameplayScreen>()));
            // Waits for the countdown only, so the battle is not running yet. Play waits on until
            // it is.
            Until(game, () => game.ActiveScreens.Last() is CountdownScreen);
        }

        private static void Play(TestGame game)
        {
            Arena(game);
            Until(game, () => Get<bool>(game, "gameRunning"));
        }

        private static Vector2 Position(TestGame game, int positionId) => Get<Position2DComponent>(game, "position")[positionId].CurrentPosition;

        /// <summary>
        /// An inset from Corners: chompies 0 and 3 move +60 in X and 1 and 2 move −60; chompies 0
        /// and 1 move +60 in Y and 2 and 3 move −60. For chompy 2 that is Corners[2] + (−60, −60).
        /// </summary>
        private static Vector2 Corner(int chompy) => LevelData.Corners[chompy] + new Vector2(chompy % 3 == 0 ? 60 : -60, chompy < 2 ? 60 : -60);

        /// <summary>
        /// Each chompy to its own corner of the arena, but one chompy to the given place.
        /// </summary>
        private static void Spread(TestGame game, int chompy, Vector2 place)
        {
            for (int i = 0; i < 4; i++)
            {
                // Positions are set through each chompy's PositionId from the target component,
                // not by the player index itself.
                Get<Position2DComponent>(game, "position").SetPosition(Get<ChompyTargetComponent>(game, "chompyTarget")[i].PositionId, i == chompy ? place : Corner(i));
            }
        }
    }
}
