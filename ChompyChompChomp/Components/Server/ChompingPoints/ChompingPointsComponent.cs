using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingPoints
{
    /// <summary>
    /// The chompy points component. Checks which victims have been chomped and advances the players
    /// score points
    /// </summary>
    internal sealed class ChompingPointsComponent : ServerComponent<ChompingPointsData>
    {
        /// <summary>
        /// Initialises a new instance of the ChompingPointsComponent class.
        /// </summary>
        /// <param name="gameData">The game data</param>
        internal ChompingPointsComponent(GameData gameData) : base(gameData)
        {
        }

        /// <summary>
        /// This is the update function for this component, it is called every game loop
        /// </summary>
        internal void Update()
        {
            foreach (DataItem<ChompingPointsData> chompingPointsDataItem in Data)
            {
                // Looked up once for each points holder, before all victims are scanned.
                DataItem<PointsData> points = GameData.Get<PointsData>(chompingPointsDataItem.Data.EntityId);

                // Every victim is checked against every points holder, so the cost grows as
                // holders times victims.
                foreach (
                    DataItem<ChompingVictimData> chompingVictimDataItem in
                        GameData.GetAllData<ChompingVictimData>())
                {
                    // A victim scores only for the entity recorded as ChompedByEntityId, and only
                    // while Chomped is above zero.
                    if (chompingVictimDataItem.Data.Chomped > 0
                        && chompingVictimDataItem.Data.ChompedByEntityId == chompingPointsDataItem.Data.EntityId)
                    {
                        // The victim's Type is passed through, so different types can be told
                        // apart when the score is added.
                        points.Data.AteBlobbidy(chompingVictimDataItem.Data.Type);
                    }
                }
            }
        }
    }
}
