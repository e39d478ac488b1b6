using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The robot on the link changed: the identified model, or Unknown when no robot answers or it went away.
    /// </summary>
    public class ConnectedRobotChangeEvent : BaseEventArgs
    {
        public RobotType Robot_type { get; set; }
        public ConnectionType Communication_type { get; set; }
    }
}
