/*
 * Names nine network packet kinds, each taking its byte value from a PacketType member, so a cast
 * between the two enums keeps the number.
 */
namespace LorlaZa.ChompyChompChomp {
    internal enum NetworkPacketType : byte {
        ActivateStoredPickUp = PacketType.ActivatePickUp,

        ChangeLevel = PacketType.ChangeLevel,

        Chomped = PacketType.Chomped,

        DelayedActivatePickUp = PacketType.PickUpActivated,

        PickUpItem = PacketType.PickUpPickUp,

        RemoveInBubble = PacketType.InBubble,

        SpawnPickUp = PacketType.SpawnPickUp,

        UpdatePosition = PacketType.UpdatePosition,

        UpdateScore = PacketType.UpdateScore
    }
}
