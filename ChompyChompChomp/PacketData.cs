/*
 * Gives the PacketType InBubble value a second name as a byte.
 */
namespace LorlaZa.ChompyChompChomp {
    internal enum PacketData : byte {
        BubbleAffectedPlayer = PacketType.InBubble
    }
}
