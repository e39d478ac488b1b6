/*
 * Fills a ListBox with parameter labels and keeps a collection of chart controls for the view. A
 * mouse press on a label is turned into chart data built from the inherited Data_history records,
 * and a drag-and-drop is started that carries it. The constructor wires the three relay commands,
 * starts the chart list with one chart, and fills both the label-to-field dictionary and the label
 * list. Param_selected_changed finds the pressed label, parses one field per record according to
 * the label, and spreads out equal timestamps. It then pairs the values with operation ids and
 * with dates and sends both graphs in one GraphType. The backing fields are static, so every
 * instance shares them, and building another instance resets the chart list and the labels.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZALVEFEN
{
    /// <summary>
    /// The ViewModel class for <see cref="DataHistoryParametersView"/>
    /// </summary>
    class DataHistoryParametersViewViewModel : DataHistoryViewModel
    {
        #region Singleton
        /// <summary>
        /// Holds the single instance, made lazily by Instance. volatile makes a thread that skips
        /// the lock see a fully built object rather than a reference published too early.
        /// </summary>
        private static volatile DataHistoryParametersViewViewModel instance;
        private static readonly object lockObj = new object();
        /// <summary>
        /// Gets the only instance of the view model
        /// </summary>
        public static DataHistoryParametersViewViewModel Instance
        {
            get
            {
                // The first check lets later calls return without taking the lock. The second
                // check, inside the lock, stops two threads that both saw null from each creating
                // an instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new DataHistoryParametersViewViewModel();
                    }
                }
                return instance;
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Receives the raw mouse event so the handler can find which ListBox item was under the
        /// pointer and start a drag from that ListBox.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> Param_selected_changed_command { get; set; }
        public RelayCommand Add_chart_command { get; set; }
        public RelayCommand Clear_Charts_command { get; set; }
        #endregion
        #region DataBound Properties
        /// <summary>
        /// Static backing field, so it is shared by all instances of the class rather than owned by
        /// one.
        /// </summary>
        private static ObservableCollection<LineChartUserControl> line_charts;
        /// <summary>
        /// Gets/sets The Observable list of the viewable data history operation charts
        /// </summary>
        public ObservableCollection<LineChartUserControl> Line_charts
        {
            get
            {
                return line_charts;
            }
            set
            {
                line_charts = value;
                // Clear_Charts replaces the whole collection instead of emptying it, so this
                // notification is what lets a bound view pick up the new collection.
                On_property_changed("Line_charts");
            }
        }

        /// <summary>
        /// Static like line_charts. It is filled only by Load_selected_parameters with the keys of
        /// Parameters_dictionary.
        /// </summary>
        private static ObservableCollection<string> data_history_parameters_list;
        /// <summary>
        /// Gets/sets the data of <see cref="DataHistoryParametersView"/> parameters ListBox
        /// </summary>
        public ObservableCollection<string> Data_history_parameters_list
        {
            get
            {
                return data_history_parameters_list;
            }
            set
            {
                data_history_parameters_list = value;
                On_property_changed("Data_history_parameters_list");
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// The Class consturctor
        /// </summary>
        public DataHistoryParametersViewViewModel()
        {
            Param_selected_changed_command = new RelayCommand<MouseButtonEventArgs>(Param_selected_changed);
            Add_chart_command = new RelayCommand(Add_chart);
            Clear_Charts_command = new RelayCommand(Clear_Charts);
            // The collection must exist before the first chart is added, so the view always starts
            // with exactly one chart.
            Line_charts = new ObservableCollection<LineChartUserControl>(); // init collection
            Line_charts.Add(new LineChartUserControl(false)); // add first chart
            // Must run before any selection. Param_selected_changed looks labels up in
            // Parameters_dictionary, which is still null until this call.
            Load_selected_parameters();
        }

        /// <summary>
        /// Event that is active when a parameter is selected to be added as a chart
        /// </summary>
        public void Param_selected_changed(MouseButtonEventArgs mouse_button_event_args)
        {
            // Every exception is swallowed below, so a failed cast, an unknown or missed item, or
            // a value that cannot be parsed ends the handler silently with no drag started.
            try
            {
                // With no records there is nothing to plot, and the event is left unhandled so the
                // ListBox keeps its normal mouse behaviour.
                if (Data_history == null || Data_history.Count == 0) return;
                // Marking the event handled stops it routing further once this handler takes over
                // the press for the drag.
                mouse_button_event_args.Handled = true;
                ListBox list_box = (ListBox)mouse_button_event_args.Source;
                // Gives null when the press lands outside any item. Dictionary.TryGetValue then
                // throws ArgumentNullException on the null key, and the catch below ends the
                // handler.
                string param_name = (string)GetDataFromListBox(list_box, mouse_button_event_args.GetPosition(list_box));
                #region selected parameter convert into names and values
                string param;
                Parameters_dictionary.TryGetValue(param_name, out param);
                // One id per record, in Data_history order. The values list built by the switch is
                // matched to it by position.
                List<string> ids = Data_history.Select(a => a.Operation_id_number).ToList();
                // Dates keep the order of Data_history, like ids and values; the date graph is
                // put in date order once its points are paired.
                List<DateTime> dates = Data_history.Select(a => a.Operation_start_time_date_time).ToList();
                // Stays empty for a label with no case below, so the graphs would be built with no
                // values.
                List<double> values = new List<double>();
                switch (param_name)
                {
                    case "Charge ambience temperature":
                        // An empty field plots as 0. Double.Parse uses the current culture, so
                        // text it cannot read throws FormatException and the whole drag is dropped
                        // by the catch.
                        values = Data_history.Select(a => a.System_view_temperature_charging != string.Empty ? Double.Parse(a.System_view_temperature_charging) : 0).ToList();
                        break;
                    case "GoTo base follow wire time [m]":
                        // The "HH:mm" text plots in minutes ("01:25" as 85), as does every case
                        // whose label ends in [m].
                        values = Data_history.Select(a => a.Operation_timeline_searching_base_duration_on_wire != string.Empty ? DateTime.ParseExact(a.Operation_timeline_searching_base_duration_on_wire, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Drive overcurrent events":
                        values = Data_history.Select(a => a.System_view_drive_over_current_event_total != string.Empty ? Double.Parse(a.System_view_drive_over_current_event_total) : 0).ToList();
                        break;
                    case "Drive overheat events":
                        values = Data_history.Select(a => a.System_view_drive_over_heat_event != string.Empty ? Double.Parse(a.System_view_drive_over_heat_event) : 0).ToList();
                        break;
                    case "Mow overcurrent events":
                        values = Data_history.Select(a => a.System_view_mowing_over_current_event_total != string.Empty ? Double.Parse(a.System_view_mowing_over_current_event_total) : 0).ToList();
                        break;
                    case "Mow overheat events":
                        values = Data_history.Select(a => a.System_view_mowing_over_heat_event_total != string.Empty ? Double.Parse(a.System_view_mowing_over_heat_event_total) : 0).ToList();
                        break;
                    case "Front wheel dropoff events":
                        values = Data_history.Select(a => a.System_view_front_wheel_drop_off_event_count != string.Empty ? Double.Parse(a.System_view_front_wheel_drop_off_event_count) : 0).ToList();
                        break;
                    case "Front wheel slippage events":
                        values = Data_history.Select(a => a.System_view_front_wheel_slippage_event_count != string.Empty ? Double.Parse(a.System_view_front_wheel_slippage_event_count) : 0).ToList();
                        break;
                    case "Battery temperature":
                        values = Data_history.Select(a => a.System_view_temperature_battery != string.Empty ? Double.Parse(a.System_view_temperature_battery) : 0).ToList();
                        break;
                    case "Mow left temperature":
                        values = Data_history.Select(a => a.System_view_temperature_mowing_left != string.Empty ? Double.Parse(a.System_view_temperature_mowing_left) : 0).ToList();
                        break;
                    case "Mow right temperature":
                        values = Data_history.Select(a => a.System_view_temperature_mowing_right != string.Empty ? Double.Parse(a.System_view_temperature_mowing_right) : 0).ToList();
                        break;
                    case "Mow left current":
                        values = Data_history.Select(a => a.System_view_mowing_mow_current_left != string.Empty ? Double.Parse(a.System_view_mowing_mow_current_left) : 0).ToList();
                        break;
                    case "Mow right current":
                        values = Data_history.Select(a => a.System_view_mowing_mow_current_right != string.Empty ? Double.Parse(a.System_view_mowing_mow_current_right) : 0).ToList();
                        break;
                    case "Mow left speed":
                        values = Data_history.Select(a => a.System_view_mowing_speed_left != string.Empty ? Double.Parse(a.System_view_mowing_speed_left) : 0).ToList();
                        break;
                    case "Mow right speed":
                        values = Data_history.Select(a => a.System_view_mowing_speed_right != string.Empty ? Double.Parse(a.System_view_mowing_speed_right) : 0).ToList();
                        break;
                    case "Drive left current":
                        values = Data_history.Select(a => a.System_view_drive_current_left != string.Empty ? Double.Parse(a.System_view_drive_current_left) : 0).ToList();
                        break;
                    case "Drive right current":
                        values = Data_history.Select(a => a.System_view_drive_current_right != string.Empty ? Double.Parse(a.System_view_drive_current_right) : 0).ToList();
                        break;
                    case "Bumper front events":
                        values = Data_history.Select(a => a.System_view_bumper_front_event_count != string.Empty ? Double.Parse(a.System_view_bumper_front_event_count) : 0).ToList();
                        break;
                    case "Operation halt time [m]":
                        // ParseExact with a null provider uses the current culture's formats.
                        // Hours must fit "HH", so the largest duration this accepts is "23:59",
                        // which gives 1439 minutes.
                        values = Data_history.Select(a => a.Stop_information_temporary_stop_duration != string.Empty ? DateTime.ParseExact(a.Stop_information_temporary_stop_duration, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Mowing duration [m]":
                        values = Data_history.Select(a => a.Mowing_duration != string.Empty ? DateTime.ParseExact(a.Mowing_duration, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Fast charging average current":
                        values = Data_history.Select(a => a.Charging_current != string.Empty ? Double.Parse(a.Charging_current) : 0).ToList();
                        break;
                    case "Charging duration [m]":
                        values = Data_history.Select(a => a.Charging_duration != string.Empty ? DateTime.ParseExact(a.Charging_duration, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Searching base to wire duration [m]":
                        values = Data_history.Select(a => a.Operation_timeline_searching_base_duration_to_wire != string.Empty ? DateTime.ParseExact(a.Operation_timeline_searching_base_duration_to_wire, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Average operation current":
                        // This value is read through its text form, so it goes through the same
                        // empty check and Double.Parse as the string fields.
                        values = Data_history.Select(a => a.Average_operation_current.ToString() != string.Empty ? Double.Parse(a.Average_operation_current.ToString()) : 0).ToList();
                        break;
                    case "Searching base duration [m]":
                        values = Data_history.Select(a => a.Go_to_base_duration != string.Empty ? DateTime.ParseExact(a.Go_to_base_duration, "HH:mm", null).TimeOfDay.TotalMinutes : 0d).ToList();
                        break;
                    case "Mow left overcurrent events":
                        values = Data_history.Select(a => a.System_view_mowing_over_current_event_left != string.Empty ? Double.Parse(a.System_view_mowing_over_current_event_left) : 0).ToList();
                        break;
                    case "Mow right overcurrent events":
                        values = Data_history.Select(a => a.System_view_mowing_over_current_event_right != string.Empty ? Double.Parse(a.System_view_mowing_over_current_event_right) : 0).ToList();
                        break;
                    case "Drive left overcurrent events":
                        values = Data_history.Select(a => a.System_view_drive_over_current_event_left != string.Empty ? Double.Parse(a.System_view_drive_over_current_event_left) : 0).ToList();
                        break;
                    case "Drive right overcurrent events":
                        values = Data_history.Select(a => a.System_view_drive_over_current_event_right != string.Empty ? Double.Parse(a.System_view_drive_over_current_event_right) : 0).ToList();
                        break;
                    case "Mow left overheat events":
                        values = Data_history.Select(a => a.System_view_mowing_over_heat_event_left != string.Empty ? Double.Parse(a.System_view_mowing_over_heat_event_left) : 0).ToList();
                        break;
                    case "Mow right overheat events":
                        values = Data_history.Select(a => a.System_view_mowing_over_heat_event_right != string.Empty ? Double.Parse(a.System_view_mowing_over_heat_event_right) : 0).ToList();
                        break;
                    case "Tilt vertical angle absolute":
                        values = Data_history.Select(a => a.System_view_tilt_abs_angle_vertical != string.Empty ? Double.Parse(a.System_view_tilt_abs_angle_vertical) : 0).ToList();
                        break;
                    case "Tilt horizontal angle absolute":
                        values = Data_history.Select(a => a.System_view_tilt_abs_angle_horizontal != string.Empty ? Double.Parse(a.System_view_tilt_abs_angle_horizontal) : 0).ToList();
                        break;
                    default:
                        break;
                }
                // Finds each timestamp that occurs more than once and nudges its later copies by
                // whole seconds. For example, three records at 10:00:00 become 10:00:00, 10:00:01
                // and 10:00:02, giving the date graph distinct points.
                foreach (var item in dates.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList())
                {
                    // Every entry in dup equals item. It is used only to count the copies and to
                    // match the next unshifted one.
                    var dup = dates.FindAll(a => a == item);
                    // Starts at 1 so the first copy keeps its original time, and copy i is moved
                    // by i seconds.
                    for (int i = 1; i < dup.Count; i++)
                    {
                        // FindIndex searches past the first copy, which keeps its value, for the
                        // first element still equal to the original date; the earlier copies have
                        // already been shifted, so each pass finds the next unshifted one.
                        dates[dates.FindIndex(dates.IndexOf(item) + 1, date => date == dup[i])] = dup[i].AddSeconds(i);
                    }
                }
                // Builds two graphs from the same values: one keyed by operation id in record
                // order, and one keyed by date, sorted ascending after pairing. The format string
                // is passed with each date point.
                List<GraphType.Graph> graph_list = new List<GraphType.Graph>()
                {
                    new GraphType.Graph(ids.ZipAll(values, (a,b) => new GraphType.Parameter(a,b)).ToList()),
                    new GraphType.Graph(dates.ZipAll(values, (a,b) => new GraphType.Parameter(a,b,"dd/MM/yyyy HH:mm:ss")).OrderBy(p => p.X_value_date_time).ToList()),
                };
                #endregion
                // DoDragDrop runs until the drop finishes or is cancelled. The payload carries the
                // label as its name, both graphs, and axis titles given in the same order as
                // graph_list.
                if (graph_list != null)
                    DragDrop.DoDragDrop(list_box, new GraphType(param_name, graph_list,new List<string>() { "Operation id","Operation Date"}), DragDropEffects.Move);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Event that adds a new chart to the Observable list
        /// </summary>
        public void Add_chart()
        {
            // Appends an empty chart. Views bound to the collection are updated through its change
            // notifications.
            Line_charts.Add(new LineChartUserControl(false));
        }

        /// <summary>
        /// Event that clears all charts in the Observable list 
        /// </summary>
        public void Clear_Charts()
        {
            // Replacing the collection fires the Line_charts property notification. Add_chart then
            // puts back one empty chart, which matches the state the constructor leaves.
            Line_charts = new ObservableCollection<LineChartUserControl>(); // init collection
            Add_chart();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Maps each label shown in the ListBox to a record field name. Its keys must match the
        /// case labels in Param_selected_changed, because a key without a case gives no values to
        /// plot.
        /// </summary>
        static Dictionary<string, string> Parameters_dictionary;
        /// <summary>
        /// A Method which defines and loads the data of <see cref="DataHistoryParametersView"/> parameters ListBox, and adds text for each parameter
        /// </summary>
        private void Load_selected_parameters()
        {
            // Rebuilt on each construction. Dictionary.Add throws on a repeated key, so every
            // label here must be unique.
            Parameters_dictionary = new Dictionary<string, string>();
            Parameters_dictionary.Add("Charge ambience temperature", "System_view_temperature_charging");
            Parameters_dictionary.Add("GoTo base follow wire time [m]", "Operation_timeline_searching_base_duration_on_wire");
            Parameters_dictionary.Add("Drive overcurrent events", "System_view_drive_over_current_event_total");
            Parameters_dictionary.Add("Drive overheat events", "System_view_drive_over_heat_event");
            Parameters_dictionary.Add("Mow overcurrent events", "System_view_mowing_over_current_event_total");
            Parameters_dictionary.Add("Mow overheat events", "System_view_mowing_over_heat_event_total");
            Parameters_dictionary.Add("Front wheel dropoff events", "System_view_front_wheel_drop_off_event_count");
            Parameters_dictionary.Add("Front wheel slippage events", "System_view_front_wheel_slippage_event_count");
            Parameters_dictionary.Add("Battery temperature", "System_view_temperature_battery");
            Parameters_dictionary.Add("Mow left temperature", "System_view_temperature_mowing_left");
            Parameters_dictionary.Add("Mow right temperature", "System_view_temperature_mowing_right");
            Parameters_dictionary.Add("Mow left current", "System_view_mowing_mow_current_left");
            Parameters_dictionary.Add("Mow right current", "System_view_mowing_mow_current_right");
            Parameters_dictionary.Add("Mow left speed", "System_view_mowing_speed_left");
            Parameters_dictionary.Add("Mow right speed", "System_view_mowing_speed_right");
            Parameters_dictionary.Add("Drive left current", "System_view_drive_current_left");
            Parameters_dictionary.Add("Drive right current", "System_view_drive_current_right");
            Parameters_dictionary.Add("Bumper front events", "System_view_bumper_front_event_count");
            Parameters_dictionary.Add("Operation halt time [m]", "Stop_information_temporary_stop_duration");
            Parameters_dictionary.Add("Mowing duration [m]", "Mowing_duration");
            Parameters_dictionary.Add("Fast charging average current", "Charging_current");
            Parameters_dictionary.Add("Charging duration [m]", "Charging_duration");
            Parameters_dictionary.Add("Searching base to wire duration [m]", "Operation_timeline_searching_base_duration_to_wire");
            Parameters_dictionary.Add("Average operation current", "Average_operation_current");
            Parameters_dictionary.Add("Searching base duration [m]", "Go_to_base_duration");
            Parameters_dictionary.Add("Mow left overcurrent events", "System_view_mowing_over_current_event_left");
            Parameters_dictionary.Add("Mow right overcurrent events", "System_view_mowing_over_current_event_right");
            Parameters_dictionary.Add("Drive left overcurrent events", "System_view_drive_over_current_event_left");
            Parameters_dictionary.Add("Drive right overcurrent events", "System_view_drive_over_current_event_right");
            Parameters_dictionary.Add("Mow left overheat events", "System_view_mowing_over_heat_event_left");
            Parameters_dictionary.Add("Mow right overheat events", "System_view_mowing_over_heat_event_right");
            Parameters_dictionary.Add("Tilt vertical angle absolute", "System_view_tilt_abs_angle_vertical");
            Parameters_dictionary.Add("Tilt horizontal angle absolute", "System_view_tilt_abs_angle_horizontal");

            // The ListBox receives a copy of the keys, so later changes to the dictionary do not
            // reach the displayed list.
            Data_history_parameters_list = new ObservableCollection<string>(Parameters_dictionary.Keys.ToList());
        }

        /// <summary>
        /// A Method that returns the undelying data of a xaml DropDown event
        /// </summary>
        private static object GetDataFromListBox(ListBox source, Point point)
        {
            // InputHitTest returns the innermost element under the point, often a text element
            // inside a ListBoxItem rather than the item container. A hit that is not a UIElement
            // becomes null, and the method returns null.
            UIElement element = source.InputHitTest(point) as UIElement;
            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;
                // Walks up the visual tree from the hit element until one of its ancestors is
                // recognised as an item container.
                while (data == DependencyProperty.UnsetValue)
                {
                    // ItemFromContainer returns the data item for a container this ListBox
                    // generated, and DependencyProperty.UnsetValue for any other element.
                    data = source.ItemContainerGenerator.ItemFromContainer(element);
                    if (data == DependencyProperty.UnsetValue)
                        element = VisualTreeHelper.GetParent(element) as UIElement;

                    // Reaching the ListBox itself means the press was on empty space or chrome,
                    // not on an item, so there is no item to return.
                    if (element == source)
                        return null;
                }
                if (data != DependencyProperty.UnsetValue)
                    return data;
            }
            // Reached when the hit test finds no UIElement at the point.
            return null;
        }
        #endregion
    }
}
