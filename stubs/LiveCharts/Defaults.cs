// Stand-in for LiveCharts.Defaults (LiveCharts 0.9): the ready-made value types.
using System;

namespace LiveCharts.Defaults
{
    public class DateTimePoint
    {
        public DateTimePoint() { }
        public DateTimePoint(DateTime dateTime, double value)
        {
            DateTime = dateTime;
            Value = value;
        }
        public DateTime DateTime { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// Unlike LiveCharts, setting Value here raises no change event.
    /// </summary>
    public class ObservableValue
    {
        public ObservableValue() { }
        public ObservableValue(double value) { Value = value; }
        public double Value { get; set; }
    }
}
