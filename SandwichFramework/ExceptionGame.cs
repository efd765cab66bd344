/*
 * Fallback game that shows an exception's full text on a black screen and exits when any player
 * newly presses Back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LorlaZa.SandwichFramework.Resources;


namespace LorlaZa.SandwichFramework
{
    internal class ExceptionGame : Game
    {
        readonly Exception exception;
        readonly OldInput input;
        readonly Vector2 scale;

        Vector2 position;

        SpriteBatch spriteBatch;
        SpriteFont font;

        internal ExceptionGame(Exception exception)
        {
            this.exception = exception;

            input = new OldInput();
            // All three strings are drawn at 65% scale.
            scale = new Vector2(0.65f);

            // Creating a GraphicsDeviceManager attaches a graphics device to this game, so the
            // instance needn't be kept. Content is swapped for a ManifestContentManager sharing
            // the same services, which loads the font below by its full name.
            new GraphicsDeviceManager(this);
            Content = new ManifestContentManager(Content.ServiceProvider);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // Lines are 50 pixels apart; the exception's ToString, with its stack trace, comes
            // last.
            spriteBatch.DrawString(font, "The game encountered an unexpected error and had to shut down.", position,
                                   Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Press Back to Exit", position + new Vector2(0, 50), Color.White, 0, Vector2.Zero,
                                   scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, exception.ToString(), position + new Vector2(0, 100), Color.White, 0, Vector2.Zero,
                                   scale, SpriteEffects.None, 0);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            font = Content.Load<SpriteFont>("LorlaZa.Font.xnb");

            // Text starts 10 pixels inside the viewport's title-safe area.
            position = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + 10,
                                   GraphicsDevice.Viewport.TitleSafeArea.Y + 10);
        }

        protected override void Update(GameTime gameTime)
        {
            input.Update();

            // Only a newly pressed Back, from any player, exits.
            if (input.IsNewButtonPressedByAnyPlayer(Buttons.Back).ButtonPressed)
                Exit();

            base.Update(gameTime);
        }
    }
}
