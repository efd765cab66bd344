/*
 * Tests the resource framework against a pak file it writes itself, then the screen pool swap in
 * the running game. WritePak lays out a count, one header per pool and then all texture bodies,
 * and Texture builds each body in memory. The first test reads that pak into two separate sets of
 * pools and chains one set to the other through a custom loader. The second test moves to a screen
 * of another pool and checks which pools hold loaded content afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichFramework.Transitions;
using Xunit;

namespace LorlaZa.ChompyChompChomp.Tests
{
    public sealed class FrameworkTests
    {
        [Fact]
        public void APoolLoadsItsOwnEntriesThenThoseOfItsCustomLoadersSelectedPool()
        {
            using (var game = new TestGame())
            {
                // Two pools: pool 0 holds 2x2 textures and pool 1 holds 4x4 textures, so the
                // asserted widths show which pool a texture came from.
                WritePak(Path.Combine(AppContext.BaseDirectory, "Test.pak"), 2, 4);
                var factory = new ResourcePoolFactory(game.Game.Services, new ScreenBounds(1280, 720));
                ResourcePool[] pools = factory.CreateResourcePools("Test.pak");
                // The loader gets its own pools read from the same pak, not the factory's first
                // set, so its pool 0 and pool 1 can be checked apart from pools[0].
                var loader = new CustomResourceLoader(factory.CreateResourcePools("Test.pak")) { SelectedResourcePool = 1 };
                pools[0].AddCustomResourceLoader(loader);
                // The width is already known before any load, because it comes from the pak entry
                // and not from the texture body.
                Assert.Equal(2, pools[0].Get<TextureData>("Box").Width);
                Assert.Throws<KeyNotFoundException>(() => pools[0].Get<TextureData>("Missing"));

                // Load returns false until the work is done, so the empty loop just calls it again
                // until it finishes.
                while (!pools[0].Load(game.Game.GraphicsDevice))
                {
                }

                Assert.Equal(2, pools[0].Get<TextureData>("Other").Texture.Width);
                Assert.Equal(4, loader.ResourcePools[1].Get<TextureData>("Other").Texture.Width);
                // Only the selected pool (1) of the loader was loaded, so the loader's pool 0
                // still has no texture.
                Assert.Null(loader.ResourcePools[0].Get<TextureData>("Other").Texture);
                // The selection cannot change while its pool is loaded; after the Unload below the
                // same assignment goes through.
                Assert.Throws<InvalidOperationException>(() => loader.SelectedResourcePool = 0);

                pools[0].Unload();
                loader.SelectedResourcePool = 0;
                Assert.Null(pools[0].Get<TextureData>("Box").Texture);
            }
        }

        [Fact]
        public void AScreenOfAnotherPoolIsShownAfterTheLoadingScreenHasSwappedThePools()
        {
            using (var game = new TestGame())
            {
                // Screens are addressed by their index in the game's screen array, so the target
                // is looked up rather than hard-coded.
                int quitConfirmation = Array.IndexOf(game.Screens, game.Screen<QuitConfirmationScreen>());
                ((ScreenTransition)new TransitionToScreen(game.Game, quitConfirmation)).Transition();
                game.Frames(1);
                // One frame after the transition starts, the loading screen is the only active
                // screen.
                Assert.IsType<ChompyLoadingScreen>(Assert.Single(game.ActiveScreens));

                game.RunUntilShowing<QuitConfirmationScreen>();
                // After the swap, pool 1 has been unloaded and pool 2 loaded, while pool 0 (the
                // shared fonts) stays loaded.
                Assert.Equal(2, game.CurrentResourcePool);
                Assert.Null(game.ResourcePools[1].Get<TextureData>("Textures/Background").Texture);
                Assert.NotNull(game.ResourcePools[2].Get<TextureData>("Textures/Background").Texture);
                Assert.NotNull(game.ResourcePools[0].Get<SpriteFontData>("Fonts/White").SpriteFont);
            }
        }

        /// <summary>
        /// Writes a pak as ResourcePoolFactory reads it: one pool for each size, holding blank textures named "Box" and "Other".
        /// </summary>
        private static void WritePak(string path, params int[] sizes)
        {
            var entries = new List<byte[]>();
            foreach (int size in sizes)
            {
                // Each entry per texture is its name, the type's full name, the body length, the
                // width and the height.
                var entry = new MemoryStream();
                using (var writer = new BinaryWriter(entry))
                {
                    foreach (string name in new[] { "Box", "Other" })
                    {
                        writer.Write(name);
                        writer.Write(typeof(TextureData).FullName);
                        writer.Write(Texture(size).Length);
                        writer.Write(size);
                        writer.Write(size);
                    }
                }

                entries.Add(entry.ToArray());
            }

            // The file layout is an int pool count, then per pool an 8-byte data offset, an int
            // entry count of 2 and its entries, then every texture body.
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(sizes.Length);
                // The first body starts right after the headers: 4 bytes of count plus 12 per pool
                // for offset and entry count, plus the entry bytes.
                long offset = 4 + (12 * sizes.Length) + entries.Sum(entry => entry.Length);
                for (int pool = 0; pool < sizes.Length; pool++)
                {
                    writer.Write(offset);
                    writer.Write(2);
                    writer.Write(entries[pool]);
                    // Each pool's bodies take two textures, so for sizes 2 and 4 pool 1 starts 2 *
                    // 101 = 202 bytes after pool 0.
                    offset += 2 * Texture(sizes[pool]).Length;
                }

                foreach (int size in sizes)
                {
                    writer.Write(Texture(size));
                    writer.Write(Texture(size));
                }
            }
        }

        private static byte[] Texture(int size)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                // Builds an in-memory XNB for a Texture2D: header, one type reader, then surface
                // format 0, width, height, one mip level and size*size*4 zero bytes.
                writer.Write("XNBd".ToCharArray());
                writer.Write((byte)5);
                writer.Write((byte)0);
                writer.Write(0);
                writer.Write((byte)1);
                writer.Write("Microsoft.Xna.Framework.Content.Texture2DReader");
                writer.Write(0);
                writer.Write((byte)0);
                writer.Write((byte)1);
                writer.Write(0);
                writer.Write(size);
                writer.Write(size);
                writer.Write(1);
                writer.Write(size * size * 4);
                writer.Write(new byte[size * size * 4]);
                // The total length is only known at the end, so it is written back over the 4
                // bytes reserved after the 6-byte start.
                writer.Seek(6, SeekOrigin.Begin);
                writer.Write((int)stream.Length);
            }

            return stream.ToArray();
        }
    }
}
