/*
 * Keeps the tilt and accelerometer panel's displayed values as bindable strings and switches its
 * background image by robot type. The constructor subscribes Process_event_core to the shared
 * Publisher. That handler sends telemetry responses to Handle_telemetry_response_event and
 * robot-change events to Handle_selected_robot_change_event. Telemetry handling finds each
 * reading's position through the event's key dictionary, formats it into a property, and sets
 * State last from the tilt state. A double-click command toggles the panel height between "Auto"
 * and MIN_BORDER_HEIGHT, and the image layout settings live in static fields shared by every
 * instance.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Server;
using Server.Events;
using static ZALVEFEN.GuiVariables;

namespace ZALVEFEN
{
    /// <summary>
    /// Normally reached through Instance. The constructor is public, so any extra instance would
    /// also subscribe to the publisher and share the static layout fields.
    /// </summary>
    public class AccelerometerViewViewModel : ViewModelBase
    {
        private RelayCommand<object> border_double_click_command;

        /// <summary>
        /// Guards only the first creation inside Instance. Because instance is volatile, the
        /// unlocked null check cannot read a stale reference.
        /// </summary>
        private static readonly object lockObj = new object();
        private static volatile AccelerometerViewViewModel instance;

        // singleton pattern
        public static AccelerometerViewViewModel Instance
        {
            get
            {
                // The outer check skips the lock once the object exists. The inner check stops a
                // thread that waited on lockObj from building a second instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new AccelerometerViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        public RelayCommand<object> Border_double_click_command { get => border_double_click_command; set => border_double_click_command = value; }

        private string tilt_border_height;
        public string Tilt_border_height
        {
            // A null field reads back as "Auto". Border_resize compares the raw field rather than
            // this getter, so the constructor stores "Auto" explicitly before any double-click can
            // happen.
            get => tilt_border_height == null ? "Auto" : tilt_border_height;
            set
            {
                tilt_border_height = value;
                On_property_changed(nameof(Tilt_border_height));
            }
        }

        private string tilt_and_accelerometer_x;
        public string Tilt_and_accelerometer_x
        {
            get => tilt_and_accelerometer_x;
            set
            {
                tilt_and_accelerometer_x = value;
                // Assigning null stores it but raises no change notification, so a bound view
                // keeps showing its previous text. The other reading properties and
                // Background_image_path follow the same rule.
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_x));
                }
            }
        }

        private string tilt_and_accelerometer_y;
        public string Tilt_and_accelerometer_y
        {
            get => tilt_and_accelerometer_y;
            set
            {
                tilt_and_accelerometer_y = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_y));
                }
            }
        }

        private string tilt_and_accelerometer_z;
        public string Tilt_and_accelerometer_z
        {
            get => tilt_and_accelerometer_z;
            set
            {
                tilt_and_accelerometer_z = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_z));
                }
            }
        }

        private string tilt_and_accelerometer_state;
        public string Tilt_and_accelerometer_state
        {
            get => tilt_and_accelerometer_state;
            set
            {
                tilt_and_accelerometer_state = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_state));
                }
            }
        }

        private string tilt_and_accelerometer_vertical_angle;
        public string Tilt_and_accelerometer_vertical_angle
        {
            get => tilt_and_accelerometer_vertical_angle;
            set
            {
                tilt_and_accelerometer_vertical_angle = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_vertical_angle));
                }
            }
        }

        private string tilt_and_accelerometer_horizontal_angle;
        public string Tilt_and_accelerometer_horizontal_angle
        {
            get => tilt_and_accelerometer_horizontal_angle;
            set
            {
                tilt_and_accelerometer_horizontal_angle = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_horizontal_angle));
                }
            }
        }

        private string tilt_and_accelerometer_slope_state;
        public string Tilt_and_accelerometer_slope_state
        {
            get => tilt_and_accelerometer_slope_state;
            set
            {
                tilt_and_accelerometer_slope_state = value;
                if (value != null)
                {
                    On_property_changed(nameof(Tilt_and_accelerometer_slope_state));
                }
            }
        }

        /// <summary>
        /// Stays Disable until a telemetry event completes every lookup, then becomes Enable or
        /// Work depending on the tilt state.
        /// </summary>
        private ComponentState accelerometer_state;
        public ComponentState State
        {
            get
            {
                return accelerometer_state;
            }
            set
            {
                accelerometer_state = value;
                On_property_changed(nameof(State));
            }
        }

        private string background_image_path;
        public string Background_image_path
        {
            get => background_image_path;
            set
            {
                background_image_path = value;
                if (value != null)
                {
                    On_property_changed(nameof(Background_image_path));
                }
            }
        }

        /// <summary>
        /// Static, so the value is shared across instances and the instance property only wraps it.
        /// Each setter still raises notification under this instance's property name.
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


        /// <summary>
        /// Seeds State, the command and the RS background image, so the panel shows the RS look
        /// until a robot-change event arrives.
        /// </summary>
        public AccelerometerViewViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;
            State = ComponentState.Disable;
            // The command parameter is handed to Border_resize, which does not read it.
            Border_double_click_command = new RelayCommand<object>(Border_resize, false);

            Background_image_path = "/SystemView Background/RS Tilt.png";

            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            // The opacity comes from the GuiVariables constant imported with using static.
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Stores the literal "Auto" in the field, so the first double-click takes the collapse
            // branch in Border_resize.
            Tilt_border_height = "Auto";
        }

        /// <summary>
        /// Dispatches on the runtime event type. Any other BaseEventArgs subclass is ignored.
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
        /// Public, so it can also be driven without the publisher. A failure such as a key missing
        /// from Telemetry_data_dictionary or an index out of range goes to Manager.Catch_exception.
        /// Readings assigned before the failure keep their new values, and later ones keep their
        /// old ones.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                GlobalVariables.RobotType connected_robot_type = Connected_robot_type;
                // Copies the event's response list into a new collection before indexing into it.
                ObservableCollection<GlobalVariables.ResponseInfoType> response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                // Position of the telemetry message inside the response list, as Manager resolves
                // it for the robot device type.
                int response_index = Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot);
                Dictionary<string, int> telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Each reading needs two lookups. The dictionary maps a key name to a parameter
                // position, and that position indexes api_parameters of the telemetry entry.
                Tilt_and_accelerometer_x = response_info[response_index].api_parameters[telemetry_dictionary["accelerometer_x_reading"]].parameter.ToString();
                Tilt_and_accelerometer_y = response_info[response_index].api_parameters[telemetry_dictionary["accelerometer_y_reading"]].parameter.ToString();
                Tilt_and_accelerometer_z = response_info[response_index].api_parameters[telemetry_dictionary["accelerometer_z_reading"]].parameter.ToString();

                // The tilt state and both angles go through GlobalFunctions converters, while the
                // x, y, z and slope readings use plain ToString.
                Tilt_and_accelerometer_state = GlobalFunctions.Convert_robot_tilt_state_to_string(response_info[response_index].api_parameters[telemetry_dictionary["tilt_state"]].parameter);
                Tilt_and_accelerometer_vertical_angle = GlobalFunctions.Convert_robot_angle_to_string(response_info[response_index].api_parameters[telemetry_dictionary["tilt_angle_vertical"]].parameter);
                Tilt_and_accelerometer_horizontal_angle = GlobalFunctions.Convert_robot_angle_to_string(response_info[response_index].api_parameters[telemetry_dictionary["tilt_angle_horizontal"]].parameter);
                Tilt_and_accelerometer_slope_state = response_info[response_index].api_parameters[telemetry_dictionary["slope_state"]].parameter.ToString();

                // Evaluated last, so if any earlier lookup throws, State keeps its previous value.
                // A tilt_state of 0 gives Enable; any other value, for example 1, gives Work.
                if(response_info[response_index].api_parameters[telemetry_dictionary["tilt_state"]].parameter == 0)
                    State = ComponentState.Enable;
                else
                    State = ComponentState.Work;
            }
            catch (Exception exception)
            {
                Manager.Catch_exception(exception);
            }
        }

        /// <summary>
        /// A robot type without a case leaves the previous background image in place.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                    Background_image_path = "/SystemView Background/RS Tilt.png";
                    break;
                case GlobalVariables.RobotType.RC:
                    Background_image_path = "/SystemView Background/RC Tilt.png";
                    break;
                case GlobalVariables.RobotType.RX:
                    Background_image_path = "/SystemView Background/RX Tilt.png";
                    break;
                case GlobalVariables.RobotType.RK:
                    Background_image_path = "/SystemView Background/RK Tilt.png";
                    break;
            }
        }

        /// <summary>
        /// Toggles on the stored field. "Auto" becomes MIN_BORDER_HEIGHT, and any other value,
        /// including that minimum, returns to "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if(tilt_border_height == "Auto")
                Tilt_border_height = MIN_BORDER_HEIGHT;
            else
                Tilt_border_height = "Auto";
        }
    }
}
