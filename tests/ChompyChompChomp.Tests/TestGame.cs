using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.InternalGame;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework.Audio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorlaZa.ChompyChompChomp.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does (XnaGame over ChompyChompChompGame, Data.pak, every screen registered), but runs
    /// it one frame at a time on the test's own thread, with its storage in a folder of its own. Needs a display (Xvfb).
    /// </summary>
    internal sealed class TestGame : IDisposable
    {
        internal readonly XnaGame Game;
        internal readonly string StorageFolder;

        internal TestGame()
        {
            this.StorageFolder = Path.Combine(Path.GetTempPath(), "ChompyChompChomp.Tests", Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("CHOMPY_STORAGE_DIR", this.StorageFolder);

            // MonoGame shuts its sound down when a game is disposed but never starts it again: mark it not yet started.
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
            this.Game = new XnaGame(new ChompyChompChompGame());
            this.Game.RunOneFrame();
        }

        internal Screen[] Screens => (Screen[])Field("screens");

        internal ResourcePool[] ResourcePools => (ResourcePool[])Field("resourcePools");

        internal int CurrentResourcePool => (int)Field("currentResourcePool");

        internal Screen[] ActiveScreens
        {
            get
            {
                var active = (SimpleList<Screen>)Field("screensActive");
                return Enumerable.Range(0, active.Count).Select(i => active[i]).ToArray();
            }
        }

        internal T Screen<T>() where T : Screen
        {
            return this.Screens.OfType<T>().Single();
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after ten seconds of game time.
        /// </summary>
        internal void RunUntil(Func<bool> condition)
        {
            for (int frame = 0; !condition(); frame++)
            {
                Assert.True(frame < 600, "the game did not get there in 600 frames");
                this.Game.RunOneFrame();
            }
        }

        public void Dispose()
        {
            this.Game.Dispose();
            if (Directory.Exists(this.StorageFolder))
            {
                Directory.Delete(this.StorageFolder, true);
            }
        }

        private object Field(string name)
        {
            return typeof(XnaGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Game);
        }
    }
}
