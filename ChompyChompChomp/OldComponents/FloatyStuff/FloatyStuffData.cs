/*
 * Per-item data holding only the id of a position entry, fixed once by the constructor.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff
{
    internal struct FloatyStuffData
    {
        #region Fields

        internal readonly int PositionId;

        #endregion

        #region Constructors and Destructors

        internal FloatyStuffData(int positionId)
        {
            this.PositionId = positionId;
        }

        #endregion
    }
}
