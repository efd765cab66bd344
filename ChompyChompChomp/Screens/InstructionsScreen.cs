/*
 * Shows a six-page how-to-play viewer: a menu of six instruction pages, left and right arrow
 * sprites, and an "n / 6" page counter. HandleInput goes back on B, or moves pageNumber with
 * wrap-around on Left or Right, restarts that arrow's timer and updates the counter. The menu
 * receives input on every pass. Update runs the demo idle timer, advances the menu, and shows each
 * arrow's alternate frame for 0.2 seconds after it was pressed. pageNumber is tracked here
 * separately from the menu, so the counter stays in step only while both react to the same Left
 * and Right presses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class InstructionsScreen : SandwichFramework.Screen
    {
        // ReSharper disable InconsistentNaming
        private const float ArrowSelectDisplayTime = 0.2f;
        private readonly int arrowLeftId;
        private readonly int arrowRightId;
        private readonly SandwichFramework.ScreenTransition back;
        private readonly SandwichFramework.ScreenTransition demo;
        private readonly Graphics2DComponent graphics;
        private readonly MenuComponent menu;
        private readonly int pageNumberTextId;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly int slideSound;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        /// <summary>
        /// Starting at 1.0, which is past the 0.2 limit, makes both arrows show their resting
        /// frames from the first update.
        /// </summary>
        private float arrowLeftSelectTime = 1.0f;
        private float arrowRightSelectTime = 1.0f;
        private float demoTimeout;
        private int pageNumber;
        // ReSharper restore InconsistentNaming

        internal InstructionsScreen(SandwichFramework.Resources.ResourcePool resourcePool,
                                    ChompyChompChompSettings settings, SandwichFramework.ScreenTransition back,
                                    SandwichFramework.ScreenTransition demo)
        {
            this.demo = demo;
            this.back = back;
            this.settings = settings;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            retreatSound = sound.Add("Audio/Retreat");
            slideSound = sound.Add("Audio/Slide", SoundLimit.High);

            text.Add("Fonts/MenuFontDark", "How To Play",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.15f));
            // The page count 6 is written in three places: this label, the wrap limit 5 in
            // HandleInput, and the six menu items. All three must change together.
            text.Add("Fonts/MenuFontDark", "/ 6",
                     new Vector2(resourcePool.ScreenBounds.Width*0.855f, resourcePool.ScreenBounds.Height*0.875f),
                     new Vector2(0.6f));
            // Shows pageNumber + 1, so the zero-based index 0 displays as "1".
            pageNumberTextId =
                text.Add("Fonts/MenuFontDark", "1",
                         new Vector2(resourcePool.ScreenBounds.Width*0.81f, resourcePool.ScreenBounds.Height*0.875f),
                         new Vector2(0.6f));

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            arrowLeftId = graphics.Add("Textures/SelectionArrows",
                                       new Vector2(resourcePool.ScreenBounds.Width*0.10f,
                                                   resourcePool.ScreenBounds.Height*0.5f), 0.8f);
            // The arrow sheet is read as 115x100 frames. The left arrow uses X 0 and X 115, and
            // the right arrow uses X 230 and X 345.
            graphics.SetSourceRectangle(arrowLeftId, new Rectangle(0, 0, 115, 100));
            arrowRightId = graphics.Add("Textures/SelectionArrows",
                                        new Vector2(resourcePool.ScreenBounds.Width*0.9f,
                                                    resourcePool.ScreenBounds.Height*0.5f),
                                        0.8f);
            graphics.SetSourceRectangle(arrowRightId, new Rectangle(230, 0, 115, 100));

            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.145f,
                                                 resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");

            // Items are added in page order, so HowToPlay1 is index 0, which matches pageNumber.
            menu = new MenuComponent(false, new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                                    "Textures/HowToPlay/HowToPlay1"),
                                     new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                             "Textures/HowToPlay/HowToPlay2"),
                                     new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                             "Textures/HowToPlay/HowToPlay3"),
                                     new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                             "Textures/HowToPlay/HowToPlay4"),
                                     new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                             "Textures/HowToPlay/HowToPlay5"),
                                     new InstructionMenuItem(resourcePool.ScreenBounds, graphics,
                                                             "Textures/HowToPlay/HowToPlay6"));
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront sorting orders sprites by their layer depth values rather than call
            // order, and AlphaBlend handles their transparency.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                demoTimeout = 0.0f;
                sound.Play(retreatSound);
                back.Transition();
            }
            else if (settings.ControllingPlayer.Left)
            {
                demoTimeout = 0.0f;
                arrowLeftSelectTime = 0.0f;
                sound.Play(slideSound);
                // Wraps at the ends. Example: Left on page 0 gives 5, which is shown as "6".
                if (pageNumber > 0)
                    pageNumber -= 1;
                else
                    pageNumber = 5;
                text.SetText(pageNumberTextId, pageNumber + 1);
            }
            else if (settings.ControllingPlayer.Right)
            {
                demoTimeout = 0.0f;
                arrowRightSelectTime = 0.0f;
                sound.Play(slideSound);
                // Right on page 5 wraps back to 0, which is shown as "1".
                if (pageNumber < 5)
                    pageNumber += 1;
                else
                    pageNumber = 0;
                text.SetText(pageNumberTextId, pageNumber + 1);
            }
            // Runs even on a pass where B already triggered the back transition.
            menu.HandleInput(settings.ControllingPlayer);
        }

        protected override void Initialise()
        {
            demoTimeout = 0.0f;
        }

        protected override void Update(float elapsedTime)
        {
            // Same demo timer as the other menus: it stops counting once the limit is reached, and
            // input or Initialise resets it.
            if (settings.DemoMode && demoTimeout < settings.DemoTimeout)
            {
                demoTimeout += elapsedTime;
                if (demoTimeout >= settings.DemoTimeout)
                    demo.Transition();
            }
            menu.Update(elapsedTime);
            arrowLeftSelectTime += elapsedTime;
            // The two conditions cover every value, so one frame is always set. Example: a press
            // sets 0, the alternate frame shows while the time is under 0.2, then the resting
            // frame returns.
            if (arrowLeftSelectTime < ArrowSelectDisplayTime)
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(115, 0, 115, 100));
            else if (arrowLeftSelectTime >= ArrowSelectDisplayTime)
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(0, 0, 115, 100));
            arrowRightSelectTime += elapsedTime;
            if (arrowRightSelectTime < ArrowSelectDisplayTime)
                graphics.SetSourceRectangle(arrowRightId, new Rectangle(345, 0, 115, 100));
            else if (arrowRightSelectTime >= ArrowSelectDisplayTime)
                graphics.SetSourceRectangle(arrowRightId, new Rectangle(230, 0, 115, 100));
        }
    }
}
