/*
 * Pick-up that makes a player unchompable for a fixed duration. Activate sets the player's alpha
 * to 0.5, clears Chompable and stores the duration in the player's slot for this pick-up.
 * ModifyDirection makes the alpha pulse as that time nears its end, and Deactivate restores alpha
 * and Chompable. Add registers the invincibility sound that Activate plays, so Add must run first
 * or invincibleSound is still zero. PickedUp stores the pick-up on the player, spawns its floating
 * icon and reports it to scoring.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using System;
using LorlaZa.SandwichComponents.Sound;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    internal sealed class Invincibility : PickUp
    {
        /// <summary>
        /// The value ActivationData hands out; Activate compares against it to decide whether to
        /// play the sound.
        /// </summary>
        private const uint InvincibilityTime = 5;
        private const float NotificationTime = 2.0f;
        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly string icon;
        private readonly ScoringComponent scoring;
        private readonly SoundComponent sound;
        private int invincibleSound;

        internal Invincibility(SoundComponent sound, ChompyAnimationComponent chompyAnimation, ScoringComponent scoring, FloatyStuffComponent floatyStuff)
        {
            this.sound = sound;
            this.chompyAnimation = chompyAnimation;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;
            DisplayTexture = "Textures/PickUps/Invincibility";
            icon = "Textures/PickUps/Icons/InvincibilityIcon";
        }

        public string DisplayTexture
        {
            get;
            private set;
        }

        public bool IsPoison
        {
            get { return false; }
        }

        /// <summary>
        /// Only ModifyDirection is flagged, the one modify hook here that has a body.
        /// </summary>
        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyDirection; }
        }

        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
        {
            chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, 0.5f);
            data[playerId].Chompable = false;
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = activationData;
            // Only a call given the full duration plays the sound; any other value, such as 3,
            // still applies the effect silently.
            if (activationData == InvincibilityTime)
            {
                sound.Play(invincibleSound);
            }
        }

        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            return InvincibilityTime;
        }

        public void Add(PickUpsData[] data, int playerId)
        {
            // Each call registers the sound again and keeps only the newest id.
            invincibleSound = sound.Add("Audio/Effects/Invincible", 2);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
            chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, 1.0f);
            data[playerId].Chompable = true;
        }

        public void Initialise()
        {
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            var remainingTime = data[playerId].ActivePickupsTimeRemaining[pickUpId];

            if (remainingTime < NotificationTime)
            {
                // The alpha pulses between 0.2 and 1.0; e.g. at 1.0 left, sin(15) is about 0.65,
                // giving about 0.86.
                var alpha = ((float)Math.Sin(remainingTime*15.0f))*0.4f + 0.6f;

                chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, alpha);
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // Stores this pick-up's id as the player's held pick-up; the effect starts only when
            // Activate is called.
            data[playerId].StoredPickUp = pickUpId;
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
        }
    }
}
