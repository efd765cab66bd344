/*
 * Records an entity id and whether that entity's level has been destroyed, with the flag starting
 * false.
 */
using System;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.LevelDestroyer {
	internal struct LevelDestroyerData {
		internal EntityId EntityId;
		internal Boolean Destroyed;

		internal LevelDestroyerData(EntityId entityId) {
			this.EntityId = entityId;
			this.Destroyed = false;
		}
	} // LevelDestroyerData
} // LorlaZa.ChompyChompChomp.Components.Server.LevelDestroyer
