/*
 * Holds one player's data for the pick-up system. It stores ids into the position, movement,
 * animation, target, scoring, floaty, collision and vibration components, along with the player's
 * colour, an offset and a timer for each pick-up type.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps
{
    internal struct PickUpsData
    {
        internal readonly int ChompyAnimationId;
        internal readonly int ChompyTargetId;
        internal readonly int CollisionId;
        internal readonly int FloatyStuffId;
        internal readonly int MovementId;
        internal readonly Vector2 Offset;
        /// <summary>
        /// Indexed by pick-up type id. The readonly field fixes only the array reference: its
        /// elements stay writable, and every copy of the struct shares the same array.
        /// </summary>
        internal readonly float[] ActivePickupsTimeRemaining;
        internal readonly Color PlayerColour;
        internal readonly int PositionId;
        internal readonly int ScoringId;

        internal bool Chompable;
        internal int  ControllerVibrationId;
        internal int  StoredPickUp;

        internal PickUpsData(int positionId, int movementId, int chompyAnimationId, int chompyTargetId, int scoringId, int floatyStuffId, int collisionId, int controllerVibrationId, Color playerColour, Vector2 offset, int numberOfPickUpTypes)
        {
            this.PositionId               = positionId;
            this.MovementId               = movementId;
            this.ChompyAnimationId        = chompyAnimationId;
            this.ChompyTargetId           = chompyTargetId;
            this.ScoringId                = scoringId;
            this.FloatyStuffId            = floatyStuffId;
            this.CollisionId              = collisionId;
            this.ControllerVibrationId    = controllerVibrationId;
            this.PlayerColour             = playerColour;
            this.Offset                   = offset;
            this.ActivePickupsTimeRemaining = new float[numberOfPickUpTypes];
            // -1 marks that no pick-up is stored; PickedUp sets it to the id of the pick-up type.
            this.StoredPickUp             = -1;
            this.Chompable                = true;
        }
    }
}
