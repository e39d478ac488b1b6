using Server.Data_History;

namespace Server.Events
{
    /// <summary>
    /// The operation history of a robot, as the remote server answered Manager.Get_history_data.
    /// </summary>
    public class RobotHistoryEvent : BaseEventArgs
    {
        /// <summary> False when the answer is for another serial number than the last one asked for. </summary>
        public bool Valid_robot { get; set; }
        public DataHistoryAPI Data_history_api { get; set; }
    }
}
