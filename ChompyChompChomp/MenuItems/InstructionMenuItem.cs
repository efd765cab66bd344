/*
 * Drives one full-screen instruction picture as a menu item that slides and fades sideways, so a
 * menu can page left and right between pictures. Select and Deselect choose a transition from the
 * sign of the neighbouring index. Update then moves transitionProgress between -1 (off to the
 * left), 0 (centred at full brightness) and 1 (off to the right), placing and shading the sprite
 * each frame. The sprite is created once in the constructor and is only shown, moved, recoloured
 * or hidden after that.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
	internal sealed class InstructionMenuItem : MenuData
	{
		#region Constants

		/// <summary>
		/// Slide distance as a multiple of the texture width, so at progress ±1 the picture sits
		/// two widths from centre.
		/// </summary>
		private const float TransitionDistanceFactor = 2f;
		/// <summary>
		/// Seconds for progress to travel one unit, so a full slide on or off takes 0.3 s.
		/// </summary>
		private const float TransitionTime = 0.3f;

		#endregion

		#region Fields

		private readonly float destinationPositionX;
		private readonly Graphics2DComponent graphics;
		private readonly int spriteId;
		private readonly float transitionDistance;
		private Color colour;
		/// <summary>
		/// Caps brightness during a slide-off; the TransitionOff methods set it to the brightness
		/// the item had when it was deselected.
		/// </summary>
		private float maxColour;
		private Vector2 spritePosition;
		private float transitionProgress;
		private TransitionState transitionState;

		#endregion

		#region Initialisation

		internal InstructionMenuItem(ScreenBounds screenBounds, Graphics2DComponent graphics, string texture)
		{
			this.graphics = graphics;
			destinationPositionX = screenBounds.Width/2f;
			spritePosition = new Vector2(destinationPositionX, screenBounds.Height*0.5f);
			spriteId = graphics.Add(texture, spritePosition, 0.8f);
			transitionDistance = graphics[spriteId].TextureData.Width*TransitionDistanceFactor;
			maxColour = 255f;
		}

		#endregion

		#region Actions

		public bool Active
		{
			get { return true; }
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
		}

		/// <summary>
		/// A negative next slides off to the left and a positive one slides off to the right; zero
		/// hides the item at once with no animation.
		/// </summary>
		public void Deselect(int next)
		{
			if (next < 0)
			{
				TransitionOffLeft();
			}
			else if (next > 0)
			{
				TransitionOffRight();
			}
			else
			{
				transitionState = TransitionState.Hidden;
				graphics.SetVisible(spriteId, false);
			}
		}

		/// <summary>
		/// A positive previous enters from the right (progress starts at 1) and a negative one from
		/// the left (-1); zero shows the item centred at once.
		/// </summary>
		public void Select(int previous)
		{
			if (previous > 0)
			{
				TransitionOnFromRight();
			}
			else if (previous < 0)
			{
				TransitionOnFromLeft();
			}
			else
			{
				transitionProgress = 0f;
				transitionState = TransitionState.Visible;
			}
			graphics.SetVisible(spriteId, true);
		}

		public void SetItemId(int itemId)
		{
		}

		public void Update(float elapsedTime)
		{
			if (transitionState == TransitionState.TransitionOnFromLeft)
			{
				transitionProgress += elapsedTime/TransitionTime;
				if (transitionProgress >= 0f)
				{
					transitionProgress = 0f;
					transitionState = TransitionState.Visible;
				}
			}
			else if (transitionState == TransitionState.TransitionOnFromRight)
			{
				transitionProgress -= elapsedTime/TransitionTime;
				if (transitionProgress <= 0f)
				{
					transitionProgress = 0f;
					transitionState = TransitionState.Visible;
				}
			}
			else if (transitionState == TransitionState.TransitionOffLeft)
			{
				transitionProgress -= elapsedTime/TransitionTime;
				if (transitionProgress <= -1f)
				{
					transitionProgress = -1f;
					transitionState = TransitionState.Hidden;
					graphics.SetVisible(spriteId, false);
				}
			}
			else if (transitionState == TransitionState.TransitionOffRight)
			{
				transitionProgress += elapsedTime/TransitionTime;
				if (transitionProgress >= 1f)
				{
					transitionProgress = 1f;
					transitionState = TransitionState.Hidden;
					graphics.SetVisible(spriteId, false);
				}
			}
			if (transitionState != TransitionState.Hidden)
			{
				// Example: a texture 200 wide gives transitionDistance 400, so at progress -0.5
				// the sprite sits 200 px left of centre.
				spritePosition.X = destinationPositionX + transitionProgress*transitionDistance;
				graphics.SetPosition(spriteId, spritePosition);
				// Brightness falls linearly with distance from centre: progress -0.5 gives 127.5,
				// which rounds to 128, and the result is then capped by maxColour.
				byte colourValue = (byte)Math.Round(MathHelper.Clamp((1f - Math.Abs(transitionProgress))*255f, 0f, maxColour));
				// The same byte goes into all four channels, so the sprite darkens and becomes
				// transparent together.
				colour.PackedValue = colourValue | (uint)(colourValue << 8) | (uint)(colourValue << 16) | (uint)(colourValue << 24);
				graphics.SetColour(spriteId, colour);
			}
		}

		private void TransitionOffLeft()
		{
			transitionState = TransitionState.TransitionOffLeft;
			// If a slide-on is interrupted at progress -0.5 and the item then leaves to the right,
			// progress passes back through 0; this cap holds it at 127.5 so it does not flash to
			// full brightness.
			maxColour = (1f - Math.Abs(transitionProgress))*255f;
		}

		private void TransitionOffRight()
		{
			transitionState = TransitionState.TransitionOffRight;
			maxColour = (1f - Math.Abs(transitionProgress))*255f;
		}

		private void TransitionOnFromLeft()
		{
			transitionProgress = -1f;
			transitionState = TransitionState.TransitionOnFromLeft;
			maxColour = 255f;
		}

		private void TransitionOnFromRight()
		{
			transitionProgress = 1f;
			transitionState = TransitionState.TransitionOnFromRight;
			maxColour = 255f;
		}

		#endregion
	}
}
