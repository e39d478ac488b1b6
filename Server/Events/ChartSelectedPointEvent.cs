namespace Server.Events
{
    /// <summary>
    /// A point clicked on a line chart. Point is the chart's LiveCharts.ChartPoint; Server has no WPF,
    /// so it is carried as dynamic and the program reads it back as a ChartPoint.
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
