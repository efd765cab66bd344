/*
 * Implements a poison pick-up that shows dizzy stars, plays a sound and tints the chompy green,
 * while its ModifyAcceleration hook negates the player's acceleration. Add must run once per
 * player in player-id order, because dizzyStars, colourModulation and time are lists indexed by
 * player id; Initialise empties them. PickedUp shows the stars, spawns the floaty icon, resets
 * that player's colour cycle and sets three seconds remaining. Update advances every player's sine
 * phase, which ModifyAcceleration turns into a tint. Deactivate hides the stars and restores full
 * alpha and white.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;

#endregion

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    #region Using Directives

    

    #endregion

    internal sealed class Dizzy : PickUp
    {
        #region Constants

        /// <summary>
        /// In the last second of the 3.0 seconds that PickedUp sets, ModifyAcceleration switches
        /// from the slow colour cycle to a fast alpha pulse.
        /// </summary>
        private const Single NotificationTime = 1.0f;

        #endregion

        #region Fields

        private readonly SpriteSheetAnimationComponent animation;

        private readonly ChompyAnimationComponent chompyAnimation;

        /// <summary>
        /// colourModulation, dizzyStars and time are parallel lists: index i in each belongs to
        /// player i.
        /// </summary>
        private readonly List<Single> colourModulation;

        private readonly List<Int32> dizzyStars;

        private readonly FloatyStuffComponent floatyStuff;

        private readonly Graphics2DComponent graphics;

        private readonly String icon;

        private readonly MovementComponent movement;

        private readonly SoundComponent sound;

        private readonly List<Single> time;

        /// <summary>
        /// Reassigned on each Add call; the id from the most recent call is the one that PickedUp
        /// plays.
        /// </summary>
        private Int32 dizzySound;

        #endregion

        #region Constructors

        internal Dizzy(Graphics2DComponent graphics, SoundComponent sound, SpriteSheetAnimationComponent animation,
                       MovementComponent movement, FloatyStuffComponent floatyStuff,
                       ChompyAnimationComponent chompyAnimation)
        {
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.movement = movement;
            this.floatyStuff = floatyStuff;
            this.chompyAnimation = chompyAnimation;

            this.DisplayTexture = "Textures/PickUps/Poison";
            this.icon = "Textures/PickUps/Icons/PoisonIcon";

            this.dizzyStars = new List<Int32>();
            this.colourModulation = new List<Single>();
            this.time = new List<Single>();
        }

        #endregion

        #region Properties

        public String DisplayTexture { get; private set; }

        public Boolean IsPoison
        {
            get
            {
                return true;
            }
        }

        public PickUpFlags PickUpFlags
        {
            get
            {
                // Combines the acceleration and update flags; the direction and movement hooks
                // below are empty.
                return PickUpFlags.ModifyAcceleration | PickUpFlags.Update;
            }
        }

        #endregion

        #region PickUp Members

        /// <summary>
        /// Does nothing; ActivationData below always returns 0.
        /// </summary>
        public void Activate(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId,
                             Vector2 currentPosition, Single randomNumber, UInt32 activationData, Int16 entityId)
        {
        }

        public UInt32 ActivationData(PickUpsData[] data, Int32 playerId)
        {
            return 0;
        }

        public void Add(PickUpsData[] data, Int32 playerId)
        {
            // Creates a star sprite tied to the player's position record. It is hidden and raised
            // 59 pixels, and it animates 128 by 128 frames at 1/15 second each.
            Int32 dizzyStarGraphics = this.graphics.Add("Textures/PickUps/DizzyStars", data[playerId].PositionId, 0.0f);
            this.graphics.SetVisible(dizzyStarGraphics, false);
            this.graphics.SetOffset(dizzyStarGraphics, new Vector2(0, -59));
            this.animation.Add(dizzyStarGraphics, 0.06666667f, 128, 128);
            this.dizzyStars.Add(dizzyStarGraphics);
            this.dizzySound = this.sound.Add("Audio/Effects/Dizzy", 2);
            // The new player slot starts with its colour phase and timer at zero.
            this.colourModulation.Add(0.0f);
            this.time.Add(0.0f);
        }

        public void Deactivate(PickUpsData[] data, Int32 playerId)
        {
            // Hides that player's stars and undoes both the alpha and the tint that
            // ModifyAcceleration set.
            this.graphics.SetVisible(this.dizzyStars[playerId], false);
            this.chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, 1.0f);
            this.chompyAnimation.SetColour(data[playerId].ChompyAnimationId, Color.White);
        }

        public void Initialise()
        {
            this.dizzyStars.Clear();
            this.colourModulation.Clear();
            this.time.Clear();
        }

        public void ModifyAcceleration(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
        {
            // Invert acceleration.
            Vector2 force = -this.movement[data[playerId].MovementId].Acceleration;
            // Writes back the negated acceleration, so a push to the right accelerates left.
            this.movement.SetAcceleration(data[playerId].MovementId, force);

            Single timeRemaining = data[playerId].ActivePickupsTimeRemaining[pickUpId];
            // In the last second the sprite pulses with alpha = sin(t*15)*0.3+0.7, ranging from
            // 0.4 to 1.0. At t = 0.5, sin(7.5) is about 0.94, giving an alpha of about 0.98. The
            // tint here is a fixed pale green.
            if (timeRemaining < Dizzy.NotificationTime)
            {
                Single alpha = (Single)Math.Sin(timeRemaining*15)*0.3f + 0.7f;
                this.chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, alpha);
                this.chompyAnimation.SetColour(data[playerId].ChompyAnimationId, new Color(0.5f, 1.0f, 0.5f));
            }
            else
            {
                // Earlier, red and blue follow the phase from Update: a value of 0 to 1 maps to
                // 0.5 to about 0.7, swinging between green and a paler green. Alpha is not touched
                // in this branch.
                Single colour = this.colourModulation[playerId]*0.19999999f + 0.5f;
                this.chompyAnimation.SetColour(data[playerId].ChompyAnimationId, new Color(colour, 1.0f, colour));
            }
        }

        public void ModifyDirection(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
        {
        }

        public void ModifyMovement(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
        {
        }

        public void PickedUp(PickUpsData[] data, Int32 totalPickUpsData, Int32 playerId, Int32 pickUpId)
        {
            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);

            // Resetting the phase makes the tint restart at 0.5, its greenest value, each time
            // this pick-up is taken.
            this.colourModulation[playerId] = 0.0f;
            this.time[playerId] = 0.0f;

            this.graphics.SetVisible(this.dizzyStars[playerId], true);

            data[playerId].ActivePickupsTimeRemaining[pickUpId] = 3.0f;

            this.sound.Play(this.dizzySound);
        }

        public void Update(PickUpsData[] data, Int32 totalPickUpsData, Int32 pickUpId, Single elapsedTime,
                           Boolean gameFinished)
        {
            // Advances the phase of every added player, affected or not, at 7.5 radians per second
            // and maps sin onto 0 to 1; one full cycle takes 2π/7.5, about 0.84 seconds.
            for (Int32 i = 0; i < this.colourModulation.Count; i++)
            {
                this.time[i] += 7.5f*elapsedTime;
                this.colourModulation[i] = ((Single)Math.Sin(this.time[i]) + 1)/2.0f;
            }
        }

        #endregion
    }
}
