using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// One line of the robot's live debug output: the raw text (filtered, with its line break), the text of
    /// the selected parameters, and their graph values. Is_title marks the line of parameter names.
    /// </summary>
    public class DebugEvent : BaseEventArgs
    {
        public string Debug_raw_data { get; set; }
        public bool Is_title { get; set; }
        public string Debug_selection_data { get; set; }
        public List<DebugGraphParameterType> Debug_graph_parameter { get; set; }
    }
}
