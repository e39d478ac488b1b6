namespace Server.Events
{
    /// <summary>
    /// One EEPROM parameter's current value as the robot answered a read or a write of it.
    /// </summary>
    public class EepromParameterResponseEvent : BaseEventArgs
    {
        public int Param_index { get; set; }
        public string Param_name { get; set; }
        public int Param_value { get; set; }
    }
}
