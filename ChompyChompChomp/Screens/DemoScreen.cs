/*
 * Plays a looping attract sequence in which the video alternates between an intro clip and one of
 * three demo clips, with a pulsing prompt shown only over the demo clips, until a player presses A
 * or Start. Initialise stops the menu music and creates a fresh VideoPlayer. Update restarts
 * playback whenever the player stops and watches for input. Draw pauses or resumes the video along
 * with the platform menu and paints the current frame beneath the graphics and text overlays. Once
 * input arrives the player is disposed, and both Update and Draw then do nothing until Initialise
 * runs again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Screens
    {
    class DemoScreen : Screen
        {
        private readonly int buttonText;
        private readonly ContentManager contentManager;
        private readonly Graphics2DComponent graphics;
        private readonly Video introVideo;
        private readonly int pressText;
        private readonly ResourcePool resourcePool;
        private readonly ScreenTransition resume;
        private readonly Rectangle screenRectangle;
        private readonly ChompyChompChompSettings settings;
        private readonly TextComponent text;
        private readonly Video[] videos;
        private readonly XBoxButtonFactory xboxButton;
        /// <summary>
        /// Not readonly because Initialise replaces it each time the screen starts, which lets the
        /// screen run again after an earlier visit disposed it.
        /// </summary>
        private VideoPlayer player;
        /// <summary>
        /// True when the next clip to start is the intro; it is flipped after every start so intro
        /// and demo clips alternate.
        /// </summary>
        private bool playingIntro;
        private float textFade;
        private double textFadeTime;
        /// <summary>
        /// Index into videos of the next demo clip to play, wrapping through 0, 1 and 2.
        /// </summary>
        private int videoIndex;

        internal DemoScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition resume)
            {
            }

        protected override void Draw(SpriteBatch spriteBatch)
            {
            if (!player.IsDisposed)
                {
                // Pause when we pause
                if (SandwichGame.Platform.MenuVisible)
                    player.Pause();
                else if (player.State == MediaState.Paused)
                    player.Resume();

                // Fall out if something has gone wrong
                if (player.State != MediaState.Stopped)
                    {
                    Texture2D currentFrame = player.GetTexture();

                    // GetTexture can return null, for example before a frame is available; nothing
                    // is drawn for that frame then.
                    if (currentFrame != null)
                        {
                        spriteBatch.Begin();
                        // Draw the current video frame filling the screen
                        spriteBatch.Draw(currentFrame, screenRectangle, Color.White);
                        // The overlays are drawn after the video frame so they appear on top of it
                        // within the same batch.
                        graphics.Draw(spriteBatch);
                        text.Draw(spriteBatch);
                        spriteBatch.End();
                        }
                    }
                }
            }

        protected override void Initialise()
            {
            settings.MusicPlaying = false;
            settings.MenuSoundComponent.StopMusic();

            player = new VideoPlayer();

            playingIntro = true;
            textFade = 0;
            }

        protected override void Update(float elapsedTime)
            {
            if (!player.IsDisposed)
                {
                // Calculate the alpha of the press any button text
                textFadeTime += 5.0f * elapsedTime;
                // Sine lies in -1..1, so alpha runs from (-1 + 1.5) / 2 = 0.25 up to (1 + 1.5) / 2
                // = 1.25, and at 5 radians per second one pulse lasts about 1.26 seconds.
                textFade = ((float)Math.Sin(textFadeTime) + 1.5f) / 2.0f;
                text.SetAlpha(pressText, textFade);
                xboxButton.SetAlpha(buttonText, textFade);

                // Make sure a video is always playing
                if (player.State == MediaState.Stopped)
                    {
                    if (playingIntro)
                        {
                        player.Play(introVideo);
                        // The prompt is hidden during the intro and shown again when a demo clip
                        // starts.
                        text.SetVisible(pressText, false);
                        xboxButton.SetVisible(buttonText, false);
                        }
                    else
                        {
                        player.Play(videos[videoIndex]);
                        // The index advances only when a demo clip starts, so together with the
                        // toggle the order runs intro, demo 0, intro, demo 1, intro, demo 2,
                        // intro, demo 0.
                        videoIndex = (videoIndex + 1) % 3; // 3 videos
                        text.SetVisible(pressText, true);
                        xboxButton.SetVisible(buttonText, true);
                        }

                    playingIntro = !playingIntro;
                    }

                InputDevice controllingDevice;
                // The out parameter records which device pressed the button, and that device
                // becomes the controlling player whose input later screens read.
                if (Input.ButtonPressed(Buttons.A, Buttons.Start, out controllingDevice))
                    {
                    settings.ControllingPlayer = controllingDevice;
                    resume.Transition();
                    // Disposing the player last makes the IsDisposed checks stop both Update and
                    // Draw from touching it.
                    player.Dispose();
                    }
                }
            }
        }
    }
