namespace Server.Events
{
    /// <summary>
    /// The end of a firmware burn: whether the robot runs the new image, and what happened.
    /// </summary>
    public class BurningResponseEvent : BaseEventArgs
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
