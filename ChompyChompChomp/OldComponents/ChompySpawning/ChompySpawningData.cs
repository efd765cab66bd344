/*
 * Holds per-chompy spawn state. Readonly ids tie the spawn to position, movement, animation,
 * target, floaty-stuff and spawn-graphics records, and the mutable fields track the spawn
 * animation and which spawn coordinate is in use.
 */
#region Using Directives

using System;

#endregion

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning
{
    #region Using Directives

    

    #endregion

    internal struct ChompySpawningData
    {
        #region Fields

        internal readonly Int32 ChompyAnimationId;

        internal readonly Int32 ChompyTargetId;

        internal readonly Int32 FloatyStuffId;

        internal readonly Int32 MovementId;

        internal readonly Int32 PositionId;

        internal readonly Int32 SpawnAnimationId;

        internal readonly Int32 SpawnGraphicsId;

        /// <summary>
        /// Starts true in the constructor, so a freshly built record is already spawning.
        /// </summary>
        internal Boolean SpawnActive;

        internal Boolean SpawnPlayedOnce;

        internal Int32 SpawnPointLevelCoordinateIndex;

        #endregion

        #region Constructors

        internal ChompySpawningData(Int32 positionId, Int32 movementId, Int32 chompyAnimationId, Int32 chompyTargetId,
                                    Int32 floatyStuffId, Int32 spawnGraphicsId, Int32 spawnAnimationId)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.SpawnGraphicsId = spawnGraphicsId;
            this.SpawnAnimationId = spawnAnimationId;
            this.ChompyAnimationId = chompyAnimationId;
            this.ChompyTargetId = chompyTargetId;
            this.FloatyStuffId = floatyStuffId;
            // A new record has not yet played its spawn animation and uses spawn point index zero.
            this.SpawnPlayedOnce = false;
            this.SpawnActive = true;
            this.SpawnPointLevelCoordinateIndex = 0;
        }

        #endregion
    }
}
