/*
 * Ties an entity id to a velocity that can be saved and later restored, with the velocity starting
 * at zero.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompPauseEffect {
	internal struct ChompPauseEffectData {
		internal readonly EntityId EntityId;
		internal Vector2 OldVelocity;

		internal ChompPauseEffectData(EntityId entityId) {
			this.EntityId = entityId;
			this.OldVelocity = Vector2.Zero;
		}
	} // ChompPauseEffectData
} // LorlaZa.ChompyChompChomp.Components.Server.ChompPauseEffect
