/*
 * Builds the data history dashboard for one robot. A serial number is entered or a connected robot
 * is offered, its type is checked, and a history fetch runs behind a wait dialog. When the
 * resulting RobotHistoryEvent arrives through Process_event_core, the handler sorts the
 * operations, resets the date range to "all", builds schema controls for the first ten operations
 * and calls Handle_graph_data. Changing the date-range combo box filters Data_history into
 * Dashbord_history_data and rebuilds the same counters, pie chart and stacked column chart.
 * Data_history must therefore be loaded before any filtering or graphing happens.
 */
using GalaSoft.MvvmLight.Command;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Server;
using Server.Data_History;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// View model for the dashboard tab, reached through the Instance singleton. Data_history,
    /// Dashbord_history_data, the selected date properties and the dialog helpers are not declared
    /// here and are used as members of the DataHistoryViewModel base.
    /// </summary>
    public class DataHistoryDashboardViewModel:DataHistoryViewModel 
    {
        #region PropertiesAndLeighers
        /* #############################################################################
         * ######################## Properties and leighers #############################
         * #############################################################################*/
        /*Singleton Declerations*/
        private static volatile DataHistoryDashboardViewModel instance;
        /// <summary>
        /// Lock used only by the Instance getter. The instance field is volatile so that a thread
        /// passing the first null check sees a fully constructed object.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Lazily creates the single shared view model using double-checked locking. The outer null
        /// test avoids taking the lock once the instance exists.
        /// </summary>
        public static DataHistoryDashboardViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Second test inside the lock: two threads can both pass the outer check,
                        // and only the first one to enter the lock may construct.
                        if (instance == null)
                        {
                            instance = new DataHistoryDashboardViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound to the date-range combo box; each selection change runs Selected_date_changed with
        /// the raw SelectionChangedEventArgs.
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> Selected_date_changed_command { get; set; }
        
        /// <summary>
        /// Backing fields declared static are shared by every instance of this class. The
        /// constructor resets them through the setters, so constructing any new instance also
        /// clears what the singleton shows.
        /// </summary>
        private static SeriesCollection opertaion_columns_graph = null;
        public SeriesCollection Opertaion_columns_graph
        {
            get { return opertaion_columns_graph; }
            set
            {
                opertaion_columns_graph = value;
                // Raising the change notification makes the bound chart pick up the newly assigned
                // collection; Handle_graph_data replaces the whole collection rather than editing
                // it.
                On_property_changed(nameof(Opertaion_columns_graph));
            }
        }

        /// <summary>
        /// Unlike the chart fields, this backing field is a public per-instance field.
        /// </summary>
        public AxesCollection axis_y_collection;
        public AxesCollection Axis_y_collection
        {
            get { return axis_y_collection; }
            set
            {
                axis_y_collection = value;
                On_property_changed(nameof(Axis_y_collection));
            }
        }

        /// <summary>
        /// Category names for the stacked column chart's x axis, index-aligned with the values in
        /// each column series.
        /// </summary>
        private static string[] opertaion_columns_graph_labels = null;
        public string[] Opertaion_columns_graph_labels
        {
            get { return opertaion_columns_graph_labels; }
            set
            {
                opertaion_columns_graph_labels = value;
                On_property_changed(nameof(Opertaion_columns_graph_labels));
            }
        }

        /// <summary>
        /// Pie slices built by Handle_graph_data, one per status category that has a positive
        /// share.
        /// </summary>
        private static SeriesCollection opertaion_status_pie_graph = null;
        public SeriesCollection Opertaion_status_pie_graph
        {
            get { return opertaion_status_pie_graph; }
            set
            {
                opertaion_status_pie_graph = value;
                On_property_changed(nameof(Opertaion_status_pie_graph));
            }
        }

        private static string[] opertaion_status_pie_graph_labels = null;
        public string[] Opertaion_status_pie_graph_labels
        {
            get { return opertaion_status_pie_graph_labels; }
            set
            {
                opertaion_status_pie_graph_labels = value;
                On_property_changed(nameof(Opertaion_status_pie_graph_labels));
            }
        }

        /* Data value properties for xaml bindings*/
        private static string all_opertaions = null;
        /// <summary>
        /// Count of operations whose alert id falls in the counted range, stored as text for direct
        /// display.
        /// </summary>
        public string All_opertaions
        {
            get { return all_opertaions; }
            set
            {
                all_opertaions = value;
                On_property_changed(nameof(All_opertaions));
            }
        }

        /// <summary>
        /// Count of good operations; the count properties below follow the same pattern for the
        /// other alert categories.
        /// </summary>
        private static string good_opertaions=null;
        public string Good_opertaions
        {
            get { return good_opertaions; }
            set
            {
                good_opertaions = value;
                On_property_changed(nameof(Good_opertaions));
            }
        }
        private static string foloow_up_opertaions = null;
        public string Foloow_up_opertaions
        {
            get { return foloow_up_opertaions; }
            set
            {
                foloow_up_opertaions = value;
                On_property_changed(nameof(Foloow_up_opertaions));
            }
        }
        private static string analysis_opertaions = null;
        public string Analysis_opertaions
        {
            get { return analysis_opertaions; }
            set
            {
                analysis_opertaions = value;
                On_property_changed(nameof(Analysis_opertaions));
            }
        }
        private static string red_flag_opertaions = null;
        public string Red_flag_opertaions
        {
            get { return red_flag_opertaions; }
            set
            {
                red_flag_opertaions = value;
                On_property_changed(nameof(Red_flag_opertaions));
            }
        }

        #endregion
        #region events marthods

        /* #############################################################################
        * ######################## events marthods ####################################
        * #############################################################################*/
        /** DataHistoryDashboardViewModel construtor and Events
         *  This is datahistory data view mudule. 
         **/
        public DataHistoryDashboardViewModel()
        {
            /*### Events binding ###*/
            Publisher.Instance.Raise_custom_event += Process_event_core;

            /*### command object initialize ###*/
            Selected_date_changed_command = new RelayCommand<SelectionChangedEventArgs>(Selected_date_changed);
            // The lookup command passes the typed serial number straight to
            // Find_robot_history_data.
            Find_robot_history_data_command = new RelayCommand<string>(Find_robot_history_data);

            /*### Enum parameters data binding ###*/
            Robot_history_dates = new List<string>();
            Axis_y_collection = new AxesCollection() { new Axis { Separator = new LiveCharts.Wpf.Separator { Step = 1 } } };
            Axis_y_collection.Clear();

            // Fills the combo box with display strings made from the enum names.
            // Selected_date_changed converts the chosen string back with
            // Convert_string_to_enum_item, so the two conversions must remain inverses of each
            // other.
            foreach (var item in Enum.GetNames(typeof(DataHistoryDateRangeType)))
            {
                Robot_history_dates.Add(GlobalFunctions.Convert_enum_item_to_string(item));
            }

            Opertaion_columns_graph = null;
            Opertaion_columns_graph_labels = null;

            // Starts on the "all" range. default(DateTime) is DateTime.MinValue, so the window
            // runs from the earliest possible date up to construction time.
            Robot_history_selected_dates_range = GlobalFunctions.Convert_enum_item_to_string(DataHistoryDateRangeType.all.ToString());
            Robot_history_selected_start_date = default(DateTime);
            Robot_history_selected_end_date = DateTime.Now;
        }

        /*Events manager*/
        public void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Routes each published event by its runtime type; event types other than these two
            // are ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_connected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            else if (event_to_process is RobotHistoryEvent)
            {
                Handle_robot_history_event(event_to_process as RobotHistoryEvent);
            }
        }


        /* ---> Handle events ---> */
        private void Handle_connected_robot_change_event(ConnectedRobotChangeEvent connected_robot_change_event)
        {
            // Reacts only when the robot type is known and the data history tab is the one
            // currently shown, so connecting a robot while another tab is open triggers no prompt.
            if(connected_robot_change_event.Robot_type != GlobalVariables.RobotType.Unknown && TabControlViewModel.Instance.Get_main_tab_control_index() == GuiVariables.MAIN_TAB_CONTROL_DATA_HISTORY_TAB_INDEX)
            {
                Check_for_connected_robot_information();
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher because it creates user controls and sets properties bound to
        /// the view.
        /// </summary>
        private async void Handle_robot_history_event(RobotHistoryEvent robot_history_event)
        {
            // Invoke with an async lambda returns that lambda's Task, and awaiting it lets the
            // outer method finish only after the whole lambda has completed.
            await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                // Closes the wait dialog opened by Find_robot_history_data, then pauses 500 ms
                // before any result dialog opens.
                await Close_message_dialog(nameof(Handle_robot_history_event), lineNumber: 264);
                await Task.Delay(500);

                // An invalid robot returns silently with the dialog already closed; data cleared
                // by the preceding lookup stays cleared.
                if (!robot_history_event.Valid_robot)
                    return;

                // On a timeout or on missing robot data, the user is told why and the dashboard is
                // emptied, so no partial results are shown.
                if (robot_history_event.Data_history_api.Timeout_expired)
                {
                    await Open_message_dialog(DialogType: GuiVariables.DialogType.Ok, Title_text: "Robot history", Message_text: "No RMS connection, please try again later.");
                    await Clear_all_data_history_without_request();
                    return;
                }

                if (!robot_history_event.Data_history_api.Robot_data_exist)
                {
                    await Open_message_dialog(DialogType: GuiVariables.DialogType.Ok, Title_text: "Robot history", Message_text: "No RMS information is available for this robot.");
                    await Clear_all_data_history_without_request();
                    return;
                }

                // The RK panel is shown only for RK robots, based on the type reported in the
                // fetched data rather than the type detected from the serial number.
                Data_history_robot_type = robot_history_event.Data_history_api.Robot_type;
                if (Data_history_robot_type == GlobalVariables.RobotType.RK)
                    Rk_Robot_visibility = System.Windows.Visibility.Visible;
                else
                    Rk_Robot_visibility = System.Windows.Visibility.Collapsed;

                // These reasons are stored in static members of the base class, so every view
                // reading them sees the latest robot's values.
                DataHistoryViewModel.Departure_disable_reasons = robot_history_event.Data_history_api.Departure_disable_reasons;
                DataHistoryViewModel.Near_wire_end_reasons = robot_history_event.Data_history_api.Near_wire_end_reasons;
                

                // Sorts the operations by Sort_id in ascending order. This order decides which
                // operation becomes the preview at index 0 and which ten are shown as the latest.
                Data_history = new ObservableCollection<DataHistoryAPI.HistoryPatametersType>(robot_history_event.Data_history_api.History_parameters.OrderBy(
                    (operations) => (operations.Sort_id)));

                // The dashboard starts with the full list, which matches the "all" date range set
                // just below.
                Dashbord_history_data = Data_history;
                Data_history_preview = Data_history[0];

                // Resets the date window to "all" so the selected range agrees with the unfiltered
                // Dashbord_history_data.
                Robot_history_selected_start_date = default(DateTime);
                Robot_history_selected_end_date = DateTime.Now;
                Robot_history_selected_dates_range = GlobalFunctions.Convert_enum_item_to_string(DataHistoryDateRangeType.all.ToString());

                var last_ten_operation_controls = new List<DataHistoryOperationSchemaUserControl>();
                // Take(10) returns fewer items when fewer operations exist, and the loop bound
                // follows that count.
                var last_ten_operations = Data_history.Take(10).ToList();
                 
                for (int i=0; i< last_ten_operations.Count; i++)
                {
                    // Only the first control gets Visible as the second argument; every later one
                    // gets Collapsed. The third argument is Visible for all of them.
                    var schema_user_control = new DataHistoryOperationSchemaUserControl()
                    {
                        DataContext = Get_operation_schema_model(
                        last_ten_operations[i],
                        i==0?System.Windows.Visibility.Visible:System.Windows.Visibility.Collapsed, 
                        System.Windows.Visibility.Visible)
                    };
                    last_ten_operation_controls.Add(schema_user_control);
                }

                // Hands the finished controls to the last-ten view model, which displays them.
                DataHistoryLastTenOperationsViewModel.Instance.Set_Last_ten_operation(last_ten_operation_controls);

                // Notifies the operation-selection view model so that its "Robot_history_data"
                // binding reloads from the new data.
                DataHistoryOperationSelectionViewModel.Instance.On_property_changed("Robot_history_data");
                // Runs last, after Dashbord_history_data is set, because the graphs are computed
                // from it.
                Handle_graph_data();
            });
        }
        /* <--- Handle events <--- */


        /***** Senders call for this model *****/

        /*Method for find a new robot data history by serial number*/
        private async void Find_robot_history_data(string serial_number)
        {
            // Clears first, so a lookup that fails at any later step leaves an empty dashboard
            // instead of the previous robot's data.
            await Clear_all_data_history_without_request();

            // Normalizes the input: for example " ab 12" becomes "AB12". Spaces are removed
            // anywhere in the string, not just at the ends.
            serial_number = serial_number.ToUpper().Replace(" ", "");

            // Stops when Check_connection reports false; the type and serial checks below never
            // run in that case.
            bool connto_rms = await Check_connection(serial_number);
            if (!connto_rms)
                return;

            // RX is refused outright. RK skips the serial check. Every
            // other type must pass Check_robot_serial_vs_priority.
            GlobalVariables.RobotType robot_type = Manager.Check_robot_type_vs_priority(serial_number);

            if (robot_type == GlobalVariables.RobotType.RX)
            {
                await Open_message_dialog(DialogType: GuiVariables.DialogType.Ok, Title_text: "Robot history", Message_text: "There is no data for RX robot.");
                return;
            }
            if (robot_type != GlobalVariables.RobotType.RK)
            {
                if (!Manager.Check_robot_serial_vs_priority(serial_number))
                {
                    await Open_message_dialog(DialogType: GuiVariables.DialogType.Ok, Title_text: "Robot history", Message_text: "The robot serial number is incorrect. Please check and try again.");
                    return;
                }
            }

            // The RC panel is set from the type detected from the serial number, before any
            // history has arrived.
            if (robot_type == GlobalVariables.RobotType.RC)
            {
                Rc_Robot_visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Rc_Robot_visibility = System.Windows.Visibility.Collapsed;
            }

            // Opens a process dialog that runs Manager.Get_history_data. The result comes back
            // later as a RobotHistoryEvent, whose handler begins by closing the open dialog.
            await Open_message_dialog(DialogType: GuiVariables.DialogType.Process, Title_text: "Robot history", Message_text: "Please wait:", Task_to_execute_after: () => Manager.Get_history_data(serial_number, robot_type));
        }


        /*Selected dates combo box UI change event*/
        public void Selected_date_changed(SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Nothing is filtered until a history has been loaded.
            if (Data_history == null)
                return;

            // Only a ComboBox source changes the dates. A DatePicker or any other source falls
            // through and re-filters using the dates already set.
            switch(selectionChangedEventArgs.OriginalSource)
            {
                case ComboBox combo:
                    // Turns the display string back into the enum name; Enum.Parse throws if the
                    // converted text is not a member name.
                    switch((DataHistoryDateRangeType)Enum.Parse(typeof(DataHistoryDateRangeType),GlobalFunctions.Convert_string_to_enum_item(combo.SelectedItem.ToString())))
                    {
                        case DataHistoryDateRangeType.last_day:
                            // Each range ends at the current time. For example, last_day sets
                            // start to exactly 24 hours before now.
                            Robot_history_selected_start_date = DateTime.Now.AddDays(-1);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                        case DataHistoryDateRangeType.last_7_days:
                            Robot_history_selected_start_date = DateTime.Now.AddDays(-7);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                        case DataHistoryDateRangeType.last_30_days:
                            Robot_history_selected_start_date = DateTime.Now.AddDays(-30);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                        case DataHistoryDateRangeType.last_3_months:
                            // AddMonths keeps the day of month where possible and clamps it to the
                            // last valid day of a shorter month.
                            Robot_history_selected_start_date = DateTime.Now.AddMonths(-3);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                        case DataHistoryDateRangeType.last_year:
                            Robot_history_selected_start_date = DateTime.Now.AddYears(-1);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                        case DataHistoryDateRangeType.all:
                            // MinValue as the start makes the lower bound accept every operation.
                            Robot_history_selected_start_date = default(DateTime);
                            Robot_history_selected_end_date = DateTime.Now;
                            break;
                    }
                    break;

                case DatePicker _datePicker:
                    break;

                default:
                   break;
            }

            // Both bounds are inclusive. Because the end is "now" at the moment of selection,
            // operations that start later than that moment are left out until the range is chosen
            // again.
            var robot_history_selected_data = Data_history.ToList().FindAll((operation) => (operation.Operation_start_date_date_time >= Robot_history_selected_start_date && operation.Operation_start_date_date_time <= Robot_history_selected_end_date));
            Dashbord_history_data = new ObservableCollection<DataHistoryAPI.HistoryPatametersType>(robot_history_selected_data);

            // Rebuilds the counters and charts from the filtered list.
            Handle_graph_data();
        }


        /*Method for checking connected robot info and ask if user wants to view it*/
        public async void Check_for_connected_robot_information()
        {
            GlobalVariables.RobotConfigurationInfo robot_info = Manager.Get_robot_info();
            // Offers the prompt only when a robot is connected and no history is loaded yet, so an
            // already displayed history is never replaced automatically.
            if (robot_info != null && robot_info.Is_connected && (Data_history == null || Data_history.Count() == 0))
            {
                // Polls until the serial number is filled in, at most 100 tries 200 ms apart,
                // about 20 seconds in total.
                for (int i = 0; i < 100; i++)
                {
                    robot_info = Manager.Get_robot_info();
                    if (robot_info.Robot_serial_number != string.Empty)
                        break;

                    await Task.Delay(200);
                }

                // Thanks to short-circuit evaluation, the yes/no dialog opens only when a serial
                // number was obtained; an empty serial skips the prompt.
                bool should_show_history = robot_info.Robot_serial_number != string.Empty && (await Open_message_dialog(DialogType: GuiVariables.DialogType.Yes_no, Title_text: "Robot history", Message_text: "Would you like to observe the data history of connected robot?")) == GlobalVariables.DialogsUserButton.Yes;

                if (should_show_history)
                {
                    // Find_robot_history_data is async void, so this call starts the lookup and
                    // returns without waiting for it.
                    Find_robot_history_data(robot_info.Robot_serial_number);
                }
            }
        }


        /* Method for preparing robot graphic data and apply it to the UI*/
        public void Handle_graph_data()
        {
            // Counts operations whose Alert_id lies numerically between good_operation and
            // pause_operation, inclusive. This total is the denominator for every percentage
            // below.
            int operation_count = Dashbord_history_data.ToList().FindAll((operation) => (operation.Alert_id >= (int)DataHistoryAlertsType.good_operation && operation.Alert_id <= (int)DataHistoryAlertsType.pause_operation)).Count();

            // The counts are held as doubles so that the divisions below are floating point and
            // not integer division.
            double most_updated_and_accurate_math = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.good_operation)).Count();
            double follow_up_math = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.follow_up_operation)).Count();
            double analysis_math = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.analysis_operation)).Count();
            double redflag_math = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.pause_operation)).Count();

            // Percentages are rounded to two decimals: for example, 3 good operations out of 8
            // gives 37.5. When the count is 0, the division is 0/0, which is NaN, and every later
            // "> 0" test fails.
            double most_updated_and_accurate = Math.Round((most_updated_and_accurate_math / operation_count) * 100, 2);
            double follow_up = Math.Round((follow_up_math / operation_count) * 100, 2);
            double analysis = Math.Round((analysis_math / operation_count) * 100, 2);
            double redflag = Math.Round((redflag_math / operation_count) * 100, 2);

            All_opertaions = operation_count.ToString();
            Good_opertaions = most_updated_and_accurate_math.ToString();
            Foloow_up_opertaions  = follow_up_math.ToString();
            Analysis_opertaions  = analysis_math.ToString();
            Red_flag_opertaions = redflag_math.ToString();

            // A fresh collection is assigned on each run. Slices are added in the order follow-up,
            // analysis, red flag, good, and a category at 0% gets no slice.
            Opertaion_status_pie_graph = new SeriesCollection();

            // Labels sit inside a slice above 10% and outside at or below it. "P" formats the
            // slice's participation, its share of the pie total, as a percentage.
            if (follow_up > 0)
            {
                Opertaion_status_pie_graph.Add(new PieSeries
                {
                    Title = "Follow Up",
                    Stroke = System.Windows.Media.Brushes.Black,
                    Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#f7931e")),
                    Values = new ChartValues<double> { follow_up },
                    DataLabels = true,
                    Foreground = System.Windows.Media.Brushes.Black,
                    LabelPosition = follow_up > 10 ? PieLabelPosition.InsideSlice : PieLabelPosition.OutsideSlice,
                    LabelPoint = point => point.Participation.ToString("P")
                });
            }

            if (analysis > 0)
            {
                Opertaion_status_pie_graph.Add(new PieSeries
                {
                    Title = "Analysis",
                    Stroke = System.Windows.Media.Brushes.Black,
                    Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#ff0000")),
                    Values = new ChartValues<double> { analysis },
                    DataLabels = true,
                    Foreground = System.Windows.Media.Brushes.Black,
                    LabelPosition = analysis > 10 ? PieLabelPosition.InsideSlice : PieLabelPosition.OutsideSlice,
                    LabelPoint = point => point.Participation.ToString("P")
                });
            }

            if (redflag > 0)
            {
                Opertaion_status_pie_graph.Add(new PieSeries
                {
                    Title = "Red Flag",
                    Stroke = System.Windows.Media.Brushes.Black,
                    Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#af222c")),
                    Values = new ChartValues<double> { redflag },
                    DataLabels = true,
                    Foreground = System.Windows.Media.Brushes.Black,
                    LabelPosition = redflag > 10 ? PieLabelPosition.InsideSlice : PieLabelPosition.OutsideSlice,
                    LabelPoint = point => point.Participation.ToString("P")
                });
            }

            if (most_updated_and_accurate > 0)
            {
                Opertaion_status_pie_graph.Add(new PieSeries
                {
                    Title = "Good",
                    Stroke = System.Windows.Media.Brushes.Black,
                    Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#63af50")),
                    Values = new ChartValues<double> { most_updated_and_accurate },
                    DataLabels = true,
                    Foreground = System.Windows.Media.Brushes.Black,
                    LabelPosition = most_updated_and_accurate > 10 ? PieLabelPosition.InsideSlice : PieLabelPosition.OutsideSlice,
                    LabelPoint = point => point.Participation.ToString("P")
                });
            }
            /*****************************************/
            var labels = new List<string>();

            // The three stacked series share one label list. Red flag causes come first, then
            // analysis causes, then follow-up causes, and each later series is padded with zeros
            // at the earlier positions. For example, red flag causes A×3 and B×1, analysis C×2 and
            // follow-up D×1 give labels [A,B,C,D], red [3,1], analysis [0,0,2] and follow-up
            // [0,0,0,1].
            Opertaion_columns_graph = new SeriesCollection();
            ChartValues<ObservableValue> red_flag_values = new ChartValues<ObservableValue>(); //red flag
            ChartValues<ObservableValue> analysis_values = new ChartValues<ObservableValue>(); //analysis
            ChartValues<ObservableValue> follow_up_values = new ChartValues<ObservableValue>(); //follow up
            var pause_cause = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.pause_operation)).Select((operation) => operation.Stop_cause).ToList();
            // Groups pause causes and orders them by count, highest first. OrderByDescending is
            // stable and GroupBy keeps first-appearance order, so tied causes keep the order in
            // which they first occurred.
            var grouped_pause_cause = pause_cause.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { Value = a.g.Key, Count = a.count });
            foreach (var element in grouped_pause_cause)
            {
                labels.Add(element.Value);
                red_flag_values.Add(new ObservableValue(element.Count));
                // Reserves zero entries in the later series for each red flag label, keeping their
                // values aligned with the shared labels.
                analysis_values.Add(new ObservableValue(0));
                follow_up_values.Add(new ObservableValue(0));
            }

            Opertaion_columns_graph.Add(new StackedColumnSeries
            {
                Title = "Red Flag",
                Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#af222c")),
                Values = red_flag_values,
                LabelPoint = point => Math.Round((point.Y / operation_count) * 100, 2).ToString() + "%",
                DataLabels = true,
                ToolTip = redflag_math.ToString(),
                LabelsPosition = BarLabelPosition.Top,
                Foreground = System.Windows.Media.Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            });

            // A stop cause that occurs in more than one category gets a separate label for each
            // category, since labels are appended per category.
            var analysis_pause_cause = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.analysis_operation)).Select((operation) => operation.Stop_cause).ToList();
            var analysis_grouped_pause_cause = analysis_pause_cause.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { Value = a.g.Key, Count = a.count });
            foreach (var element in analysis_grouped_pause_cause)
            {
                labels.Add(element.Value);
                analysis_values.Add(new ObservableValue(element.Count));
                // Only the follow-up series needs padding here; the red flag series is already
                // complete.
                follow_up_values.Add(new ObservableValue(0));
            }

            Opertaion_columns_graph.Add(new StackedColumnSeries
            {
                Title = "Analysis",
                Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#ff0000")),
                Values = analysis_values,
                LabelPoint = point => Math.Round((point.Y / operation_count) * 100, 2).ToString() + "%",
                ToolTip = analysis_math.ToString(),
                DataLabels = true,
                LabelsPosition = BarLabelPosition.Top,
                Foreground = System.Windows.Media.Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            });

            // Follow-up causes come last, so their series needs no padding after them.
            var follow_up_pause_cause = Dashbord_history_data.ToList().FindAll((operations) => (operations.Alert_id == (int)DataHistoryAlertsType.follow_up_operation)).Select((operation) => operation.Stop_cause).ToList();
            var follow_up_grouped_pause_cause = follow_up_pause_cause.GroupBy(x => x).Select(g => new { g, count = g.Count() }).OrderByDescending(a => a.count).Select(a => new { Value = a.g.Key, Count = a.count });
            foreach (var element in follow_up_grouped_pause_cause)
            {
                labels.Add(element.Value);
                follow_up_values.Add(new ObservableValue(element.Count));
            }

            Opertaion_columns_graph.Add(new StackedColumnSeries
            {
                Title = "Follow Up",
                Fill = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFromString("#f7931e")),
                Values = follow_up_values,
                LabelPoint = point => Math.Round((point.Y / operation_count) * 100, 2).ToString() + "%",
                ToolTip = follow_up_math.ToString(),
                DataLabels = true,
                LabelsPosition = BarLabelPosition.Top,
                Foreground = System.Windows.Media.Brushes.Black,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            });
            // Labels are published after all three series are built, so every column index has its
            // label.
            Opertaion_columns_graph_labels = labels.ToArray();
        }
        #endregion
    }
}
