/*
 * Per-entity chomping state: the squared reach, how many chomps have happened, whether chomping is
 * on, and the nearest target and enemy found so far.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Chomping
{
    internal struct ChompingData
    {
        internal readonly float ChompDistanceSquared;
        internal readonly EntityId EntityId;
        internal int Chomped;
        internal Vector2 ClosestEnemyPosition;
        internal Vector2 ClosestTargetPosition;
        internal float DistanceToClosestEnemySquared;
        internal float DistanceToClosestTargetSquared;
        internal bool Enabled;

        internal ChompingData(EntityId entityId, float chompDistance)
        {
            // Squaring once here lets reach checks use squared distances without square roots; a
            // reach of 40 stores 1600.
            ChompDistanceSquared = chompDistance * chompDistance;

            Chomped = 0;

            Enabled = true;

            EntityId = entityId;

            ClosestTargetPosition = Vector2.Zero;
            ClosestEnemyPosition = Vector2.Zero;
            // Infinity means nothing has been seen yet, so the first real distance is always
            // smaller.
            DistanceToClosestTargetSquared = float.PositiveInfinity;
            DistanceToClosestEnemySquared = float.PositiveInfinity;
        }
    }
}
