/*
 * Shows the end-of-round score summary. The constructor builds graphics, sound, text and animation
 * components and lays out a background, a large combined-score text, three score displays and an
 * on-screen A button labelled "Next". Initialise starts the stats music and fills either the
 * single-player display or the two per-player displays from settings.PointsData. It then adds the
 * blobbidies eaten this round to the running total in settings and writes the settings to file.
 * HandleInput plays a sound and fires the next transition when the controlling player presses A or
 * Start, and Update only advances sprite animations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
	internal sealed class EvadeGameOverScreen : Screen
	{
		private readonly SpriteSheetAnimationComponent animation;
		private readonly int bigScore;
		private readonly Graphics2DComponent graphics;
		private readonly ScreenTransition next;
		private readonly EvadeGameOverMenuItem playerOneScoreDisplay;
		private readonly EvadeGameOverMenuItem playerTwoScoreDisplay;
		private readonly ChompyChompChompSettings settings;
		private readonly EvadeGameOverMenuItem singlePlayerScoreDisplay;
		private readonly TextComponent text;
		private readonly SoundComponent sound;
		private readonly int advanceSound;
		private readonly int gameStatsMusic;

		internal EvadeGameOverScreen(ResourcePool resourcePool, ChompyChompChompSettings settings,
		                             ScreenTransition next)
		{
			this.settings = settings;
			this.next = next;

			graphics = new Graphics2DComponent(resourcePool);
			sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
			text = new TextComponent(resourcePool);
			animation = new SpriteSheetAnimationComponent(graphics);

			advanceSound = sound.Add("Audio/Menu/Advance");
			// The stats music goes through a sound component stored on the shared settings object
			// rather than this screen's own sound component. This assignment replaces whatever
			// component settings held before.
			this.settings.GameSoundComponent = new SoundComponent(this.settings.SoundVolume, resourcePool);
			gameStatsMusic = this.settings.GameSoundComponent.Add("Audio/ChompyGameStatsMusic");

			graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

			// Starts as six spaces and gets real text only in the multiplayer branch of
			// Initialise; the 2.0 vector doubles its scale.
			bigScore = text.Add("Fonts/WhiteUnderlay", new string(' ', 6),
			                    new Vector2(resourcePool.ScreenBounds.Width*0.5f, resourcePool.ScreenBounds.Height*0.20f),
			                    new Vector2(2.0f));

			// The single-player display sits centred at half the screen width. The two player
			// displays sit at 30% and 70% of the width, and all three are at 55% of the height.
			singlePlayerScoreDisplay = new EvadeGameOverMenuItem(0, graphics, animation, text,
			                                                     "Fonts/MenuFontDark",
			                                                     "Fonts/Red",
			                                                     new Vector2(resourcePool.ScreenBounds.Width*0.5f,
			                                                                 resourcePool.ScreenBounds.Height*0.55f),
			                                                     40.0f, 0);

			playerOneScoreDisplay = new EvadeGameOverMenuItem(0, graphics, animation, text,
			                                                  "Fonts/MenuFontDark",
			                                                  "Fonts/Red",
			                                                  new Vector2(resourcePool.ScreenBounds.Width*0.30f,
			                                                              resourcePool.ScreenBounds.Height*0.55f),
			                                                  40.0f, 1);

			playerTwoScoreDisplay = new EvadeGameOverMenuItem(1, graphics, animation, text,
			                                                  "Fonts/MenuFontDark",
			                                                  "Fonts/Blue",
			                                                  new Vector2(resourcePool.ScreenBounds.Width*0.70f,
			                                                              resourcePool.ScreenBounds.Height*0.55f),
			                                                  40.0f, 2);

			var buttonFactory = new XBoxButtonFactory(graphics, text);

			buttonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
			                     Buttons.A, new Vector2(resourcePool.ScreenBounds.Width*0.855f,
			                                            resourcePool.ScreenBounds.Height*0.875f), new Vector2(0.5f),
			                     "Fonts/MenuFontDark", "Next");
		}

		protected override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

			graphics.Draw(spriteBatch);
			text.Draw(spriteBatch);

			spriteBatch.End();
		}

		protected override void HandleInput()
		{
			// Either button advances, and the advance sound is played on this screen's own sound
			// component just before the transition.
			if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
			{
				sound.Play(advanceSound);
				next.Transition();
			}
		}

		protected override void Initialise()
		{
			settings.GameSoundComponent.PlayMusic(gameStatsMusic);

			int ourBlobbidies;

			// Any player count other than 1 takes the two-player branch, which reads PointsData
			// entries 0 and 1. The displays not in use are initialised without data, and the big
			// combined score shows only in the two-player case. For example, scores of 120 and 80
			// display 200.
			if (settings.NumberOfPlayers == 1)
			{
				ourBlobbidies = settings.PointsData[0].Data.BlobbidiesEaten;
				text.SetVisible(bigScore, false);
				singlePlayerScoreDisplay.Initialise(settings.PointsData[0].Data);
				playerOneScoreDisplay.Initialise();
				playerTwoScoreDisplay.Initialise();
			}
			else
			{
				ourBlobbidies = settings.PointsData[0].Data.BlobbidiesEaten + settings.PointsData[1].Data.BlobbidiesEaten;
				text.SetVisible(bigScore, true);
				text.SetText(bigScore, settings.PointsData[0].Data.Score + settings.PointsData[1].Data.Score);
				singlePlayerScoreDisplay.Initialise();
				playerOneScoreDisplay.Initialise(settings.PointsData[0].Data);
				playerTwoScoreDisplay.Initialise(settings.PointsData[1].Data);
			}

			// The total grows each time Initialise runs. For example, 7 and 5 blobbidies eaten by
			// two players add 12 before the settings are saved.
			settings.TotalBlobbidyCount += ourBlobbidies;

			settings.WriteSettingsToFile();
		}

		protected override void Update(float elapsedTime)
		{
			animation.Update(elapsedTime);
		}
	}
}
