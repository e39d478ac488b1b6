namespace Server.Events
{
    /// <summary>
    /// The robot answered again after it was restarted (by the user holding its buttons).
    /// </summary>
    public class RobotResponseEvent : BaseEventArgs
    {
    }
}
