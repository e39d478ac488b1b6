/*
 * Drives a front-wheel panel from server events received through the Publisher subscription.
 * Telemetry events set State, the dropoff reading and the odometer text according to the connected
 * robot type, while connected-robot change events swap the background image and show or hide the
 * reading. A double-click command toggles the border height between Auto and a minimum value. The
 * single shared instance comes from Instance, and the background layout values are static fields
 * written by the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server;

namespace ZALVEFEN
{
    public class FrontWheelViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for State; telemetry moves it between Enable and Work.
        /// </summary>
        private GuiVariables.ComponentState front_wheel_dropoff_state;
        private string front_wheel_border_height;
        private Visibility front_wheel_reading_visibility;
        private string front_wheel_reading;
        private string front_wheel_odometer;

        private string background_image_path;
        /// <summary>
        /// These layout fields are static, so every instance of this class shares them and each
        /// constructor call rewrites them.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;

        #region Constructor

        //Constructor
        public FrontWheelViewModel()
        {
            // Without this subscription neither telemetry nor robot change events reach the panel.
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // The panel stays Disable until the first telemetry event for RS, RC or RK sets Enable
            // or Work.
            State = GuiVariables.ComponentState.Disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            // Shows the RS image until a connected-robot change event picks the image for the
            // actual robot type.
            Background_image_path = @"/SystemView Background/RS Front Wheel.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Border_resize compares the field with Auto, so this start value makes the first
            // double-click shrink the border.
            Front_wheel_border_height = "Auto";
            Front_wheel_reading_visibility = Visibility.Visible;
        }
        #endregion

        #region Singleton    

        private static readonly object lockObj = new object();
        private static volatile FrontWheelViewModel instance; // Singleton

        public static FrontWheelViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new FrontWheelViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Properties
        public RelayCommand<object> Border_double_click_command { get; set; }

        public string Front_wheel_border_height
        {
            get
            {
                // A null field is shown as Auto here, but Border_resize reads the field itself,
                // treats null as not Auto and sets it to Auto, so that double-click changes
                // nothing visible.
                if (front_wheel_border_height == null)
                {
                    return "Auto";
                }
                return front_wheel_border_height;
            }
            set
            {
                front_wheel_border_height = value;
                On_property_changed(nameof(Front_wheel_border_height));
            }
        }

        public Visibility Front_wheel_reading_visibility
        {
            get { return front_wheel_reading_visibility; }
            set
            {
                front_wheel_reading_visibility = value;
                On_property_changed(nameof(Front_wheel_reading_visibility));
            }
        }

        public string Front_wheel_reading
        {
            get { return front_wheel_reading; }
            set
            {
                front_wheel_reading = value;
                // A null value is stored but raises no change notification; the telemetry handler
                // assigns only ToString results.
                if (value != null)
                {
                    On_property_changed(nameof(Front_wheel_reading));
                }
            }
        }

        public string Front_wheel_odometer
        {
            get { return front_wheel_odometer; }
            set
            {
                front_wheel_odometer = value;
                if (value != null)
                {
                    On_property_changed(nameof(Front_wheel_odometer));
                }
            }
        }

        public GuiVariables.ComponentState State
        {
            get { return front_wheel_dropoff_state; }
            set
            {
                front_wheel_dropoff_state = value;
                On_property_changed(nameof(State));
            }
        }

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
        }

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
        }
        #endregion

        #region Methods

        /// <summary>
        /// Events other than telemetry responses and connected-robot changes are ignored.
        /// </summary>
        private void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            if (event_to_process is Server.Events.TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as Server.Events.TelemetryResponseEvent);
            }
            else if (event_to_process is Server.Events.ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent);
            }
        }

        public void Handle_telemetry_response_event(Server.Events.TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Each value is reached in three steps: the telemetry message id picks an entry of
                // the copied Response_info, the dictionary turns a parameter name into a position
                // in its api_parameters, and parameter holds the number.
                var response_telemetry = new System.Collections.ObjectModel.ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                var telemetry_index = Server.Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot);
                var telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                // Connected_robot_type decides which parameters are read; types outside the four
                // cases fall through the switch and change nothing.
                switch (Connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                    case GlobalVariables.RobotType.RC:
                        // Example: a dropoff state parameter of 1 gives Work and 0 gives Enable;
                        // the reading and odometer numbers are then shown as their ToString text.
                        if (response_telemetry[telemetry_index].api_parameters[telemetry_dictionary["front_wheel_dropoff_state"]].parameter != 0)
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;
                        Front_wheel_reading = response_telemetry[telemetry_index].api_parameters[telemetry_dictionary["front_wheel_dropoff_reading"]].parameter.ToString();
                        Front_wheel_odometer = response_telemetry[telemetry_index].api_parameters[telemetry_dictionary["front_wheel_odometer_ticks"]].parameter.ToString();
                        break;

                    // For RX nothing changes, so State, reading and odometer keep whatever they
                    // last held.
                    case GlobalVariables.RobotType.RX:
                        break;

                    // RK reads no dropoff data: only the odometer updates and State is always
                    // Enable, matching the reading that the robot change handler collapses for RK.
                    case GlobalVariables.RobotType.RK:
                        Front_wheel_odometer = response_telemetry[telemetry_index].api_parameters[telemetry_dictionary["front_wheel_odometer_ticks"]].parameter.ToString();
                        State = GuiVariables.ComponentState.Enable;
                        break;
                }

            }
            catch (Exception ex)
            {
                // A missing dictionary key or an out-of-range index lands here and is passed on
                // with the method name; properties assigned before the failing step keep their new
                // values.
                Server.Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Robot types outside these four cases leave the image and the reading visibility
        /// unchanged.
        /// </summary>
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                    Background_image_path = @"/SystemView Background/RS Front Wheel.png";
                    Front_wheel_reading_visibility = Visibility.Visible;
                    break;
                case GlobalVariables.RobotType.RC:
                    Background_image_path = @"/SystemView Background/RC Front Wheel.png";
                    Front_wheel_reading_visibility = Visibility.Visible;
                    break;
                case GlobalVariables.RobotType.RX:
                    Background_image_path = @"/SystemView Background/RX Front Wheel.png";
                    Front_wheel_reading_visibility = Visibility.Visible;
                    break;
                case GlobalVariables.RobotType.RK:
                    Background_image_path = @"/SystemView Background/RK Front Wheel.png";
                    Front_wheel_reading_visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void Border_resize(object name)
        {
            // Auto becomes MIN_BORDER_HEIGHT, and any other value, including null, becomes Auto.
            if (front_wheel_border_height == "Auto")
                Front_wheel_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Front_wheel_border_height = "Auto";
        }
        #endregion
    }
}
