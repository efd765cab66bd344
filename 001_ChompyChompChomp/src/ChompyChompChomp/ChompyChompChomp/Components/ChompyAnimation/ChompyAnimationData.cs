/*
 * Per-chompy record kept by the animation component. It holds readonly ids that link one chompy to
 * its position, movement, target, scoring and graphics entries. It also holds mutable state that
 * changes as the chompy animates: alpha, colour, animation type and orientation, chomping flags
 * and visibility. Because it is a struct, changing a copy held in a local variable leaves the
 * stored entry as it was, so edits must go through the array slot or indexer that holds it.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.ChompyAnimation
{
    internal struct ChompyAnimationData
    {
        /// <summary>
        /// The jagged arrays are stored as references, so the code that built them still shares the
        /// same arrays.
        /// </summary>
        internal readonly int[][] AntennaGraphics;
        internal readonly int[] BigChompAnimationIds;
        internal readonly int[] BigChompAntennaAnimationIds;
        internal readonly int[][] ChompyGraphics;
        internal readonly int ChompyTargetId;
        internal readonly int DefeatGraphicsId;
        internal readonly int MovementId;
        internal readonly int PositionId;
        internal readonly int ScoringId;
        internal readonly int VictoryGraphicsId;
        internal float Alpha;
        internal int AnimationOrientation;
        internal int AnimationType;
        internal bool Chomping;
        internal bool ChompingPlayedOnce;
        internal Color Colour;
        internal bool ComputerControlled;
        /// <summary>
        /// The two antenna ids are not readonly, unlike the victory and defeat graphics ids, so
        /// they can be changed after construction.
        /// </summary>
        internal int DefeatAntennaId;
        internal int VictoryAntennaId;
        internal bool Visible;

        internal ChompyAnimationData(int positionId, int movementId, int chompyTargetId, int scoringId, int[][] chompyGraphics,
            int[] bigChompAnimationIds, int[][] antennaGraphics, int[] bigChompAntennaAnimationIds, int victoryGraphicsId,
            int defeatGraphicsId, int victoryAntennaId, int defeatAntennaId, bool computerControlled)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.ChompyTargetId = chompyTargetId;
            this.ScoringId = scoringId;
            this.ChompyGraphics = chompyGraphics;
            this.BigChompAnimationIds = bigChompAnimationIds;
            this.AntennaGraphics = antennaGraphics;
            this.BigChompAntennaAnimationIds = bigChompAntennaAnimationIds;
            this.VictoryGraphicsId = victoryGraphicsId;
            this.DefeatGraphicsId = defeatGraphicsId;
            this.VictoryAntennaId = victoryAntennaId;
            this.DefeatAntennaId = defeatAntennaId;
            this.ComputerControlled = computerControlled;
            // Defaults: not chomping, animation type and orientation 0, fully opaque white tint,
            // and hidden until something sets Visible to true.
            this.Chomping = false;
            this.ChompingPlayedOnce = false;
            this.AnimationType = 0;
            this.AnimationOrientation = 0;
            this.Alpha = 1.0f;
            this.Colour = Color.White;
            this.Visible = false;
        }
    }
}
