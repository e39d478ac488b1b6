namespace Server.Events
{
    /// <summary>
    /// The point the user clicked on a line chart. Point is the chart library's point (LiveCharts.ChartPoint),
    /// which this library does not reference, so it is typed dynamic.
    /// </summary>
    public class ChartSelectedPointEvent : BaseEventArgs
    {
        public dynamic Point { get; set; }

        public ChartSelectedPointEvent(object point)
        {
            Point = point;
        }
    }
}
