/*
 * Gives the PacketType ActivatePickUp value a second name, PickUp.
 */
namespace LorlaZa.ChompyChompChomp {
    internal enum PacketDataFlag : byte {
        PickUp = PacketType.ActivatePickUp
    }
}
