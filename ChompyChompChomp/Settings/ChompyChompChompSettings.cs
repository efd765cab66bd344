/*
 * Holds game-wide settings and shared state that screens read, and stores a settings file and a
 * leaderboard, each in its own storage container. Storage work is asynchronous: each Read or Write
 * method begins opening a container on StorageDevice, and the matching End callback opens the file
 * and reads or writes with BinaryReader or BinaryWriter. The settings reader and writer must keep
 * exactly the same field order. The constructor subscribes to sign-in, sign-out and invite events.
 * InviteAccepted picks the controlling player, moves between network sessions and chooses a screen
 * transition.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;

namespace LorlaZa.ChompyChompChomp.Settings
{
    sealed class ChompyChompChompSettings
    {
        #region Constants

        /// <summary>
        /// Separate container names keep settings and leaderboard storage apart, and each End
        /// callback opens the container its Begin call named.
        /// </summary>
        const string LeaderBoardContainerName = "Chompy Chomp Chomp Scores";
        const string SettingsContainerName = "Chompy Chomp Chomp Settings";

        const string SettingsFileName = "Settings.dat";
        const string LeaderboardFileName = "Leaderboard.dat";

        #endregion

        #region Fields

        readonly ScreenTransition couldNotJoin;

        /// <summary>
        /// Each callback is created once here, so every Begin call reuses one delegate instance
        /// instead of converting the method group again.
        /// </summary>
        readonly AsyncCallback endReadLeaderBoardFromFileCallback;
        readonly AsyncCallback endReadSettingsFromFileCallback;
        readonly AsyncCallback endWriteLeaderboardToFileCallback;
        readonly AsyncCallback endWriteSettingsToFileCallback;

        /// <summary>
        /// The single "OK" button for the message box shown when joining an invited session fails.
        /// </summary>
        readonly string[] messageBoxButtons;
        readonly AsyncCallback messageBoxEnd;

        readonly ScreenTransition playerAcceptedInvite;

        InputDevice controllingPlayer;
        /// <summary>
        /// Set by the ControllingPlayer setter, so InviteAccepted only assigns a controlling player
        /// if none has been chosen yet.
        /// </summary>
        bool controllingPlayerSet;
        /// <summary>
        /// Set by InviteAccepted when an invite arrives before GameStarted. While it is true, a
        /// successful join skips the playerAcceptedInvite transition, and the constructor checks it
        /// to swap the first screen for MultiplayerSelectScreen.
        /// </summary>
        bool overrideFirstScreen;

        internal readonly bool DemoMode;
        /// <summary>
        /// Limit that screens compare against their own added-up elapsed time before switching to
        /// the demo.
        /// </summary>
        internal readonly float DemoTimeout = 120.0f;
        internal readonly string[] DifficultyText;
        internal readonly GameConfiguration GameConfiguration;
        internal readonly LeaderBoard LeaderBoard;
        internal readonly CustomResourceLoader LevelResourceLoader;
        internal readonly CustomResourceLoader MusicResourceLoader;
        internal readonly PlayerSettings[] PlayerSettings;
        internal readonly int[] PointsLimits;
        internal readonly SoundVolume SoundVolume;
        internal readonly TimeSpan[] TimeLimits;

        internal bool GameStarted;

        public SoundComponent GameSoundComponent;

        internal SoundComponent MenuSoundComponent;
        internal int MenuSoundId;

        internal bool MusicPlaying;

        internal NetworkManager NetworkManager;

        internal int NumberOfPlayers;

        internal DataItem<PointsData>[] PointsData;
        internal bool Preview;
        internal int RandomSeed;
        internal bool RumbleSetting;
        internal StorageDevice StorageDevice;
        internal bool TargetHelperSetting;
        /// <summary>
        /// Saved and loaded as an Int32 in the settings file. SetDefaults does not reset it.
        /// </summary>
        internal int TotalBlobbidyCount;

        #endregion

        #region Constructor

        /// <summary>
        /// firstScreen is passed by ref, so the constructor can replace the caller's choice of
        /// starting screen.
        /// </summary>
        internal ChompyChompChompSettings(CustomResourceLoader levelResourceLoader,
            CustomResourceLoader musicResourceLoader, ScreenTransition playerAcceptedInvite,
            ScreenTransition couldNotJoin, ref Type firstScreen)
        {
            DemoMode = false;

            LevelResourceLoader = levelResourceLoader;
            MusicResourceLoader = musicResourceLoader;
            this.playerAcceptedInvite = playerAcceptedInvite;
            this.couldNotJoin = couldNotJoin;

            // The same music and effect volumes that SetDefaults restores: 0.6 for music and 1.0
            // for effects.
            SoundVolume = new SoundVolume(0.6f, 1.0f);
            GameConfiguration = new GameConfiguration();
            LeaderBoard = new LeaderBoard();

            RumbleSetting = true;
            TargetHelperSetting = true;

            // Four empty slots. Entries stay null until assigned elsewhere.
            PointsData = new DataItem<PointsData>[4];

            Preview = false;

            messageBoxButtons = new[] { "OK" };
            messageBoxEnd = MessageBoxEnd;

            NetworkManager = new NetworkManager();

            endWriteSettingsToFileCallback = EndWriteSettingsToFile;
            endWriteLeaderboardToFileCallback = EndWriteLeaderboardToFile;
            endReadSettingsFromFileCallback = EndReadSettingsFromFile;
            endReadLeaderBoardFromFileCallback = EndReadLeaderBoardFromFile;

            DifficultyText = new[] { "Easy", "Normal", "Hard" };
            // TimeLimits and PointsLimits are indexed by session property 3 in
            // ConfigureGameSettingsFromNetworkSession, so that property must be 0 to 3.
            TimeLimits = new[]
            {
                TimeSpan.FromMinutes(2.0), TimeSpan.FromMinutes(3.0), TimeSpan.FromMinutes(4.0),
                TimeSpan.FromMinutes(5.0)
            };
            PointsLimits = new[] { 100, 200, 300, 400 };

            PlayerSettings = new[]
            {
                new PlayerSettings("Player 1", "Chompy 1"), new PlayerSettings("Player 2", "Chompy 2"),
                new PlayerSettings("Player 3", "Chompy 3"), new PlayerSettings("Player 4", "Chompy 4")
            };

            // register for callbacks for signed in and signed out gamers
            SignedInGamer.SignedIn += SignedIn;
            SignedInGamer.SignedOut += SignedOut;

            // register for the session accepted event so when an invite is sent, we can join the session
            NetworkSession.InviteAccepted += InviteAccepted;

            // Only true if InviteAccepted has already run, since that handler is the only place
            // that sets the flag.
            if (overrideFirstScreen)
                firstScreen = typeof(MultiplayerSelectScreen);
        }

        #endregion

        internal InputDevice ControllingPlayer
        {
            get { return Screen.ScreenInput; }
            // Setting a player also raises controllingPlayerSet, which stops later invites from
            // reassigning the controlling player.
            set
            {
                controllingPlayer = value;
                controllingPlayerSet = true;
            }
        }

        /// <summary>
        /// Raised by ReadSettingsFromFile and cleared only at the end of
        /// EndReadLeaderBoardFromFile. It stays true until a leaderboard read finishes, including
        /// when the device is disconnected and no read begins.
        /// </summary>
        internal bool ReadingSettings { get; private set; }

        /// <summary>
        /// True only with more than three input devices; with exactly four, the button prompts are
        /// shown.
        /// </summary>
        internal bool ShowGamePadButtons { get { return Screen.ScreenInput.NumberOfDevices > 3; } }

        internal void ConfigureGameSettingsFromNetworkSession()
        {
            // sets all the local game settings based on the host's game settings. Client's will all match the host's
            // so we need to perform this step for all clients

            var sessionProperties = NetworkManager.SessionProperties;

            // Session property slots by number: 1 is the game mode, 2 the level pool, 3 a limit
            // index, 4 pick-up speed, 5 difficulty and 6 spawn-invincible. Each Value unwraps a
            // nullable int, so every slot used must have been set by the host.
            var multiplayerGameMode = (MultiplayerGameModeSetting)sessionProperties[1].Value;

            GameConfiguration.MultiplayerGameMode = multiplayerGameMode;

            // Slot 3 is read as an index into whichever table the mode needs. For example, a value
            // of 2 gives 4 minutes in TimeLimit mode, or 300 points otherwise.
            if (multiplayerGameMode == MultiplayerGameModeSetting.TimeLimit)
                GameConfiguration.TimeLimit = TimeLimits[sessionProperties[3].Value];
            else
                GameConfiguration.PointsLimit = PointsLimits[sessionProperties[3].Value];

            LevelResourceLoader.SelectedResourcePool = sessionProperties[2].Value;
            GameConfiguration.PickUpSpeed = (PickUpSpeedSetting)sessionProperties[4].Value;
            // The host encodes spawn-invincible as 1 for on; any other value means off.
            GameConfiguration.SpawnInvincible = sessionProperties[6].Value == 1;
            GameConfiguration.Difficulty = (DifficultySetting)sessionProperties[5].Value;

            GameConfiguration.GameMode = GameModeSetting.Multiplayer;
        }

        /// <summary>
        /// StorageDevice must be assigned before this call, since only its connection is checked. A
        /// disconnected device means nothing is read.
        /// </summary>
        internal void ReadLeaderBoardFromFile()
        {
            if (StorageDevice.IsConnected)
                StorageDevice.BeginOpenContainer(LeaderBoardContainerName, endReadLeaderBoardFromFileCallback, null);
        }

        internal void ReadSettingsFromFile()
        {
            // Raised before the connection check, so the flag stays up even when no read begins.
            ReadingSettings = true;

            if (StorageDevice.IsConnected)
                StorageDevice.BeginOpenContainer(SettingsContainerName, endReadSettingsFromFileCallback, null);
        }

        /// <summary>
        /// Resets volumes, game configuration, rumble and target helper, but leaves
        /// TotalBlobbidyCount and the leaderboard as they are.
        /// </summary>
        internal void SetDefaults()
        {
            SoundVolume.MusicVolume = 0.6f;
            SoundVolume.SoundEffectVolume = 1.0f;

            GameConfiguration.SetDefaults();

            RumbleSetting = true;
            TargetHelperSetting = true;
        }

        /// <summary>
        /// A null or disconnected device means the save is skipped silently.
        /// </summary>
        internal void WriteSettingsToFile()
        {
            if (StorageDevice != null && StorageDevice.IsConnected)
                StorageDevice.BeginOpenContainer(SettingsContainerName, endWriteSettingsToFileCallback, null);
        }

        internal void WriteLeaderboardToFile()
        {
            if (StorageDevice != null && StorageDevice.IsConnected)
                StorageDevice.BeginOpenContainer(LeaderBoardContainerName, endWriteLeaderboardToFileCallback, null);
        }

        /// <summary>
        /// Finishes the join-failure message box begun in InviteAccepted. The chosen button is not
        /// used.
        /// </summary>
        static void MessageBoxEnd(IAsyncResult result)
        {
            SandwichGame.Platform.EndShowMessageBox(result);
        }

        void EndReadLeaderBoardFromFile(IAsyncResult result)
        {
            try
            {
                // An InvalidOperationException while opening the container is swallowed below. Any
                // exception while loading the file deletes it, so a damaged leaderboard is
                // discarded rather than retried.
                using (var container = StorageDevice.EndOpenContainer(result))
                    if (container.FileExists(LeaderboardFileName))
                        try
                        {
                            using (var stream = container.OpenFile(LeaderboardFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            using (var reader = new BinaryReader(stream))
                                LeaderBoard.Load(reader);
                        }
                        catch
                        {
                            container.DeleteFile(LeaderboardFileName);
                        }
            }
            catch (InvalidOperationException)
            {
                //do nothing!
            }

            // Runs whether or not the load succeeded, which ends the ReadingSettings state begun
            // by ReadSettingsFromFile.
            ReadingSettings = false;
        }

        void EndReadSettingsFromFile(IAsyncResult result)
        {
            try
            {
                using (var container = StorageDevice.EndOpenContainer(result))
                    if (container.FileExists(SettingsFileName))
                        try
                        {
                            using (var stream = container.OpenFile(SettingsFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            using (var reader = new BinaryReader(stream))
                            {
                                // Fields are read in exactly the order EndWriteSettingsToFile
                                // writes them. Adding, removing or reordering a field in one
                                // method without the other shifts every later field.
                                SoundVolume.SoundEffectVolume = reader.ReadSingle();
                                SoundVolume.MusicVolume = reader.ReadSingle();
                                RumbleSetting = reader.ReadBoolean();
                                TargetHelperSetting = reader.ReadBoolean();
                                TotalBlobbidyCount = reader.ReadInt32();
                                // Enums are stored as their names and parsed case-sensitively.
                                // Renaming an enum member makes older files fail to parse, which
                                // sends them to the delete-and-defaults path below.
                                GameConfiguration.GameMode = (GameModeSetting)Enum.Parse(typeof(GameModeSetting), reader.ReadString(), false);
                                GameConfiguration.MultiplayerGameMode = (MultiplayerGameModeSetting)Enum.Parse(
                                    typeof(MultiplayerGameModeSetting), reader.ReadString(), false);
                                GameConfiguration.MultiplayerNetworkMode = (MultiplayerNetworkModeSetting)Enum.Parse(
                                    typeof(MultiplayerNetworkModeSetting), reader.ReadString(), false);
                                GameConfiguration.PickUpSpeed = (PickUpSpeedSetting)Enum.Parse(typeof(PickUpSpeedSetting),
                                    reader.ReadString(), false);
                                GameConfiguration.PointsLimit = reader.ReadInt32();
                                // Stored as whole minutes. For example, a 3-minute limit is saved
                                // as 3 and read back as TimeSpan.FromMinutes(3).
                                GameConfiguration.TimeLimit = TimeSpan.FromMinutes(reader.ReadInt32());
                                GameConfiguration.SpawnInvincible = reader.ReadBoolean();
                                GameConfiguration.Difficulty = (DifficultySetting)Enum.Parse(typeof(DifficultySetting),
                                    reader.ReadString(), false);

                                // A byte count is followed by that many flags. A count larger than
                                // PickUps throws an index exception, which the catch below handles
                                // by deleting the file and restoring defaults.
                                byte numberOfPickUps = reader.ReadByte();
                                for (int loop = 0; loop < numberOfPickUps; loop++)
                                    GameConfiguration.PickUps[loop] = reader.ReadBoolean();

                                GameConfiguration.SeenHelpScreen = reader.ReadBoolean();
                            }
                        }
                        catch
                        {
                            container.DeleteFile(SettingsFileName);
                            // Fields read before the failure are overwritten by defaults, except
                            // TotalBlobbidyCount, which SetDefaults leaves alone.
                            SetDefaults();
                        }
            }
            catch (InvalidOperationException)
            {
                //do nothing!
            }

            // Runs after both success and failure, so MenuSoundComponent must be assigned before a
            // settings read begins. It applies whatever music volume is now set.
            MenuSoundComponent.UpdateMusicVolume();
        }

        void EndWriteLeaderboardToFile(IAsyncResult result)
        {
            using (var container = StorageDevice.EndOpenContainer(result))
            using (var stream = container.OpenFile(LeaderboardFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
            using (var writer = new BinaryWriter(stream))
                LeaderBoard.Save(writer);
        }

        void EndWriteSettingsToFile(IAsyncResult result)
        {
            using (var container = StorageDevice.EndOpenContainer(result))
            using (var stream = container.OpenFile(SettingsFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(SoundVolume.SoundEffectVolume);
                writer.Write(SoundVolume.MusicVolume);
                writer.Write(RumbleSetting);
                writer.Write(TargetHelperSetting);
                writer.Write(TotalBlobbidyCount);
                writer.Write(GameConfiguration.GameMode.ToString());
                writer.Write(GameConfiguration.MultiplayerGameMode.ToString());
                writer.Write(GameConfiguration.MultiplayerNetworkMode.ToString());
                writer.Write(GameConfiguration.PickUpSpeed.ToString());
                writer.Write(GameConfiguration.PointsLimit);
                // Only the Minutes component (0 to 59) is written, which holds the whole-minute
                // values in TimeLimits exactly.
                writer.Write(GameConfiguration.TimeLimit.Minutes);
                writer.Write(GameConfiguration.SpawnInvincible);
                writer.Write(GameConfiguration.Difficulty.ToString());

                // The count is written as a byte, so only PickUps lengths up to 255 round-trip
                // correctly.
                writer.Write((byte)GameConfiguration.PickUps.Length);
                foreach (bool pickUp in GameConfiguration.PickUps)
                    writer.Write(pickUp);

                writer.Write(GameConfiguration.SeenHelpScreen);
            }
        }

        void InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            // The first invite makes the invited gamer's pad the controlling player, unless a
            // player was already chosen.
            if (!controllingPlayerSet)
                ControllingPlayer = Screen.ScreenInput.GetDevice((int)e.Gamer.PlayerIndex);

            // If the invite arrives before a game has started, the flag skips the
            // playerAcceptedInvite transition and lets the constructor redirect the first screen.
            if (!GameStarted)
                overrideFirstScreen = true;

            GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Joined;

            // If the invite is for the session already joined, the gamer is simply added locally.
            if (e.IsCurrentSession)
            {
                NetworkManager.AddLocalGamer(e.Gamer);
            }
            else
            {
                // The current session is left before accepting, and InSession afterwards shows
                // whether the join worked.
                NetworkManager.LeaveSession();
                NetworkManager.AcceptInvite(e.Gamer);

                if (NetworkManager.InSession)
                {
                    // successfully joined the session
                    if (!overrideFirstScreen)
                        playerAcceptedInvite.Transition();
                }
                else
                {
                    couldNotJoin.Transition();

                    // The failure message box is only shown when no platform menu is already on
                    // screen.
                    if (!SandwichGame.Platform.MenuVisible)
                        SandwichGame.Platform.BeginShowMessageBox(ControllingPlayer, "Unable to Join Session",
                            "The online session could not be joined.", messageBoxButtons, 0, MessageBoxIcon.Warning,
                            messageBoxEnd, null);
                }
            }
        }

        void SignedIn(object sender, SignedInEventArgs e)
        {
            // if we signed in a player, go through the local player settings, find the settings that match
            // the index of the player who signed in and initialize it
            InputDevice inputDevice = Screen.ScreenInput.GetDevice((int)e.Gamer.PlayerIndex);

            // The matching slot is reinitialised with its existing NetworkGamer and the device of
            // the gamer who signed in.
            foreach (PlayerSettings playerSettings in PlayerSettings)
                if (inputDevice == playerSettings.InputDevice)
                    playerSettings.Initialise(playerSettings.NetworkGamer, inputDevice);

        }

        void SignedOut(object sender, SignedOutEventArgs e)
        {
            // if a player signed out, go through the local player settings, find the settings that match
            // the index of the player who signed out and reset it
            InputDevice inputDevice = Screen.ScreenInput.GetDevice((int)e.Gamer.PlayerIndex);

            // The matching slot is reinitialised with a null gamer but keeps its input device.
            foreach (PlayerSettings playerSettings in PlayerSettings)
                if (inputDevice == playerSettings.InputDevice)
                    playerSettings.Initialise(null, inputDevice);

        }
    }
}
