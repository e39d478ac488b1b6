namespace Server.Events
{
    /// <summary>
    /// The result of a factory default (also told as GeneralEvent.Factory_default).
    /// </summary>
    public class FactoryDefaultEvent : BaseEventArgs
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
