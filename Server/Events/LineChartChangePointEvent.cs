using System;

namespace Server.Events
{
    /// <summary>
    /// The point chosen in the log analyser (its time and value), to which the line charts move their markers.
    /// </summary>
    public class LineChartChangePointEvent : BaseEventArgs
    {
        public DateTime Date_time { get; set; }
        public double Value { get; set; }

        public LineChartChangePointEvent(DateTime date_time, double value)
        {
            Date_time = date_time;
            Value = value;
        }
    }
}
