/*
 * Holds one entity's movement state, with a link id to its position entry, a default speed, and
 * vectors for direction, acceleration, input and velocity.
 */
using System;
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.Movement {
	internal struct MovementData {
		internal readonly Int32 PositionId;

		internal Boolean Accelerating;
		internal Vector2 Acceleration;
		internal Single DefaultPixelsPerSecond;
		internal Vector2 Direction;
		internal Vector2 InputAcceleration;
		internal Single PixelsPerSecond;
		internal Vector2 Velocity;

		/// <summary>
		/// The current speed starts at 0 rather than the default speed, and every vector starts at
		/// zero with Accelerating false.
		/// </summary>
		internal MovementData(Int32 positionId, Single defaultPixelsPerSecond) {
			this.PositionId = positionId;
			this.DefaultPixelsPerSecond = defaultPixelsPerSecond;
			this.PixelsPerSecond = 0;
			this.Direction = Vector2.Zero;
			this.Acceleration = Vector2.Zero;
			this.InputAcceleration = Vector2.Zero;
			this.Velocity = Vector2.Zero;
			this.Accelerating = false;
		}
	} // MovementData
} // LorlaZa.ChompyChompChomp.OldComponents.Movement
