/*
 * An invincibility pick-up makes one player unchompable for a fixed time and shows it by making
 * their chompy translucent. Activate sets the state and starts the timer. ModifyDirection acts as
 * the per-frame hook, because it is the only hook this pick-up's flags request, and it flickers
 * the alpha as time runs out. Deactivate restores both the alpha and the chompable state.
 */
using System;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.SandwichComponents.Sound;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    internal sealed class Invincibility : PickUp
    {
        private const float InvincibilityTime = 5;
        private const float NotificationTime = 2;

        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly string icon;
        private readonly ScoringComponent scoring;
        private readonly SoundComponent sound;
        private int invincibleSound;

        internal Invincibility(SoundComponent sound, ChompyAnimationComponent chompyAnimation, ScoringComponent scoring,
                               FloatyStuffComponent floatyStuff)
        {
            this.sound = sound;
            this.chompyAnimation = chompyAnimation;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;

            DisplayTexture = "Textures/PickUps/Invincibility";
            icon = "Textures/PickUps/Icons/InvincibilityIcon";
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison
        {
            get { return false; }
        }

        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyDirection; }
        }

        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId,
                             Vector2 currentPosition, float randomNumber, int activationData)
        {
            chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, 0.5f);
            // Clearing Chompable is what makes the player immune. Deactivate sets it back.
            data[playerId].Chompable = false;
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = InvincibilityTime;
            sound.Play(invincibleSound);
        }

        /// <summary>
        /// No extra data is needed to activate this pick-up, so this always returns 0.
        /// </summary>
        public int ActivationData(PickUpsData[] data, int playerId)
        {
            var activationData = 0;
            return activationData;
        }

        public void Add(PickUpsData[] data, int playerId)
        {
            // Each call registers the sound again, and only the id from the latest call is kept.
            invincibleSound = sound.Add("Audio/Effects/Invincible", 2);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
            chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, 1);
            data[playerId].Chompable = true;
        }

        public void Initialise()
        {
            //Nothing
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            //Nothing
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            var timeRemaining = data[playerId].ActivePickupsTimeRemaining[pickUpId];
            // During the last two seconds the alpha follows sin(t·15)/2.5 + 0.6, so it flickers
            // between 0.2 and 1.0 to warn that the effect is ending.
            if (timeRemaining < NotificationTime)
            {
                var alpha = (float)Math.Sin(timeRemaining * 15) / 2.5f + 0.6f;
                chompyAnimation.SetAlpha(data[playerId].ChompyAnimationId, alpha);
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            //Nothing
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // The pick-up is only stored here. Its effect waits until the player uses it, which
            // leads to Activate.
            data[playerId].StoredPickUp = pickUpId;
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            //Nothing
        }
    }
}
