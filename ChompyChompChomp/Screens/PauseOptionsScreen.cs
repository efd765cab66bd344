/*
 * Builds a settings menu over a dimmed background where the controlling player changes music
 * volume, effects volume, vibration and the target helper. The constructor loads the sounds,
 * background, title, four option rows and a B-button "Back" prompt. Initialise reloads every row's
 * selection from the settings and deactivates two rows in Evade mode. HandleInput passes input to
 * the menu and the selected row, then applies Left or Right to the selected setting. Volume
 * changes reach the settings at once, while vibration and target helper are copied back, and
 * everything saved to file, only when B or Back leaves the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class PauseOptionsScreen : Screen
    {
        /// <summary>
        /// Applied to all four channels of the background tint, so the background is drawn at
        /// three-quarters strength.
        /// </summary>
        private const float PauseAlpha = 0.75f;

        private readonly int advanceSound;
        private readonly ScreenTransition back;
        private readonly Graphics2DComponent graphics;
        private readonly MenuComponent menu;
        /// <summary>
        /// The rows in display order: music volume, effects volume, vibration, target helper.
        /// HandleInput relies on these indices 0 to 3.
        /// </summary>
        private readonly TextOptionMenuData[] menuItems;
        private readonly int menuSound;
        private readonly int menuTickSound;
        private readonly int retreatSound;
        /// <summary>
        /// Only its length of 2 is used, as the upper bound when stepping the vibration and target
        /// helper indices.
        /// </summary>
        private readonly string[] rumbleAndTargetOptions;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        private readonly string[] volumeOptions;
        /// <summary>
        /// Local copies of each row's selection. Initialise sets them together with the rows'
        /// CurrentOption values.
        /// </summary>
        private int musicVolumeOptionsIndex;
        private int rumbleOptionsIndex;
        private int soundEffectVolumeOptionsIndex;
        private int targetHelperOptionsIndex;

        internal PauseOptionsScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back)
        {
            this.settings = settings;
            this.back = back;

            graphics = new Graphics2DComponent(resourcePool);

            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);

            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Menu/Advance", 7);
            retreatSound = sound.Add("Audio/Menu/Retreat");
            menuSound = sound.Add("Audio/Menu/Pip", SoundLimit.High);
            menuTickSound = sound.Add("Audio/Menu/Tick");

            int backgroundGraphics = graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            graphics.SetColour(backgroundGraphics, new Color(PauseAlpha, PauseAlpha, PauseAlpha, PauseAlpha));

            text.Add("Fonts/MenuFontDark", "Settings",
                new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.15f));

            // Eleven labels in steps of ten, so index n stands for a volume of n/10.
            volumeOptions = new[] {"0", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100"};

            // The cast truncates. Initialise recomputes these indices with rounding.
            musicVolumeOptionsIndex = (int) ((this.settings.SoundVolume.MusicVolume*10));
            soundEffectVolumeOptionsIndex = (int) ((this.settings.SoundVolume.SoundEffectVolume*10));

            rumbleAndTargetOptions = new[] {"Off", "On"};

            rumbleOptionsIndex = this.settings.RumbleSetting ? 1 : 0;
            targetHelperOptionsIndex = this.settings.TargetHelperSetting ? 1 : 0;

            // Labels sit at differing X fractions, while every option value sits at 68% of the
            // width. The rows are spaced 10% of the height apart, starting at 35%.
            menuItems = new[]
                            {
                                new TextOptionMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                    "Music Volume", new Vector2(resourcePool.ScreenBounds.Width*0.298f,
                                        resourcePool.ScreenBounds.Height*0.35f),
                                    new Vector2(resourcePool.ScreenBounds.Width*0.68f,
                                        resourcePool.ScreenBounds.Height*0.35f), new Vector2(0.8f), volumeOptions,
                                    musicVolumeOptionsIndex),
                                new TextOptionMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                    "Effects Volume", new Vector2(resourcePool.ScreenBounds.Width*0.32f,
                                        resourcePool.ScreenBounds.Height*0.45f),
                                    new Vector2(resourcePool.ScreenBounds.Width*0.68f,
                                        resourcePool.ScreenBounds.Height*0.45f), new Vector2(0.8f), volumeOptions,
                                    soundEffectVolumeOptionsIndex),
                                new TextOptionMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                    "Vibration", new Vector2(resourcePool.ScreenBounds.Width*0.27f,
                                        resourcePool.ScreenBounds.Height*0.55f),
                                    new Vector2(resourcePool.ScreenBounds.Width*0.68f,
                                        resourcePool.ScreenBounds.Height*0.55f), new Vector2(0.8f),
                                    new[] {"Off", "On"}, rumbleOptionsIndex),
                                new TextOptionMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                    "Target Helper", new Vector2(resourcePool.ScreenBounds.Width*0.31f,
                                        resourcePool.ScreenBounds.Height*0.65f),
                                    new Vector2(resourcePool.ScreenBounds.Width*0.68f,
                                        resourcePool.ScreenBounds.Height*0.65f), new Vector2(0.8f),
                                    new[] {"Off", "On"}, targetHelperOptionsIndex)
                            };

            menu = new MenuComponent(sound, menuItems);

            var xboxButtonFactory = new XBoxButtonFactory(graphics, text);

            // Places the B-button prompt labelled Back near the lower left, passing
            // ShowGamePadButtons through to the factory.
            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                new Vector2(resourcePool.ScreenBounds.Width*0.145f, resourcePool.ScreenBounds.Height*0.875f),
                new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);

            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // The menu gets input first, then the row now selected. The volume branches below read
            // that row's CurrentOption.
            menu.HandleInput(settings.ControllingPlayer, menuSound);
            menuItems[menu.SelectedItem].HandleInput(settings.ControllingPlayer);

            // Leaving copies the vibration and target helper indices into the settings and saves
            // them, whereas volumes were already stored on each change. The return keeps the Left
            // and Right handling from running after the transition.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                settings.RumbleSetting = (rumbleOptionsIndex == 1);
                settings.TargetHelperSetting = (targetHelperOptionsIndex == 1);
                settings.WriteSettingsToFile();
                sound.Play(retreatSound);
                back.Transition();
                return;
            }

            // Left and Right are exclusive here, so at most one step runs per call.
            if (settings.ControllingPlayer.Left)
            {
                if (menu.SelectedItem == 0)
                {
                    // The local index stops at 0, but the new volume is taken from the row's
                    // CurrentOption, e.g. option 4 gives 0.4. The advance sound then plays at that
                    // volume as a preview.
                    if (musicVolumeOptionsIndex > 0)
                    {
                        musicVolumeOptionsIndex--;        
                    }

                    settings.SoundVolume.MusicVolume = menuItems[0].CurrentOption/10.0f;
                    sound.Play(advanceSound, settings.SoundVolume.MusicVolume);
                }
                else if (menu.SelectedItem == 1)
                {
                    if (soundEffectVolumeOptionsIndex > 0)
                    {
                        soundEffectVolumeOptionsIndex--;        
                    }

                    settings.SoundVolume.SoundEffectVolume = menuItems[1].CurrentOption/10.0f;
                    sound.Play(advanceSound, settings.SoundVolume.SoundEffectVolume);
                }
                else if (menu.SelectedItem == 2)
                {
                    // These rows play the tick only when the index actually moves, so pressing
                    // Left while at Off is silent.
                    if (rumbleOptionsIndex > 0)
                    {
                        rumbleOptionsIndex--;
                        sound.Play(menuTickSound);
                    }
                }
                else if (menu.SelectedItem == 3)
                {
                    if (targetHelperOptionsIndex > 0)
                    {
                        targetHelperOptionsIndex--;
                        sound.Play(menuTickSound);
                    }
                }
            }
            else if (settings.ControllingPlayer.Right)
            {
                if (menu.SelectedItem == 0)
                {
                    // Capped at 10, the last of the eleven volume labels.
                    if (musicVolumeOptionsIndex < volumeOptions.Length - 1)
                    {
                        musicVolumeOptionsIndex++;
                    }

                    settings.SoundVolume.MusicVolume = menuItems[0].CurrentOption / 10.0f;
                    sound.Play(advanceSound, settings.SoundVolume.MusicVolume);
                }
                else if (menu.SelectedItem == 1)
                {
                    if (soundEffectVolumeOptionsIndex < volumeOptions.Length - 1)
                    {
                        soundEffectVolumeOptionsIndex++;
                    }

                    settings.SoundVolume.SoundEffectVolume = menuItems[1].CurrentOption / 10.0f;
                    sound.Play(advanceSound, settings.SoundVolume.SoundEffectVolume);
                }
                else if (menu.SelectedItem == 2)
                {
                    // Stops at 1 (On). The settings flag itself is not touched until the player
                    // backs out.
                    if (rumbleOptionsIndex < rumbleAndTargetOptions.Length - 1)
                    {
                        rumbleOptionsIndex++;
                        sound.Play(menuTickSound);
                    }
                }
                else if (menu.SelectedItem == 3)
                {
                    if (targetHelperOptionsIndex < rumbleAndTargetOptions.Length - 1)
                    {
                        targetHelperOptionsIndex++;
                        sound.Play(menuTickSound);
                    }
                }
            }
        }

        /// <summary>
        /// Re-syncs each row and its local index from the current settings every time this runs,
        /// rounding volumes to the nearest tenth, e.g. 0.66 becomes index 7 where the constructor's
        /// cast gave 6.
        /// </summary>
        protected override void Initialise()
        {
            menuItems[0].CurrentOption = musicVolumeOptionsIndex = (int)(System.Math.Round(settings.SoundVolume.MusicVolume * 10));
            menuItems[1].CurrentOption = soundEffectVolumeOptionsIndex = (int)(System.Math.Round(settings.SoundVolume.SoundEffectVolume * 10));
            menuItems[2].CurrentOption = rumbleOptionsIndex = settings.RumbleSetting ? 1 : 0;
            menuItems[3].CurrentOption = targetHelperOptionsIndex = settings.TargetHelperSetting ? 1 : 0;

            // Evade mode deactivates the vibration and target helper rows.
            if (settings.GameConfiguration.GameMode == GameModeSetting.Evade)
            {
                menuItems[2].Deactivate();
                menuItems[3].Deactivate();
            }
        }
    }
}
