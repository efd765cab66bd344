/*
 * A per-player record for networked play: fixed ids linking the player's position, movement,
 * chomping and scoring entries, the local XNA gamer it belongs to, and mutable computer-control,
 * smoothing and notification state.
 */
using Microsoft.Xna.Framework.Net;

namespace LorlaZa.ChompyChompChomp.Components.Network
{
    internal struct NetworkData
    {
        internal readonly int ChompingId;
        internal readonly LocalNetworkGamer Gamer;
        internal readonly int MovementId;
        internal readonly int PositionId;
        internal readonly int ScoringId;

        internal bool ComputerControlled;
        internal float CurrentSmoothing;
        internal float NotificationTime;
        internal int NotificationText;

        internal NetworkData(int positionId, int movementId, int chompingId, int scoringId, LocalNetworkGamer gamer, bool computerControlled, int notificationText)
        {
            PositionId = positionId;
            MovementId = movementId;
            ChompingId = chompingId;
            ScoringId = scoringId;
            Gamer = gamer;
            ComputerControlled = computerControlled;

            // Smoothing and the notification timer start at zero for every new record.
            CurrentSmoothing = 0;
            NotificationTime = 0;

            NotificationText = notificationText;
        }
    }
}
