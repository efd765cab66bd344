/*
 * A poison pick-up that, while active, halves a player's movement speed and tints the player's
 * animation with a pulsing green. Add appends one pulse slot per call, and the two lists are then
 * read by playerId, so Add must run once per player, in player order, after Initialise has cleared
 * them. Update advances every slot's sine phase, ModifyMovement turns that phase into speed and
 * tint, PickedUp restarts a player's phase and sets a two-second timer, and Deactivate puts the
 * tint back to white.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.SandwichComponents.Sound;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    internal sealed class SlowDown : PickUp
    {
        private readonly ChompyAnimationComponent chompyAnimation;             // component which handles ChompyAnimation
        /// <summary>
        /// Per-player pulse value in 0..1, recomputed by Update from the matching entry of time.
        /// </summary>
        private readonly List<float> colourModulation;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly string icon;
        private readonly MovementComponent movement;
        private readonly SoundComponent sound;
        private readonly List<float> time;
        /// <summary>
        /// Sound id returned by the sound component; each Add call replaces it with the id from its
        /// latest registration.
        /// </summary>
        private int slowDownSound;

        internal SlowDown(SoundComponent sound,
                          MovementComponent movement,
                          FloatyStuffComponent floatyStuff,
                          ChompyAnimationComponent chompyAnimation)
        {
            this.sound = sound;
            this.movement = movement;
            this.floatyStuff = floatyStuff;
            this.chompyAnimation = chompyAnimation;
            DisplayTexture = "Textures/PickUps/Poison";
            icon = "Textures/PickUps/Icons/PoisonIcon";
            colourModulation = new List<float>();
            time = new List<float>();
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison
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
                return PickUpFlags.ModifyMovement | PickUpFlags.Update;
            }
        }


        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
        {
        }


        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            return 0;
        }


        public void Add(PickUpsData[] data, int playerId)
        {
            colourModulation.Add(0.0f);
            time.Add(0.0f);
            slowDownSound = sound.Add(@"Audio/Effects/SlowDown", 2);
        }


        public void Deactivate(PickUpsData[] data, int playerId)
        {
            // Undoes the tint set by ModifyMovement; this method does not touch speed.
            chompyAnimation.SetColour(data[playerId].ChompyAnimationId, Color.White);
        }


        public void Initialise()
        {
            colourModulation.Clear();
            time.Clear();
        }


        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }


        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }


        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // Halves whatever speed the movement component holds for this player at the moment of
            // the call.
            movement.SetPixelsPerSecond(data[playerId].MovementId, movement[data[playerId].MovementId].PixelsPerSecond * 0.5f);
            // Maps the 0..1 pulse to red and blue levels of 0.5..0.7 with green held at 1, so the
            // player flickers green; a pulse of 0.5 gives 0.2 * 0.5 + 0.5 = 0.6.
            float colour = 0.19999999f * colourModulation[playerId] + 0.5f;
            chompyAnimation.SetColour(data[playerId].ChompyAnimationId, new Color(colour, 1.0f, colour));
        }


        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            // Restarting the phase at zero means the next Update yields (sin 0 + 1) / 2 = 0.5, so
            // every pick-up starts its pulse from the same point.
            colourModulation[playerId] = 0.0f;
            time[playerId] = 0.0f;
            // The effect runs for two seconds, counted from this pick-up.
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = 2.0f;
            sound.Play(slowDownSound);
        }


        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            for (int i = 0; i < colourModulation.Count; ++i)
            {
                // At 7.5 radians per second, one full pulse cycle takes 2π / 7.5, about 0.84 s.
                time[i] += 7.5f * elapsedTime;
                colourModulation[i] = ((float)System.Math.Sin(time[i]) + 1.0f) / 2.0f;
            }
        }
    }
}
