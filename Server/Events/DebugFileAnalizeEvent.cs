using System;
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// A debug log read back: its debug types with their parameters' time series, its text lines, and the
    /// rows found. Fixed_debugs and Unfixed_debugs start with a heading line, then one line per row kind
    /// read (fixed) or per line of a known debug that could not be read (unfixed).
    /// </summary>
    public class DebugFileAnalizeEvent : BaseEventArgs
    {
        public List<DebugFileDataType> Standard_debug_file_data { get; set; }
        public List<DateTimeStringPair> Undefined_debug_file_data { get; set; }
        public List<string> Fixed_debugs { get; set; }
        public List<string> Unfixed_debugs { get; set; }
        public TimeSpan auto_stop_time_span { get; set; }
    }
}
