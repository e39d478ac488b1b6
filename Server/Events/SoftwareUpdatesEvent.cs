namespace Server.Events
{
    /// <summary>
    /// The answer of a software update check against the server's release table.
    /// </summary>
    public class SoftwareUpdatesEvent : BaseEventArgs
    {
        /// <summary> The check could not be made; Error_message tells why. </summary>
        public bool Check_Fail { get; set; }
        public bool Have_update { get; set; }
        /// <summary> The newest release as "release id.test id". </summary>
        public string Version_name { get; set; } = string.Empty;
        public string Error_message { get; set; } = string.Empty;
    }
}
