namespace Server.Events
{
    /// <summary>
    /// The robot's ROM CRC compared with the CRC of the image burned.
    /// </summary>
    public class RomCrcTestEvent : BaseEventArgs
    {
        public bool Pass { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
