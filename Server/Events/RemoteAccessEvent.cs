namespace Server.Events
{
    /// <summary>
    /// The state of a remote-access session on the remote server, or (Is_update_setting_process) the
    /// progress of the robot settings sent during a session.
    /// </summary>
    public class RemoteAccessEvent : BaseEventArgs
    {
        public bool Is_connected { get; set; }
        public int Session_id { get; set; }
        public string Robot_serial_number { get; set; } = string.Empty;
        public string Station_name { get; set; } = string.Empty;
        public string User_message { get; set; } = string.Empty;
        public bool Is_update_setting_process { get; set; }
        public int Recived_eeprom_index { get; set; }
        public int Eeprom_count { get; set; }
    }
}
