/*
 * Shows a "Time Up" message over a half-transparent background once the world timer runs out. The
 * background and the text are created hidden. Update latches gameOver on the first frame that
 * TimeLeft is at or below zero, then adds up elapsed time, and ShowingMessage reports true until
 * more than four seconds have passed.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.TimeUp
{
    using LorlaZa.SandwichFramework.Resources;
    using Framework;
    using Microsoft.Xna.Framework;
    using UserInterface;
    using UserInterface.UserInterfaceWidgets;
    using Graphics;
    using Components.Server.Timer;

    internal sealed class TimeUpComponent
    {
        private readonly GraphicsData background;

        private readonly GameData gameData;

        private readonly Text timeUp;

        /// <summary>
        /// Nothing here clears gameOver after it is set, so the message is triggered only once in
        /// the life of the component.
        /// </summary>
        private bool gameOver;

        private bool showing;

        private float showingTime;

        internal TimeUpComponent(World world, ResourcePool resourcePool)
        {
            this.gameData = world.GameData;

            this.background = world.Client.Get<GraphicsComponent>().Add(resourcePool.Get<TextureData>("Textures/Background").Texture, resourcePool.ScreenBounds.Centre, 0.06f);
            this.background.Active = false;
            this.background.Alpha = 0.5f;
            this.timeUp = world.Client.Get<UserInterfaceComponent>().Add<Text>(new Text(resourcePool.Get<SpriteFontData>("Fonts/WhiteUnderlay").SpriteFont, "Time Up", new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.5f))
            {
                Visible = false,
                Scale = new Vector2(1.8f)
            });
        }

        internal bool ShowingMessage()
        {
            return this.showing;
        }

        internal void Update(float elapsedTime)
        {
            if (!this.gameOver)
            {
                if (this.gameData.Get<TimerData>(this.gameData.WorldEntityId).Data.TimeLeft <= 0.0f)
                {
                    this.gameOver = true;
                    this.showing = true;
                    this.background.Active = true;
                    this.timeUp.Visible = true;
                }
            }

            // The frame that detects game over already counts its own elapsedTime. At a steady
            // 1/60 s per frame, showing turns false on the frame where the total first goes past
            // 4. The background and the text stay visible, because only the flag changes.
            if (this.gameOver)
            {
                this.showingTime += elapsedTime;
                if (this.showingTime > 4f)
                {
                    this.showing = false;
                }
            }
        }
    }
}
