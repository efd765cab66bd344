/*
 * Records which entity is pending destruction at wave end; the struct stores only that entity id,
 * which its constructor sets.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndPendingDestruction
{
    #region Using Directives

    

    #endregion

    internal struct WaveEndPendingDestructionData
    {
        internal EntityId EntityId;

        internal WaveEndPendingDestructionData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
