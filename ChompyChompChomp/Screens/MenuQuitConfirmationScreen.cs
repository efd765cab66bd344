/*
 * Asks the controlling player to confirm leaving the current session, over a dimmed background,
 * with a two-item menu. MenuComponent moves the highlight first. Then A or Start acts on it: item
 * 0 resumes, and item 1 leaves the network session and runs the quit transition. B or Back always
 * resumes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
	internal sealed class MenuQuitConfirmationScreen : Screen
	{
		#region Constants

		/// <summary>
		/// Applied to all four channels, which dims the background to 87.5% brightness and opacity.
		/// </summary>
		private const float ExitAlpha = 0.875f;

		#endregion

		#region Fields

		private readonly int advanceSound;
		private readonly Graphics2DComponent graphics;
		private readonly MenuComponent menu;
		private readonly int menuSound;
		private readonly ScreenTransition quit;
		private readonly ScreenTransition resume;
		private readonly int retreatSound;
		private readonly ChompyChompChompSettings settings;
		private readonly SoundComponent sound;
		private readonly TextComponent text;

		#endregion

		#region Initialisation

		internal MenuQuitConfirmationScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition resume, ScreenTransition quit)
		{
			this.settings = settings;
			this.resume = resume;
			this.quit = quit;
			graphics = new Graphics2DComponent(resourcePool);
			sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
			text = new TextComponent(resourcePool);
			advanceSound = sound.Add("Audio/Advance");
			retreatSound = sound.Add("Audio/Retreat");
			menuSound = sound.Add("Audio/Pip", SoundLimit.High);
			int background = graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
			graphics.SetColour(background, new Color(ExitAlpha, ExitAlpha, ExitAlpha, ExitAlpha));
			text.Add("Fonts/MenuFontDark", "Quitting will end the session", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.25f),
			         new Vector2(0.8f, 0.8f));
			text.Add("Fonts/MenuFontDark", "Are you sure?", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.35f),
			         new Vector2(0.8f, 0.8f));
			// The order of the items sets the indices HandleInput tests: "Don't Quit" is 0 and
			// "Quit" is 1.
			menu = new MenuComponent(sound, new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Don't Quit",
			                                                 new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.6f),
			                                                 new Vector2(0.75f, 0.75f)),
			                         new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Quit",
			                                          new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.7f),
			                                          new Vector2(0.75f, 0.75f)));
		}

		#endregion

		#region Actions

		protected override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			graphics.Draw(spriteBatch);
			text.Draw(spriteBatch);
			spriteBatch.End();
		}

		protected override void HandleInput()
		{
			// This runs before the confirm check, so a move and a confirm in the same frame act on
			// the newly highlighted item.
			menu.HandleInput(settings.ControllingPlayer, menuSound);
			if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
			{
				if (menu.SelectedItem == 0)
				{
					sound.Play(advanceSound);
					resume.Transition();
				}
				if (menu.SelectedItem == 1)
				{
					sound.Play(retreatSound);
					// Only this branch touches the network; both resume paths leave the session
					// alone.
					settings.NetworkManager.LeaveSession();
					quit.Transition();
				}
			}
			if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
			{
				// Backing out resumes, so it plays the advance sound like item 0 does, not the
				// retreat sound.
				sound.Play(advanceSound);
				resume.Transition();
			}
		}

		/// <summary>
		/// Puts the highlight back on "Don't Quit", so a single confirm press cannot quit.
		/// </summary>
		protected override void Initialise()
		{
			menu.SelectedItem = 0;
		}

		#endregion
	}
}
