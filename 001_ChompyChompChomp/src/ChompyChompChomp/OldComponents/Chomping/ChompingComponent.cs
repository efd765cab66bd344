/*
 * Holds a fixed set of integer ids that link one chomping entry to its position, target,
 * animation, scoring, splats, pick-up, spawning, controller-vibration and sound entries. Every id
 * is readonly, so a set of links can only be replaced by building a new value.
 */
using System;

namespace LorlaZa.ChompyChompChomp.OldComponents.Chomping {
	internal struct ChompingData {
		internal readonly Int32 ChompingSoundId;
		internal readonly Int32 ChompyAnimationId;
		internal readonly Int32 ChompySpawningId;
		internal readonly Int32 ChompyTargetId;
		internal readonly Int32 ControllerVibrationId;
		internal readonly Int32 PickUpId;
		internal readonly Int32 PositionId;
		internal readonly Int32 ScoringId;
		internal readonly Int32 SplatsId;

		/// <summary>
		/// Callers must pass the ids in this parameter order, which differs from the field order,
		/// and the last two arguments are vibration then sound.
		/// </summary>
		internal ChompingData(Int32 positionId, Int32 chompyTargetId, Int32 chompyAnimationId,
			                 Int32 scoringId, Int32 splatsId, Int32 pickUpId, Int32 chompySpawningId,
			                 Int32 controllerVibrationId, Int32 chompingSoundId) {
			this.PositionId = positionId;
			this.ChompyTargetId = chompyTargetId;
			this.ChompyAnimationId = chompyAnimationId;
			this.ScoringId = scoringId;
			this.SplatsId = splatsId;
			this.PickUpId = pickUpId;
			this.ChompySpawningId = chompySpawningId;
			this.ChompingSoundId = chompingSoundId;
			this.ControllerVibrationId = controllerVibrationId;
		}
	} // ChompingData
} // LorlaZa.ChompyChompChomp.OldComponents.Chomping
