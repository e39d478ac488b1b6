using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Media;
using System.Windows.Threading;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System.Windows;
using System.Collections.ObjectModel;

namespace ZALVEFEN
{
    /// <summary>
    /// View model for the rain sensor panel. It is a singleton that listens to publisher events for
    /// humidity telemetry and for changes of robot model.
    /// </summary>
    public class RainSensorViewModel : ViewModelBase
    {
        #region Singleton related
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile so the unlocked read in the getter never sees a reference to a partly
        /// constructed instance.
        /// </summary>
        private static volatile RainSensorViewModel instance = null;
        /// <summary>
        /// Get Singleton instance
        /// </summary>
        public static RainSensorViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again under the lock, since another thread may have created the
                        // instance after the first check.
                        if (instance == null)
                        {
                            instance = new RainSensorViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion

        #region Relay command
        /// <summary>
        /// Relay command for the border double click
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }
        #endregion

        #region Private properties
        string rain_sensor_border_height;
        string rain_sensor_reading;
        GuiVariables.ComponentState state;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets and sets the border height
        /// </summary>
        public string Rain_sensor_border_height
        {
            get
            {
                // A null height reads as "Auto", which is also the text Border_resize toggles on.
                if (rain_sensor_border_height == null)
                {
                    return "Auto";
                }
                else
                    return rain_sensor_border_height;
            }

            set
            {
                rain_sensor_border_height = value;
                On_property_changed("Rain_sensor_border_height");
            }
        }
        /// <summary>
        /// Gets or sets the rain sensor reading
        /// </summary>
        public string Rain_sensor_reading
        {
            get
            {
                return rain_sensor_reading;
            }
            set
            {
                rain_sensor_reading = value;

                // Null readings are stored without raising a change, so the view keeps the last
                // reading it showed.
                if (value != null)
                {
                    On_property_changed("Rain_sensor_reading");
                }
            }
        }
        /// <summary>
        /// The state of the rain sensor
        /// </summary>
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
        #endregion

        #region Private properties
        string background_image_path;
        /// <summary>
        /// Static fields are shared by all instances, so setting them through one instance changes
        /// them for every instance.
        /// </summary>
        static System.Windows.Media.AlignmentX grid_default_background_image_alignment_x;
        static System.Windows.Media.AlignmentY grid_default_background_image_alignment_y;
        static System.Windows.Media.Stretch grid_default_background_image_stretch;
        static System.Windows.Media.TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the Background image path
        /// </summary>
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

        /// <summary>
        /// Gets or sets the grid default background image x alignment
        /// </summary>
        public System.Windows.Media.AlignmentX Grid_default_background_image_alignment_x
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

        /// <summary>
        /// Gets or sets the grid default background image y alignment
        /// </summary>
        public System.Windows.Media.AlignmentY Grid_default_background_image_alignment_y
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
        /// <summary>
        /// Gets or sets the grid default background image stretch
        /// </summary>
        public System.Windows.Media.Stretch Grid_default_background_image_stretch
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

        /// <summary>
        /// Gets or sets the grid default background image Tile Mode
        /// </summary>
        public System.Windows.Media.TileMode Grid_default_background_image_tile_mode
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
        /// <summary>
        /// Gets or sets the grid default background image opacity
        /// </summary>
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
        /// Constructor of the class RainSensorViewModel
        /// </summary>
        public RainSensorViewModel()
        {
            //Add inner methond to publisher event pool - Mass Event handler
            Publisher.Instance.Raise_custom_event += new System.EventHandler<BaseEventArgs>(Process_event_core);
            Border_double_click_command = new RelayCommand<object>(Border_resize);

            State = GuiVariables.ComponentState.Disable;
            // Defaults to the RS rain image, the same one the RS case of the robot change
            // handler sets.
            Background_image_path = "/SystemView Background/RS Rain.png";
            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Center;
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = System.Windows.Media.Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;


            Rain_sensor_border_height = "Auto";
        }
        /// <summary>
        /// PUblisher process event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="event_to_process"></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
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
                ObservableCollection<ResponseInfoType> local_clone_response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int telemetry_index = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);
                System.Collections.Generic.Dictionary<string, int> temmetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // RS and RC share the humidity_reading parameter; RX and any other
                // model leave the reading and the state unchanged.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                    case RobotType.RC:
                        Rain_sensor_reading = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["humidity_reading"]].parameter.ToString();
                        // A humidity value below 10 shows the sensor as Work; 10 or more shows
                        // Enable. For example, 9 gives Work and 10 gives Enable.
                        if (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["humidity_reading"]].parameter < 10)
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;
                        break;
                    case RobotType.RX:
                        break;
                }
            }
            catch (Exception exc)
            {
                // Failures such as a missing dictionary key are passed to the manager, so the
                // panel keeps its previous reading and state.
                Manager.Catch_exception(exc, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Handle the Selected robot change event
        /// </summary>
        /// <param name="selected_robot_change_event"></param>
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = "/SystemView Background/RS Rain.png";
                    break;
                case RobotType.RC:
                    Background_image_path = "/SystemView Background/RC Rain.png";
                    break;
                // RX, and any type not listed, keeps whatever background image was set before.
                case RobotType.RX:
                    break;
                case RobotType.RK:
                    Background_image_path = "/SystemView Background/RK Rain.png";
                    break;
            }
        }

        /// <summary>
        /// the event handler for the double click event of the border
        /// </summary>
        /// <param name="name"></param>
        private void Border_resize(object name)
        {
            // The private field is compared rather than the property, so a null field falls
            // through to setting "Auto".
            if (rain_sensor_border_height == "Auto")
                Rain_sensor_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Rain_sensor_border_height = "Auto";
        }
    }
}
