/*
 * Holds the entity id that a points-multiplier record belongs to; the struct carries no other
 * state, and the constructor only stores the given id.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.PointsMultiplier
{
    #region Using Directives

    

    #endregion

    internal struct PointsMultiplierData
    {
        #region Fields

        internal EntityId EntityId;

        #endregion

        #region Constructors

        internal PointsMultiplierData(EntityId entityId)
        {
            this.EntityId = entityId;
        }

        #endregion
    }
}
