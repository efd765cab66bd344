/*
 * Checks the packed content: the pools loaded when the game starts, and that every pool of the
 * three .pak files loads. It also checks that SpriteFontData measures text as the SpriteFont it
 * holds does.
 */
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using Xunit;

namespace LorlaZa.ChompyChompChomp.Tests
{
    public sealed class ContentTests
    {
        [Fact]
        public void TheGameStartsWithDataPakPoolsZeroAndOneLoadedAndTheIntroShowing()
        {
            using (var game = new TestGame())
            {
                Assert.Equal(1, game.CurrentResourcePool);
                Assert.IsType<IntroScreen>(Assert.Single(game.ActiveScreens));
                // A font read from pool 0 and the background texture from pool 1 show that both
                // pools are loaded.
                Assert.NotNull(game.ResourcePools[0].Get<SpriteFontData>("Fonts/White").SpriteFont);
                Assert.NotNull(game.ResourcePools[1].Get<TextureData>("Textures/Background").Texture);
            }
        }

        [Fact]
        public void EveryPoolOfTheGeneratedPaksLoads()
        {
            using (var game = new TestGame())
            {
                // A separate factory, sized for a 1280 by 720 screen, builds fresh pools apart
                // from the game's own.
                var factory = new ResourcePoolFactory(game.Game.Services, new ScreenBounds(1280, 720));
                foreach (string pak in new[] { "Data.pak", "LevelData.pak", "MusicData.pak" })
                {
                    foreach (ResourcePool pool in factory.CreateResourcePools(pak))
                    {
                        // Load returns false until the pool has finished loading, so it is called
                        // again until it reports true.
                        while (!pool.Load(game.Game.GraphicsDevice))
                        {
                        }
                    }
                }

                // A second call builds unloaded pools again, so levels[1] is loaded once more
                // before its LevelData is read.
                ResourcePool[] levels = factory.CreateResourcePools("LevelData.pak");
                Assert.Equal(23, levels.Length);
                Assert.Equal(7, factory.CreateResourcePools("MusicData.pak").Length);
                levels[1].Load(game.Game.GraphicsDevice);
                LevelData level = levels[1].Get<LevelData>("LevelData");
                Assert.True(level.SpawnPoints.Length >= 4 && level.PickUpPoints.Length >= 5);
                Assert.NotEmpty(level.Hat);
            }
        }

        [Fact]
        public void TheIndexMeasuresTextAsTheLoadedFontDraws()
        {
            using (var game = new TestGame())
            {
                const string Text = "Chompy Chomp Chomp: 0123456789 {x5} & \"Quit?\"";
                SpriteFontData font = game.ResourcePools[1].Get<SpriteFontData>("Fonts/MenuFontSelected");
                // The text mixes digits, braces, an ampersand and quotes, so the index's measure
                // is compared with SpriteFont.MeasureString over many glyphs.
                Assert.Equal(font.SpriteFont.MeasureString(Text), font.MeasureString(Text));
            }
        }
    }
}
