/*
 * Gives four message names the byte values of the PacketType members they stand for.
 */
namespace LorlaZa.ChompyChompChomp {
    internal enum MessageType : byte {
        ComputerUsingPickUp = PacketType.ActivatePickUp,

        GamerJoined = PacketType.Join,

        PlayerOrientation = PacketType.Rotate,

        StartGame = PacketType.StartGame
    }
}
