namespace LorlaZa.ChompyChompChomp {
    internal enum Packets : byte {
        /// <summary>
        /// Shares the byte value of PacketType.Loaded. StartTime below must not clash with any
        /// PacketType value.
        /// </summary>
        Ready = PacketType.Loaded,

        // PacketType has no start time, so it takes the first free value.
        StartTime = 19
    }
}
