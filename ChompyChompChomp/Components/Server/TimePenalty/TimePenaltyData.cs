/*
 * Holds the entity id for a time penalty record. The constructor copies it, and the struct carries
 * no other state.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Server.Player;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Server.TimePenalty
{
    internal struct TimePenaltyData
    {
        internal EntityId EntityId;

        internal TimePenaltyData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
