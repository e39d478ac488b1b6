using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// A telemetry reply of the robot, in the Telemetry slot of Response_info.
    /// </summary>
    public class TelemetryResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info { get; set; }
        public Dictionary<string, int> Telemetry_data_dictionary { get; set; }
    }
}
