namespace Server.Events
{
    /// <summary>
    /// Replies that several areas share; each sets only its own fields, the others stay null.
    /// Send_rom_crc marks a ROM CRC reply, with Rom_crc null when the robot did not answer.
    /// </summary>
    public class GeneralEvent : BaseEventArgs
    {
        public bool? Send_rom_crc { get; set; }
        public long? Rom_crc { get; set; }
        public bool? Factory_default { get; set; }
        public bool? Debug_enable { get; set; }
    }
}
