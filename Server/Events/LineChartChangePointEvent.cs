using System;

namespace Server.Events
{
    /// <summary>
    /// Moves the line charts' markers to this time (and value).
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
