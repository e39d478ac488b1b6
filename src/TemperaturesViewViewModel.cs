/*
 * Backs a view panel for robot temperatures: mainboard, battery, and left and right mow. It also
 * holds per-row visibility, a background image, a collapsible height, and a state that turns to
 * Error when the raw mainboard value exceeds 100. One shared object comes from Instance, and its
 * constructor subscribes Process_event_core to the publisher. Connected-robot changes go to the
 * handler that picks the image and the visible rows, and telemetry events go to the handler that
 * fills the values. The telemetry handler decides what to read from Connected_robot_type and
 * Robot_in_charge, not from the event. The rows it fills and the rows shown therefore agree only
 * while both follow the same robot type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;


using Server.Events;
using static Server.GlobalVariables;
using Server;



namespace ZALVEFEN
{
    public class TemperaturesViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Volatile so that a thread reading it outside the lock in Instance sees a fully
        /// constructed object once it is non-null.
        /// </summary>
        private static volatile TemperaturesViewViewModel instance;
        private static readonly object lockObj = new object();

        public static TemperaturesViewViewModel Instance
        {
            get
            {
                // The double check lets only one thread construct the object on a racing first
                // access, so only one handler is attached to the publisher through Instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new TemperaturesViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        #region Properties

        /// <summary>
        /// Bound to the panel's double click; Border_resize ignores its parameter.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> Border_double_click_command { get; set; } //!< Double click even on component resize

        private string temperatures_border_height;

        public string Temperatures_border_height
        {
            get {
                // A null backing field reads back as "Auto"; Border_resize tests the field
                // directly.
                if (temperatures_border_height == null)
                {
                    return "Auto";
                }
                else
                    return temperatures_border_height;
            }

            set {
                temperatures_border_height = value;
                On_property_changed(nameof(Temperatures_border_height));
            }
        } //!< Component Height

        /// <summary>
        /// Starts as Disable from the constructor. Telemetry moves it only to Enable or Error, and
        /// nothing in this class sets it back to Disable.
        /// </summary>
        private GuiVariables.ComponentState temperatures_state;

        public GuiVariables.ComponentState State
        {
            get { return temperatures_state; }

            set {

                temperatures_state = value;
                On_property_changed(nameof(State));
            }
        }//!< Component state



        private string temperatures_left_mow;

        public string Temperatures_left_mow
        {
            get { return temperatures_left_mow; }

            set {

                temperatures_left_mow = value;


                // A null value is stored but not notified, so the view keeps the last text it
                // showed.
                if (value != null)
                {
                    On_property_changed(nameof(Temperatures_left_mow));
                }

            }
        } //!< Left Mow temperatures parameter

        private string temperatures_right_mow;

        public string Temperatures_right_mow
        {
            get { return temperatures_right_mow; }

            set {

                temperatures_right_mow = value;


                // Same null rule as Temperatures_left_mow.
                if (value != null)
                {
                    On_property_changed(nameof(Temperatures_right_mow));
                }

            }
        } //!< Right Mow temperatures parameter

        private string temperatures_battery;

        public string Temperatures_battery
        {
            get { return temperatures_battery; }

            set {

                temperatures_battery = value;


                // Same null rule: a null battery value is stored silently.
                if (value != null)
                {
                    On_property_changed(nameof(Temperatures_battery));
                }

            }
        } //!< battery temperatures parameter


        private string temperatures_mainboard;

        public string Temperatures_mainboard
        {
            get { return temperatures_mainboard; }

            set {

                temperatures_mainboard = value;


                // Same null rule: a null mainboard value is stored silently.
                if (value != null)
                {
                    On_property_changed(nameof(Temperatures_mainboard));
                }

            }
        } //!< Mainboard temperatures parameter


        /// <summary>
        /// The constructor sets none of the three visibility fields, so all start at
        /// Visibility.Visible, the enum's default value, until a connected-robot change arrives.
        /// </summary>
        private Visibility mow_temperature_visibility;

        public Visibility Mow_temperature_visibility
        {
            get { return mow_temperature_visibility; }

            set {

                mow_temperature_visibility = value;
                On_property_changed(nameof(Mow_temperature_visibility));
            }

        } //!< Mow temperature visibility


        private Visibility battery_temperature_visibility;

        public Visibility Battery_temperature_visibility
        {
            get { return battery_temperature_visibility; }

            set {
                battery_temperature_visibility = value;
                On_property_changed(nameof(Battery_temperature_visibility));
            }

        } //!< Battery temperature visibility

        /// <summary>
        /// Only the RS case shows this row; RC shows the left mow row alone.
        /// </summary>
        private Visibility mow_right_temperature_visibility;

        public Visibility Mow_right_temperature_visibility
        {
            get { return mow_right_temperature_visibility; }

            set {
                mow_right_temperature_visibility = value;
                On_property_changed(nameof(Mow_right_temperature_visibility));
            }

        } //!< Mow right visibility



        private string background_image_path;

        public string Background_image_path
        {
            get { return background_image_path; }
            set
            {
                background_image_path = value;

                if (value != null)
                {
                    On_property_changed(nameof(Background_image_path));
                }
            }
        }//!< Background image path

        /// <summary>
        /// Static, so these five image settings are shared by every object of this class.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get { return grid_default_background_image_alignment_x; }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
            }
        }
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get { return grid_default_background_image_alignment_y; }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
            }
        }
        public Stretch Grid_default_background_image_stretch
        {
            get { return grid_default_background_image_stretch; }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed(nameof(Grid_default_background_image_stretch));
            }
        }
        public TileMode Grid_default_background_image_tile_mode
        {
            get { return grid_default_background_tile_mode; }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
            }
        }
        public double Grid_default_background_image_opacity
        {
            get { return grid_default_background_opacity; }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        } //!< Component background image opacity
        #endregion


        public TemperaturesViewViewModel()
        {
            // Subscribes first; the image below is the same one the RS case of the robot-change
            // handler sets.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Border_double_click_command = new GalaSoft.MvvmLight.Command.RelayCommand<object>(Border_resize);
            Background_image_path = @"/SystemView Background/RS Temperature.png";
            // Left alignment here, where the system switch panel uses Center.
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;  //!< default
            // The temperature strings are not set here and read null until the first telemetry
            // event fills them.
            State = GuiVariables.ComponentState.Disable;
            // Border_resize relies on this literal "Auto", so the first double click shrinks the
            // panel.
            Temperatures_border_height = "Auto";
           
        }

        void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Dispatches on the event's runtime type; other event types are ignored.
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }

            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }

        }

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Each listed type sets the image and all three row visibilities together; an unlisted
            // type leaves the previous image and rows in place. The mainboard row has no
            // visibility property, so this handler never hides it.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = @"/SystemView Background/RS Temperature.png";
                    Mow_temperature_visibility = Visibility.Visible;
                    Battery_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Visible;
                    break;
                case RobotType.RC:
                    Background_image_path = @"/SystemView Background/RC Temperature.png";
                    Mow_temperature_visibility = Visibility.Visible;
                    Battery_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RX:
                    Background_image_path = @"/SystemView Background/RX Temperature.png";
                    Mow_temperature_visibility = Visibility.Collapsed;
                    Battery_temperature_visibility = Visibility.Collapsed;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RK:
                    Background_image_path = @"/SystemView Background/RK Temperature.png";
                    Mow_temperature_visibility = Visibility.Collapsed;
                    Battery_temperature_visibility = Visibility.Collapsed;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        #region TelemetryResponseEvent handlers

        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the event's response list into an indexable collection.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);

                // The telemetry message id is used as a position in response_info; an id past its
                // end throws and is logged below.
                int api_index = Manager.Get_api_message_id("Telemetry", global::Server.GlobalVariables.DeviceType.Robot);

                Dictionary<string, int> dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Read for every robot type, before the switch, so the mainboard value also
                // updates for RX and RK and for unlisted types.
                Temperatures_mainboard = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["mainboard_temperature"]].parameter);

                // Branches on the current Connected_robot_type rather than on anything in the
                // event, so the keys read follow whichever robot type is current when the
                // telemetry arrives.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                        Temperatures_battery = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["battery_temperature"]].parameter);
                        // While Robot_in_charge is true, both mow fields show "N/A" and the mow
                        // keys are not looked up. A message lacking them therefore does not throw
                        // in that state.
                        if (Robot_in_charge)
                        {
                            Temperatures_left_mow = "N/A";
                            Temperatures_right_mow = "N/A";
                        }
                        else
                        {
                            // Steps run in order: a missing "mow_right_temperature" key throws
                            // after the left value is already set, and State is then not updated
                            // for this event.
                            Temperatures_left_mow = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["mow_left_temperature"]].parameter);
                            Temperatures_right_mow = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["mow_right_temperature"]].parameter);
                        }
                        break;
                    case RobotType.RC:
                        Temperatures_battery = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["battery_temperature"]].parameter);
                        // RC reads a single "mow_temperature" key into the left field; the
                        // right field is left as it was, and its row is collapsed for this model.
                        if (Robot_in_charge)
                        {
                            Temperatures_left_mow = "N/A";
                        }
                        else
                        {
                            Temperatures_left_mow = GlobalFunctions.Convert_robot_temperature_to_string(response_info[api_index].api_parameters[dictionary["mow_temperature"]].parameter);
                        }
                        break;
                    case RobotType.RX:
                    // RX and RK update only the mainboard value, and the battery and mow fields
                    // keep what they last held. Their rows are collapsed by the robot-change
                    // handler.
                    case RobotType.RK:
                        break;
                    default:
                        break;
                }
                // The test uses the raw mainboard parameter, not the converted string: 100 gives
                // Enable and 101 gives Error. It is reached only if every lookup above succeeded.
                if(!(response_info[api_index].api_parameters[dictionary["mainboard_temperature"]].parameter > 100))
                    State = GuiVariables.ComponentState.Enable;
                else
                    State = GuiVariables.ComponentState.Error;

            }

            catch (Exception exception)
            {
                // Logged and not rethrown, so fields after the failing lookup, and State, keep
                // their previous values.
                Manager.Catch_exception(exception, "Handle_telemetry_response_event", 428, "");
            }
        }

        #endregion

        #region RelayCommand Actions

        /// <summary>
        /// Toggles the height. A field holding "Auto" becomes GuiVariables.MIN_BORDER_HEIGHT, and
        /// anything else, including null, becomes "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (temperatures_border_height == "Auto")
                Temperatures_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Temperatures_border_height = "Auto";
        }


        #endregion

    }
}
