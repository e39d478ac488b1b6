namespace Server.Events
{
    /// <summary>
    /// Results that have no event of their own; each handler reads the field it waits for, null when the
    /// event is not about it.
    /// </summary>
    public class GeneralEvent : BaseEventArgs
    {
        public bool? Factory_default { get; set; }
        public bool? Debug_enable { get; set; }
        public bool? Send_rom_crc { get; set; }
        public uint? Rom_crc { get; set; }
    }
}
