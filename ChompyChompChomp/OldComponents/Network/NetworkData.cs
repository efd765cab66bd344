using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.Position;

namespace LorlaZa.ChompyChompChomp.OldComponents.Network
{
    /// <summary>
    /// Network info. Each of these have a gamerID. Check each player on the LAN. If they have the GamerId then use the Posit:Id/MovementId/ScoreId for the player they represent
    /// </summary>
    internal struct NetworkData
    {
        /// <summary>
        /// Readonly like the other ids, and set only from chompingId in the constructor.
        /// </summary>
        internal readonly int ChompingId;

        /// <summary>
        /// The gamer corresponding to this data
        /// </summary>
        internal readonly LocalNetworkGamer Gamer;

        /// <summary>
        /// The movement id
        /// </summary>
        internal readonly int MovementId;

        /// <summary>
        /// The Position data for the Snail.
        /// </summary>
        internal readonly int PositionId;

        /// <summary>
        /// The score data
        /// </summary>
        internal readonly int ScoringId;

        /// <summary>
        /// If the character is controlled by computer
        /// </summary>
        internal bool ComputerControlled;

        /// <summary>
        /// The current value of lag smoothing
        /// </summary>
        internal float CurrentSmoothing;

        /// <summary>
        /// The notification to display
        /// </summary>
        internal int NotificationText;

        /// <summary>
        /// The time until the notification has expired
        /// </summary>
        internal float NotificationTime;

        /// <summary>
        /// Initialises a new instance of the NetworkData struct.
        /// </summary>
        /// <param name="positionId">The position id</param>
        /// <param name="movementId">The movement id</param>
        /// <param name="chompingId">The chopamping id</param>
        /// <param name="scoringId">The score data</param>
        /// <param name="gamer">The gamer corresponding to this data</param>
        /// <param name="computerControlled">If the character is controlled by computer</param>
        /// <param name="notificationText">The notification text id</param>
        internal NetworkData(
            int positionId, int movementId, int chompingId, int scoringId, LocalNetworkGamer gamer, bool computerControlled, int notificationText)
        {
            // The four ids are readonly, so they cannot change after construction. A new value is
            // needed to point at other data.
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.ChompingId = chompingId;
            this.ScoringId = scoringId;
            // The field is readonly but holds a reference, so the gamer object can still change
            // while this stays tied to it.
            this.Gamer = gamer;
            // Unlike the ids, this flag is writable, so control can switch to or from the computer
            // later.
            this.ComputerControlled = computerControlled;

            // Smoothing starts at zero and can be updated later, since the field is writable.
            this.CurrentSmoothing = 0f;

            // The text id is set straight away, but the remaining time starts at zero. Only
            // NotificationTime distinguishes a live notification from an expired one.
            this.NotificationTime = 0f;
            this.NotificationText = notificationText;
        }
    }
}
