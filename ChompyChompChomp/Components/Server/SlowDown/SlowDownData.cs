/*
 * Pairs an entity id, fixed at construction, with a remaining-time value that starts at zero.
 * EntityId is readonly, so only TimeRemaining can change on a stored copy.
 */
#region Using Directives

using System;
using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.SlowDown
{
    #region Using Directives

    

    #endregion

    internal struct SlowDownData
    {
        #region Fields

        internal readonly EntityId EntityId;

        internal Single TimeRemaining;

        #endregion

        #region Constructors

        internal SlowDownData(EntityId entityId)
        {
            this.EntityId = entityId;
            this.TimeRemaining = 0;
        }

        #endregion
    }
}
