using System.Data;

namespace Server.Events
{
    /// <summary>
    /// The robot's operation events log and battery run-time log; a log that could not be read is null.
    /// </summary>
    public class OperationLogResponseEvent : BaseEventArgs
    {
        public DataTable Operation_events_log_table { get; set; }
        public DataTable Battery_run_time_log_table { get; set; }
    }
}
