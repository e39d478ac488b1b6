/*
 * Holds the configuration panel's display state in one shared view model: serial numbers, software
 * and hardware versions, the robot clock and the wire signal type. The constructor subscribes to
 * the publisher, and Process_event_core routes four event types to their handlers. The
 * robot-change handler decides which rows are visible. The telemetry handler fills versions and,
 * for RX and RK, the clock. The EEPROM-string handler fills the serial numbers, and the
 * robot-configuration handler shows or hides the wire signal row. For RK, both the telemetry
 * handler and the robot-configuration handler write Wire_signal_type, so the event handled last
 * decides the text.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using System;
using System.Windows;
using System.Windows.Media;
using Server.Events;
using System.Collections.Generic;
using static Server.GlobalVariables;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ZALVEFEN
{
    public class ConfigurationViewViewModel : ViewModelBase
    {
        #region singleton
        /// <summary>
        /// Volatile together with the double-checked lock below, so only one instance is created
        /// through Instance, and a thread that reads a non-null reference sees it fully
        /// constructed.
        /// </summary>
        private static volatile ConfigurationViewViewModel instance;
        private static readonly object lockObj = new object();

        public static ConfigurationViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one was waiting.
                        if (instance == null)
                        {
                            instance = new ConfigurationViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Members

        /// <summary>
        /// Holds "Auto" or GuiVariables.MIN_BORDER_HEIGHT; Border_resize reads this field directly,
        /// so the getter's null fallback does not affect the toggle.
        /// </summary>
        private string configuration_border_height;
        /// <summary>
        /// Disable from the constructor. Each telemetry event that reads the common fields without
        /// an exception sets it to Enable, and nothing shown here sets it back.
        /// </summary>
        private GuiVariables.ComponentState state;

        private string robot_serial_number;
        private string mainboard_serial_number;

        private string mainboard_version;
        private string model;
        private string software_id;
        private string software_test_version;
        private string hardware_version;
        private string robot_date_time;
        private string robot_configuration;

        /// <summary>
        /// Ui_app_version and Ble_version are filled only by the RK telemetry branch, from the
        /// robot-configuration message, and their setters notify even on null.
        /// </summary>
        private string ui_app_version;
        private string ble_version;
        /// <summary>
        /// Filled for RX from the telemetry message and for RK from the robot-configuration
        /// message.
        /// </summary>
        private string copro_Software_id;
        private string copro_Software_test_version;

        /// <summary>
        /// Written by both the RK telemetry branch and Handle_robot_configuration_event, so the
        /// value depends on which of these two events was handled last.
        /// </summary>
        private string wire_signal_type;

        private Visibility wire_signal_type_visibility;
        private Visibility robot_date_time_visibility;
        private Visibility copro_data_visibility;
        /// <summary>
        /// Visible only after a robot-change event for RK; every other robot type collapses it.
        /// </summary>
        private Visibility rk_visibility;

        private string background_image_path;
        /// <summary>
        /// These five background settings are static and shared by every instance of this class;
        /// only the instance whose setter ran raises the notification.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;
        #endregion
        #region Commends

        /// <summary>
        /// Bound to the border's double-click; each execution runs Border_resize.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }
        #endregion
        #region Properties

        public string Configuration_border_height
        {
            get
            {
                if (configuration_border_height == null)
                {
                    // A null field reads as "Auto", so a binding always gets a usable height.
                    return "Auto";
                }
                else
                    return configuration_border_height;
            }
            set
            {
                configuration_border_height = value;
                On_property_changed("Configuration_border_height");
            }
        }

        public GuiVariables.ComponentState State
        {
            get
            {
                return state;
            }

            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        public string Robot_serial_number
        {
            get
            {
                return robot_serial_number;
            }

            set
            {
                robot_serial_number = value;
                // A null value is stored but not notified, so the view keeps showing the earlier
                // text. The string setters here that check for null behave this way, while
                // Ui_app_version and Ble_version notify every time.
                if (value != null)
                {
                    On_property_changed("Robot_serial_number");
                }
            }
        }

        public string Mainboard_serial_number
        {
            get
            {
                return mainboard_serial_number;
            }

            set
            {
                mainboard_serial_number = value;
                if (value != null)
                {
                    On_property_changed("Mainboard_serial_number");
                }
            }
        }

        public string Mainboard_version
        {
            get
            {
                return mainboard_version;
            }

            set
            {
                mainboard_version = value;
                if (value != null)
                {
                    On_property_changed("Mainboard_version");
                }
            }
        }

        public string Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
                if (value != null)
                {
                    On_property_changed("Model");
                }
            }
        }

        public string Software_id
        {
            get
            {
                return software_id;
            }

            set
            {
                software_id = value;
                if (value != null)
                {
                    On_property_changed("Software_id");
                }
            }
        }

        public string Software_test_version
        {
            get
            {
                return software_test_version;
            }

            set
            {
                software_test_version = value;
                if (value != null)
                {
                    On_property_changed("Software_test_version");
                }
            }
        }

        public string Hardware_version
        {
            get
            {
                return hardware_version;
            }

            set
            {
                hardware_version = value;
                if (value != null)
                {
                    On_property_changed("Hardware_version");
                }
            }
        }

        public string Robot_date_time
        {
            get
            {
                return robot_date_time;
            }

            set
            {
                robot_date_time = value;
                if (value != null)
                {
                    On_property_changed("Robot_date_time");
                }
            }
        }

        public string Robot_configuration
        {
            get
            {
                return robot_configuration;
            }

            set
            {
                robot_configuration = value;
                if (value != null)
                {
                    On_property_changed("Robot_configuration");
                }
            }
        }

        public string Ui_app_version
        {
            get
            {
                return ui_app_version;
            }
            set
            {
                ui_app_version = value;
                On_property_changed("Ui_app_version");
            }
        }

        public string Ble_version
        {
            get
            {
                return ble_version;
            }
            set
            {
                ble_version = value;
                On_property_changed("Ble_version");
            }
        }

        public string Copro_Software_id
        {
            get
            {
                return copro_Software_id;
            }
            set
            {
                copro_Software_id = value;
                if (value != null)
                {
                    On_property_changed("Copro_Software_id");
                }
            }
        }

        public string Copro_Software_test_version
        {
            get
            {
                return copro_Software_test_version;
            }
            set
            {
                copro_Software_test_version = value;
                if (value != null)
                {
                    On_property_changed("Copro_Software_test_version");
                }
            }
        }

        public string Wire_signal_type
        {
            get
            {
                return wire_signal_type;
            }

            set
            {
                wire_signal_type = value;
                if (value != null)
                {
                    On_property_changed("Wire_signal_type");
                }
            }
        }

        public Visibility Wire_signal_type_visibility
        {
            get
            {
                return wire_signal_type_visibility;
            }

            set
            {
                wire_signal_type_visibility = value;
                On_property_changed("Wire_signal_type_visibility");
            }
        }

        public Visibility Robot_date_time_visibility
        {
            get
            {
                return robot_date_time_visibility;
            }

            set
            {
                robot_date_time_visibility = value;
                On_property_changed("Robot_date_time_visibility");
            }
        }

        public Visibility Copro_data_visibility
        {
            get
            {
                return copro_data_visibility;
            }

            set
            {
                copro_data_visibility = value;
                On_property_changed("Copro_data_visibility");
            }
        }

        public Visibility Rk_visibility
        {
            get
            {
                return rk_visibility;
            }

            set
            {
                rk_visibility = value;
                On_property_changed("Rk_visibility");
            }
        }

        public string Background_image_path
        {
            get
            {
                return background_image_path;
            }

            set
            {
                background_image_path = value;
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }

            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }

            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }

        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }

            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }

        public TileMode Grid_default_background_image_tile_mode
        {
            get
            {
                return grid_default_background_tile_mode;
            }

            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }

        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }

            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }
        #endregion

        /// <summary>
        /// Starts Disabled with the RS background, an "Auto" height and the four optional rows
        /// collapsed, so nothing robot-specific shows until robot-change and robot-configuration
        /// events arrive.
        /// </summary>
        public ConfigurationViewViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // No can-execute check is supplied, so the command always runs Border_resize.
            Border_double_click_command = new RelayCommand<object>(Border_resize, false);
            Background_image_path = "/SystemView Background/RS Configuration.png";
            State = GuiVariables.ComponentState.Disable;
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            Configuration_border_height = "Auto";
            Wire_signal_type_visibility = System.Windows.Visibility.Collapsed;
            Robot_date_time_visibility = System.Windows.Visibility.Collapsed;
            Copro_data_visibility = System.Windows.Visibility.Collapsed;
            Rk_visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Dispatches on the runtime type of the event; any type other than the four below is
        /// ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            #region TelemetryResponseEvent
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            #endregion
            #region EepromStringResponseEvent
            else if (event_to_process is EepromStringResponseEvent)
            {
                Handle_eeprom_string_response_event(event_to_process as EepromStringResponseEvent);
            }
            #endregion
            #region ConnectedRobotChangeEvent
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                // Robot-change events drive row visibility and the background only. The wire
                // signal row is left to the RobotConfigurationEvent branch.
                Handle_connected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            #endregion
            #region RobotConfigurationEvent
            else if (event_to_process is RobotConfigurationEvent)
            {
                Handle_robot_configuration_event(event_to_process as RobotConfigurationEvent);
            }
            #endregion
        }

        /// <summary>
        /// Uses the event's robot type; a type with no case changes nothing. RS and RC collapse the
        /// coprocessor and clock rows, RX shows them, and RK shows them along with the RK-only
        /// rows. Wire_signal_type_visibility is not touched here.
        /// </summary>
        public void Handle_connected_robot_change_event(ConnectedRobotChangeEvent connected_robot_change_event)
        {
            switch (connected_robot_change_event.Robot_type)
            {
                #region GlobalVariables.RobotType.RS:
                case RobotType.RS:
                    {
                        Copro_data_visibility = System.Windows.Visibility.Collapsed;
                        Robot_date_time_visibility = System.Windows.Visibility.Collapsed;
                        Background_image_path = "/SystemView Background/RS Configuration.png";
                        Rk_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RC:
                case RobotType.RC:
                    {
                        Copro_data_visibility = System.Windows.Visibility.Collapsed;
                        Robot_date_time_visibility = System.Windows.Visibility.Collapsed;
                        Background_image_path = "/SystemView Background/RC Configuration.png";
                        Rk_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RX:
                case RobotType.RX:
                    {
                        Copro_data_visibility = System.Windows.Visibility.Visible;
                        Robot_date_time_visibility = System.Windows.Visibility.Visible;
                        Background_image_path = "/SystemView Background/RX Configuration.png";
                        Rk_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RK:
                case RobotType.RK:
                    {
                        Copro_data_visibility = System.Windows.Visibility.Visible;
                        Robot_date_time_visibility = System.Windows.Visibility.Visible;
                        Background_image_path = "/SystemView Background/RK Configuration.png";
                        Rk_visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                #endregion
            }
        }

        /// <summary>
        /// handle eeprom string response event
        /// </summary>
        /// <param name="eeprom_string_response_event">event to handle</param>
        public void Handle_eeprom_string_response_event(EepromStringResponseEvent eeprom_string_response_event)
        {
            // Fixed position of the EEPROM-string message in Response_info. Unlike the telemetry
            // handler, this position is not looked up through Manager.
            int string_counter_index = 9;

            // Maps each string name to its position in that message's api_parameters.
            Dictionary<string, int> eeprom_string_dictionary = eeprom_string_response_event.Eeprom_string_dictionary;

            ObservableCollection<ResponseInfoType> Response_info = new ObservableCollection<ResponseInfoType>(eeprom_string_response_event.Response_info);
            // Partial results are not shown: unless the event reports that every string was
            // returned, all three fields show "*****".
            if (eeprom_string_response_event.All_strings_returned)
            {
                // Neither this handler nor Process_event_core has a try/catch, so a missing name
                // or a short list throws out of the handler instead of being logged through
                // Manager.Catch_exception.
                Robot_serial_number = Response_info[string_counter_index].api_parameters[eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string.ToString();
                Mainboard_serial_number = Response_info[string_counter_index].api_parameters[eeprom_string_dictionary["API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER"]].parameter_string.ToString();
                // When the serial number equals this fixed string, it is replaced with an empty
                // string; the setter raises a notification for both assignments.
                if (Mainboard_serial_number == "ÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿ")
                    Mainboard_serial_number = "";
                Mainboard_version = Response_info[string_counter_index].api_parameters[eeprom_string_dictionary["API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME"]].parameter_string.ToString();
            }
            else
            {
                Robot_serial_number = "*****";
                Mainboard_serial_number = "*****";
                Mainboard_version = "*****";
            }
        }

        /// <summary>
        /// handle telemetry response event
        /// </summary>
        /// <param name="telemetry_response_event">event to handle</param>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the responses into a new collection. index is used as the telemetry
                // message's position, and the dictionary maps each telemetry name to its position
                // in that message's api_parameters.
                ObservableCollection<ResponseInfoType> Response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int index = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);

                Dictionary<string, int> telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Each lookup throws if its name is missing. The outer catch then logs the
                // exception, and every field after the failing one, including State, keeps its old
                // value.
                Model = GlobalFunctions.Convert_robot_software_version_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["model_id"]].parameter);

                // A parameter of 255 gives an empty test version; any other value gives its
                // decimal text.
                Software_test_version = Response_info[index].api_parameters[telemetry_data_dictionary["software_version_test_id"]].parameter == 255 ?
                    "" :
                    Response_info[index].api_parameters[telemetry_data_dictionary["software_version_test_id"]].parameter.ToString();

                // Built after Software_test_version and reuses it: version 12 with test 3 gives
                // "12.3", and version 12 with test 255 gives "12.".
                Software_id = Response_info[index].api_parameters[telemetry_data_dictionary["software_version_id"]].parameter.ToString() + "." + Software_test_version;
                Hardware_version = Response_info[index].api_parameters[telemetry_data_dictionary["hardware_version_id"]].parameter.ToString();

                // Reached only when all the common fields above were read without an exception.
                State = GuiVariables.ComponentState.Enable;

                // Branches on the connected robot type, not on anything in the event. RS and RC
                // need nothing beyond the common fields.
                switch (Connected_robot_type)
                {
                    //RS, RC
                    case RobotType.RS:
                    case RobotType.RC:
                        {
                            break;
                        }

                    //RX
                    case RobotType.RX:
                        {
                            // The inner try keeps a failure in the coprocessor or clock fields
                            // away from the outer catch. State stays Enable, only Robot_date_time
                            // becomes "Not Set", and any coprocessor field assigned before the
                            // failure keeps its new value.
                            try
                            {
                                Copro_Software_id = Response_info[index].api_parameters[telemetry_data_dictionary["coprocessor_software_version"]].parameter.ToString();
                                Copro_Software_test_version = Response_info[index].api_parameters[telemetry_data_dictionary["coprocessor_software_version_test_id"]].parameter.ToString();

                                // date is a day count added to the base date below, and time is a
                                // second count added on top of that.
                                double date = Response_info[index].api_parameters[telemetry_data_dictionary["get_robot_current_date"]].parameter;
                                double time = Response_info[index].api_parameters[telemetry_data_dictionary["get_robot_current_rtc_time"]].parameter;

                                // The same base-plus-days value is built three times: once for the
                                // date text, once for the weekday and once with the seconds added
                                // for the clock. A count that pushes the value outside DateTime's
                                // range makes AddDays or AddSeconds throw, and the catch turns
                                // that into "Not Set".
                                DateTime time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                // In a .NET custom format "/" is the current culture's date
                                // separator, so the separator follows the machine's culture.
                                string convert_date = time_to_convert.ToString("dd/MM/yy");

                                time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                // Keeps the first three letters of the enum's weekday name; for
                                // example, Wednesday becomes "Wed".
                                string convert_day = time_to_convert.DayOfWeek.ToString().Remove(3);

                                time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                time_to_convert = time_to_convert.AddSeconds(time);
                                // A time of 45000 adds 12 h 30 min and gives "12:30". Seconds past
                                // a full day would move this value to the next day, but the date
                                // and weekday strings were taken before the seconds were added.
                                string convert_time = time_to_convert.ToString("HH:mm");

                                // The final text is ordered date, then time, then weekday, with
                                // single spaces between them.
                                Robot_date_time = convert_date + " " + convert_time + " " + convert_day;

                            }
                            catch
                            {
                                Robot_date_time = "Not Set";
                            }
                            break;
                        }

                    //RK
                    case RobotType.RK:
                        {
                            try
                            {
                                // Parameter positions in the robot-configuration message come from
                                // the order of names in this enum list. That message is found
                                // through its own id, not the telemetry index; only the clock
                                // below still reads the telemetry message.
                                List<string> robot_configuration_enum_name_list = Manager.Get_enum_as_list("RobotConfigurationParameters", false);
                                Ui_app_version = Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[robot_configuration_enum_name_list.IndexOf("UI_software_id")].parameter.ToString();
                                Ble_version = Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[robot_configuration_enum_name_list.IndexOf("BLE_software_id")].parameter.ToString();
                                Copro_Software_id = Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[robot_configuration_enum_name_list.IndexOf("Monitor_release_id")].parameter.ToString();
                                Copro_Software_test_version = Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[robot_configuration_enum_name_list.IndexOf("Monitor_test_id")].parameter.ToString();

                                // Sets Wire_signal_type from the configuration message.
                                // Handle_robot_configuration_event sets the same property from the
                                // EEPROM parameter, so the event handled last decides the text.
                                Wire_signal_type = GlobalFunctions.Convert_robot_wire_signal_type_to_string(Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[robot_configuration_enum_name_list.IndexOf("Wire_signal_type")].parameter);

                                // Same clock conversion as the RX branch. A failure anywhere in
                                // this block, including the configuration-message reads above,
                                // sets only Robot_date_time to "Not Set".
                                double date = Response_info[index].api_parameters[telemetry_data_dictionary["get_robot_current_date"]].parameter;
                                double time = Response_info[index].api_parameters[telemetry_data_dictionary["get_robot_current_rtc_time"]].parameter;

                                DateTime time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                string convert_date = time_to_convert.ToString("dd/MM/yy");

                                time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                string convert_day = time_to_convert.DayOfWeek.ToString().Remove(3);

                                time_to_convert = new DateTime(2000, 1, 1);
                                time_to_convert = time_to_convert.AddDays(date);
                                time_to_convert = time_to_convert.AddSeconds(time);
                                string convert_time = time_to_convert.ToString("HH:mm");

                                Robot_date_time = convert_date + " " + convert_time + " " + convert_day;

                            }
                            catch
                            {
                                Robot_date_time = "Not Set";
                            }
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                Manager.Catch_exception(exc, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Shows the configuration number as text and decides the wire signal row from the event's
        /// own robot type and configuration value. A type with no case changes only
        /// Robot_configuration.
        /// </summary>
        private void Handle_robot_configuration_event(RobotConfigurationEvent robot_configuration_event)
        {
            Robot_configuration = robot_configuration_event.Robot_configuration.ToString();
            switch (robot_configuration_event.Robot_type)
            {
                case RobotType.RS:
                    {
                        // RS shows the wire signal only when its configuration value is 3 or
                        // higher, and RC only when it is 4 or higher. Below those thresholds the
                        // row is collapsed, so an earlier robot's wire signal type is not shown.
                        if (robot_configuration_event.Robot_configuration >= 3)
                        {
                            Wire_signal_type_visibility = System.Windows.Visibility.Visible;
                            // The value is read from the robot's EEPROM parameter, whose position
                            // is found from its enum name and cast to short. The value is
                            // refreshed only while the row is shown; when the row is collapsed,
                            // the earlier text stays in the property.
                            Wire_signal_type = GlobalFunctions.Convert_robot_wire_signal_type_to_string(Manager.Get_robot_eeprom_parameter_value_by_index((short)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID"), false));
                        }
                        else
                            Wire_signal_type_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                case RobotType.RC:
                    {
                        // For example, configuration 3 collapses the row on RC, while the same
                        // value shows it on RS.
                        if (robot_configuration_event.Robot_configuration >= 4)
                        {
                            Wire_signal_type_visibility = System.Windows.Visibility.Visible;
                            Wire_signal_type = GlobalFunctions.Convert_robot_wire_signal_type_to_string(Manager.Get_robot_eeprom_parameter_value_by_index((short)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID"), false));
                        }
                        else
                            Wire_signal_type_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                case RobotType.RX:
                    {
                        // RX and RK show the row and refresh its value for every configuration
                        // value.
                        Wire_signal_type_visibility = System.Windows.Visibility.Visible;
                        Wire_signal_type = GlobalFunctions.Convert_robot_wire_signal_type_to_string(Manager.Get_robot_eeprom_parameter_value_by_index((short)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID"), false));
                        break;
                    }
                case RobotType.RK:
                    {
                        Wire_signal_type_visibility = System.Windows.Visibility.Visible;
                        Wire_signal_type = GlobalFunctions.Convert_robot_wire_signal_type_to_string(Manager.Get_robot_eeprom_parameter_value_by_index((short)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID"), false));
                        break;
                    }
            }
        }

        /// <summary>
        /// Toggles the height: when the field holds "Auto" it becomes
        /// GuiVariables.MIN_BORDER_HEIGHT, and any other value, including null, becomes "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (configuration_border_height == "Auto")
                Configuration_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Configuration_border_height = "Auto";
        }
    }
}
