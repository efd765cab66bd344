using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.InternalGame;
using LorlaZa.SandwichFramework.Input.Pc;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorlaZa.ChompyChompChomp.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does (XnaGame over ChompyChompChompGame, Data.pak, every screen registered), but runs
    /// it one frame at a time on the test's own thread, with its storage in a folder of its own, and presses keys as a
    /// player would. Needs a display (Xvfb).
    /// </summary>
    internal sealed class TestGame : IDisposable
    {
        internal readonly XnaGame Game;
        internal readonly string StorageFolder;

        private bool ownStorage = true;

        internal TestGame()
            : this(Path.Combine(Path.GetTempPath(), "ChompyChompChomp.Tests", Guid.NewGuid().ToString()))
        {
        }

        private TestGame(string storageFolder)
        {
            this.StorageFolder = storageFolder;
            // The variable is process-wide, so the most recently made TestGame decides it, and
            // tests must not run side by side.
            Environment.SetEnvironmentVariable("CHOMPY_STORAGE_DIR", this.StorageFolder);

            // MonoGame shuts its sound down when a game is disposed but never starts it again: mark it not yet started.
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));

            // The screens' input is static: give the menu keyboard back its menu keys, which a battle before took away.
            ((KeyboardMenuGamePad)LorlaZa.SandwichFramework.Screen.ScreenInput.GetDevice(0)).MenuMode = true;

            this.Game = new XnaGame(new ChompyChompChompGame());
            this.Game.RunOneFrame();
        }

        internal Screen[] Screens => (Screen[])Field(this.Game, "screens");

        internal ResourcePool[] ResourcePools => (ResourcePool[])Field(this.Game, "resourcePools");

        internal int CurrentResourcePool => (int)Field(this.Game, "currentResourcePool");

        internal Screen[] ActiveScreens
        {
            get
            {
                var active = (SimpleList<Screen>)Field(this.Game, "screensActive");
                // This copies the list into a new array, so later frames do not change what the
                // caller holds.
                return Enumerable.Range(0, active.Count).Select(i => active[i]).ToArray();
            }
        }

        /// <summary>
        /// The settings every screen shares, as ChompyChompChompGame hands them on.
        /// </summary>
        internal ChompyChompChompSettings Settings => (ChompyChompChompSettings)Field(this.Screen<TitleScreen>(), "settings");

        internal static object Field(object owner, string name)
        {
            Type type = owner.GetType();
            // Private fields of a base class are not found through the derived type, so the search
            // climbs the chain. If no type declares the name, the type becomes null and the call
            // in the loop throws.
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Quits this game and starts it again on the same storage, as a player restarting the program.
        /// </summary>
        internal TestGame Restart()
        {
            this.Game.Dispose();
            // The restarted game now owns the folder, so disposing this one must leave it in
            // place.
            this.ownStorage = false;
            return new TestGame(this.StorageFolder);
        }

        internal T Screen<T>() where T : Screen
        {
            return this.Screens.OfType<T>().Single();
        }

        /// <summary>
        /// Whether the screen is on top, its transition on over.
        /// </summary>
        internal bool Showing<T>() where T : Screen
        {
            Screen[] active = this.ActiveScreens;
            // The last entry is the top screen. Its state is compared by name, so this holds only
            // once the transition has finished.
            return active.Length > 0 && active[active.Length - 1] is T && Field(active[active.Length - 1], "state").ToString() == "Active";
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after 1200 frames (20 seconds of game time).
        /// </summary>
        internal void RunUntil(Func<bool> condition)
        {
            for (int frame = 0; !condition(); frame++)
            {
                // The check comes before each frame, so a condition that already holds runs no
                // frames. At 60 frames a second, 1200 frames is 20 seconds.
                Assert.True(frame < 1200, "the game did not get there in 1200 frames");
                this.Game.RunOneFrame();
            }
        }

        internal void RunUntilShowing<T>() where T : Screen
        {
            this.RunUntil(this.Showing<T>);
        }

        /// <summary>
        /// Presses each key in turn as a player would: down for a few frames, then up for a few.
        /// </summary>
        internal void Press(params Keys[] keys)
        {
            var pressed = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (Keys key in keys)
            {
                // A key stays in this shared list until it is removed. Pressing two keys, such as
                // Press(Up, Enter), takes 12 frames, and each key is released before the next goes
                // down.
                pressed.Add(key);
                this.Frames(3);
                pressed.Remove(key);
                this.Frames(3);
            }
        }

        internal void Frames(int count)
        {
            for (int frame = 0; frame < count; frame++)
            {
                this.Game.RunOneFrame();
            }
        }

        public void Dispose()
        {
            this.Game.Dispose();
            // Only the last game in a chain of restarts deletes the folder.
            if (this.ownStorage && Directory.Exists(this.StorageFolder))
            {
                Directory.Delete(this.StorageFolder, true);
            }
        }
    }
}
