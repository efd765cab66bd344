using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange;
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
using LorlaZa.SandwichFramework.Input.Pc;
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
        public void TheMainMenusArcadeItemOpensTheModeSelectWhoseItemsOpenTheJoinScreensAndTheLeaderboards()
        {
            using (var game = new TestGame())
            {
                StartAtTitle(game);
                Screen modeSelect = game.Screen<ArcadeModeSelectScreen>();
                Take(game, game.Screen<MainMenuScreen>(), "localMultiplayer", modeSelect); // item 1, drawn as "Online Battle"
                foreach ((string item, Screen screen) in new (string, Screen)[] { ("onePlayer", game.Screen<ArcadeSinglePlayerSelectScreen>()), ("twoPlayer", game.Screen<ArcadeCoOpSelectScreen>()), ("leaderboard", game.Screen<MenuLeaderboardScreen>()) })
                {
                    Take(game, modeSelect, item, screen);
                    Take(game, screen, "back", modeSelect);
                }

                Take(game, modeSelect, "back", game.Screen<MainMenuScreen>());
            }
        }

        [Fact]
        public void CoOpStartsAChompyForEachPlayerOnTheKeyboardItJoinedWithHuntedByItsOwnQueen()
        {
            using (var arcade = new Arcade(2))
            {
                arcade.StartWave();
                for (int i = 0; i < 2; i++)
                {
                    EntityId chompy = arcade.Player(i);
                    Assert.Same(Screen.ScreenInput.GetDevice(i + 1), arcade.Data.Get<HumanControllerData>(chompy).Data.Input);
                    Assert.Equal(Coordinates.LevelCoordinates[arcade.Level.SpawnPoints[i]], arcade.Position(chompy));
                    Assert.Single(arcade.All<QueenBlobbidyControllerData>(), queen => queen.Data.PlayerEntityId == chompy);
                }
            }
        }

        [Fact]
        public void EvadeScoresYourColourSwitchesOnAPairsPickUpsEndsWavesAtTheirSpotsAndGivesABonusLevelAfterPerfectWaves()
        {
            using (var arcade = new Arcade(1) { Invincible = true })
            {
                arcade.StartWave();
                Assert.Equal(20f + arcade.Wave.CurrentWaveData.TimeBonus, arcade.Timer.TimeLeft, 0.1f);
                Assert.Equal(3, arcade.Target);
                arcade.MoveTo(arcade.Blobbidy(4).Data.EntityId);
                Assert.Equal(6, arcade.Blobbidies);
                for (int eaten = 1; eaten <= 3; eaten++)
                {
                    arcade.Eat(3);
                    Assert.Equal(10 * eaten, arcade.Points.Score);
                }

                // Three of a colour in a row: a cupcake linked to a time bonus; taking one takes the other away.
                DataItem<PickUpsData>[] pair = arcade.All<PickUpsData>().Where(p => p.Data.Link != -1).ToArray();
                Assert.Equal(new[] { PickUpsComponent.PickUpType.BonusPoints, PickUpsComponent.PickUpType.TimeBonus }, pair.Select(p => p.Data.PickUpType).OrderBy(t => t));
                arcade.MoveTo(pair.First(p => p.Data.PickUpType == PickUpsComponent.PickUpType.BonusPoints).Data.EntityId);
                Assert.Equal(130, arcade.Points.Score);
                Assert.DoesNotContain(arcade.All<PickUpsData>(), p => p.Data.Link != -1);

                arcade.SwitchColour();
                Assert.Equal(4, arcade.Target);
                arcade.Eat(4); // those of the colour you don't hunt follow you: a few may go at once
                Assert.Equal(10, arcade.Points.TotalAlternatingBonus);
                arcade.ClearWave();
                DataItem<WaveEndTriggerData> spot = Assert.Single(arcade.All<WaveEndTriggerData>());
                Assert.Equal(Coordinates.LevelCoordinates[arcade.Level.EndPoints[0]], arcade.Position(spot.Data.EntityId));
                float timeLeft = arcade.Timer.TimeLeft;
                arcade.EndWave();
                Assert.Equal(timeLeft + arcade.Wave.WaveData[1].TimeBonus, arcade.Timer.TimeLeft, 0.1f);
                arcade.StartWave();
                Assert.Equal((2, 1), (arcade.Wave.NextRound, arcade.Points.PerfectWaves));

                arcade.ClearWave();
                arcade.EndWave();
                arcade.StepUntil(() => arcade.Blobbidies > 0 && !arcade.Wave.WaveEndTriggered);
                Assert.True(arcade.Wave.BonusRound);
                Assert.False(arcade.Timer.Running);
                Assert.All(arcade.All<ChompingVictimData>().Where(v => v.Data.Type > 2), v => Assert.Equal(arcade.Target, v.Data.Type));
            }
        }

        [Fact]
        public void WhenTimeIsUpTheResultsShowAndTheBlobbidiesEatenAddToTheSavedLifetimeCount()
        {
            using (var arcade = new Arcade(1) { Invincible = true })
            {
                arcade.StartWave();
                arcade.Eat(3);
                arcade.Eat(3);
                arcade.WorldData<TimerData>().Data = new TimerData(0f);
                arcade.Step();
                arcade.Game.RunUntil(() => arcade.Game.ActiveScreens.Contains(arcade.Game.Screen<EvadeGameOverScreen>()));

                Assert.Equal(2, arcade.Settings.TotalBlobbidyCount);
                Assert.True(File.Exists(Path.Combine(arcade.Game.StorageFolder, "Chompy Chomp Chomp Settings", "Settings.dat")));
                Assert.True(((KeyboardMenuGamePad)Screen.ScreenInput.GetDevice(0)).MenuMode);
            }
        }

        [Fact]
        public void APlacingCoOpScoreTakesBothNamesFromTheKeyboardAndSavesThemAndPlayAgainStartsANewGame()
        {
            using (var game = new TestGame())
            {
                ChompyChompChompSettings settings = StartAtTitle(game);
                settings.LeaderBoard.AddTwoPlayerScore(100);
                settings.LevelResourceLoader.SelectedResourcePool = 22; // as a co-op game leaves them
                settings.MusicResourceLoader.SelectedResourcePool = 6;
                settings.NumberOfPlayers = 2;
                for (int i = 0; i < 2; i++)
                {
                    settings.PlayerSettings[i].Initialise(null, Screen.ScreenInput.GetDevice(i + 1));
                    settings.PointsData[i] = new DataItem<PointsData> { Data = new PointsData { Score = 30 + (i * 10) } };
                }

                var leaderboard = Show<LeaderboardScreen>(game);
                Assert.Equal(new[] { 100, 70, 0 }, settings.LeaderBoard.TwoPlayerScores.Take(3));
                LeaderboardMenuItem row = Field<List<LeaderboardMenuItem>>(leaderboard, "leaderBoardItems")[1];
                Assert.True(row.TextBoxVisible);
                foreach (Keys key in new[] { Keys.A, Keys.B, Keys.Back, Keys.B, Keys.Enter, Keys.C, Keys.Enter })
                {
                    row.KeyPress(new[] { key }, default);
                }

                Assert.False(row.TextBoxVisible);
                Assert.Equal(("AB", "C"), (settings.LeaderBoard.TwoPlayerFirstNames[1], settings.LeaderBoard.TwoPlayerSecondNames[1]));
                Assert.True(File.Exists(Path.Combine(game.StorageFolder, "Chompy Chomp Chomp Scores", "Leaderboard.dat")));

                Take(game, leaderboard, "playAgain", game.Screen<EvadeScreen>());
                Assert.All(settings.PointsData.Take(2), points => Assert.Equal(0, points.Data.Score));
            }
        }

        [Fact]
        public void TheLeaderboardsAndLifetimeCountWrittenBeforeARestartAreReadAtTheTitleAndShownFromTheMenu()
        {
            string saved = Path.Combine(Path.GetTempPath(), "ChompyChompChomp.Tests", Guid.NewGuid().ToString());
            using (var game = new TestGame())
            {
                ChompyChompChompSettings settings = StartAtTitle(game);
                settings.TotalBlobbidyCount = 12;
                settings.LeaderBoard.AddOnePlayerScore(150);
                settings.LeaderBoard.AddOnePlayerName(0, "ANN");
                settings.LeaderBoard.AddTwoPlayerScore(260);
                settings.LeaderBoard.AddTwoPlayerFirstName(0, "BO");
                settings.LeaderBoard.AddTwoPlayerSecondName(0, "CY");
                settings.WriteSettingsToFile();
                settings.WriteLeaderboardToFile();
                Copy(game.StorageFolder, saved);
            }

            using (var game = new TestGame())
            {
                Copy(saved, game.StorageFolder);
                Directory.Delete(saved, true);
                Assert.Equal(12, StartAtTitle(game).TotalBlobbidyCount);
                Show<ArcadeModeSelectScreen>(game);
                var menu = game.Screen<MenuLeaderboardScreen>();
                Take(game, game.Screen<ArcadeModeSelectScreen>(), "leaderboard", menu);
                Assert.Equal(("ANN", "150"), Shown(Field<List<LeaderboardMenuItem>>(menu, "singlePlayerleaderBoardItems")[0]));
                Assert.Equal(("BO & CY", "260"), Shown(Field<List<LeaderboardMenuItem>>(menu, "multiPlayerleaderBoardItems")[0]));
            }
        }

        // Rules

        [Fact]
        public void TheQueenChompingAChompyCostsSixSecondsAndItsMultiplierAndItComesBackAtItsSpawnPoint()
        {
            using (var arcade = new Arcade(1))
            {
                arcade.StartWave();
                EntityId me = arcade.Player(0);
                arcade.StepUntil(() => arcade.Data.Get<InvincibilityData>(me).Data.TimeRemaining <= 0f);
                arcade.Points.IncreaseMultiplier();
                EntityId queen = Assert.Single(arcade.All<QueenBlobbidyControllerData>()).Data.EntityId;
                float timeLeft;
                do
                {
                    timeLeft = arcade.Timer.TimeLeft;
                    arcade.Position(queen) = arcade.Position(me);
                    arcade.Step();
                }
                while (arcade.Timer.TimeLeft > timeLeft - 1f);

                Assert.InRange(timeLeft - arcade.Timer.TimeLeft, 6f, 6.02f);
                arcade.Step();
                Assert.Equal(1, arcade.Points.Multiplier);
                Assert.Equal(Coordinates.LevelCoordinates[arcade.Level.SpawnPoints[0]], arcade.Position(me));
                Assert.Equal(2f, arcade.Data.Get<InvincibilityData>(me).Data.TimeRemaining, 0.1f);
            }
        }

        [Fact]
        public void AnEntitysDataGoesWhenItsDestructionIsCarriedOutExceptWhatWasAddedAsPersistent()
        {
            var gameData = new GameData(EntityId.Create(new Probe(null)), new ComponentCollection());
            ServerData<PositionData> positions = gameData.AddServerData(new ServerData<PositionData>(4));
            gameData.AddServerData(new ServerData<PointsData>(4));
            var probe = new Probe(gameData);
            EntityId[] entities = Enumerable.Range(0, 3).Select(i => EntityId.Create(probe)).ToArray();
            for (int i = 0; i < 3; i++)
            {
                gameData.Add(entities[i], new PositionData(new Vector2(i, 0)));
                gameData.AddPersistent(entities[i], new PointsData(entities[i]));
            }

            entities[0].DestroyEntity();
            entities[0].DestroyEntity();
            Assert.Equal(3, positions.Count);
            probe.DestroyEntities();

            Assert.Equal(new[] { entities[0] }, probe.Destroyed);
            Assert.Null(gameData.Get<PositionData>(entities[0]));
            Assert.Equal(new[] { 1f, 2f }, entities.Skip(1).Select(e => gameData.Get<PositionData>(e).Data.Position.X));
            Assert.Equal(2, positions.Count);
            Assert.Equal(entities[0], gameData.Get<PointsData>(entities[0]).Data.EntityId);
        }

        [Fact]
        public void ChangingColourBuildsTheChainBonusAndTheMultiplierUpToFiveAddsToEachBlobbidyUntilItIsReset()
        {
            var points = new PointsData(default);
            foreach (int type in new[] { 3, 4, 3, 3 })
            {
                points.AteBlobbidy(type);
            }

            Assert.Equal((70, 30), (points.Score, points.TotalAlternatingBonus)); // 10, 10+10, 10+20, 10
            for (int i = 0; i < 5; i++)
            {
                points.IncreaseMultiplier();
            }

            points.AteBlobbidy(3);
            Assert.Equal((5, 120, 40), (points.Multiplier, points.Score, points.TotalMultiplierBonus));
            points.ResetMultiplier();
            points.AteBlobbidy(4);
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
            Assert.Equal(1, board.NewScoreIndex);
            Assert.Equal(new[] { 80, 60, 50, 0 }, board.OnePlayerScores.Take(4));
            Assert.Equal(new[] { string.Empty, string.Empty, "LOW" }, board.OnePlayerNames.Take(3));

            for (int i = 0; i < LeaderBoard.NumberOfItems; i++)
            {
                board.AddTwoPlayerScore(100 + i);
                board.AddTwoPlayerFirstName(board.NewScoreIndex, "A" + i);
                board.AddTwoPlayerSecondName(board.NewScoreIndex, "B" + i);
            }

            board.AddTwoPlayerScore(100);
            Assert.Equal(-1, board.NewScoreIndex);
            board.AddTwoPlayerScore(110);
            Assert.Equal(10, board.NewScoreIndex);
            Assert.Equal((110, 110, 109, 101), (board.TwoPlayerScores[9], board.TwoPlayerScores[10], board.TwoPlayerScores[11], board.TwoPlayerScores[19]));
            Assert.Equal((string.Empty, "A9", "B9", "A1"), (board.TwoPlayerFirstNames[10], board.TwoPlayerFirstNames[11], board.TwoPlayerSecondNames[11], board.TwoPlayerFirstNames[19]));
        }

        // Helpers

        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        internal static T Show<T>(TestGame game) where T : Screen
        {
            T screen = game.Screen<T>();
            game.Game.TransitionToScreen(Array.IndexOf(game.Screens, screen));
            game.RunUntil(() => game.ActiveScreens.Contains(screen));
            return screen;
        }

        // Start at the title: it takes the storage device, reads Settings.dat and Leaderboard.dat, and shows the main menu.
        internal static ChompyChompChompSettings StartAtTitle(TestGame game)
        {
            TitleScreen title = Show<TitleScreen>(game);
            typeof(TitleScreen).GetField("transitioning", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(title, true);
            typeof(TitleScreen).GetMethod("BeginShowSelector", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, null);
            game.RunUntil(() => game.ActiveScreens.Contains(game.Screen<MainMenuScreen>()));
            return Field<ChompyChompChompSettings>(title, "settings");
        }

        // Takes the transition a screen takes for a menu item or button, and waits for the screen it leads to.
        private static void Take(TestGame game, Screen from, string transition, Screen to)
        {
            Field<ScreenTransition>(from, transition).Transition();
            game.RunUntil(() => game.ActiveScreens.Contains(to) && !game.ActiveScreens.Contains(from));
        }

        private static (string, string) Shown(LeaderboardMenuItem row)
        {
            var text = Field<TextComponent>(row, "text");
            return (text[Field<int>(row, "nameText")].TextString.ToString(), text[Field<int>(row, "scoreText")].TextString.ToString());
        }

        private static void Copy(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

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

    // An arcade game started as the join screens start it, its world stepped a frame at a time as EvadeScreen steps it.
    internal sealed class Arcade : IDisposable
    {
        internal readonly TestGame Game = new TestGame();
        internal readonly ChompyChompChompSettings Settings;
        internal readonly EvadeWorld World;
        internal bool Invincible; // no queen can chomp
        private double seconds;

        internal Arcade(int players)
        {
            this.Settings = EvadeTests.StartAtTitle(this.Game);
            this.Settings.LevelResourceLoader.SelectedResourcePool = 22; // as the main menu's arcade item
            this.Settings.MusicResourceLoader.SelectedResourcePool = 6; // as the join screens, whose Start gives each player the keyboard it joined with
            this.Settings.NumberOfPlayers = players;
            for (int i = 0; i < players; i++)
            {
                this.Settings.PlayerSettings[i].Initialise(null, Screen.ScreenInput.GetDevice(i + 1));
            }

            EvadeScreen screen = EvadeTests.Show<EvadeScreen>(this.Game);
            this.Game.RunUntil(() => EvadeTests.Field<bool>(screen, "gameRunning")); // after the countdown
            this.World = EvadeTests.Field<EvadeWorld>(screen, "world");
            this.seconds = Screen.ScreenGameTime.TotalGameTime.TotalSeconds;
        }

        internal GameData Data => this.World.GameData;

        internal ref PointsData Points => ref this.Settings.PointsData[0].Data;

        internal TimerData Timer => this.WorldData<TimerData>().Data;

        internal WaveControllerData Wave => this.WorldData<WaveControllerData>().Data;

        internal int Blobbidies => this.WorldData<BlobbidyCountData>().Data.Count;

        internal ref Vector2 Position(EntityId entityId) => ref this.Data.Get<PositionData>(entityId).Data.Position;

        internal DataItem<T> WorldData<T>() where T : struct => this.Data.Get<T>(this.Data.WorldEntityId);

        internal DataItem<T>[] All<T>() where T : struct
        {
            ServerData<T> all = this.Data.GetAllData<T>();
            return Enumerable.Range(0, all.Count).Select(i => all[i]).ToArray();
        }

        internal Level Level => this.Wave.CurrentWaveData.Level;

        internal int Target => this.Data.Get<ChompingTargetData>(this.Player(0)).Data.TargetType1;

        internal EntityId Player(int index) => this.All<PlayerData>().Single(p => p.Data.DataIndex == index).Data.EntityId;

        internal DataItem<ChompingVictimData> Blobbidy(int type) => this.All<ChompingVictimData>().FirstOrDefault(v => v.Data.Type == type);

        internal void Step()
        {
            foreach (DataItem<PlayerData> player in this.All<PlayerData>().Where(p => this.Invincible))
            {
                this.Data.Get<ChompingVictimData>(player.Data.EntityId).Data.Enabled = false;
            }

            this.seconds += 1.0 / 60.0;
            var time = new GameTime(TimeSpan.FromSeconds(this.seconds), TimeSpan.FromSeconds(1.0 / 60.0));
            this.World.UpdateServer(time);
            this.World.UpdateClient(time);
        }

        internal void StepUntil(Func<bool> condition)
        {
            for (int frame = 0; !condition(); frame++)
            {
                Assert.True(frame < 1200, "the world did not get there in 1200 frames");
                this.Step();
            }
        }

        // Steps until the blobbidies are down and the timer runs, and a frame on, when every component has seen the new wave.
        internal void StartWave()
        {
            this.StepUntil(() => this.Timer.Running && this.Blobbidies > 0);
            this.Step();
        }

        internal void MoveTo(EntityId entityId)
        {
            this.Position(this.Player(0)) = this.Position(entityId);
            this.Step();
        }

        internal void Eat(int type)
        {
            int count = this.Blobbidies;
            this.StepUntil(() =>
            {
                this.MoveTo(this.Blobbidy(type).Data.EntityId);
                return this.Blobbidies < count;
            });
        }

        internal void SwitchColour() // what A does, in HumanControllerComponent
        {
            EntityId me = this.Player(0);
            this.Data.Get<ChompingTargetChangeData>(me).Data.TargetChanging = true;
            this.Data.Get<ChompingVictimTypeChangeData>(me).Data.TypeChanged = true;
            this.Step();
        }

        internal void ClearWave()
        {
            while (this.Blobbidies > 0)
            {
                int target = this.Target;
                if (this.Blobbidy(target) == null)
                {
                    this.SwitchColour();
                }
                else
                {
                    this.Eat(target);
                }
            }

            this.Step();
        }

        // Walks each chompy onto its wave end spot, and steps until the wave ends.
        internal void EndWave() => this.StepUntil(() =>
        {
            foreach (DataItem<WaveEndTriggerData> spot in this.All<WaveEndTriggerData>())
            {
                this.Position(spot.Data.PlayerEntityId) = this.Position(spot.Data.EntityId);
            }

            return this.Wave.WaveEndTriggered;
        });

        public void Dispose() => this.Game.Dispose();
    }
}
