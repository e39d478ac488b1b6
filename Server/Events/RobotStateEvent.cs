namespace Server.Events
{
    /// <summary>
    /// GlobalVariables.RobotState was filled (or emptied): the robot state view reads it again.
    /// </summary>
    public class RobotStateEvent : BaseEventArgs
    {
    }
}
