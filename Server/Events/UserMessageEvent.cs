namespace Server.Events
{
    /// <summary>
    /// A message for the user from a running procedure (an image shows it as a Yes/No question).
    /// </summary>
    public class UserMessageEvent : BaseEventArgs
    {
        public string Header { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string Image_path { get; set; }
    }
}
