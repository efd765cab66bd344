namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpPoints
{
    /// <summary>
    /// The pick up points data. Holds the points values for pick ups
    /// </summary>
    internal struct PickUpPointsData
    {
        /// <summary>
        /// Readonly fixes only the array reference. The point values inside can still be
        /// overwritten.
        /// </summary>
        internal readonly int[] PickUpPoints;

        /// <summary>
        /// Initialises a new instance of the PickUpPointsData struct.
        /// </summary>
        /// <param name="pickUpPoints">The pick up points</param>
        internal PickUpPointsData(int[] pickUpPoints)
        {
            this.PickUpPoints = pickUpPoints;
        }
    }
}
