/*
 * Nine read-only integer ids are bundled into one value, one per related component record of a
 * chomping entry, and they are set once through the constructor and never changed afterwards.
 */
namespace LorlaZa.ChompyChompChomp.Components.Chomping
{
    internal struct ChompingData
    {
        internal readonly int ChompingSoundId;
        internal readonly int ChompyAnimationId;
        internal readonly int ChompySpawningId;
        internal readonly int ChompyTargetId;
        internal readonly int ControllerVibrationId;
        internal readonly int PickUpId;
        internal readonly int PositionId;
        internal readonly int ScoringId;
        internal readonly int SplatsId;

        /// <summary>
        /// The parameters come in a different order from the field declarations, so callers must
        /// follow this parameter order when passing the ids.
        /// </summary>
        internal ChompingData(int positionId, int chompyTargetId, int chompyAnimationId, int scoringId, int splatsId,
                              int pickUpId, int chompySpawningId, int controllerVibrationId, int chompingSoundId)
        {
            PositionId = positionId;
            ChompyTargetId = chompyTargetId;
            ChompyAnimationId = chompyAnimationId;
            ScoringId = scoringId;
            SplatsId = splatsId;
            PickUpId = pickUpId;
            ChompySpawningId = chompySpawningId;
            ChompingSoundId = chompingSoundId;
            ControllerVibrationId = controllerVibrationId;
        }
    }
}
