/*
 * A pickup whose only effect is to add a score multiplier for the player who collects it. Every
 * other pickup callback is empty, its flags ask for no movement hooks, and its activation data is
 * always zero. Its display texture cycles through four multiplier images, advancing one step each
 * time the texture is read.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    using Microsoft.Xna.Framework;
    using LorlaZa.ChompyChompChomp.OldComponents.Scoring;

    internal sealed class ScoreMultiplier : PickUp
    {
        private readonly ScoringComponent scoring;

        private readonly string[] textures;

        private int multiplierIndex;

        internal ScoreMultiplier(ScoringComponent scoring)
        {
            this.scoring = scoring;
            // The order of this array sets the display cycle, and its length sets the modulus in
            // DisplayTexture.
            this.textures = new[] { "Textures/PickUps/Multipliers/Multiplier0", "Textures/PickUps/Multipliers/Multiplier1", "Textures/PickUps/Multipliers/Multiplier2", "Textures/PickUps/Multipliers/Multiplier3" };
        }

        /// <summary>
        /// Reading this property changes state, so each read advances the image. After Initialise
        /// the reads return Multiplier1, Multiplier2, Multiplier3, Multiplier0, and then repeat.
        /// Two reads in one frame move it two steps.
        /// </summary>
        public string DisplayTexture
        {
            get
            {
                this.multiplierIndex = (this.multiplierIndex + 1) % this.textures.Length;

                return this.textures[this.multiplierIndex];
            }
        }

        public bool IsPoison
        {
            get
            {
                return false;
            }
        }

        public PickUpFlags PickUpFlags
        {
            get
            {
                return PickUpFlags.None;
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
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        public void Initialise()
        {
            // Resets the cycle so that the next DisplayTexture read returns Multiplier1.
            this.multiplierIndex = 0;
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // The player's PickUpsData row supplies the scoring id that the multiplier is credited
            // to.
            this.scoring.AddScoreMultiplier(data[playerId].ScoringId);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
        }
    }
}
