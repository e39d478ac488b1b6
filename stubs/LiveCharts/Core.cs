// Stand-in for the LiveCharts 0.9 core (namespace LiveCharts): the value and series collections, the
// chart point and its click handler, the label/axis positions and the global mapper table. The collections hold the values;
// nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>The values of one series.</summary>
    public interface IChartValues : IList
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues() { }
        public ChartValues(IEnumerable<T> values) : base(values) { }
    }

    /// <summary>What a chart knows of a series: its title and values.</summary>
    public interface ISeriesView
    {
        string Title { get; set; }
        IChartValues Values { get; set; }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }

    /// <summary>A point of a series as the chart hands it to its user (e.g. on a click).</summary>
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>The value object the point was made from (e.g. a DateTimePoint).</summary>
        public object Instance { get; set; }
        /// <summary>The index of the value in its series.</summary>
        public int Key { get; set; }
        /// <summary>Share of the point in its stack or pie (0-1).</summary>
        public double Participation { get; set; }
        public ISeriesView SeriesView { get; set; }
    }

    public enum PieLabelPosition { OutsideSlice, InsideSlice }

    public enum BarLabelPosition { Top, Parallel, Merged, Perpendicular }

    public enum AxisPosition { LeftBottom, RightTop, LeftTop = RightTop }

    /// <summary>The mappers registered for value types (Charting.For).</summary>
    public static class Charting
    {
        public static Dictionary<Type, object> Configurations { get; } = new Dictionary<Type, object>();

        public static void For<T>(object config)
        {
            Configurations[typeof(T)] = config;
        }
    }
}

namespace LiveCharts.Events
{
    /// <summary>A point of a chart was clicked.</summary>
    public delegate void DataClickHandler(object sender, ChartPoint chartPoint);
}
