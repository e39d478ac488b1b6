namespace Server.Events
{
    /// <summary>
    /// Whether the remote server stored the feedback, and its answer or the error.
    /// </summary>
    public class SendFeedbackResponseEvent : BaseEventArgs
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
