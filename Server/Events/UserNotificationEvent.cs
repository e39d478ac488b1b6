namespace Server.Events
{
    /// <summary>
    /// A notification from the remote server, or (Clear) the order to empty the notification list.
    /// Each text is empty when the notification has no such part.
    /// </summary>
    public class UserNotificationEvent : BaseEventArgs
    {
        public bool Clear { get; set; }
        public string Notification_message { get; set; } = string.Empty;
        /// <summary> The command the user can pick from the notification, e.g. "Burn.". </summary>
        public string Notification_command_message { get; set; } = string.Empty;
        public string Robot_message { get; set; } = string.Empty;
        public string Robot_stop_reson { get; set; } = string.Empty;
        public string Robot_system_failure { get; set; } = string.Empty;
    }
}
