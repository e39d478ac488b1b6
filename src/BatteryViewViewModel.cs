/*
 * Presents battery telemetry for the battery panel as bindable strings and decides which rows are
 * visible for the connected robot type. The constructor subscribes Process_event_core to the
 * shared Publisher. Robot-change events set the background image and row visibilities, and
 * telemetry events fill in the values. The change handler decides what is shown, while the
 * telemetry handler switches on Connected_robot_type to decide which keys it reads, so the two
 * switches must stay in step. The absolute-voltage checkbox is read on each telemetry event to
 * pick between two sets of cell keys, and a double-click command toggles the panel height.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Server;
using Server.Events;
using static ZALVEFEN.GuiVariables;


namespace ZALVEFEN
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly. It is normally reached through
    /// Instance.
    /// </summary>
    class BatteryViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Creation uses the same double-checked pattern as AccelerometerViewViewModel: the lock is
        /// taken only while instance is still null.
        /// </summary>
        private static readonly object lockObj = new object();
        private static volatile BatteryViewViewModel instance;

        // singleton pattern
        public static BatteryViewViewModel Instance
        {
            get
            {
                // The re-check inside the lock stops a thread that waited on lockObj from creating
                // a second instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new BatteryViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound to the panel's double-click and runs Border_resize.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        private string background_image_path;
        public string Background_image_path
        {
            get
            {
                return background_image_path;
            }
            set
            {
                background_image_path = value;
                // Only non-null paths raise notification. Background_image_path2 follows the same
                // rule.
                if (value != null)
                {
                    On_property_changed(nameof(Background_image_path));
                }
            }
        }

        private string background_image_path2;
        public string Background_image_path2
        {
            get
            {
                return background_image_path2;
            }
            set
            {
                background_image_path2 = value;
                if (value != null)
                {
                    On_property_changed(nameof(Background_image_path2));
                }
            }
        }

        private string battery_border_height;
        public string Battery_border_height
        {
            // A null field reads back as "Auto". Border_resize compares the field itself, which
            // the constructor sets to "Auto".
            get => battery_border_height == null ? "Auto" : battery_border_height;
            set
            {
                battery_border_height = value;
                On_property_changed(nameof(Battery_border_height));
            }
        }

        /// <summary>
        /// Static, so the checkbox choice is shared by every instance. The telemetry handler reads
        /// it on each event, so a change appears with the next telemetry response rather than
        /// immediately.
        /// </summary>
        private static bool battery_cells_absolute_voltage_checkbox;

        public bool Battery_cells_absolute_voltage_checkbox
        {
            get => battery_cells_absolute_voltage_checkbox;
            set
            {
                battery_cells_absolute_voltage_checkbox = value;
                On_property_changed(nameof(Battery_cells_absolute_voltage_checkbox));
            }
        }


        /// <summary>
        /// Also static. RS and RC set it from the robot configuration, while RX and RK collapse it.
        /// </summary>
        private static Visibility battery_cells_absolute_voltage_visibility;
        public Visibility Battery_cells_absolute_voltage_visibility
        {
            get
            {
                return battery_cells_absolute_voltage_visibility;
            }
            set
            {
                battery_cells_absolute_voltage_visibility = value;
                On_property_changed(nameof(Battery_cells_absolute_voltage_visibility));
            }
        }

        private string battery_max_capacity;
        public string Battery_max_capacity
        {
            get => battery_max_capacity;
            set
            {
                battery_max_capacity = value;
                // A null assignment is stored without notification, which leaves the view on its
                // last text. The capacity, voltage, current, state and cell properties all behave
                // this way.
                if (value != null)
                {
                    On_property_changed(nameof(Battery_max_capacity));
                }
            }
        }

        private string battery_actual_capacity;
        public string Battery_actual_capacity
        {
            get => battery_actual_capacity;
            set
            {
                battery_actual_capacity = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_actual_capacity));
                }
            }
        }

        private string battery_voltage;
        public string Battery_voltage
        {
            get => battery_voltage;
            set
            {
                battery_voltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_voltage));
                }
            }
        }

        private string battery_current;
        public string Battery_current
        {
            get => battery_current;
            set
            {
                battery_current = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_current));
                }
            }
        }

        private string battery_state;
        public string Battery_state
        {
            get => battery_state;
            set
            {
                battery_state = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_state));
                }
            }
        }

        private string battery_percent;
        public string Battery_percent
        {
            get => battery_percent;
            set
            {
                battery_percent = value;
                // Unlike the neighbouring properties, this setter raises notification even when
                // given null.
                On_property_changed(nameof(Battery_percent));
            }
        }

        /// <summary>
        /// Cells 1 to 8 are filled together by the RS/RC branch of the telemetry handler, from
        /// either the absolute key set or the relative one.
        /// </summary>
        private string battery_cell1_volltage;
        public string Battery_cell1_volltage
        {
            get => battery_cell1_volltage;
            set
            {
                battery_cell1_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell1_volltage));
                }
            }
        }

        private string battery_cell2_volltage;
        public string Battery_cell2_volltage
        {
            get => battery_cell2_volltage;
            set
            {
                battery_cell2_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell2_volltage));
                }
            }
        }

        private string battery_cell3_volltage;
        public string Battery_cell3_volltage
        {
            get => battery_cell3_volltage;
            set
            {
                battery_cell3_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell3_volltage));
                }
            }
        }

        private string battery_cell4_volltage;
        public string Battery_cell4_volltage
        {
            get => battery_cell4_volltage;
            set
            {
                battery_cell4_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell4_volltage));
                }
            }
        }

        private string battery_cell5_volltage;
        public string Battery_cell5_volltage
        {
            get => battery_cell5_volltage;
            set
            {
                battery_cell5_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell5_volltage));
                }
            }
        }

        private string battery_cell6_volltage;
        public string Battery_cell6_volltage
        {
            get => battery_cell6_volltage;
            set
            {
                battery_cell6_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell6_volltage));
                }
            }
        }

        private string battery_cell7_volltage;
        public string Battery_cell7_volltage
        {
            get => battery_cell7_volltage;
            set
            {
                battery_cell7_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell7_volltage));
                }
            }
        }

        private string battery_cell8_volltage;
        public string Battery_cell8_volltage
        {
            get => battery_cell8_volltage;
            set
            {
                battery_cell8_volltage = value;
                if (value != null)
                {
                    On_property_changed(nameof(Battery_cell8_volltage));
                }
            }
        }

        /// <summary>
        /// Set from battery_state on each telemetry event. It stays Disable until the first event
        /// gets that far.
        /// </summary>
        private ComponentState state;
        public ComponentState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                On_property_changed(nameof(State));
            }
        }

        /// <summary>
        /// The visibility fields below start at Visibility.Visible, the enum's default. So before
        /// any robot-change event, every row is shown except the percent row that the constructor
        /// collapses.
        /// </summary>
        private Visibility max_battery_capacity_visibility;
        public Visibility Max_battery_capacity_visibility
        {
            get
            {
                return max_battery_capacity_visibility;
            }
            set
            {
                max_battery_capacity_visibility = value;
                On_property_changed(nameof(Max_battery_capacity_visibility));
            }
        }

        private Visibility actual_battery_capacity_visibility;
        public Visibility Actual_battery_capacity_visibility
        {
            get
            {
                return actual_battery_capacity_visibility;
            }
            set
            {
                actual_battery_capacity_visibility = value;
                On_property_changed(nameof(Actual_battery_capacity_visibility));
            }
        }

        private Visibility battery_current_visibility;
        public Visibility Battery_current_visibility
        {
            get
            {
                return battery_current_visibility;
            }
            set
            {
                battery_current_visibility = value;
                On_property_changed(nameof(Battery_current_visibility));
            }
        }

        private Visibility battery_percent_visibility;
        public Visibility Battery_percent_visibility
        {
            get
            {
                return battery_percent_visibility;
            }
            set
            {
                battery_percent_visibility = value;
                On_property_changed(nameof(Battery_percent_visibility));
            }
        }

        private Visibility battery_cells_visibility;
        public Visibility Battery_cells_visibility
        {
            get
            {
                return battery_cells_visibility;
            }
            set
            {
                battery_cells_visibility = value;
                On_property_changed(nameof(Battery_cells_visibility));
            }
        }

        /// <summary>
        /// Static layout fields shared by all instances and set in the constructor.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
            }
        }

        private static AlignmentY grid_default_background_image_alignment_y;
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
            }
        }

        private static Stretch grid_default_background_image_stretch;
        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed(nameof(Grid_default_background_image_stretch));
            }
        }

        private static TileMode grid_default_background_tile_mode;
        public TileMode Grid_default_background_image_tile_mode
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
            }
        }

        private static double grid_default_background_opacity;
        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        }

        private static string down_arrow_background;
        public string Down_arrow_background
        {
            get
            {
                return down_arrow_background;
            }
            set
            {
                down_arrow_background = value;
                On_property_changed(nameof(Down_arrow_background));
            }
        }
        /// <summary>
        /// Seeds the RS background and State Disable. The current, capacity and cell rows keep
        /// their default visibility until a robot-change event arrives.
        /// </summary>
        public BatteryViewViewModel()
        {
            // Each constructed instance attaches its own handler, and the class itself never
            // detaches it.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Border_double_click_command = new RelayCommand<object>(Border_resize, false);
            Background_image_path = "/SystemView Background/RS Battery.png";
            State = ComponentState.Disable;

            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            // The opacity comes from the GuiVariables constant imported with using static.
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            Battery_cells_absolute_voltage_visibility = Visibility.Visible;
             
            // The percent field starts hidden. Only RK makes it visible, and it is the only type
            // whose telemetry branch fills Battery_percent.
            Battery_percent_visibility = Visibility.Collapsed;

            // Stores the literal "Auto", so the first double-click takes the collapse branch of
            // Border_resize.
            Battery_border_height = "Auto";
        }

        /// <summary>
        /// Dispatches on the runtime event type. Other event types are ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }

        /// <summary>
        /// Every listed case sets all six visibility properties, so moving between these types
        /// leaves no row from the previous type showing. A type without a case changes nothing, not
        /// even the background.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                // RX collapses every optional row. This matches the telemetry handler, which has
                // no RX case and refreshes only voltage and state for it.
                case GlobalVariables.RobotType.RX:
                    Background_image_path = "/SystemView Background/RX Battery.png";
                    Battery_current_visibility = Visibility.Collapsed;
                    Max_battery_capacity_visibility = Visibility.Collapsed;
                    Actual_battery_capacity_visibility = Visibility.Collapsed; 
                    Battery_cells_visibility = Visibility.Collapsed;
                    Battery_cells_absolute_voltage_visibility = Visibility.Collapsed;               
                    Battery_percent_visibility = Visibility.Collapsed;
                    break;
                case GlobalVariables.RobotType.RS:
                    Background_image_path = "/SystemView Background/RS Battery.png";
                    Battery_current_visibility = Visibility.Visible;
                    Max_battery_capacity_visibility = Visibility.Visible;
                    Actual_battery_capacity_visibility = Visibility.Visible;
                    // For RS the cell voltages stay visible at any configuration. The
                    // configuration below is read only when this event arrives, so a later
                    // configuration change shows up only after the next robot-change event.
                    Battery_cells_visibility = Visibility.Visible;
                    // The absolute cell-voltage row is shown for RS only when the robot
                    // configuration is 3 or higher. For example, configuration 2 hides it and
                    // configuration 3 shows it.
                    Battery_cells_absolute_voltage_visibility = Manager.Get_robot_configuration() >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    Battery_percent_visibility = Visibility.Collapsed;
                    break;
                // RC sets the same rows as RS; only the configuration threshold for the absolute
                // row differs.
                case GlobalVariables.RobotType.RC:
                    Background_image_path = "/SystemView Background/RC Battery.png";
                    Battery_current_visibility = Visibility.Visible;
                    Max_battery_capacity_visibility = Visibility.Visible;
                    Actual_battery_capacity_visibility = Visibility.Visible;
                    Battery_cells_visibility = Visibility.Visible;
                    // For RC the threshold is 4 instead of 3, so configuration 3 hides the row
                    // here while it would show it for RS.
                    Battery_cells_absolute_voltage_visibility = Manager.Get_robot_configuration() >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    Battery_percent_visibility = Visibility.Collapsed;
                    break;
                case GlobalVariables.RobotType.RK:
                    Background_image_path = "/SystemView Background/RK Battery.png";
                    // RK keeps current and actual capacity visible, the two values its telemetry
                    // branch fills besides the percent.
                    Battery_current_visibility = Visibility.Visible;
                    // RK hides max capacity and the cells, which matches its telemetry branch.
                    // That branch reads neither battery_capacity_max nor any cell key.
                    Max_battery_capacity_visibility = Visibility.Collapsed;
                    Actual_battery_capacity_visibility = Visibility.Visible;
                    Battery_cells_visibility = Visibility.Collapsed;
                    Battery_cells_absolute_voltage_visibility = Visibility.Collapsed;
                    Battery_percent_visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Reads voltage and state for every robot type, then adds type-specific fields. A missing
        /// dictionary key or a bad index throws into the catch, which hands the exception to
        /// Manager.Catch_exception. Values assigned before the failure stay updated.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Read once into a local so that the switch below works on a single value.
                GlobalVariables.RobotType connected_robot_type = Connected_robot_type;
                // Copies the event's response list into a new collection before indexing into it.
                ObservableCollection<GlobalVariables.ResponseInfoType> response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                // Position of the telemetry message inside the response list, as Manager resolves
                // it for the robot device type.
                int response_index = Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot);
                Dictionary<string, int> telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                long[] battery_cells = new long[8];

                // The parameter is converted to double and then truncated toward zero to long
                // before formatting, so a value of 12.9 would become 12.
                Battery_voltage = GlobalFunctions.Convert_robot_voltage_to_string((long) (double) response_info[response_index].api_parameters[telemetry_dictionary["battery_voltage"]].parameter);
                Battery_state = GlobalFunctions.Convert_robot_batery_state_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_state"]].parameter);

                // State is set before the type switch, so it still updates when a later key lookup
                // fails. A battery_state above 2, such as 3, gives Enable; 2 or below, such as 0,
                // gives Error.
                if(response_info[response_index].api_parameters[telemetry_dictionary["battery_state"]].parameter > 2)
                    State = ComponentState.Enable;
                else
                    State = ComponentState.Error;

                // RS and RC share one branch. RX has no case, so for RX only voltage and state are
                // refreshed, and the other rows keep their last values while collapsed.
                switch (connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                    case GlobalVariables.RobotType.RC:
                        // Maximum and actual capacity use the same converter with different second
                        // arguments, 10 and 1000. Keep each argument with its own key when
                        // editing.
                        Battery_max_capacity = GlobalFunctions.Convert_robot_capacity_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_capacity_max"]].parameter, 10);
                        Battery_actual_capacity = GlobalFunctions.Convert_robot_capacity_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_capacity"]].parameter, 1000);
                        Battery_current = GlobalFunctions.Convert_robot_current_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_current"]].parameter);

                        // With the checkbox on, the handler reads the
                        // battery_cell_N_absolute_voltage keys; with it off, it reads
                        // battery_cell_N_voltage. Whichever set matches the checkbox must exist in
                        // the dictionary, or the first missing cell stops the update at that cell.
                        if(Battery_cells_absolute_voltage_checkbox)
                        {
                            Battery_cell1_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_1_absolute_voltage"]].parameter);
                            Battery_cell2_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_2_absolute_voltage"]].parameter);
                            Battery_cell3_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_3_absolute_voltage"]].parameter);
                            Battery_cell4_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_4_absolute_voltage"]].parameter);
                            Battery_cell5_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_5_absolute_voltage"]].parameter);
                            Battery_cell6_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_6_absolute_voltage"]].parameter);
                            Battery_cell7_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_7_absolute_voltage"]].parameter);
                            Battery_cell8_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_8_absolute_voltage"]].parameter);
                        }
                        else
                        {
                            Battery_cell1_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_1_voltage"]].parameter);
                            Battery_cell2_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_2_voltage"]].parameter);
                            Battery_cell3_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_3_voltage"]].parameter);
                            Battery_cell4_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_4_voltage"]].parameter);
                            Battery_cell5_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_5_voltage"]].parameter);
                            Battery_cell6_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_6_voltage"]].parameter);
                            Battery_cell7_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_7_voltage"]].parameter);
                            Battery_cell8_volltage = GlobalFunctions.Convert_robot_voltage_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_cell_8_voltage"]].parameter);
                        }
                        break;
                    case GlobalVariables.RobotType.RK:
                        // Actual capacity and current use the same conversions as the RS/RC
                        // branch.
                        Battery_actual_capacity = GlobalFunctions.Convert_robot_capacity_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_capacity"]].parameter, 1000);
                        Battery_current = GlobalFunctions.Convert_robot_current_to_string(response_info[response_index].api_parameters[telemetry_dictionary["battery_current"]].parameter);
                        // The raw parameter text gets a percent sign appended, so a value of 57
                        // shows as "57%".
                        Battery_percent = response_info[response_index].api_parameters[telemetry_dictionary["battery_percent"]].parameter.ToString() + "%";
                        break;
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any lookup or converter above end up here, and no property is
                // rolled back.
                Manager.Catch_exception(exception);
            }
        }

        /// <summary>
        /// Toggles on the stored field. "Auto" becomes MIN_BORDER_HEIGHT, and any other value,
        /// including that minimum, returns to "Auto". The command argument is not read.
        /// </summary>
        private void Border_resize(object name)
        {
            if (battery_border_height == "Auto")
                Battery_border_height = MIN_BORDER_HEIGHT;
            else
                Battery_border_height = "Auto";
        }
    }
}
