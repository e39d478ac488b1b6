/*
 * Backs a LiveCharts line chart. Each graph dropped onto the chart becomes a series in
 * Debug_params_values, optionally followed by a one-point cross marker series, and scales on
 * either one shared y-axis or its own axis, depending on Open_in_new_axes. Graphs keeps the
 * dropped objects in drop order, so X_axis_selection_changed can rebuild every series against
 * another x source. Markers move when the global publisher raises LineChartChangePointEvent, and
 * clicked points go out through Manager as ChartSelectedPointEvent. With markers on, each data
 * series is expected at an even index with its marker straight after it.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Geared;
using LiveCharts.Wpf;
using Server;
using Server.Events;
using System;
using System.Windows;
using System.Windows.Media;
using static Server.GlobalVariables;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Windows.Controls;

namespace ZALVEFEN.View_Models
{
    /// <summary>
    /// The lowercase public fields back the properties of the same name. Writing a field directly
    /// raises no change notification, so the bound view only sees assignments made through the
    /// properties.
    /// </summary>
    public class LineChartViewModel : ViewModelBase
    {

        public SeriesCollection debug_params_values;
        public string chart_height;
        public AxesCollection axis_y_collection;
        public AxesCollection axis_x_collection;
        public bool open_in_new_axes;
        public List<string> labels;
        public List<string> x_axis_names;
        public string selected_x_axis_name;
        public Visibility x_axis_name_visibility;
        /// <summary>
        /// This is a placeholder until Chart_load swaps in the view's chart; it is used only to
        /// tell whether DataClick has already been hooked.
        /// </summary>
        private CartesianChart Chart;

        /// <summary>
        /// Holds one entry per drop, in drop order. Clear_last and X_axis_selection_changed rely on
        /// that order matching the order of the series.
        /// </summary>
        public List<GraphType> Graphs;
        public RelayCommand<DragEventArgs> drop_target_droped_command { get; set; }
        public RelayCommand Clear_all_command { get; set; }
        public RelayCommand Clear_last_command { get; set; }
        public RelayCommand<CartesianChart> Clear_zoom_command { get; set; }
        public RelayCommand<ChartPoint> Point_selected_command { get; set; }
        public RelayCommand<SelectionChangedEventArgs> X_axis_selection_changed_command { get; set; }
        public RelayCommand<RoutedEventArgs> Chart_load_command { get; set; }
        public SeriesCollection Debug_params_values { get { return debug_params_values; } set { debug_params_values = value; On_property_changed("Debug_params_values"); } }
        public string Chart_height { get { return chart_height; } set { chart_height = value; On_property_changed("Chart_height"); } }
        public AxesCollection Axis_y_collection { get { return axis_y_collection; } set { axis_y_collection = value; On_property_changed("Axis_y_collection"); } }
        public AxesCollection Axis_x_collection { get { return axis_x_collection; } set { axis_x_collection = value; On_property_changed("Axis_x_collection"); } }
        public bool Open_in_new_axes { get { return open_in_new_axes; } set { open_in_new_axes = value; On_property_changed("Open_in_new_axes"); } }
        public List<string> Labels { get { return labels; } set { labels = value; On_property_changed("Labels"); } }

        public List<string> X_axis_names { get { return x_axis_names; } set { x_axis_names = value; On_property_changed("X_axis_names"); } }
        public string Selected_x_axis_name { get { return selected_x_axis_name; } set { selected_x_axis_name = value; On_property_changed("Selected_x_axis_name"); } }
        public Visibility X_axis_name_visibility { get { return x_axis_name_visibility; } set { x_axis_name_visibility = value; On_property_changed("X_axis_name_visibility"); } }
        public Func<double, string> XFormatter { get; set; }
        /// <summary>
        /// Rounds y labels to two decimals, e.g. 3.14159 gives "3.14".
        /// </summary>
        public Func<double, string> Y_format_func = x => Math.Round(x, 2).ToString();


        BrushConverter Brush_converter;
        List<Brush> Chart_colors;
        /// <summary>
        /// This is false only between a selection set from code in drop_target_droped and the
        /// SelectionChanged that it triggers.
        /// </summary>
        bool Is_user_selection;
        bool Add_marker;

        public LineChartViewModel(bool marker = false)
        {
            Add_marker = marker;
            // The view model subscribes to the global publisher here and this class never
            // unsubscribes.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            drop_target_droped_command = new RelayCommand<DragEventArgs>(drop_target_droped);
            Clear_all_command = new RelayCommand(Clear_all);
            Clear_last_command = new RelayCommand(Clear_last);
            Clear_zoom_command = new RelayCommand<CartesianChart>(Clear_zoom);
            Point_selected_command = new RelayCommand<ChartPoint>(Point_selected);
            X_axis_selection_changed_command = new RelayCommand<SelectionChangedEventArgs>(X_axis_selection_changed);
            Chart_load_command = new RelayCommand<RoutedEventArgs>(Chart_load);
            Chart = new CartesianChart();

            XFormatter = value => new System.DateTime((long)value > 0 ? (long)value : 0).ToString("HH.mm.ss.ff");

            Debug_params_values = new SeriesCollection();
            Axis_y_collection = new AxesCollection();
            Axis_y_collection.Clear();
            // One empty y-axis, as Clear_all keeps, because Add_graph writes to Axis_y_collection[0].
            Axis_y_collection.Add(new Axis());
            Axis_x_collection = new AxesCollection();
            Axis_x_collection.Clear();
            // Labels is still null here, so the x-axis starts with no category labels until
            // Add_graph plots string x values.
            Axis_x_collection.Add(new Axis() { LabelFormatter = XFormatter, Title = "Time", Labels = Labels });
            Brush_converter = new BrushConverter();
            // Ten fixed series colours, which Add_graph cycles through by series index.
            Chart_colors = new List<Brush>() {
                (Brush)Brush_converter.ConvertFromString("#FF2195F2"),
                (Brush)Brush_converter.ConvertFromString("#FFF34336"),
                (Brush)Brush_converter.ConvertFromString("#FFFEC007"),
                (Brush)Brush_converter.ConvertFromString("#FF607D8A"),
                (Brush)Brush_converter.ConvertFromString("#FF00BBD3"),
                (Brush)Brush_converter.ConvertFromString("#FFE81E63"),
                (Brush)Brush_converter.ConvertFromString("#FFFE5722"),
                (Brush)Brush_converter.ConvertFromString("#FF3F51B4"),
                (Brush)Brush_converter.ConvertFromString("#FFCCDB39"),
                (Brush)Brush_converter.ConvertFromString("#FF009587"),
            };
            X_axis_name_visibility = Visibility.Collapsed;
            Graphs = new List<GraphType>();
            Is_user_selection = true;
        }
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Events of any other type are ignored.
            if (event_to_process is LineChartChangePointEvent) Handle_line_chart_change_point_event(event_to_process as LineChartChangePointEvent);

        }
        public void Handle_line_chart_change_point_event(LineChartChangePointEvent Line_chart_change_point_event)
        {
            // Only a chart built with markers has data/marker pairs to move.
            if (Add_marker && Debug_params_values.Count > 0)
            {
                for (int i = 0; i < Debug_params_values.Count; i += 2)
                {
                    // Each marker is moved to the event's time, at the value its paired data
                    // series has there.
                    Update_marker(Line_chart_change_point_event.Date_time, i, i + 1);
                }
            }
        }
        /// <summary>
        /// Adds a one-point series drawn as a cross. It also resets the x formatter to the default
        /// DateTime text; because callers run it after Add_graph, this replaces any format
        /// Add_graph chose.
        /// </summary>
        public void Build_marker(System.DateTime date_time, double y_value, string title = null)
        {
            XFormatter = value => new System.DateTime((long)value > 0 ? (long)value : 0).ToString();
            Axis_x_collection[0] = new Axis { Title = "Time", LabelFormatter = XFormatter };
            Axis_x_collection[0].LabelFormatter = XFormatter;
            List<double> values_list = new List<double>() { y_value };
            List<DateTime> date_time_list = new List<DateTime>() { date_time };

            // The marker's values are built from the one time and the one value above.
            Debug_params_values.Add(new GLineSeries
            {
                Title = "Marker " + title,
                Values = new ChartValues<DateTimePoint>(date_time_list.ZipAll(values_list, (a, b) => new DateTimePoint(a, b)).ToList()).AsGearedValues().WithQuality(Quality.Low),
                DataLabels = false,
                PointGeometrySize = 15,
                PointGeometry = DefaultGeometries.Cross
            });
        }
        public void drop_target_droped(DragEventArgs drag_event_args)
        {
            // A drag that carries no GraphType yields null, and the drop is ignored.
            GraphType dragged_graph_type = (GraphType)drag_event_args.Data.GetData(typeof(GraphType));
            if (dragged_graph_type == null) return;
            X_axis_name_visibility = Visibility.Collapsed;
            Graphs.Add(dragged_graph_type);
            // Only graphs that offer more than one variant show the x-axis picker.
            if (dragged_graph_type.Graphs.Count() > 1)
            {
                // The next line sets the bound selection from code, which raises SelectionChanged
                // when the name changes. This flag makes X_axis_selection_changed ignore that one
                // event instead of rebuilding every series.
                if (Selected_x_axis_name != dragged_graph_type.X_axis_names[0]) Is_user_selection = false;
                Selected_x_axis_name = dragged_graph_type.X_axis_names[0];
                X_axis_name_visibility = Visibility.Visible;
                X_axis_names = dragged_graph_type.X_axis_names;
            }
            // A drop always plots the first variant, so that variant needs at least one parameter,
            // whose Date_time_format sets the x labels.
            Add_graph(dragged_graph_type.Graphs[0].Parameters, dragged_graph_type.Title, dragged_graph_type.Graphs[0].Parameters[0].Date_time_format);

            // The marker sits on the graph's first point. Adding it right after the data series
            // keeps it at the odd index that Update_marker expects.
            if (Add_marker) Build_marker(dragged_graph_type.Graphs[0].Parameters[0].X_value_date_time, dragged_graph_type.Graphs[0].Parameters[0].Y_value, dragged_graph_type.Title);
        }
        /// <summary>
        /// Resets the series, the graphs and the y-axes to one empty axis. The x-axis, X_axis_names
        /// and the picker visibility are left as they are.
        /// </summary>
        public void Clear_all()
        {
            Debug_params_values = new SeriesCollection();
            // This local shadows the field of the same name; assigning it through the property
            // notifies the view.
            AxesCollection axis_y_collection = new AxesCollection();
            axis_y_collection.Add(new Axis());
            Axis_y_collection = axis_y_collection;
            Graphs = new List<GraphType>();
        }
        public void Clear_last()
        {
            if (Debug_params_values.Count > 0)
            {
                // With markers each dropped graph's data series is followed by its marker; both go.
                if (Add_marker && Debug_params_values.Count == 2 * Graphs.Count) Debug_params_values.RemoveAt(Debug_params_values.Count - 1);
                // Removes the data series, or the only series when markers are off.
                Debug_params_values.RemoveAt(Debug_params_values.Count - 1);
                // Removes the graph's series, one y-axis and one dropped graph together so the
                // collections keep matching counts; the last y-axis stays, as Add_graph writes to it.
                if (Axis_y_collection.Count > 1) Axis_y_collection.RemoveAt(Axis_y_collection.Count - 1);
                Graphs.RemoveAt(Graphs.Count - 1);
            }
        }
        public void Clear_zoom(CartesianChart chart)
        {
            // NaN limits let LiveCharts autoscale the x-axis again, which undoes any zoom.
            chart.AxisX[0].MinValue = double.NaN;
            chart.AxisX[0].MaxValue = double.NaN;
        }
        public void Point_selected(ChartPoint point)
        {
            // The clicked point is handed to Manager.Publish wrapped in a ChartSelectedPointEvent.
            Manager.Publish(new ChartSelectedPointEvent(point));
        }
        public void X_axis_selection_changed(SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (Is_user_selection == false)
            {
                Is_user_selection = true;
                return;
            }
            // The newly selected name is the first added item.
            string selected_x_name = selectionChangedEventArgs.AddedItems[0].ToString();
            // All series are rebuilt from Graphs against the chosen x source, each marker straight
            // after its data series as on a drop.
            Debug_params_values = new SeriesCollection();
            foreach (GraphType graph_type in Graphs)
            {
                // Each dropped graph is looked up by the selected x-axis name; a graph that does not
                // list that name keeps its first variant, the one plotted on its drop.
                int index = Math.Max(0, graph_type.X_axis_names.FindIndex(name => name == selected_x_name));
                Add_graph(graph_type.Graphs[index].Parameters, graph_type.Title, graph_type.Graphs[index].Parameters[0].Date_time_format);
                if (Add_marker) Build_marker(graph_type.Graphs[index].Parameters[0].X_value_date_time, graph_type.Graphs[index].Parameters[0].Y_value, graph_type.Title);
            }
        }

        public void Chart_load(RoutedEventArgs obj)
        {
            // Keeps the chart instance created by the view, replacing the placeholder made in the
            // constructor; a point clicked on it goes to Point_selected_command (hooked once per chart).
            CartesianChart chart = (CartesianChart)obj.Source;
            // DataClick passes the clicked ChartPoint straight to Point_selected_command.
            if (chart != Chart) chart.DataClick += (sender, point) => Point_selected_command.Execute(point);
            Chart = chart;
        }

        public void Add_graph(List<GraphType.Parameter> parameters, string title, string date_time_format = null)
        {
            // The colour follows the current series count, so marker series also use up colours.
            // For example, with 12 series: 12 - 10 * Truncate(1.2) = 2, which gives the third
            // colour.
            int graph_index = Debug_params_values.Count;
            Brush graph_color = Chart_colors[(int)(graph_index - Chart_colors.Count * Math.Truncate((double)graph_index / Chart_colors.Count))];
            // With separate axes the series scales on the axis added for it below.
            int y_axis_index = Open_in_new_axes ? Axis_y_collection.Count() : Axis_y_collection.Count() - 1;
            // The first parameter decides the x type. Any other type adds no series, but the
            // y-axis step below still runs.
            if (parameters[0].X_axis_type == typeof(DateTime))
            {
                if (date_time_format != null)
                {
                    XFormatter = value => new System.DateTime((long)value > 0 ? (long)value : 0).ToString(date_time_format);
                    Axis_x_collection[0] = new Axis { Title = "Time", LabelFormatter = XFormatter };
                    Axis_x_collection[0].LabelFormatter = XFormatter;
                }
                // Above 150 points, the geared GLineSeries is used with raw values and no point
                // geometry. Up to 150, a plain LineSeries is used with values rounded to two
                // decimals and circle points.
                if (parameters.Count > 150)
                {
                    Debug_params_values.Add(new GLineSeries
                    {
                        Title = title,
                        Values = new ChartValues<DateTimePoint>((parameters.Select(p => p.X_value_date_time).ToList()).ZipAll((parameters.Select(p => p.Y_value)).ToList(), (a, b) => new DateTimePoint(a, b)).ToList()).AsGearedValues().WithQuality(Quality.Low),
                        DataLabels = false,
                        Stroke = graph_color,
                        Fill = Brushes.Transparent,
                        LabelPoint = point => ": " + point.Y + " " + parameters.Find(p => p.X_value_date_time == ((DateTimePoint)point.Instance).DateTime).Tooltip,
                        ScalesYAt = y_axis_index
                    });
                }
                else
                {
                    Debug_params_values.Add(new LineSeries
                    {
                        Title = title,
                        Values = new ChartValues<DateTimePoint>((parameters.Select(p => p.X_value_date_time).ToList()).ZipAll((parameters.Select(p => Math.Round(p.Y_value, 2))).ToList(), (a, b) => new DateTimePoint(a, b)).ToList()).AsGearedValues().WithQuality(Quality.Low),
                        DataLabels = false,
                        Stroke = graph_color,
                        Fill = Brushes.Transparent,
                        LabelPoint = point => ": " + point.Y + " " + parameters.Find(p => p.X_value_date_time == ((DateTimePoint)point.Instance).DateTime).Tooltip,
                        ScalesYAt = y_axis_index,
                        PointGeometrySize = 15,
                        PointGeometry = DefaultGeometries.Circle
                    });
                }
            }
            else if (parameters[0].X_axis_type == typeof(string))
            {
                // Category data switches to the geared series above 300 points.
                if (parameters.Count > 300)
                {
                    Debug_params_values.Add(new GLineSeries
                    {
                        Title = title,
                        Values = new LiveCharts.ChartValues<double>(parameters.Select(p => p.Y_value).ToList()),
                        DataLabels = false,
                        Stroke = graph_color,
                        Fill = Brushes.Transparent,
                        ScalesYAt = y_axis_index
                    });
                }
                else
                {
                    Debug_params_values.Add(new LineSeries
                    {
                        Title = title,
                        Values = new LiveCharts.ChartValues<double>(parameters.Select(p => p.Y_value).ToList()),
                        DataLabels = false,
                        Stroke = graph_color,
                        Fill = Brushes.Transparent,
                        ScalesYAt = y_axis_index
                    });
                }
                // The category labels come from the graph added last, and the new axis carries no
                // LabelFormatter.
                Labels = parameters.Select(p => p.X_value_string).ToList();
                Axis_x_collection[0] = new Axis { Title = "Time", Labels = Labels };
            }
            // In shared mode, axis 0 is retitled and recoloured for the newest series, and its NaN
            // limits restore autoscaling.
            if (Open_in_new_axes == false)
            {
                Axis_y_collection[0].Title = title;
                Axis_y_collection[0].Position = AxisPosition.LeftTop;
                Axis_y_collection[0].Foreground = graph_color;
                Axis_y_collection[0].MinValue = double.NaN;
                Axis_y_collection[0].MaxValue = double.NaN;
                Axis_y_collection[0].LabelFormatter = Y_format_func;
            }
            else
            {
                // Each series gets its own y-axis.
                Axis_y_collection.Add(new Axis { Title = title, Position = AxisPosition.LeftTop, Foreground = graph_color, MinValue = double.NaN, MaxValue = double.NaN, LabelFormatter = Y_format_func });
            }
        }
        /// <summary>
        /// The marker takes the value of the first data point at or after date_time. An exception,
        /// such as an index past the end of the collection, goes to Manager.Catch_exception and
        /// leaves the marker unchanged.
        /// </summary>
        public void Update_marker(DateTime date_time, int debug_id, int marker_id)
        {
            try
            {
                List<double> values_list = new List<double>();
                // Assumes points are in ascending time order. For example, with points at 10:00
                // and 10:05 and an event at 10:03, the marker takes the 10:05 value.
                foreach (DateTimePoint point in Debug_params_values[debug_id].Values)
                {
                    if (point.DateTime == date_time)
                    {
                        values_list.Add(point.Value); break;
                    }
                    else if (point.DateTime > date_time)
                    {
                        values_list.Add(point.Value); break;
                    }
                }
                // The marker is placed at the event time, not at the time of the matched point.
                List<DateTime> date_time_list = new List<DateTime>() { date_time };
                if (Debug_params_values[marker_id].Values != new ChartValues<DateTimePoint>((date_time_list).ZipAll(values_list, (a, b) => new DateTimePoint(a, b)).ToList()).AsGearedValues().WithQuality(Quality.Low))
                {
                    SeriesCollection series_collection = Debug_params_values;
                    series_collection[marker_id].Values = new ChartValues<DateTimePoint>((date_time_list).ZipAll(values_list, (a, b) => new DateTimePoint(a, b)).ToList()).AsGearedValues().WithQuality(Quality.Low);
                    // Reassigning the same collection through the property raises
                    // On_property_changed, so bindings refresh.
                    Debug_params_values = series_collection;
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
        }
    }
}
