namespace Server.Events
{
    /// <summary>
    /// The result of writing the robot's serial number to a new mainboard.
    /// </summary>
    public class MainboardReplecementEvent : BaseEventArgs
    {
        /// <summary> The robot did not answer. </summary>
        public bool? Software_update_fail { get; set; }
        /// <summary> The robot's software is too old to write the serial number. </summary>
        public bool? Need_software_update { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
