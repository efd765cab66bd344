/*
 * Byte codes that tag network packet types. All eighteen values are distinct and cover 1 to 18
 * with no gaps, so the next free code is 19.
 */
namespace LorlaZa.ChompyChompChomp {
    internal static class PacketType {
        internal const byte ActivatePickUp = 1;

        internal const byte ChangeColour = 2;

        internal const byte ChangeLevel = 3;

        internal const byte Chomped = 4;

        internal const byte GameOver = 5;

        /// <summary>
        /// InBubble is listed out of numeric order but still has its own value, 18.
        /// </summary>
        internal const byte InBubble = 18;

        internal const byte Join = 6;

        internal const byte Leave = 7;

        internal const byte Loaded = 8;

        internal const byte OnGameOverScreen = 9;

        internal const byte PickUpActivated = 10;

        internal const byte PickUpPickUp = 11;

        internal const byte Rotate = 12;

        internal const byte SpawnPickUp = 13;

        internal const byte StartGame = 14;

        internal const byte ToggleStats = 15;

        internal const byte UpdatePosition = 16;

        internal const byte UpdateScore = 17;
    }
}
