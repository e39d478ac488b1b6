// Stand-in for LiveCharts.Geared (LiveCharts 0.9): the geared line series and values (a faster
// renderer of the same values; here they hold the values like the plain ones).
using System.Collections.Generic;
using LiveCharts.Wpf;

namespace LiveCharts.Geared
{
    public enum Quality { Low, Medium, High, Highest }

    public class GearedValues<T> : ChartValues<T>
    {
        public GearedValues() { }
        public GearedValues(IEnumerable<T> values) : base(values) { }

        public Quality Quality { get; set; } = Quality.High;

        public GearedValues<T> WithQuality(Quality quality)
        {
            Quality = quality;
            return this;
        }
    }

    public static class GearedExtensions
    {
        public static GearedValues<T> AsGearedValues<T>(this IEnumerable<T> values)
        {
            return new GearedValues<T>(values);
        }
    }

    public class GLineSeries : LineSeries
    {
    }
}
