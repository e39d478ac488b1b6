/*
 * Holds the charging panel's display state in one shared view model that the view binds to. The
 * constructor subscribes to the publisher's custom event, and Process_event_core routes each event
 * by its runtime type. A robot-change event picks the background image and which rows are shown. A
 * telemetry event refreshes the charge readings, the panel State and the shared Robot_in_charge
 * flag, reading each value by name through the event's dictionary into one message's parameter
 * list. A double-click command toggles the panel height between "Auto" and a minimum height.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using static Server.GlobalVariables;
using System;
using System.Windows;
using System.Windows.Media;
using Server.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ZALVEFEN
{
    public class ChargingViewViewModel : ViewModelBase
    {
        #region singleton
        /// <summary>
        /// Volatile together with the double-checked lock below, so a thread that reads a non-null
        /// reference sees a fully constructed instance, and only one instance is created through
        /// Instance even when several threads ask at once.
        /// </summary>
        private static volatile ChargingViewViewModel instance;
        private static readonly object lockObj = new object();

        public static ChargingViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one was waiting for the lock.
                        if (instance == null)
                        {
                            instance = new ChargingViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Holds "Auto" or GuiVariables.MIN_BORDER_HEIGHT once Border_resize has run; Border_resize
        /// compares this field directly, not the property, so the getter's null fallback does not
        /// apply there.
        /// </summary>
        private string charging_border_height;
        private string charging_charge_voltage;
        private string charging_charge_current;
        private string charging_charge_pwm;
        private string charging_charge_stage;
        private string charging_charge_source;
        private bool? charging_cell_volt_balance;
        private GuiVariables.ComponentState charging_state;
        private Visibility charging_source_visibility;
        private Visibility charging_volt_balance_visibility;
        private Visibility battery_capacity_returend_visibility;

        private string background_image_path;
        /// <summary>
        /// These five background settings are static, so every instance of this class shares them,
        /// but the change notification is raised only by the instance whose setter ran.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;
        private string battery_returend;
        #endregion
        #region Commends

        /// <summary>
        /// Bound to the border's double-click and created in the constructor; each execution runs
        /// Border_resize.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }
        #endregion
        #region Properties

        public string Charging_border_height
        {
            get
            {
                // A null field, for example after the property is set to null, reads as "Auto", so
                // a binding always gets a usable height.
                if (charging_border_height == null)
                {
                    return "Auto";
                }
                else
                    return charging_border_height;
            }
            set
            {
                charging_border_height = value;
                On_property_changed("Charging_border_height");
            }
        }

        public string Charging_charge_voltage
        {
            get
            {
                return charging_charge_voltage;
            }

            set
            {
                charging_charge_voltage = value;
                // A null value is still stored, but no change notification is raised, so a bound
                // view keeps showing the earlier text; the other string setters in this class that
                // check for null follow the same rule.
                if (value != null)
                {
                    On_property_changed("Charging_charge_voltage");
                }
            }
        }

        public string Charging_charge_current
        {
            get
            {
                return charging_charge_current;
            }

            set
            {
                charging_charge_current = value;
                if (value != null)
                {
                    On_property_changed("Charging_charge_current");
                }
            }
        }

        public string Charging_charge_pwm
        {
            get
            {
                return charging_charge_pwm;
            }

            set
            {
                charging_charge_pwm = value;
                if (value != null)
                {
                    On_property_changed("Charging_charge_pwm");
                }
            }
        }

        public string Charging_charge_stage
        {
            get
            {
                return charging_charge_stage;
            }

            set
            {
                charging_charge_stage = value;
                if (value != null)
                {
                    On_property_changed("Charging_charge_stage");
                }
            }
        }

        public string Charging_charge_source
        {
            get
            {
                return charging_charge_source;
            }

            set
            {
                charging_charge_source = value;
                if (value != null)
                {
                    On_property_changed("Charging_charge_source");
                }
            }
        }

        public bool? Charging_cell_volt_balance
        {
            get
            {
                return charging_cell_volt_balance;
            }

            set
            {
                charging_cell_volt_balance = value;
                // Unlike the string properties, this setter notifies even on null. Only the RS and
                // RC telemetry branch assigns it, so for RX and RK it keeps whatever value it last
                // had.
                On_property_changed("Charging_cell_volt_balance");
            }
        }

        public GuiVariables.ComponentState State
        {
            get
            {
                return charging_state;
            }

            set
            {
                // Set to Disable by the constructor and to Enable, Error or Work by each telemetry
                // event that gets as far as the charge-stage test.
                charging_state = value;
                On_property_changed("State");
            }
        }

        public Visibility Charging_source_visibility
        {
            get
            {
                return charging_source_visibility;
            }

            set
            {
                charging_source_visibility = value;
                On_property_changed("Charging_source_visibility");
            }
        }

        public Visibility Charging_volt_balance_visibility
        {
            get
            {
                return charging_volt_balance_visibility;
            }

            set
            {
                charging_volt_balance_visibility = value;
                On_property_changed("Charging_volt_balance_visibility");
            }
        }

        public Visibility Battery_capacity_returend_visibility
        {
            get
            {
                return battery_capacity_returend_visibility;
            }

            set
            {
                battery_capacity_returend_visibility = value;
                On_property_changed("Battery_capacity_returend_visibility");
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

        public string Battery_returend
        {
            get
            {
                return battery_returend;
            }

            set
            {
                battery_returend = value;
                if (value != null)
                {
                    On_property_changed("Battery_returend");
                }
            }
        }
        #endregion

        /// <summary>
        /// The panel starts Disabled with the RS background and an "Auto" height. The three
        /// visibility fields keep their default value, Visible, until a robot-change event sets
        /// them.
        /// </summary>
        public ChargingViewViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;
            State = GuiVariables.ComponentState.Disable;
            // No can-execute check is supplied, so the double-click always toggles the height.
            Border_double_click_command = new RelayCommand<object>(Border_resize, false);
            Background_image_path = "/SystemView Background/RS Charging.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            Charging_border_height = "Auto";
        }

        /// <summary>
        /// Dispatches on the runtime type of the event; events of any other type fall through with
        /// no effect.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            #region TelemetryResponseEvent
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            #endregion
            #region ConnectedRobotChangeEvent
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            #endregion
        }

        /// <summary>
        /// Uses only the robot type carried by the event; a type with no case leaves the image and
        /// all three visibilities unchanged. RS and RC show the source, cell-balance and
        /// returned-capacity rows, and RX and RK collapse them, which matches the values the
        /// telemetry handler fills for each type.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                #region GlobalVariables.RobotType.RS:
                case RobotType.RS:
                    {
                        Background_image_path = "/SystemView Background/RS Charging.png";
                        Charging_source_visibility = System.Windows.Visibility.Visible;
                        Charging_volt_balance_visibility = System.Windows.Visibility.Visible;
                        Battery_capacity_returend_visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RC:
                case RobotType.RC:
                    {
                        Background_image_path = "/SystemView Background/RC Charging.png";
                        Charging_source_visibility = System.Windows.Visibility.Visible;
                        Charging_volt_balance_visibility = System.Windows.Visibility.Visible;
                        Battery_capacity_returend_visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RX:
                case RobotType.RX:
                    {
                        Background_image_path = "/SystemView Background/RX Charging.png";
                        Charging_source_visibility = System.Windows.Visibility.Collapsed;
                        Charging_volt_balance_visibility = System.Windows.Visibility.Collapsed;
                        Battery_capacity_returend_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                #endregion
                #region GlobalVariables.RobotType.RK:
                case RobotType.RK:
                    {
                        Background_image_path = "/SystemView Background/RK Charging.png";
                        Charging_source_visibility = System.Windows.Visibility.Collapsed;
                        Charging_volt_balance_visibility = System.Windows.Visibility.Collapsed;
                        Battery_capacity_returend_visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                #endregion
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
                // Copies the responses into a new collection that all reads below use. index is
                // used as the position of the telemetry message in that collection, and
                // telemetry_data_dictionary maps each parameter name to its position in that
                // message's api_parameters.
                ObservableCollection<ResponseInfoType> Response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int index = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);

                Dictionary<string, int> telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Read once and reused for the stage text and the Dev suffix; the state tests
                // further down read the same parameter again.
                long charge_stage = Response_info[index].api_parameters[telemetry_data_dictionary["charge_stage"]].parameter;

                // Assignments run in order, so if a name is missing from the dictionary the lookup
                // throws and the catch below logs it. Every property assigned before that point
                // keeps its new value, and the rest keep their old ones.
                Charging_charge_voltage = GlobalFunctions.Convert_robot_voltage_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_voltage"]].parameter);
                Charging_charge_pwm = GlobalFunctions.Convert_robot_pwm_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_pwm"]].parameter);

                // Tests the connected robot type rather than anything in this event; for RK the
                // stage text is always empty.
                if (Connected_robot_type != RobotType.RK)
                    Charging_charge_stage = GlobalFunctions.Convert_robot_charge_state_to_string(charge_stage);
                else
                    Charging_charge_stage = String.Empty;

                // Dev users also see the raw number. For example, stage 4 on RS gives the
                // converted text followed by " (4)", while on RK it gives just " (4)".
                if (ViewModelBase.User_type == UserType.Dev)
                    Charging_charge_stage = Charging_charge_stage + " (" + charge_stage.ToString() + ")";

                // Cleared first so that the shared flag is true only when this update's stage is
                // above 3. Traced: stage 2 gives Enable and false, stage 3 gives Error and false,
                // and stage 5 gives Work and true.
                ViewModelBase.Robot_in_charge = false;
                if (Response_info[index].api_parameters[telemetry_data_dictionary["charge_stage"]].parameter < 3)
                    State = GuiVariables.ComponentState.Enable;
                else if (Response_info[index].api_parameters[telemetry_data_dictionary["charge_stage"]].parameter == 3)
                    State = GuiVariables.ComponentState.Error;
                else
                {
                    ViewModelBase.Robot_in_charge = true;
                    State = GuiVariables.ComponentState.Work;
                }

                // Fills the fields that differ by robot type. A type with no case gets only the
                // common fields set above.
                switch (Connected_robot_type)
                {
                    //RS and RC
                    case RobotType.RS:
                    case RobotType.RC:
                        {
                            Charging_charge_source = GlobalFunctions.Convert_robot_charge_source_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_source"]].parameter);
                            // Any non-zero parameter reads as true and zero as false.
                            Charging_cell_volt_balance = Response_info[index].api_parameters[telemetry_data_dictionary["charge_battery_cell_voltage_balance"]].parameter != 0;

                            Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_current"]].parameter);

                            // Depends on State having been set above. The capacity is converted
                            // only while State is Work, that is while the stage is above 3;
                            // otherwise the literal text "NULL" is shown.
                            if (State != GuiVariables.ComponentState.Work)
                                Battery_returend = "NULL";
                            else
                                Battery_returend = GlobalFunctions.Convert_robot_capacity_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["battery_capacity_charge"]].parameter, 10);
                            break;
                        }
                    //RX
                    case RobotType.RX:
                        {
                            // RX and RK show the current only when the PWM parameter is non-zero,
                            // otherwise "Not Set". Source, cell balance and capacity are left as
                            // they were.
                            if (Response_info[index].api_parameters[telemetry_data_dictionary["charge_pwm"]].parameter != 0)
                                Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_current"]].parameter);
                            else
                                Charging_charge_current = "Not Set";
                            break;
                        }
                    //RK
                    case RobotType.RK:
                        {
                            if (Response_info[index].api_parameters[telemetry_data_dictionary["charge_pwm"]].parameter != 0)
                                Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(Response_info[index].api_parameters[telemetry_data_dictionary["charge_current"]].parameter);
                            else
                                Charging_charge_current = "Not Set";
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                // An exception from any lookup or conversion above ends here and is passed to
                // Manager.Catch_exception with this method's name, so the event handler returns
                // normally.
                Manager.Catch_exception(exc, "Handle_telemetry_response_event");
            }
        }
        /// <summary>
        /// Toggles the height: when the field holds "Auto" it becomes
        /// GuiVariables.MIN_BORDER_HEIGHT, and any other value, including null, becomes "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (charging_border_height == "Auto")
                Charging_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Charging_border_height = "Auto";
        }
    }
}
