/*
 * Shows a pop-up over a semi-transparent overlay. In trial mode it lists what buying unlocks and
 * offers a Buy Game prompt; otherwise it shows a thank-you message and picture. The constructor
 * builds both sets of text and graphics up front, and Update switches visibility between them
 * every frame from the platform's trial flag, so the view changes as soon as trial mode ends.
 * HandleInput sends B or Back to the back transition and sends X to the marketplace, asking the
 * player to sign in first when the controlling player has no account that may buy content. The
 * buyingSigningIn field carries a pending purchase from one HandleInput call to the next.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input.XBox;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
	internal sealed class FullFeaturesScreen : Screen
	{
		#region Constants

		/// <summary>
		/// Used for all four colour channels of the overlay, so the overlay is drawn at 95%
		/// brightness and opacity.
		/// </summary>
		private const float PopUpAlpha = 0.95f;

		#endregion

		#region Fields

		private readonly ScreenTransition back;
		private readonly int buyGameButtonId;
		private readonly int featuresText1Id;
		private readonly int featuresText2Id;
		private readonly int featuresText3Id;
		private readonly int featuresText4Id;
		private readonly int featuresText5Id;
		private readonly Graphics2DComponent graphics;
		private readonly int retreatSound;
		private readonly ChompyChompChompSettings settings;
		private readonly SoundComponent sound;
		private readonly TextComponent text;
		private readonly int thanksGraphicId;
		private readonly int thanksText1Id;
		private readonly int thanksText2Id;
		private readonly int thanksText3Id;
		private readonly int thanksText4Id;
		private readonly int thanksText5Id;
		private readonly XBoxButtonFactory xboxButtonFactory;

		/// <summary>
		/// Set when a purchase was requested but sign-in had to be shown first; it is read and
		/// cleared at the start of the next HandleInput.
		/// </summary>
		private bool buyingSigningIn;

		#endregion

		#region Initialisation

		internal FullFeaturesScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back)
		{
			this.settings = settings;
			this.back = back;
			graphics = new Graphics2DComponent(resourcePool);
			sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
			text = new TextComponent(resourcePool);
			retreatSound = sound.Add("Audio/Retreat");
			// Positions below are fractions of the screen width and height, so the layout follows
			// the screen size.
			int background = graphics.Add("Textures/LargeOverlay", resourcePool.ScreenBounds.Centre, 1f);
			graphics.SetColour(background, new Color(PopUpAlpha, PopUpAlpha, PopUpAlpha, PopUpAlpha));
			featuresText1Id = text.Add("Fonts/MenuFontDark", "Not all of the features are available in trial mode",
			                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.2f),
			                           new Vector2(0.6f, 0.6f));
			featuresText2Id = text.Add("Fonts/MenuFontDark", "Buy the full game to unlock...",
			                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.35f),
			                           new Vector2(0.9f, 0.9f));
			featuresText3Id = text.Add("Fonts/MenuFontDark", "Online Multiplayer",
			                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.5f),
			                           new Vector2(0.7f, 0.7f));
			featuresText4Id = text.Add("Fonts/MenuFontDark", "More Levels",
			                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.575f),
			                           new Vector2(0.7f, 0.7f));
			featuresText5Id = text.Add("Fonts/MenuFontDark", "More Arena Themes",
			                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.65f),
			                           new Vector2(0.7f, 0.7f));
			thanksText1Id = text.Add("Fonts/MenuFontDark", "Thankyou for buying our game!",
			                         new Vector2(resourcePool.ScreenBounds.Width*0.5f, resourcePool.ScreenBounds.Height*0.22f),
			                         new Vector2(0.8f, 0.8f));
			thanksText2Id = text.Add("Fonts/MenuFontDark", "You are awesome and the",
			                         new Vector2(resourcePool.ScreenBounds.Width*0.325f, resourcePool.ScreenBounds.Height*0.39f),
			                         new Vector2(0.65f, 0.65f));
			thanksText3Id = text.Add("Fonts/MenuFontDark", "Chompies love you for it...",
			                         new Vector2(resourcePool.ScreenBounds.Width*0.345f, resourcePool.ScreenBounds.Height*0.45f),
			                         new Vector2(0.65f, 0.65f));
			thanksText4Id = text.Add("Fonts/MenuFontDark", "Come tell us what you think at",
			                         new Vector2(resourcePool.ScreenBounds.Width*0.38f, resourcePool.ScreenBounds.Height*0.6f),
			                         new Vector2(0.65f, 0.65f));
			thanksText5Id = text.Add("Fonts/MenuFontDark", "www.chompystudio.example",
			                         new Vector2(resourcePool.ScreenBounds.Width*0.41f, resourcePool.ScreenBounds.Height*0.66f),
			                         new Vector2(0.65f, 0.65f));
			thanksGraphicId = graphics.Add("Textures/ChompyThanks",
			                               new Vector2(resourcePool.ScreenBounds.Width*0.77f, resourcePool.ScreenBounds.Height*0.54f), 0.8f);
			xboxButtonFactory = new XBoxButtonFactory(graphics, text);
			// Only the Buy Game button's id is kept, because Update hides that button outside
			// trial mode; the Back button stays visible.
			buyGameButtonId = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.X,
			                                           new Vector2(resourcePool.ScreenBounds.Width*0.82f, resourcePool.ScreenBounds.Height*0.85f),
			                                           new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Buy Game");
			xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
			                         new Vector2(resourcePool.ScreenBounds.Width*0.15f, resourcePool.ScreenBounds.Height*0.85f),
			                         new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
		}

		#endregion

		#region Actions

		/// <summary>
		/// Graphics are drawn before text, so the labels appear over the overlay and the picture.
		/// </summary>
		protected override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			graphics.Draw(spriteBatch);
			text.Draw(spriteBatch);
			spriteBatch.End();
		}

		protected override void HandleInput()
		{
			// Copying and then clearing the flag means a pending request is retried on this call
			// only.
			bool buyingSigningIn = this.buyingSigningIn;
			this.buyingSigningIn = false;
			if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
			{
				sound.Play(retreatSound);
				back.Transition();
			}
			// A pending request from the previous call counts the same as a fresh X press.
			if (settings.ControllingPlayer.ButtonPressed(Buttons.X) || buyingSigningIn)
			{
				// If sign-in finished in between, the retry goes straight to the marketplace.
				if (SuitablePurchaseAccountSignedIn())
				{
					// Nothing is opened while a platform menu is already visible.
					if (!SandwichGame.Platform.MenuVisible)
					{
						SandwichGame.Platform.ShowMarketplace(settings.ControllingPlayer);
					}
				}
				else if (!buyingSigningIn)
				{
					// This is reached only for a real X press; a retry that still finds no
					// suitable account drops the request instead of reopening sign-in.
					this.buyingSigningIn = true;
					if (!SandwichGame.Platform.MenuVisible)
					{
						SandwichGame.Platform.ShowSignIn(1, true);
					}
				}
			}
		}

		protected override void Update(float elapsedTime)
		{
			// Trial mode is read every frame rather than once.
			bool showTrialFeatures = SandwichGame.Platform.TrialMode;
			text.SetVisible(featuresText1Id, showTrialFeatures);
			text.SetVisible(featuresText2Id, showTrialFeatures);
			text.SetVisible(featuresText3Id, showTrialFeatures);
			text.SetVisible(featuresText4Id, showTrialFeatures);
			text.SetVisible(featuresText5Id, showTrialFeatures);
			xboxButtonFactory.SetVisible(buyGameButtonId, showTrialFeatures);
			graphics.SetVisible(thanksGraphicId, !showTrialFeatures);
			text.SetVisible(thanksText1Id, !showTrialFeatures);
			text.SetVisible(thanksText2Id, !showTrialFeatures);
			text.SetVisible(thanksText3Id, !showTrialFeatures);
			text.SetVisible(thanksText4Id, !showTrialFeatures);
			text.SetVisible(thanksText5Id, !showTrialFeatures);
		}

		private bool SuitablePurchaseAccountSignedIn()
		{
			// A controller that is not an Xbox game pad always gets false here.
			XBoxGamePad controller = settings.ControllingPlayer as XBoxGamePad;
			if (controller != null)
			{
				// The entry is null when nobody is signed in at this controller's player index.
				SignedInGamer currentGamer = Gamer.SignedInGamers[controller.PlayerIndex];
				// A local profile that is not signed in to Live and is not a guest is turned away
				// before its privileges are read.
				if (currentGamer != null && (currentGamer.IsSignedInToLive || currentGamer.IsGuest))
				{
					return currentGamer.Privileges.AllowPurchaseContent;
				}
			}
			return false;
		}

		#endregion
	}
}
