/*
 * Implements a poison pick-up that makes a player dizzy. While it is active, the player's
 * acceleration is negated every frame and the chompy is tinted with a pulsing green. Per-player
 * state is held in lists filled by Add and indexed by playerId, so players must be added in
 * playerId order starting at 0. PickedUp starts a three-second timer, shows the stars above the
 * player, plays a sound and spawns an icon. Deactivate hides the stars and restores a white tint.
 * Update advances the pulse for every player, whether or not the effect is active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    internal sealed class Dizzy : PickUp
    {
        private readonly SpriteSheetAnimationComponent animation;
        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly List<float> colourModulation;
        private readonly List<int> dizzyStars;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly Graphics2DComponent graphics;
        private readonly String icon;
        private readonly MovementComponent movement;
        private readonly SoundComponent sound;
        private readonly List<float> time;
        /// <summary>
        /// Holds the sound id from the most recent Add; PickedUp plays it for any player.
        /// </summary>
        private int dizzySound;

        internal Dizzy (Graphics2DComponent graphics, SoundComponent sound, SpriteSheetAnimationComponent animation, MovementComponent movement, FloatyStuffComponent floatyStuff, ChompyAnimationComponent chompyAnimation)
        {
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.movement = movement;
            this.floatyStuff = floatyStuff;
            this.chompyAnimation = chompyAnimation;

            DisplayTexture = "Textures/PickUps/Poison";
            icon = "Textures/PickUps/Icons/PoisonIcon";

            dizzyStars = new List<int>();
            colourModulation = new List<float>();
            time = new List<float>();
        }

        public String DisplayTexture { get; private set; }
        public Boolean IsPoison { get { return true; } }
        public PickUpFlags PickUpFlags { get { return PickUpFlags.ModifyAcceleration | PickUpFlags.Update; } }

        /// <summary>
        /// Activate and ActivationData do nothing, and no activation data is needed.
        /// </summary>
        public void Activate (PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, int activationData)
        {
        }

        public int ActivationData (PickUpsData[] data, int playerId)
        {
            return 0;
        }

        public void Add (PickUpsData[] data, int playerId)
        {
            int graphicsId = graphics.Add("Textures/PickUps/DizzyStars", data[playerId].PositionId);
            graphics.SetVisible(graphicsId, false);
            graphics.SetOffset(graphicsId, new Vector2(0.0f, -59.0f));
            animation.Add(graphicsId, 1.0f / 15.0f, 128, 128);
            dizzyStars.Add(graphicsId);

            // The sound is registered again on each Add, and the field keeps only the newest id.
            dizzySound = sound.Add("Audio/Effects/Dizzy", 2);

            colourModulation.Add(0.0f);
            time.Add(0.0f);
        }

        public void Deactivate (PickUpsData[] data, int playerId)
        {
            graphics.SetVisible(dizzyStars[playerId], false);
            chompyAnimation.SetColour(data[playerId].ChompyAnimationId, Color.White);
        }

        /// <summary>
        /// Clears all per-player lists, so Add must run again for each player before any playerId
        /// can index them.
        /// </summary>
        public void Initialise ()
        {
            dizzyStars.Clear();
            colourModulation.Clear();
            time.Clear();
        }

        /// <summary>
        /// Negating the acceleration makes the player move opposite to their input. The red and
        /// blue channels are 0.2 * m + 0.5, giving a range of 0.5 to 0.7 with green fixed at 1. For
        /// example, m = 1 gives the colour (0.7, 1, 0.7).
        /// </summary>
        public void ModifyAcceleration (PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            Vector2 accerlationModifier = -movement[data[playerId].MovementId].Acceleration;
            movement.SetAcceleration(data[playerId].MovementId, accerlationModifier);

            Single modulation = 0.2f * colourModulation[playerId] + 0.5f;
            chompyAnimation.SetColour(data[playerId].ChompyAnimationId, new Color(modulation, 1.0f, modulation));
        }
        
        public void ModifyDirection (PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void ModifyMovement (PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp (PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            // Resetting time restarts the pulse at sin(0), so m starts at 0.5 and the tint starts
            // at 0.6.
            colourModulation[playerId] = 0.0f;
            time[playerId] = 0.0f;
            graphics.SetVisible(dizzyStars[playerId], true);

            // Three seconds of effect are stored in the player's per-pick-up timer slot.
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = 3.0f;

            sound.Play(dizzySound);
        }

        /// <summary>
        /// Time advances 10 radians per second, so one full pulse takes about 0.63 seconds. (sin +
        /// 1) / 2 maps the wave into the range 0 to 1; for example, time = π/2 gives m = 1.
        /// </summary>
        public void Update (PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, Boolean gameFinished)
        {
            for (int index = 0; index < colourModulation.Count; ++index)
            {
                time[index] += 10.0f * elapsedTime;
                colourModulation[index] = ((Single)Math.Sin(time[index]) + 1.0f) / 2.0f;
            }
        }
    }
}
