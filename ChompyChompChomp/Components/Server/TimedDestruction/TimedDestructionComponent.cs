/*
 * Counts up each entity's elapsed time and destroys the entity once that time passes its
 * configured number of seconds.
 */
using System;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.TimedDestruction {
	internal sealed class TimedDestructionComponent : ServerComponent<TimedDestructionData> {
		internal TimedDestructionComponent(GameData gameData) : base(gameData) {
		}

		internal void Update(Single elapsedTime) {
			foreach( DataItem<TimedDestructionData> item in this.Data ) {
				item.Data.ElapsedTime += elapsedTime;
				// The comparison is strict. For example, with 2 seconds and 0.5-second steps, the
				// entity is destroyed on the fifth update (2.5) and not the fourth (2.0).
				if( item.Data.ElapsedTime > item.Data.NumberOfSeconds ) {
					item.Data.EntityId.DestroyEntity();
				}
			}
		}
	} // TimedDestructionComponent
} // LorlaZa.ChompyChompChomp.Components.Server.TimedDestruction
