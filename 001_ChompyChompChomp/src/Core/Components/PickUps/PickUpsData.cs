/*
 * Per-player pick-up state: ids linking the player into other components, a player colour and
 * offset, one remaining-time slot per pick-up type, the stored pick-up and a chompable flag.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.PickUps {
    internal struct PickUpsData {
        /// <summary>
        /// Indexed by pick-up id. Readonly fixes only the array reference, so entries are written
        /// in place, as SlowDown.PickedUp does.
        /// </summary>
        internal readonly float[] ActivePickupsTimeRemaining;
        internal readonly int ChompyAnimationId;
        internal readonly int ChompyTargetId;
        internal readonly int FloatyStuffId;
        internal readonly int MovementId;
        internal readonly Vector2 Offset;
        internal readonly Color PlayerColour;
        internal readonly int PositionId;
        internal readonly int ScoringId;
        internal bool Chompable;
        internal int ControllerVibrationId;
        /// <summary>
        /// -1 means nothing is stored; the AI treats any value from 0 up as a held pick-up to fire.
        /// </summary>
        internal int StoredPickUp;

        internal PickUpsData(int positionId, int movementId, int chompyAnimationId, int chompyTargetId, int scoringId, int floatyStuffId, int controllerVibrationId, Color playerColour, Vector2 offset, int numberOfPickUpTypes) {
            PositionId = positionId;
            MovementId = movementId;
            ChompyAnimationId = chompyAnimationId;
            ChompyTargetId = chompyTargetId;
            ScoringId = scoringId;
            FloatyStuffId = floatyStuffId;
            ControllerVibrationId = controllerVibrationId;
            PlayerColour = playerColour;
            Offset = offset;
            // Sized by the number of pick-up types, so every pick-up id needs a slot below
            // numberOfPickUpTypes.
            ActivePickupsTimeRemaining = new float[numberOfPickUpTypes];
            StoredPickUp = -1;
            Chompable = true;
        }
    }
}
