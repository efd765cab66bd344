/*
 * Tests the arcade Evade mode in two ways: through the menus of a TestGame, and by stepping an
 * EvadeWorld with the Arcade class below. Arcade joins players from the mode select with the given
 * keys and waits out the countdown. It then takes the world from the EvadeScreen and advances it
 * itself, one Step per frame, until a test calls back into TestGame. Its Invincible flag turns the
 * players' ChompingVictimData off on every step. The rules tests drive GameData, PointsData and
 * LeaderBoard directly, with no game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount;
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.HumanController;
using LorlaZa.ChompyChompChomp.Components.Server.Invincibility;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.QueenBlobbidyController;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Worlds.Evade;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Coordinates = LorlaZa.ChompyChompChomp.Worlds.Evade.Levels.LevelData;

namespace LorlaZa.ChompyChompChomp.Tests
{
    public sealed class EvadeTests
    {
        // Jobs

        [Fact]
        public void TheArcadeModeSelectOpensTheJoinScreensAndTheLeaderboardsAndGoesBackToTheMainMenu()
        {
            using (var game = new TestGame())
            {
                ToModeSelect(game);
                foreach (Type screen in new[] { typeof(ArcadeSinglePlayerSelectScreen), typeof(ArcadeCoOpSelectScreen), typeof(MenuLeaderboardScreen) })
                {
                    game.Press(Keys.Enter);
                    // The top screen's exact type is compared, and it must also be showing, before
                    // Escape is pressed.
                    game.RunUntil(() => game.ActiveScreens.Last().GetType() == screen && game.Showing<Screen>());
                    game.Press(Keys.Escape);
                    game.RunUntilShowing<ArcadeModeSelectScreen>();
                    // Down moves to the next entry, in the same order as the array above.
                    game.Press(Keys.Down);
                }

                game.Press(Keys.Escape);
                game.RunUntilShowing<MainMenuScreen>();
            }
        }

        [Fact]
        public void CoOpJoinsAChompyForEachKeyboardThatSteersOnlyItAndIsHuntedByItsOwnQueen()
        {
            using (var arcade = new Arcade(Keys.OemPeriod, Keys.V) { Invincible = true })
            {
                arcade.StartWave();
                Keys[] inwards = { Keys.Right, Keys.A }; // from the spawn points at the left and right edges
                for (int i = 0; i < 2; i++)
                {
                    EntityId chompy = arcade.Player(i), other = arcade.Player(1 - i);
                    Assert.Same(Screen.ScreenInput.GetDevice(i + 1), arcade.Data.Get<HumanControllerData>(chompy).Data.Input);
                    Assert.Single(arcade.All<QueenBlobbidyControllerData>(), queen => queen.Data.PlayerEntityId == chompy);
                    arcade.Step(60); // till both stand still
                    (Vector2 position, Vector2 otherPosition) = (arcade.Position(chompy), arcade.Position(other));
                    arcade.Hold(inwards[i], 20);
                    // Only X is measured, since both keys push inwards from a left or right edge.
                    Assert.InRange(Math.Abs(arcade.Position(chompy).X - position.X), 50f, 200f);
                    // The other chompy, with no key of its own held, must not have moved at all.
                    Assert.Equal(otherPosition, arcade.Position(other));
                }

                // Both chomping at once: the clock stops for the chomp pause, and runs again after it.
                int count = arcade.Blobbidies;
                arcade.StepUntil(() =>
                {
                    var taken = new List<EntityId>();
                    for (int i = 0; i < 2; i++)
                    {
                        // Each player is put on a blobbidy of its own target colour. The taken
                        // list stops the two players from picking the same one.
                        int target = arcade.Data.Get<ChompingTargetData>(arcade.Player(i)).Data.TargetType1;
                        taken.Add(arcade.All<ChompingVictimData>().First(v => v.Data.Type == target && !taken.Contains(v.Data.EntityId)).Data.EntityId);
                        // Position returns a ref, so this assignment moves the chompy in the world
                        // data itself.
                        arcade.Position(arcade.Player(i)) = arcade.Position(taken[i]);
                    }

                    arcade.Step();
                    return arcade.Blobbidies <= count - 2;
                });
                // Once the chomp pause has run out, the timer must be running again.
                arcade.StepUntil(() => arcade.WorldData<ChompPauseData>().Data.TimeRemaining <= 0f);
                Assert.True(arcade.Timer.Running);
            }
        }

        [Fact]
        public void EvadeScoresYourColourSwitchesOnAPairsPickUpsEndsWavesAtTheirSpotsAndGivesABonusLevelAfterPerfectWaves()
        {
            using (var arcade = new Arcade(Keys.OemPeriod) { Invincible = true })
            {
                arcade.StartWave();
                // The first wave starts with 20 s plus its time bonus.
                Assert.Equal(20f + arcade.Wave.CurrentWaveData.TimeBonus, arcade.Timer.TimeLeft, 0.1f);
                // Player 1 starts out hunting colour 3.
                Assert.Equal(3, arcade.Target);
                arcade.MoveTo(arcade.Blobbidy(4).Data.EntityId);
                Assert.Equal(6, arcade.Blobbidies);
                for (int eaten = 1; eaten <= 3; eaten++)
                {
                    arcade.Eat(3);
                    // Each blobbidy of the hunted colour is worth 10 points: 10, 20, then 30.
                    Assert.Equal(10 * eaten, arcade.Points.Score);
                }

                // Three of a colour in a row: a cupcake linked to a time bonus; taking one takes the other away.
                DataItem<PickUpsData>[] pair = arcade.All<PickUpsData>().Where(p => p.Data.Link != -1).ToArray();
                Assert.Equal(new[] { PickUpsComponent.PickUpType.BonusPoints, PickUpsComponent.PickUpType.TimeBonus }, pair.Select(p => p.Data.PickUpType).OrderBy(t => t));
                arcade.MoveTo(pair.First(p => p.Data.PickUpType == PickUpsComponent.PickUpType.BonusPoints).Data.EntityId);
                // Worked numbers: 30 from the three blobbidies plus the cupcake's 100 gives 130.
                Assert.Equal(130, arcade.Points.Score);
                Assert.DoesNotContain(arcade.All<PickUpsData>(), p => p.Data.Link != -1);

                // The press of "." switches the hunted colour from 3 to 4.
                arcade.Press(Keys.OemPeriod);
                Assert.Equal(4, arcade.Target);
                arcade.Eat(4); // those of the colour you don't hunt follow you: a few may go at once
                // One change of colour adds an alternation bonus of 10.
                Assert.Equal(10, arcade.Points.TotalAlternatingBonus);
                arcade.ClearWave();
                DataItem<WaveEndTriggerData> spot = Assert.Single(arcade.All<WaveEndTriggerData>());
                Assert.Equal(Coordinates.LevelCoordinates[arcade.Level.EndPoints[0]], arcade.Position(spot.Data.EntityId));
                float timeLeft = arcade.Timer.TimeLeft;
                arcade.EndWave();
                // Reaching the end spot adds the second wave's time bonus, WaveData[1], to the
                // time that was left.
                Assert.Equal(timeLeft + arcade.Wave.WaveData[1].TimeBonus, arcade.Timer.TimeLeft, 0.1f);
                arcade.StartWave();
                // The next wave is round 2, and the cleared wave counts as one perfect wave.
                Assert.Equal((2, 1), (arcade.Wave.NextRound, arcade.Points.PerfectWaves));

                arcade.ClearWave();
                arcade.EndWave();
                // Waits for the next wave's blobbidies with the end trigger cleared. After two
                // perfect waves this is the bonus level, with the clock stopped.
                arcade.StepUntil(() => arcade.Blobbidies > 0 && !arcade.Wave.WaveEndTriggered);
                Assert.True(arcade.Wave.BonusRound);
                Assert.False(arcade.Timer.Running);
                // Every blobbidy of a type above 2 is of the hunted colour.
                Assert.All(arcade.All<ChompingVictimData>().Where(v => v.Data.Type > 2), v => Assert.Equal(arcade.Target, v.Data.Type));
                arcade.Press(Keys.OemPeriod);
                Assert.Equal(3, arcade.Target); // no switching colour in a bonus level
            }
        }

        [Fact]
        public void WhenTimeIsUpTheResultsShowAndTheBlobbidiesEatenAddToTheLifetimeCountKeptAfterARestart()
        {
            using (var arcade = new Arcade(Keys.OemPeriod) { Invincible = true })
            {
                arcade.StartWave();
                // Two blobbidies of colour 3 are eaten before time runs out, so the lifetime count
                // must become 2.
                arcade.Eat(3);
                arcade.Eat(3);
                arcade.TimeUp();
                Assert.Equal(2, arcade.Game.Settings.TotalBlobbidyCount);
                using (TestGame again = arcade.Game.Restart())
                {
                    ToModeSelect(again);
                    // The restarted game still shows 2, so the count outlives the first game.
                    Assert.Equal(2, again.Settings.TotalBlobbidyCount);
                }
            }
        }

        [Fact]
        public void APlacingCoOpScoreTakesBothNamesFromTheKeyboardAndSavesThemThenPlayAgainStartsANewGame()
        {
            using (var arcade = new Arcade(Keys.OemPeriod, Keys.V) { Invincible = true })
            {
                TestGame game = arcade.Game;
                arcade.StartWave();
                arcade.Eat(3);
                arcade.TimeUp();
                // Enter leaves the results. The co-op score of 10 is placed at index 0 of the
                // two-player board.
                game.Press(Keys.Enter);
                game.RunUntilShowing<LeaderboardScreen>();
                Assert.Equal((10, 0), (game.Settings.LeaderBoard.TwoPlayerScores[0], game.Settings.LeaderBoard.NewScoreIndex));
                var row = ((List<LeaderboardMenuItem>)TestGame.Field(game.Screen<LeaderboardScreen>(), "leaderBoardItems"))[0];
                // A, B and X are typed, Back erases X, and Enter moves to the second name. C and
                // Enter then finish it, giving the names "AB" and "C".
                game.Press(Keys.A, Keys.B, Keys.X, Keys.Back, Keys.Enter, Keys.C, Keys.Enter);
                Assert.False(row.TextBoxVisible);
                Assert.Equal(("AB", "C"), (game.Settings.LeaderBoard.TwoPlayerFirstNames[0], game.Settings.LeaderBoard.TwoPlayerSecondNames[0]));
                // The board is written into the "Chompy Chomp Chomp Scores" container under the
                // game's storage folder.
                Assert.True(File.Exists(Path.Combine(game.StorageFolder, "Chompy Chomp Chomp Scores", "Leaderboard.dat")));

                // Enter on the leaderboard plays again, and the new game starts both players'
                // points at 0.
                game.Press(Keys.Enter);
                game.RunUntilShowing<EvadeScreen>();
                Assert.All(game.Settings.PointsData.Take(2), points => Assert.Equal(0, points.Data.Score));
            }
        }

        [Fact]
        public void TheMenuLeaderboardsShowTheSingleAndCoOpTablesSavedBeforeARestart()
        {
            using (var game = new TestGame())
            {
                ToModeSelect(game);
                LeaderBoard board = game.Settings.LeaderBoard;
                // Scores and names are entered straight on the LeaderBoard and written out, not
                // earned in play.
                board.AddOnePlayerScore(150);
                board.AddOnePlayerName(0, "ANN");
                board.AddTwoPlayerScore(260);
                board.AddTwoPlayerFirstName(0, "BO");
                board.AddTwoPlayerSecondName(0, "CY");
                game.Settings.WriteLeaderboardToFile();

                using (TestGame again = game.Restart())
                {
                    ToModeSelect(again);
                    // Down twice and Enter pick the third entry, the leaderboards.
                    again.Press(Keys.Down, Keys.Down, Keys.Enter);
                    again.RunUntilShowing<MenuLeaderboardScreen>();
                    again.Press(Keys.Right);
                    Assert.Equal(("ANN", "150"), Shown(again, "singlePlayerleaderBoardItems"));
                    Assert.Equal(("BO & CY", "260"), Shown(again, "multiPlayerleaderBoardItems"));
                }
            }
        }

        // Rules

        [Fact]
        public void TheQueenChompingAChompyCostsSixSecondsAndItsMultiplierAndItComesBackAtItsSpawnPoint()
        {
            using (var arcade = new Arcade(Keys.OemPeriod))
            {
                arcade.StartWave();
                EntityId me = arcade.Player(0);
                // Waits for the spawn invincibility to run out so the queen can chomp.
                arcade.StepUntil(() => arcade.Data.Get<InvincibilityData>(me).Data.TimeRemaining <= 0f);
                // A multiplier of 2 makes its loss back to 1 visible.
                arcade.Points.IncreaseMultiplier();
                EntityId queen = Assert.Single(arcade.All<QueenBlobbidyControllerData>()).Data.EntityId;
                float timeLeft;
                // The queen is kept on the chompy every frame until one step takes a second or
                // more off the timer. timeLeft then holds the value before that step.
                do
                {
                    timeLeft = arcade.Timer.TimeLeft;
                    arcade.Position(queen) = arcade.Position(me);
                    arcade.Step();
                }
                while (arcade.Timer.TimeLeft > timeLeft - 1f);

                // The 6 s penalty plus the frame's normal 1/60 s fits between 6 and 6.02.
                Assert.InRange(timeLeft - arcade.Timer.TimeLeft, 6f, 6.02f);
                arcade.Step();
                Assert.Equal(1, arcade.Points.Multiplier);
                Assert.Equal(Coordinates.LevelCoordinates[arcade.Level.SpawnPoints[0]], arcade.Position(me));
                // The chompy comes back with about 2 s of invincibility.
                Assert.Equal(2f, arcade.Data.Get<InvincibilityData>(me).Data.TimeRemaining, 0.1f);
            }
        }

        [Fact]
        public void AnEntitysDataGoesWhenItsDestructionIsCarriedOutExceptWhatWasAddedAsPersistent()
        {
            // The world entity comes from a probe with no GameData. The two server data stores
            // hold four slots each.
            var gameData = new GameData(EntityId.Create(new Probe(null)), new ComponentCollection());
            ServerData<PositionData> positions = gameData.AddServerData(new ServerData<PositionData>(4));
            gameData.AddServerData(new ServerData<PointsData>(4));
            var probe = new Probe(gameData);
            EntityId[] entities = Enumerable.Range(0, 3).Select(i => EntityId.Create(probe)).ToArray();
            for (int i = 0; i < 3; i++)
            {
                gameData.Add(entities[i], new PositionData(new Vector2(i, 0)));
                // Points are added as persistent data and positions are not, so only positions
                // should go.
                gameData.AddPersistent(entities[i], new PointsData(entities[i]));
            }

            entities[0].DestroyEntity();
            // A second call for the same entity must not destroy it twice: Destroyed lists it
            // once.
            entities[0].DestroyEntity();
            // Until DestroyEntities carries the destruction out, all three positions remain.
            Assert.Equal(3, positions.Count);
            probe.DestroyEntities();

            Assert.Equal(new[] { entities[0] }, probe.Destroyed);
            Assert.Null(gameData.Get<PositionData>(entities[0]));
            // The remaining positions keep their own values, 1 and 2, after the removal.
            Assert.Equal(new[] { 1f, 2f }, entities.Skip(1).Select(e => gameData.Get<PositionData>(e).Data.Position.X));
            Assert.Equal(2, positions.Count);
            // The destroyed entity's persistent PointsData remains and still names it.
            Assert.Equal(entities[0], gameData.Get<PointsData>(entities[0]).Data.EntityId);
        }

        [Fact]
        public void ChangingColourBuildsTheChainBonusAndTheMultiplierUpToFiveAddsToEachBlobbidyUntilItIsReset()
        {
            // A default EntityId is enough, since only the scoring is tested.
            var points = new PointsData(default);
            foreach (int type in new[] { 3, 4, 3, 3 })
            {
                points.AteBlobbidy(type);
            }

            Assert.Equal((70, 30), (points.Score, points.TotalAlternatingBonus)); // 10, 10+10, 10+20, 10
            for (int i = 0; i < 5; i++)
            {
                // Starting from 1, five increases would make 6. Multiplier shows 5 below, so 5 is
                // the cap.
                points.IncreaseMultiplier();
            }

            points.AteBlobbidy(3);
            // Worked numbers: 10 × 5 = 50 takes 70 to 120, with 40 of it as the multiplier bonus.
            // Colour 3 after colour 3 adds no chain bonus.
            Assert.Equal((5, 120, 40), (points.Multiplier, points.Score, points.TotalMultiplierBonus));
            points.ResetMultiplier();
            points.AteBlobbidy(4);
            // 120 + 10 = 130 and the chain total stays 30, so the change from 3 to 4 earns no
            // chain bonus after ResetMultiplier.
            Assert.Equal((1, 130, 30), (points.Multiplier, points.Score, points.TotalAlternatingBonus));
        }

        [Fact]
        public void ANewScoreGoesInAboveTheLowerScoresMovingTheirNamesDownAndOneBelowAFullBoardIsNotPlaced()
        {
            var board = new LeaderBoard();
            board.AddOnePlayerScore(50);
            board.AddOnePlayerName(board.NewScoreIndex, "LOW");
            board.AddOnePlayerScore(80);
            board.AddOnePlayerScore(60);
            // 60 goes between 80 and 50, at index 1.
            Assert.Equal(1, board.NewScoreIndex);
            Assert.Equal(new[] { 80, 60, 50, 0 }, board.OnePlayerScores.Take(4));
            // "LOW" moved down with its score, from index 0 to 2, and the new rows have empty
            // names.
            Assert.Equal(new[] { string.Empty, string.Empty, "LOW" }, board.OnePlayerNames.Take(3));

            for (int i = 0; i < LeaderBoard.NumberOfItems; i++)
            {
                // Scores 100 up to 100 + NumberOfItems − 1 fill the board, each row with its own
                // names.
                board.AddTwoPlayerScore(100 + i);
                board.AddTwoPlayerFirstName(board.NewScoreIndex, "A" + i);
                board.AddTwoPlayerSecondName(board.NewScoreIndex, "B" + i);
            }

            board.AddTwoPlayerScore(100);
            // 100 only ties the lowest score, so it is not placed.
            Assert.Equal(-1, board.NewScoreIndex);
            board.AddTwoPlayerScore(110);
            // 110 ties the score at index 9 and goes below it, at 10. The lowest score, 100, falls
            // off the end, leaving 101 in the last row.
            Assert.Equal(10, board.NewScoreIndex);
            Assert.Equal((110, 110, 109, 101), (board.TwoPlayerScores[9], board.TwoPlayerScores[10], board.TwoPlayerScores[11], board.TwoPlayerScores[19]));
            // The new row's names are empty; "A9" and "B9" moved from row 10 to row 11 with their
            // score.
            Assert.Equal((string.Empty, "A9", "B9", "A1"), (board.TwoPlayerFirstNames[10], board.TwoPlayerFirstNames[11], board.TwoPlayerSecondNames[11], board.TwoPlayerFirstNames[19]));
        }

        // Helpers

        internal static void ToModeSelect(TestGame game)
        {
            game.RunUntilShowing<TitleScreen>();
            game.Press(Keys.Enter);
            game.RunUntilShowing<MainMenuScreen>();
            // Down and Enter pick the main menu's second entry.
            game.Press(Keys.Down, Keys.Enter);
            game.RunUntilShowing<ArcadeModeSelectScreen>();
        }

        // The name and score shown in the top row of one of the menu leaderboards.
        private static (string, string) Shown(TestGame game, string leaderboard)
        {
            var row = ((List<LeaderboardMenuItem>)TestGame.Field(game.Screen<MenuLeaderboardScreen>(), leaderboard))[0];
            var text = (TextComponent)TestGame.Field(row, "text");
            // The row's name and score text ids index into its TextComponent.
            return (text[(int)TestGame.Field(row, "nameText")].TextString.ToString(), text[(int)TestGame.Field(row, "scoreText")].TextString.ToString());
        }

        /// <summary>
        /// An entity component that records each entity whose destruction it carries out; its
        /// Update does nothing.
        /// </summary>
        private sealed class Probe : EntityComponent
        {
            internal readonly List<EntityId> Destroyed = new List<EntityId>();

            internal Probe(GameData gameData) : base(gameData)
            {
            }

            protected override void OnDestroy(EntityId entityId) => this.Destroyed.Add(entityId);

            protected override void Update(float elapsedTime)
            {
            }
        }
    }

    // An arcade game the players joined with the given keys, its world stepped a frame at a time as EvadeScreen steps it.
    internal sealed class Arcade : IDisposable
    {
        internal readonly TestGame Game = new TestGame();
        internal readonly EvadeWorld World;
        internal bool Invincible; // no queen can chomp
        /// <summary>
        /// Game time kept by Arcade. It starts from the screen's total game time when play began
        /// and goes up 1/60 s each Step.
        /// </summary>
        private double seconds;

        internal Arcade(params Keys[] joins)
        {
            EvadeTests.ToModeSelect(this.Game);
            // One join key picks the first entry, single player; two keys move Down to co-op.
            this.Game.Press(joins.Length == 1 ? new[] { Keys.Enter } : new[] { Keys.Down, Keys.Enter });
            this.Game.RunUntil(() => this.Game.ActiveScreens.Last() is ArcadeSinglePlayerSelectScreen or ArcadeCoOpSelectScreen && this.Game.Showing<Screen>());
            // Each join key, then Enter, starts the game.
            this.Game.Press(joins.Append(Keys.Enter).ToArray());
            EvadeScreen screen = this.Game.Screen<EvadeScreen>();
            this.Game.RunUntil(() => this.Game.ActiveScreens.Contains(screen) && (bool)TestGame.Field(screen, "gameRunning")); // after the countdown
            this.World = (EvadeWorld)TestGame.Field(screen, "world");
            this.seconds = Screen.ScreenGameTime.TotalGameTime.TotalSeconds;
        }

        internal GameData Data => this.World.GameData;

        /// <summary>
        /// A ref return: assigning through Points changes player 1's PointsData in the settings
        /// array.
        /// </summary>
        internal ref PointsData Points => ref this.Game.Settings.PointsData[0].Data;

        internal TimerData Timer => this.WorldData<TimerData>().Data;

        internal WaveControllerData Wave => this.WorldData<WaveControllerData>().Data;

        internal Level Level => this.Wave.CurrentWaveData.Level;

        internal int Blobbidies => this.WorldData<BlobbidyCountData>().Data.Count;

        internal int Target => this.Data.Get<ChompingTargetData>(this.Player(0)).Data.TargetType1;

        /// <summary>
        /// A ref to the stored position, so tests can assign to it directly.
        /// </summary>
        internal ref Vector2 Position(EntityId entityId) => ref this.Data.Get<PositionData>(entityId).Data.Position;

        /// <summary>
        /// World-wide data such as the timer and wave state is kept on the world entity.
        /// </summary>
        internal DataItem<T> WorldData<T>() where T : struct => this.Data.Get<T>(this.Data.WorldEntityId);

        internal DataItem<T>[] All<T>() where T : struct
        {
            ServerData<T> all = this.Data.GetAllData<T>();
            // The stored items are read out by index from 0 to Count − 1.
            return Enumerable.Range(0, all.Count).Select(i => all[i]).ToArray();
        }

        /// <summary>
        /// Players are told apart by PlayerData.DataIndex; Single throws unless exactly one
        /// matches.
        /// </summary>
        internal EntityId Player(int index) => this.All<PlayerData>().Single(p => p.Data.DataIndex == index).Data.EntityId;

        /// <summary>
        /// FirstOrDefault: ClearWave checks the result against null when no blobbidy of that type
        /// is left.
        /// </summary>
        internal DataItem<ChompingVictimData> Blobbidy(int type) => this.All<ChompingVictimData>().FirstOrDefault(v => v.Data.Type == type);

        // A frame as XnaGame and EvadeScreen run it: the input devices read the keyboard, then the world updates.
        internal void Step(int frames = 1)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                Screen.ScreenInput.Update(1f / 60f);
                // The Where tests only Invincible, so either every player is made unchompable on
                // this frame or none is.
                foreach (DataItem<PlayerData> player in this.All<PlayerData>().Where(p => this.Invincible))
                {
                    this.Data.Get<ChompingVictimData>(player.Data.EntityId).Data.Enabled = false;
                }

                this.seconds += 1.0 / 60.0;
                var time = new GameTime(TimeSpan.FromSeconds(this.seconds), TimeSpan.FromSeconds(1.0 / 60.0));
                // The server update runs before the client update, in that order on every frame.
                this.World.UpdateServer(time);
                this.World.UpdateClient(time);
            }
        }

        internal void StepUntil(Func<bool> condition)
        {
            for (int frame = 0; !condition(); frame++)
            {
                Assert.True(frame < 1200, "the world did not get there in 1200 frames");
                this.Step();
            }
        }

        internal void Hold(Keys key, int frames)
        {
            // The key is added to Keyboard's private static _keys list for the given frames. It is
            // then removed, and one more frame lets the release be seen.
            var down = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            down.Add(key);
            this.Step(frames);
            down.Remove(key);
            this.Step();
        }

        /// <summary>
        /// Three frames held, then the release frame.
        /// </summary>
        internal void Press(Keys key) => this.Hold(key, 3);

        // Steps until the blobbidies are down and the timer runs, and a frame on, when every component has seen the new wave.
        internal void StartWave()
        {
            this.StepUntil(() => this.Timer.Running && this.Blobbidies > 0);
            this.Step();
        }

        internal void MoveTo(EntityId entityId)
        {
            // Puts player 1 on the entity and steps once so the contact is seen.
            this.Position(this.Player(0)) = this.Position(entityId);
            this.Step();
        }

        internal void Eat(int type)
        {
            int count = this.Blobbidies;
            // Moves onto a blobbidy of that type each frame until the count drops.
            this.StepUntil(() =>
            {
                this.MoveTo(this.Blobbidy(type).Data.EntityId);
                return this.Blobbidies < count;
            });
        }

        internal void ClearWave()
        {
            this.StepUntil(() =>
            {
                // When no blobbidy of the hunted colour is left, "." switches colour.
                if (this.Blobbidy(this.Target) == null)
                {
                    this.Press(Keys.OemPeriod);
                }
                else
                {
                    this.Eat(this.Target);
                }

                return this.Blobbidies == 0;
            });
            this.Step();
            this.StepUntil(() => this.WorldData<ChompPauseData>().Data.TimeRemaining <= 0f); // a chompy walks to the wave end spot after the chomp pause
        }

        // Walks each chompy onto its wave end spot, and steps until the wave ends.
        internal void EndWave() => this.StepUntil(() =>
        {
            foreach (DataItem<WaveEndTriggerData> spot in this.All<WaveEndTriggerData>())
            {
                // Each spot's player is put on the spot's position.
                this.Position(spot.Data.PlayerEntityId) = this.Position(spot.Data.EntityId);
            }

            return this.Wave.WaveEndTriggered;
        });

        // Runs the game on from a timer at nought, through the time up message, to the results.
        internal void TimeUp()
        {
            // Replacing the timer's data with a new TimerData of 0 leaves no time on the clock.
            this.WorldData<TimerData>().Data = new TimerData(0f);
            this.Step();
            this.Game.RunUntilShowing<EvadeGameOverScreen>();
        }

        public void Dispose() => this.Game.Dispose();
    }
}
