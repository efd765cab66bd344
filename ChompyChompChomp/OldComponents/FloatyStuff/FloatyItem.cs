/*
 * Holds the state of one floating display entry, which starts hidden with zero display time and
 * PositionId set to -1.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff
{
    internal struct FloatyItem
    {
        internal readonly int Id;

        internal float DisplayTime;
        internal int PositionId;
        internal bool Visible;

        internal FloatyItem(int id)
        {
            this.Id          = id;
            this.PositionId  = -1;
            this.DisplayTime = 0;
            this.Visible     = false;
        }
    }
}
