/*
 * Each Update finds, for every chomper, the nearest victim of its target types, and records the
 * chomper as the nearest enemy of each such victim. It also counts chomps between enabled pairs
 * that are within reach. The first pass resets all results before any are written. This matters
 * because the second pass writes into other entities' ChompingData. Doing the reset inside the
 * same loop would erase enemy distances already recorded by earlier chompers.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Chomping
{
    /// <summary>
    /// Finds each chomper's closest target and closest enemy, and chomps the victims of its target types that are in reach.
    /// </summary>
    internal sealed class ChompingComponent : ServerComponent<ChompingData>
    {
        internal ChompingComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (DataItem<ChompingData> chomping in Data)
            {
                chomping.Data.Chomped = 0;
                // Infinity lets the first candidate always win, and stays in place when no
                // matching victim exists.
                chomping.Data.DistanceToClosestTargetSquared = float.PositiveInfinity;
                chomping.Data.DistanceToClosestEnemySquared = float.PositiveInfinity;
            }

            foreach (DataItem<ChompingData> chomping in Data)
            {
                Vector2 position = GameData.Get<PositionData>(chomping.Data.EntityId).Data.Position;
                DataItem<ChompingTargetData> target = GameData.Get<ChompingTargetData>(chomping.Data.EntityId);

                foreach (DataItem<ChompingVictimData> victim in GameData.GetAllData<ChompingVictimData>())
                {
                    // A victim is skipped unless its type equals one of the chomper's two target
                    // types.
                    if (victim.Data.Type != target.Data.TargetType1 && victim.Data.Type != target.Data.TargetType2)
                        continue;

                    Vector2 victimPosition = GameData.Get<PositionData>(victim.Data.EntityId).Data.Position;
                    float distanceSquared;
                    // Squared distances avoid a square root; the chomp reach is compared in
                    // squared units too, so a reach of 30 corresponds to 900.
                    Vector2.DistanceSquared(ref position, ref victimPosition, out distanceSquared);

                    if (distanceSquared < chomping.Data.DistanceToClosestTargetSquared)
                    {
                        chomping.Data.DistanceToClosestTargetSquared = distanceSquared;
                        chomping.Data.ClosestTargetPosition = victimPosition;
                    }

                    // The chomper is an enemy of its victim.
                    DataItem<ChompingData> victimChomping = GameData.Get<ChompingData>(victim.Data.EntityId);
                    // The null check lets victims that have no chomping data of their own be
                    // skipped for enemy tracking.
                    if (victimChomping != null && distanceSquared < victimChomping.Data.DistanceToClosestEnemySquared)
                    {
                        victimChomping.Data.DistanceToClosestEnemySquared = distanceSquared;
                        victimChomping.Data.ClosestEnemyPosition = position;
                    }

                    // A chomper may chomp several victims in one frame, and a victim chomped by
                    // several chompers keeps the id of the last one processed. Finding targets and
                    // enemies does not depend on Enabled.
                    if (chomping.Data.Enabled && victim.Data.Enabled && distanceSquared < chomping.Data.ChompDistanceSquared)
                    {
                        chomping.Data.Chomped++;
                        victim.Data.Chomped++;
                        victim.Data.ChompedByEntityId = chomping.Data.EntityId;
                    }
                }
            }
        }
    }
}
