// Stand-in for LiveCharts.Wpf (LiveCharts 0.9): the series, axes and charts the program and its views
// use. The charts keep their series and axes (bindable) and draw nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    #region Series
    /// <summary>
    /// In LiveCharts, Title, Values, Stroke, Fill, LabelPoint and the other series members are
    /// dependency properties that take bindings. Here they are plain properties.
    /// </summary>
    public abstract class Series : FrameworkElement, ISeriesView
    {
        public string Title { get; set; }
        public IChartValues Values { get; set; }
        public bool DataLabels { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public Brush Foreground { get; set; }
        public Func<ChartPoint, string> LabelPoint { get; set; }
        /// <summary>Index of the y axis the series is scaled on.</summary>
        public int ScalesYAt { get; set; }
    }

    public class LineSeries : Series
    {
        public double PointGeometrySize { get; set; } = 8;
        public Geometry PointGeometry { get; set; } = DefaultGeometries.Circle;
    }

    public class PieSeries : Series
    {
        public PieLabelPosition LabelPosition { get; set; }
    }

    public class StackedColumnSeries : Series
    {
        public BarLabelPosition LabelsPosition { get; set; }
    }

    public static class DefaultGeometries
    {
        public static Geometry Circle { get; } = new EllipseGeometry(new Point(0.5, 0.5), 0.5, 0.5);
        public static Geometry Cross { get; } = Geometry.Parse("M0,0 L1,1 M0,1 L1,0");
    }
    #endregion

    #region Axes
    public class Separator : FrameworkElement
    {
        /// <summary>Distance between two separators, in axis units (NaN = automatic).</summary>
        public double Step { get; set; } = double.NaN;
    }

    /// <summary>
    /// LabelFormatter, Position, Foreground and Separator are dependency properties in LiveCharts.
    /// Here they are plain properties and cannot be bound.
    /// </summary>
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(Axis), new PropertyMetadata(null));
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(nameof(Labels), typeof(IList<string>), typeof(Axis), new PropertyMetadata(null));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public IList<string> Labels { get { return (IList<string>)GetValue(LabelsProperty); } set { SetValue(LabelsProperty, value); } }
        /// <summary>Lower limit of the axis; NaN lets the chart fit it to the values.</summary>
        public double MinValue { get { return (double)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public double MaxValue { get { return (double)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }
        public Func<double, string> LabelFormatter { get; set; }
        public AxisPosition Position { get; set; }
        public Brush Foreground { get; set; }
        public Separator Separator { get; set; } = new Separator();
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }
    #endregion

    #region Charts
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart), new PropertyMetadata(null));
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(nameof(AxisX), typeof(AxesCollection), typeof(CartesianChart), new PropertyMetadata(null, On_axes_changed));
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(nameof(AxisY), typeof(AxesCollection), typeof(CartesianChart), new PropertyMetadata(null, On_axes_changed));

        public CartesianChart()
        {
            SetCurrentValue(AxisXProperty, new AxesCollection());
            SetCurrentValue(AxisYProperty, new AxesCollection());
            Loaded += (sender, e) => { Add_default_axis(AxisX); Add_default_axis(AxisY); };
        }

        public SeriesCollection Series { get { return (SeriesCollection)GetValue(SeriesProperty); } set { SetValue(SeriesProperty, value); } }
        public AxesCollection AxisX { get { return (AxesCollection)GetValue(AxisXProperty); } set { SetValue(AxisXProperty, value); } }
        public AxesCollection AxisY { get { return (AxesCollection)GetValue(AxisYProperty); } set { SetValue(AxisYProperty, value); } }

        /// <summary>Raised when a point is clicked; the stand-in draws no points, so nothing raises it.</summary>
#pragma warning disable CS0067
        public event LiveCharts.Events.DataClickHandler DataClick;
#pragma warning restore CS0067

        // Like LiveCharts, a shown chart given an empty axes collection adds a default axis to it.
        private static void On_axes_changed(DependencyObject chart, DependencyPropertyChangedEventArgs e)
        {
            if (((CartesianChart)chart).IsLoaded) Add_default_axis(e.NewValue as AxesCollection);
        }

        private static void Add_default_axis(AxesCollection axes)
        {
            if (axes != null && axes.Count == 0) axes.Add(new Axis());
        }
    }

    public class PieChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(PieChart), new PropertyMetadata(null));

        public SeriesCollection Series { get { return (SeriesCollection)GetValue(SeriesProperty); } set { SetValue(SeriesProperty, value); } }
    }
    #endregion
}
