using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorlaZa.ChompyChompChomp.Tests
{
    /// <summary>
    /// Battle, from the level select to the podium. Two test pads stand in for the keyboard players: the game lists them after
    /// its keyboards, as it lists DirectInput pads, and reads them as any device.
    /// </summary>
    public sealed class BattleTests
    {
        [Fact]
        public void LevelSelectListsTheActiveLevelsUpDownPicksAThemeLeftRightALevelStartConfirms()
        {
            using (var battle = new Battle())
            {
                battle.Show<LevelSelectScreen>();
                var themes = battle.Game.ResourcePools[1].Get<LevelDescriptionData>("LevelData").Levels.Where(level => level.Active).GroupBy(level => level.Theme).ToArray();
                var listed = Field<Dictionary<int, List<int>>>(battle.Top, "levelLookup").Values;
                Assert.Equal(themes.Select(theme => theme.Select(level => level.ResourcePool)), listed);

                battle.Press(battle.One, Buttons.DPadDown, Buttons.DPadRight, Buttons.Start);
                Assert.Equal(themes[1].ElementAt(1).ResourcePool, battle.Settings.LevelResourceLoader.SelectedResourcePool);
                battle.Until(() => battle.Top is GameSettingsScreen);

                // A seasonal level is listed only inside its window of days, also across the new year.
                DateTime today = DateTime.Now.Date;
                Assert.False(new LevelDescription("T", "L", "P", 1, true, today.AddDays(1), today.AddDays(2)).Active);
                Assert.True(new LevelDescription("T", "L", "P", 1, true, today.AddMonths(-1), today.AddMonths(1)).Active);
            }
        }

        [Fact]
        public void GameSettingsSetModeLimitPowerUpSpeedSpawnInvincibleAndXTicksPickUpTypesInTheGrid()
        {
            using (var battle = new Battle())
            {
                battle.Show<GameSettingsScreen>();
                battle.Press(battle.One, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight);   // Points, the Points Limit (not the Time Limit), 200
                battle.Press(battle.One, Buttons.DPadDown, Buttons.DPadRight);                      // Power Ups: Less Than Frantic
                battle.Press(battle.One, Buttons.DPadDown, Buttons.DPadLeft);                       // Spawn Invincible: Off
                battle.Press(battle.One, Buttons.X, Buttons.A);                                     // the grid; Invincibility off
                battle.Press(battle.One, Buttons.DPadDown, Buttons.DPadRight, Buttons.A);           // Speed Up, Slippy in the next column: off
                battle.Press(battle.One, Buttons.DPadRight, Buttons.A, Buttons.A, Buttons.X);       // Multipliers off and on again; the menu
                battle.Press(battle.One, Buttons.Start);

                GameConfiguration configuration = battle.Settings.GameConfiguration;
                Assert.Equal((MultiplayerGameModeSetting.PointsLimit, 200, PickUpSpeedSetting.LessThanFrantic, false), (configuration.MultiplayerGameMode, configuration.PointsLimit, configuration.PickUpSpeed, configuration.SpawnInvincible));
                Assert.Equal(new[] { false, true, true, true, false, true, true, true, true }, configuration.PickUps);
                battle.Until(() => battle.Top is MultiplayerSelectScreen);
            }
        }

        [Fact]
        public void TwoPlayersJoinAndReadyTheEmptySlotsAreComputersXCyclesTheirDifficulty()
        {
            using (var battle = new Battle())
            {
                battle.Show<MultiplayerSelectScreen>();
                battle.Press(battle.One, Buttons.A);
                battle.Press(battle.Two, Buttons.A);
                battle.Press(battle.One, Buttons.A, Buttons.Start);     // player 2 is not ready yet
                Assert.IsType<MultiplayerSelectScreen>(battle.Top);
                battle.Press(battle.Two, Buttons.A);
                battle.Press(battle.One, Buttons.X);
                Assert.Equal(DifficultySetting.Hard, battle.Settings.GameConfiguration.Difficulty);
                battle.Press(battle.Two, Buttons.X);
                Assert.Equal(DifficultySetting.Easy, battle.Settings.GameConfiguration.Difficulty);
                battle.Press(battle.One, Buttons.Start);

                PlayerSettings[] players = battle.Settings.PlayerSettings;
                Assert.Equal(new InputDevice[] { battle.One, battle.Two, null, null }, players.Select(p => p.InputDevice));
                Assert.Equal(new[] { PlayerType.Local, PlayerType.Local, PlayerType.Computer, PlayerType.Computer }, players.Select(p => p.PlayerType));
                battle.Until(() => battle.Top is TrialHelpScreen);  // the first battle shows how to play
            }
        }

        [Fact]
        public void TheSixHowToPlayPagesLeadToTheArenaAndItsCountdown()
        {
            using (var battle = new Battle())
            {
                battle.Players();
                battle.Show<TrialHelpScreen>();
                battle.Press(battle.One, Buttons.A, Buttons.A, Buttons.A, Buttons.A, Buttons.A);
                Assert.False(battle.Top is not TrialHelpScreen || battle.Settings.GameConfiguration.SeenHelpScreen);
                battle.Press(battle.One, Buttons.A);
                Assert.True(battle.Settings.GameConfiguration.SeenHelpScreen);
                battle.Until(() => battle.Top is CountdownScreen && battle.Game.ActiveScreens[0] is GameplayScreen);
                Assert.False(Field<bool>(battle.Gameplay, "gameRunning"));
                var labels = Field<TextData[]>(battle.Component<TextComponent>("text"), "data").Select(text => text.TextString?.ToString());
                Assert.Subset(labels.ToHashSet(), new HashSet<string> { "Player 1", "Player 2", "Normal Chompy 3", "Normal Chompy 4" });
                battle.Until(() => battle.Game.ActiveScreens.Length == 1);
                Assert.True(Field<bool>(battle.Gameplay, "gameRunning"));
            }
        }

        [Fact]
        public void ChompingTheTargetScoresTenTimesTheMultiplierComputersHuntTheirTargetsAUsesAPickUp()
        {
            using (var battle = new Battle())
            {
                GameConfiguration configuration = battle.Settings.GameConfiguration;
                configuration.SpawnInvincible = false;
                configuration.PickUpSpeed = PickUpSpeedSetting.Frantic;
                Array.Clear(configuration.PickUps);
                configuration.PickUps[0] = true;    // only Invincibility
                battle.Play();
                var scoring = battle.Component<ScoringComponent>("scoring");
                var targets = battle.Component<ChompyTargetComponent>("chompyTarget");
                var pickUps = battle.Component<PickUpsComponent>("pickUps");

                // Player 1, on a x3 multiplier, chomps its target.
                int victim = targets[0].Target;
                battle.Spread(0, Battle.Corner(victim) + new Vector2(0, 10));
                scoring.AddScoreMultiplier(0);
                scoring.AddScoreMultiplier(0);
                scoring.AddScore(victim, 20);
                scoring.AddScoreMultiplier(victim);
                int before = scoring[0].Score;
                targets.UpdateDistances();
                battle.Component<ChompingComponent>("chomping").Update();
                Assert.Equal((before + 30, 15, 0), (scoring[0].Score, scoring[victim].Score, scoring[victim].ScoreMultiplierIndex));
                Assert.Equal(scoring[0].Score, battle.Settings.PlayerSettings[0].Score);

                // A computer player runs down its target, an idle player, and chomps it.
                int computer = targets[2].Target < 2 ? 2 : 3;
                battle.Spread(computer, Battle.Corner(targets[computer].Target) + new Vector2(0, 150));
                before = scoring[computer].Score;
                battle.Until(() => scoring[computer].Score > before);

                // Player 1 walks onto a new pick-up and A uses it.
                pickUps.SpawnPickUps(2);
                battle.Spread(0, battle.Position(Field<PickUpInstance[]>(pickUps, "pickUpInstances")[Field<List<int>>(pickUps, "unpickedUpPickUps").Last()].PositionId));
                battle.Until(() => pickUps[0].StoredPickUp == 0);
                battle.Press(battle.One, Buttons.A);
                Assert.True(pickUps[0].StoredPickUp == -1 && pickUps[0].ActivePickupsTimeRemaining[0] > 0 && !pickUps[0].Chompable);
            }
        }

        [Fact]
        public void ThePointsLimitEndsTheBattleThePodiumCrownsTheWinnerWithTheArenaHatAStatsStartNewArenaBackQuits()
        {
            using (var battle = new Battle())
            {
                battle.Settings.GameConfiguration.MultiplayerGameMode = MultiplayerGameModeSetting.PointsLimit;
                battle.Settings.GameConfiguration.PointsLimit = 100;
                battle.Play();
                var scoring = battle.Component<ScoringComponent>("scoring");
                scoring.AddScore(1, 80);
                battle.Frame();
                Assert.True(Field<bool>(battle.Gameplay, "frantic"));
                Assert.Equal(Field<int>(battle.Gameplay, "franticMusicIndex"), Field<int>(battle.Component<SoundComponent>("sound"), "musicSoundId"));
                scoring.AddScore(1, 20);
                battle.Frame();
                Assert.True(Field<bool>(battle.Gameplay, "gameFinished"));
                battle.Until(() => battle.Top is MultiplayerGameOverScreen);
                battle.Frame();

                var podium = battle.Game.Screen<MultiplayerGameOverScreen>();
                var crowns = Field<int[]>(podium, "crowns").Select(crown => Field<Graphics2DComponent>(podium, "graphics")[crown]).ToArray();
                Assert.Equal(new[] { false, true, false, false }, crowns.Select(crown => crown.InternalVisible));
                Assert.Same(battle.Game.ResourcePools[2].Get<TextureData>("Textures/Players/Crown/Victory"), crowns[1].InternalTextureData);
                Assert.Equal(new[] { 0, 1, 0, 0 }, battle.Settings.PlayerSettings.Select(p => p.Wins));

                Func<bool[]> stats = () => Field<StatsPage[]>(podium, "stats").Select(page => Field<bool>(page, "visible")).ToArray();
                battle.Press(battle.Two, Buttons.A);
                Assert.Equal(new[] { false, true, false, false }, stats());
                battle.Press(battle.One, Buttons.A);        // player 1 also shows the computers' pages
                Assert.Equal(new[] { true, true, true, true }, stats());
                battle.Press(battle.Two, Buttons.A);
                Assert.Equal(new[] { true, false, true, true }, stats());

                battle.Press(battle.One, Buttons.Back);
                Assert.IsType<QuitConfirmationScreen>(battle.Top);
                battle.Press(battle.One, Buttons.Back, Buttons.Start);
                battle.Until(() => battle.Top is LevelSelectScreen);
            }
        }

        [Fact]
        public void TargetsAreReshuffledEveryFiveToThirtySecondsIntoARingWithNoChompyItsOwnTargetsTarget()
        {
            using (var battle = new Battle())
            {
                battle.Arena();
                var targets = battle.Component<ChompyTargetComponent>("chompyTarget");
                int[] previous = null;
                for (int shuffle = 0; shuffle < 300; shuffle++)
                {
                    float waited = 0;
                    int[] current;
                    do
                    {
                        targets.UpdateTargets(0.25f, false);
                        waited += 0.25f;
                        current = Enumerable.Range(0, 4).Select(i => targets[i].Target).ToArray();
                    }
                    while (previous != null && current.SequenceEqual(previous) && waited < 31);

                    Assert.True(previous == null || (waited >= 5 && waited <= 30), "reshuffled after " + waited + " s");
                    for (int i = 0; i < 4; i++)
                    {
                        Assert.True(current[i] != i && current[current[i]] != i, string.Join(",", current));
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
            using (var battle = new Battle())
            {
                battle.Arena();
                var pickUps = battle.Component<PickUpsComponent>("pickUps");
                int[] points = battle.Game.ResourcePools[2].Get<LevelData>("LevelData").PickUpPoints;
                var cases = new[]
                {
                    (PickUpSpeedSetting.Off, new[] { 0, 1 }, 0, 0, new int[0]),
                    (PickUpSpeedSetting.NotFrantic, new[] { 2, 8 }, 24, 48, new[] { 2, 8, 9 }),
                    (PickUpSpeedSetting.LessThanFrantic, new[] { 7 }, 48, 120, new[] { 7 }),
                    (PickUpSpeedSetting.Frantic, new[] { 0, 1, 3, 4, 5, 6 }, 120, 240, new[] { 0, 1, 3, 4, 5, 6 }),
                };
                foreach (var (speed, ticked, fewest, most, types) in cases)
                {
                    GameConfiguration configuration = battle.Settings.GameConfiguration;
                    configuration.PickUpSpeed = speed;
                    for (int type = 0; type < configuration.PickUps.Length; type++)
                    {
                        configuration.PickUps[type] = ticked.Contains(type);
                    }

                    pickUps.Initialise();
                    pickUps.AddPickUpPoints(points);
                    for (int second = 0; second < 240; second++)
                    {
                        pickUps.SpawnPickUps(1);
                    }

                    var instances = Field<List<int>>(pickUps, "unpickedUpPickUps").Select(i => Field<PickUpInstance[]>(pickUps, "pickUpInstances")[i]).ToArray();
                    Assert.InRange(instances.Length, fewest, most);
                    Assert.Equal(types, instances.Select(instance => instance.PickUpId).Distinct().OrderBy(type => type));
                    Assert.All(instances, instance => Assert.Contains(battle.Position(instance.PositionId), points.Select(point => LevelData.LevelCoordinates[point])));
                }
            }
        }

        [Fact]
        public void TheTimeLimitEndsTheBattleFranticInItsLastSixthThePointsLimitWhenAPlayerReachesItFranticFromFourFifths()
        {
            using (var battle = new Battle())
            {
                battle.Settings.GameConfiguration.TimeLimit = TimeSpan.FromMinutes(3);
                battle.Arena();
                var time = Field<TimeLimitGameRules>(battle.Gameplay, "gameRules");
                Func<double, GameTime> at = seconds => new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1 / 60.0));
                Assert.False(time.GameShouldEnd(at(10)));   // the clock starts
                Assert.False(time.GameShouldEnd(at(160)) || time.Frantic);
                Assert.False(time.GameShouldEnd(at(161.5)));
                Assert.True(time.Frantic);
                Assert.False(time.GameShouldEnd(at(189.5)));
                Assert.True(time.GameShouldEnd(at(190)));

                battle.Settings.GameConfiguration.MultiplayerGameMode = MultiplayerGameModeSetting.PointsLimit;
                battle.Settings.GameConfiguration.PointsLimit = 200;
                battle.Arena();
                var points = Field<PointsLimitGameRules>(battle.Gameplay, "gameRules");
                PlayerSettings[] players = battle.Settings.PlayerSettings;
                players[3].Score = 155;
                Assert.False(points.GameShouldEnd(at(20)) || points.Frantic);
                players[2].Score = 160;
                Assert.False(points.GameShouldEnd(at(21)));
                Assert.True(points.Frantic);
                players[1].Score = 195;
                Assert.False(points.GameShouldEnd(at(22)));
                players[1].Score = 200;
                Assert.True(points.GameShouldEnd(at(23)));
            }
        }

        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
        }

        /// <summary>
        /// A pad whose buttons the test holds; the game reads it once a frame.
        /// </summary>
        private sealed class Pad : BaseInputDevice
        {
            internal Buttons Held;

            internal Pad() : base("Test Pad", 3)
            {
            }

            public override void Update(float elapsedTime)
            {
                previousState = currentState;
                currentState = new GamePadState(default(GamePadThumbSticks), default(GamePadTriggers), new GamePadButtons(Held), default(GamePadDPad));
            }
        }

        /// <summary>
        /// The game as Program.Main starts it, with two pads plugged in, run a frame at a time without drawing.
        /// </summary>
        private sealed class Battle : IDisposable
        {
            internal readonly TestGame Game = new TestGame();
            internal readonly Pad One = new Pad();
            internal readonly Pad Two = new Pad();
            internal readonly GameplayScreen Gameplay;
            internal readonly ChompyChompChompSettings Settings;
            private readonly List<InputDevice> devices = Field<List<InputDevice>>(Screen.ScreenInput, "inputDevices");

            internal Battle()
            {
                this.devices.Add(this.One);
                this.devices.Add(this.Two);
                this.Gameplay = this.Game.Screen<GameplayScreen>();
                this.Settings = Field<ChompyChompChompSettings>(this.Gameplay, "settings");
            }

            internal Screen Top => this.Game.ActiveScreens.Last();

            internal T Component<T>(string name) => Field<T>(this.Gameplay, name);

            internal void Frame()
            {
                this.Game.Game.SuppressDraw();
                this.Game.Game.RunOneFrame();
            }

            internal void Until(Func<bool> condition)
            {
                for (int frame = 0; !condition(); frame++)
                {
                    Assert.True(frame < 900, "the game did not get there in 900 frames");
                    this.Frame();
                }
            }

            internal void Press(Pad pad, params Buttons[] buttons)
            {
                foreach (Buttons button in buttons)
                {
                    pad.Held = button;
                    this.Frame();
                    pad.Held = 0;
                    this.Frame();
                }
            }

            internal void Show<T>() where T : Screen
            {
                this.Game.Game.TransitionToScreen(Array.IndexOf(this.Game.Screens, this.Game.Screen<T>()));
                this.Until(() => this.Game.ActiveScreens.Length == 1 && this.Top is T);
            }

            /// <summary>
            /// Players 1 and 2 on the pads, 3 and 4 computers, in the Kitchen's first arena.
            /// </summary>
            internal void Players()
            {
                for (int i = 0; i < 4; i++)
                {
                    this.Settings.PlayerSettings[i].Initialise(null, new[] { this.One, this.Two, null, null }[i]);
                }

                this.Settings.LevelResourceLoader.SelectedResourcePool = 8;
            }

            /// <summary>
            /// Into the arena (again: the battle starts anew) and its countdown.
            /// </summary>
            internal void Arena()
            {
                if (this.Settings.PlayerSettings[0].InputDevice == null)
                {
                    this.Players();
                }

                this.Game.Game.TransitionToScreen(Array.IndexOf(this.Game.Screens, this.Gameplay));
                this.Until(() => this.Top is CountdownScreen);
            }

            /// <summary>
            /// Into the arena, past the countdown.
            /// </summary>
            internal void Play()
            {
                this.Arena();
                this.Until(() => Field<bool>(this.Gameplay, "gameRunning"));
            }

            internal Vector2 Position(int positionId) => this.Component<Position2DComponent>("position")[positionId].CurrentPosition;

            /// <summary>
            /// Each chompy to its own corner of the arena, but one chompy to the given place.
            /// </summary>
            internal void Spread(int chompy, Vector2 place)
            {
                for (int i = 0; i < 4; i++)
                {
                    this.Component<Position2DComponent>("position").SetPosition(this.Component<ChompyTargetComponent>("chompyTarget")[i].PositionId, i == chompy ? place : Corner(i));
                }
            }

            internal static Vector2 Corner(int chompy) => LevelData.Corners[chompy] + new Vector2(chompy % 3 == 0 ? 60 : -60, chompy < 2 ? 60 : -60);

            public void Dispose()
            {
                this.devices.Remove(this.One);
                this.devices.Remove(this.Two);
                this.Game.Dispose();
            }
        }
    }
}
