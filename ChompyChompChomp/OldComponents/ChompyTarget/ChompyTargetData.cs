/*
 * Per-chompy targeting record: the readonly fields hold ids of its position, movement, graphics
 * and animation entries, and the rest is targeting state changed after construction. Target, Enemy
 * and OtherPlayer index other entries of the chompy target component, as the AI and spawning code
 * use them.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget
{
	internal struct ChompyTargetData
	{
		#region Fields

		internal readonly int ArrowGraphicsId;
		internal readonly int ChangeAnimationId;
		internal readonly int ChangeGraphicsId;
		internal readonly int EndAnimationId;
		internal readonly int EndGraphicsId;
		internal readonly int MovementId;
		internal readonly int PositionId;
		internal readonly int StandardAnimationId;
		internal readonly int StandardGraphicsId;
		internal bool Assigned;
		internal bool ChompyIsFacingTarget;
		internal Color Colour;
		internal float DistanceToEnemySquared;
		internal float DistanceToTargetSquared;
		internal int Enemy;
		internal int NewTarget;
		internal int OtherPlayer;
		internal int PossibeTargets;
		internal int Target;

		#endregion

		#region Con-/Destructors

		/// <summary>
		/// Starts with no pending new target and no other player, both -1, while Target and Enemy
		/// begin at 0 and so point at entry 0 until assigned.
		/// </summary>
		internal ChompyTargetData(int positionId, int movementId, Color colour, int arrowGraphicsId,
			int standardGraphicsId, int changeGraphicsId, int endGraphicsId, int standardAnimationId,
			int changeAnimationId, int endAnimationId)
		{
			PositionId = positionId;
			MovementId = movementId;
			Colour = colour;
			ArrowGraphicsId = arrowGraphicsId;
			StandardGraphicsId = standardGraphicsId;
			ChangeGraphicsId = changeGraphicsId;
			EndGraphicsId = endGraphicsId;
			StandardAnimationId = standardAnimationId;
			ChangeAnimationId = changeAnimationId;
			EndAnimationId = endAnimationId;
			NewTarget = -1;
			Assigned = false;
			Target = 0;
			Enemy = 0;
			PossibeTargets = 0;
			OtherPlayer = -1;
			DistanceToTargetSquared = 0;
			DistanceToEnemySquared = 0;
			ChompyIsFacingTarget = false;
		}

		#endregion
	}
}
