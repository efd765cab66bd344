/*
 * Bundles the state used to animate one chompy. Readonly ids link it to its position, movement,
 * target and scoring records and to its body, antenna and crown graphics, and mutable flags and
 * display values hold what the animation code changes. The constructor stores the ids and arrays
 * as given. It then resets the display state: hidden, crown hidden, opaque white, not chomping,
 * not fearful, with animation type and orientation zero.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation
{
    #region Using Directives

    

    #endregion

    internal struct ChompyAnimationData
    {
        #region Fields

        /// <summary>
        /// The jagged arrays and the big-chomp id arrays keep the references passed to the
        /// constructor, so the caller and this struct share the same arrays.
        /// </summary>
        internal readonly Int32[][] AntennaGraphics;

        internal readonly Int32[] BigChompAnimationIds;

        internal readonly Int32[] BigChompAntennaAnimationIds;

        internal readonly Int32[] BigChompCrownAnimationIds;

        internal readonly Int32[][] ChompyGraphics;

        internal readonly Int32 ChompyTargetId;

        internal readonly Int32[][] CrownGraphics;

        internal readonly Int32 DefeatAntennaId;

        internal readonly Int32 DefeatGraphicsId;

        internal readonly Int32 MovementId;

        internal readonly Int32 PositionId;

        internal readonly Int32 ScoringId;

        internal readonly Int32 VictoryAntennaId;

        internal readonly Int32 VictoryCrownId;

        internal readonly Int32 VictoryGraphicsId;

        /// <summary>
        /// Multiplied into drawing by animation code; the constructor starts it at 1.0, fully
        /// opaque.
        /// </summary>
        internal Single Alpha;

        internal Int32 AnimationOrientation;

        internal Int32 AnimationType;

        internal Boolean Chomping;

        internal Boolean ChompingPlayedOnce;

        internal Color Colour;

        internal Boolean ComputerControlled;

        internal Boolean CrownVisible;

        internal Boolean Fear;

        internal Boolean Visible;

        #endregion

        #region Constructors

        internal ChompyAnimationData(Int32 positionId, Int32 movementId, Int32 chompyTargetId, Int32 scoringId,
                                     Int32[][] chompyGraphics, Int32[] bigChompAnimationIds, Int32[][] antennaGraphics,
                                     Int32[] bigChompAntennaAnimationIds, Int32[][] crownGraphics,
                                     Int32[] bigChompCrownAnimationIds, Int32 victoryGraphicsId, Int32 defeatGraphicsId,
                                     Int32 victoryAntennaId, Int32 defeatAntennaId, Int32 victoryCrownId,
                                     Boolean computerControlled)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.ChompyTargetId = chompyTargetId;
            this.ScoringId = scoringId;
            this.ChompyGraphics = chompyGraphics;
            this.BigChompAnimationIds = bigChompAnimationIds;
            this.AntennaGraphics = antennaGraphics;
            this.BigChompAntennaAnimationIds = bigChompAntennaAnimationIds;
            this.CrownGraphics = crownGraphics;
            this.BigChompCrownAnimationIds = bigChompCrownAnimationIds;
            this.VictoryGraphicsId = victoryGraphicsId;
            this.DefeatGraphicsId = defeatGraphicsId;
            this.VictoryAntennaId = victoryAntennaId;
            this.DefeatAntennaId = defeatAntennaId;
            this.VictoryCrownId = victoryCrownId;
            this.ComputerControlled = computerControlled;

            // A new record starts with chomping and its played-once flag cleared, and Color.White
            // at alpha 1.0 means no tint and no fade.
            this.Chomping = false;
            this.ChompingPlayedOnce = false;
            this.AnimationType = 0;
            this.AnimationOrientation = 0;
            this.Alpha = 1.0f;
            this.Colour = Color.White;
            // Visible starts false, so nothing is shown until other code switches it on.
            this.Visible = false;
            this.CrownVisible = false;
            this.Fear = false;
        }

        #endregion
    }
}
