/*
 * Holds the integer ids linking one AI entry to its position, movement, target, pick-up and
 * spawning entries, plus whether it is active and its last acceleration. The two constructors
 * differ in whether the animation id and network gamer id are given, and in the starting value of
 * Active.
 */
using System;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence {
	internal struct ArtificialIntelligenceData {
		internal readonly Int32 ChompySpawningId;
		internal readonly Int32 ChompyTargetId;
		internal readonly Int32 MovementId;
		internal readonly Int32 PickUpsId;
		internal readonly Int32 PositionId;

		internal Boolean Active;
		internal Int32 ChompyAnimationId;
		internal Byte NetworkGamerId;
		internal Vector2 PreviousAcceleration;

		/// <summary>
		/// Active starts true, the animation id is -1, and the network gamer id is 0.
		/// </summary>
		internal ArtificialIntelligenceData(Int32 positionId, Int32 movementId, Int32 chompyTargetId,
			                                   Int32 pickUpsId, Int32 chompySpawningId) {
			this.PositionId = positionId;
			this.MovementId = movementId;
			this.ChompyTargetId = chompyTargetId;
			this.PickUpsId = pickUpsId;
			this.ChompySpawningId = chompySpawningId;
			this.ChompyAnimationId = -1;
			this.NetworkGamerId = 0;
			this.Active = true;
			this.PreviousAcceleration = Vector2.Zero;
		}

		/// <summary>
		/// With an animation id and network gamer id supplied, Active starts false.
		/// </summary>
		internal ArtificialIntelligenceData(Int32 positionId, Int32 movementId, Int32 chompyTargetId,
			                                   Int32 pickUpsId, Int32 chompySpawningId, Int32 chompyAnimationId,
			                                   Byte networkGamerId) {
			this.PositionId = positionId;
			this.MovementId = movementId;
			this.ChompyTargetId = chompyTargetId;
			this.PickUpsId = pickUpsId;
			this.ChompySpawningId = chompySpawningId;
			this.ChompyAnimationId = chompyAnimationId;
			this.NetworkGamerId = networkGamerId;
			this.Active = false;
			this.PreviousAcceleration = Vector2.Zero;
		}
	} // ArtificialIntelligenceData
} // LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence
