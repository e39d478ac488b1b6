/*
 * Drives a handle panel from telemetry events received through the Publisher subscription: for an
 * RS robot it sets the handle state text, the handle reading and State, and for any other robot
 * type it changes nothing. A double-click command toggles the border height between Auto and a
 * minimum value, and the background layout values are static fields written by the constructor.
 * The single shared instance comes from Instance.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server;

namespace ZALVEFEN
{
    public class HandleViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Null is reported as Auto by Handle_border_height, while Border_resize reads this field
        /// directly.
        /// </summary>
        private string handle_border_height;
        private string handle_state;
        private string handle_reading;

        private GuiVariables.ComponentState state;
        private string background_image_path;
        /// <summary>
        /// Static, and separate from the same-named fields in other view models; every instance of
        /// this class shares them.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;

        #region Constructor

        //Constructor
        public HandleViewViewModel()
        {
            // Only telemetry events are handled and there is no robot change handling, so the
            // background image stays the RS image set below.
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // For non-RS robots no telemetry branch runs, so State stays Disable unless an earlier
            // RS telemetry event changed it.
            State = GuiVariables.ComponentState.Disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = @"/SystemView Background/RS Stop Handle Icon.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // With this start value the first double-click shrinks the border to
            // MIN_BORDER_HEIGHT.
            Handle_border_height = "Auto";
        }
        #endregion

        #region Singleton    

        private static readonly object lockObj = new object();
        private static volatile HandleViewViewModel instance; // Singleton

        public static HandleViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new HandleViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Properties
        public RelayCommand<object> Border_double_click_command { get; set; }

        public string Handle_border_height
        {
            get
            {
                if (handle_border_height == null)
                {
                    return "Auto";
                }
                return handle_border_height;
            }
            set
            {
                handle_border_height = value;
                On_property_changed(nameof(Handle_border_height));
            }
        }

        public string Handle_state
        {
            get { return handle_state; }
            set
            {
                handle_state = value;
                // A null value is stored but not announced to the view.
                if (value != null)
                {
                    On_property_changed(nameof(Handle_state));
                }
            }
        }

        public string Handle_reading
        {
            get { return handle_reading; }
            set
            {
                handle_reading = value;
                if (value != null)
                {
                    On_property_changed(nameof(Handle_reading));
                }
            }
        }

        public GuiVariables.ComponentState State
        {
            get { return state; }
            set
            {
                state = value;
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

        private void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            // Events other than telemetry responses are ignored.
            if (event_to_process is Server.Events.TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as Server.Events.TelemetryResponseEvent);
            }
        }

        public void Handle_telemetry_response_event(Server.Events.TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // The message id picks the Response_info entry, and the dictionary maps
                // handle_state or handle_reading to a position in its api_parameters.
                var response_telemetry = new System.Collections.ObjectModel.ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                var telemety_index = Server.Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot);
                var telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                if (Connected_robot_type == GlobalVariables.RobotType.RS)
                {
                    // The handle state number is shown as text through
                    // Convert_robot_Handle_state_to_string, while the reading is shown as the
                    // ToString of its raw number.
                    Handle_state = Server.GlobalFunctions.Convert_robot_Handle_state_to_string(response_telemetry[telemety_index].api_parameters[telemetry_dictionary["handle_state"]].parameter);
                    Handle_reading = response_telemetry[telemety_index].api_parameters[telemetry_dictionary["handle_reading"]].parameter.ToString();
                    // Example: handle_state 0 gives Enable and any other value, say 2, gives Work;
                    // the same parameter is looked up once for the text and again here.
                    if (response_telemetry[telemety_index].api_parameters[telemetry_dictionary["handle_state"]].parameter != 0)
                        State = GuiVariables.ComponentState.Work;
                    else
                        State = GuiVariables.ComponentState.Enable;
                }
            } catch (Exception e ) {
                // Any lookup failure is reported with the method name; Handle_state or
                // Handle_reading may already hold new values when a later step throws.
                Server.Manager.Catch_exception(e , "Handle_telemetry_response_event");
            }
        }

        private void Border_resize(object name)
        {
            // Compares the field, so a null field counts as not Auto and is set to Auto.
            if (handle_border_height == "Auto")
                Handle_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Handle_border_height = "Auto";
        }
        #endregion
    }
}
