/*
 * A stored pick-up. When it is used, it sets its remaining time to 1, makes the player move 1.5
 * times as fast and draws three fading copies of the player's current animation frame trailing
 * behind along its acceleration. Add must be called once per player in player order, since the
 * trail list is indexed by playerId, and Initialise empties that list. Deactivate hides the trail
 * again.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
	internal sealed class SpeedBoost : PickUp
	{
		/// <summary>
		/// One array of three graphic handles per player, in the order Add was called.
		/// </summary>
		private readonly List<int[]> blurryChompies;
		private readonly ChompyAnimationComponent chompyAnimation;
		private readonly FloatyStuffComponent floatyStuff;
		private readonly Graphics2DComponent graphics;
		private readonly string icon;
		private readonly MovementComponent movement;
		private readonly Position2DComponent position;
		private readonly ScoringComponent scoring;
		private readonly SoundComponent sound;
		private int speedUpSound;

		internal SpeedBoost(Position2DComponent position, Graphics2DComponent graphics, SoundComponent sound, MovementComponent movement, ScoringComponent scoring, FloatyStuffComponent floatyStuff, ChompyAnimationComponent chompyAnimation)
		{
			this.position = position;
			this.graphics = graphics;
			this.sound = sound;
			this.movement = movement;
			this.scoring = scoring;
			this.floatyStuff = floatyStuff;
			this.chompyAnimation = chompyAnimation;

			DisplayTexture = "Textures/PickUps/SpeedBoost";
			icon = "Textures/PickUps/Icons/SpeedBoostIcon";
			blurryChompies = new List<int[]>();
		}

		public string DisplayTexture { get; private set; }

		public bool IsPoison
		{
			get { return false; }
		}

		public PickUpFlags PickUpFlags
		{
			get { return PickUpFlags.ModifyDirection | PickUpFlags.ModifyMovement; }
		}

		public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, int activationData)
		{
			data[playerId].ActivePickupsTimeRemaining[pickUpId] = 1f;

			for (int i = 0; i < blurryChompies[playerId].Length; i++)
			{
				graphics.SetVisible(blurryChompies[playerId][i], true);
			}

			sound.Play(speedUpSound);
		}

		public int ActivationData(PickUpsData[] data, int playerId)
		{
			// This pick-up needs no activation data, so the host sends 0.
			return 0;
		}

		public void Add(PickUpsData[] data, int playerId)
		{
			int[] blurryChompy = new int[3];

			for (int i = 0; i < blurryChompy.Length; i++)
			{
				blurryChompy[i] = graphics.Add("Textures/Players/StandardIdle/0", Vector2.Zero, 0.4f);
				graphics.SetVisible(blurryChompy[i], false);
				// Alphas come out as 0.75, 0.5 and 0.25, so copies further back are fainter.
				graphics.SetAlpha(blurryChompy[i], 0.75f - i*0.25f);
				graphics.SetOffset(blurryChompy[i], new Vector2(0, -39));
			}

			blurryChompies.Add(blurryChompy);

			// Runs on every Add, so speedUpSound keeps the handle from the latest call.
			speedUpSound = sound.Add("Audio/Effects/SpeedUp");
		}

		public void Deactivate(PickUpsData[] data, int playerId)
		{
			for (int i = 0; i < blurryChompies[playerId].Length; i++)
			{
				graphics.SetVisible(blurryChompies[playerId][i], false);
			}
		}

		public void Initialise()
		{
			blurryChompies.Clear();
		}

		public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
		{
		}

		public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
		{
			ChompyAnimationData animationData = chompyAnimation[data[playerId].ChompyAnimationId];
			// Picks the player's sprite for its current animation type and orientation; each copy
			// takes its texture and source rectangle.
			int sourceChompyGraphics = animationData.ChompyGraphics[animationData.AnimationType][animationData.AnimationOrientation];

			Vector2 previousPosition = Vector2.Zero;
			float nextLayerDepth = 0.0f;
			Color nextColour = chompyAnimation[data[playerId].ChompyAnimationId].Colour;

			for (int i = 0; i < blurryChompies[playerId].Length; i++)
			{
				if (i == 0)
				{
					previousPosition = position[data[playerId].PositionId].CurrentPosition;
					Graphics2DData graphics2DData = graphics[sourceChompyGraphics];
					nextLayerDepth = graphics2DData.LayerDepth;
				}

				// Copy i sits (i+1)*15 times the acceleration behind the player. With acceleration
				// (1, 0), the offsets are -15, -30 and -45 in x.
				Vector2 nextPosition = position[data[playerId].PositionId].CurrentPosition - (i+1)*15f*movement[data[playerId].MovementId].Acceleration;
				
				// Depth starts at the player's sprite depth and moves 0.001 per copy, down if the
				// copy is lower on screen than the one before it and up otherwise.
				if (nextPosition.Y > previousPosition.Y)
				{
					nextLayerDepth -= 0.001f;
				}
				else
				{
					nextLayerDepth += 0.001f;
				}

				previousPosition = nextPosition;

				graphics.SetColour(blurryChompies[playerId][i], nextColour);
				graphics.SetLayerDepth(blurryChompies[playerId][i], nextLayerDepth);
				graphics.SetTexture(blurryChompies[playerId][i], graphics[sourceChompyGraphics].TextureData);
				graphics.SetSourceRectangle(blurryChompies[playerId][i], graphics[sourceChompyGraphics].SourceRectangle);
				graphics.SetPosition(blurryChompies[playerId][i], nextPosition);
			}
		}

		public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
		{
			// Scales the current speed by 1.5, for example 200 to 300 pixels per second.
			movement.SetPixelsPerSecond(data[playerId].MovementId, movement[data[playerId].MovementId].PixelsPerSecond*1.5f);
		}

		public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
		{
			// Picking up only stores the pick-up; it takes effect later through Activate.
			data[playerId].StoredPickUp = pickUpId;

			floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
			scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
		}

		public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
		{
		}
	}
}
