using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// An analog (A2D) reply of the robot, in the A2d slot of Response_info.
    /// </summary>
    public class AnalogDataResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info { get; set; }
        public Dictionary<string, int> Analog_data_dictionary { get; set; }
    }
}
