using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The identified robot's configuration (hardware revision) number.
    /// </summary>
    public class RobotConfigurationEvent : BaseEventArgs
    {
        public RobotType Robot_type { get; set; }
        public int Robot_configuration { get; set; }
    }
}
