/*
 * Backs the lift panel of the system view with a shared view model. It listens on the Publisher
 * event bus, turns robot telemetry into display strings and a component state, and switches
 * between an RX single-lift layout and an RK four-corner lift-and-load layout. The constructor
 * subscribes Process_event_core and sets defaults, so the RX layout shows until a robot change
 * event arrives. Robot change events pick the visible layout and headline, while telemetry is
 * decoded according to the globally connected robot type rather than anything in the event. A
 * double-click command toggles the panel border between automatic height and a fixed minimum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server;
using static Server.GlobalVariables;
using Server.Events;
namespace ZALVEFEN
{
    class LiftViewViewModel : ViewModelBase
    {
        private static readonly object lockObj = new Object();
        private static volatile LiftViewViewModel instance;
        /// <summary>
        /// Uses the same lazy creation as the other singleton view models: the volatile instance
        /// plus a re-check under lockObj means this property constructs, and therefore subscribes
        /// to the bus, only once.
        /// </summary>
        public static LiftViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new LiftViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #region [INIIALIZED FIELD]
        /// <summary>
        /// Bound to a double-click on the panel border; Border_resize receives the command argument
        /// but never reads it.
        /// </summary>
        public RelayCommand<Object> Border_double_click_command { get; set; }
        #endregion

        #region [PROPERTIES]
        private string lift_headline;
        public string Lift_headline
        {
            get { return lift_headline; }
            set
            {
                lift_headline = value;
                On_property_changed("Lift_headline");
            }
        }
        private string lift_border_height;
        public string Lift_border_height
        {
            // A null field reads as "Auto", so bindings never see a null height; Border_resize
            // compares the field itself, which the constructor sets to "Auto".
            get { if (lift_border_height == null) return "Auto"; else return lift_border_height; }
            set
            {
                lift_border_height = value;
                On_property_changed("Lift_border_height");
            }
        }
        /// <summary>
        /// Shows the single RX lift layout; it is always set together with Lift_rk_visibility, and
        /// no assignment in this class makes both visible.
        /// </summary>
        private Visibility lift_rx_visibility;
        public Visibility Lift_rx_visibility
        {
            get { return lift_rx_visibility; }
            set
            {
                lift_rx_visibility = value;
                On_property_changed("Lift_rx_visibility");
            }
        }
        /// <summary>
        /// Shows the RK four-corner lift-and-load layout.
        /// </summary>
        private Visibility lift_rk_visibility;
        public Visibility Lift_rk_visibility
        {
            get { return lift_rk_visibility; }
            set
            {
                lift_rk_visibility = value;
                On_property_changed("Lift_rk_visibility");
            }
        }
        private string lift_state;
        public string Lift_state
        {
            get { return lift_state; }
            set
            {

                // The value is stored even when null, but only non-null values raise a change
                // notification, so assigning null leaves the bound view showing the previous text.
                lift_state = value;
                if (value != null)
                {
                    On_property_changed("Lift_state");
                }
            }
        }
        private string lift_reading;
        public string Lift_reading
        {
            get { return lift_reading; }
            set
            {

                // Holds the raw RX lift reading as text and follows the same null rule as
                // Lift_state.
                lift_reading = value;
                if (value != null)
                {
                    On_property_changed("Lift_reading");
                }
            }
        }
        /// <summary>
        /// The corner readings and states below are filled only for RK robots; unlike Lift_reading,
        /// they notify even when set to null.
        /// </summary>
        private string lift_front_left_reading;
        public string Lift_front_left_reading
        {
            get { return lift_front_left_reading; }
            set
            {
                lift_front_left_reading = value;
                On_property_changed("Lift_front_left_reading");
            }
        }
        private string lift_front_right_reading;
        public string Lift_front_right_reading
        {
            get { return lift_front_right_reading; }
            set
            {
                lift_front_right_reading = value;
                On_property_changed("Lift_front_right_reading");
            }
        }
        private string lift_rear_right_reading;
        public string Lift_rear_right_reading
        {
            get { return lift_rear_right_reading; }
            set
            {
                lift_rear_right_reading = value;
                On_property_changed("Lift_rear_right_reading");
            }
        }
        private string lift_rear_left_reading;
        public string Lift_rear_left_reading
        {
            get { return lift_rear_left_reading; }
            set
            {
                lift_rear_left_reading = value;
                On_property_changed("Lift_rear_left_reading");
            }
        }
        /// <summary>
        /// Per-corner states come from Convert_robot_lift_and_load_state_to_string with corner
        /// index 0 for front left, 1 front right, 2 rear right and 3 rear left.
        /// </summary>
        private string lift_front_left_state;
        public string Lift_front_left_state
        {
            get { return lift_front_left_state; }
            set
            {
                lift_front_left_state = value;
                On_property_changed("Lift_front_left_state");
            }
        }
        private string lift_front_right_state;
        public string Lift_front_right_state
        {
            get { return lift_front_right_state; }
            set
            {
                lift_front_right_state = value;
                On_property_changed("Lift_front_right_state");
            }
        }
        private string lift_rear_right_state;
        public string Lift_rear_right_state
        {
            get { return lift_rear_right_state; }
            set
            {
                lift_rear_right_state = value;
                On_property_changed("Lift_rear_right_state");
            }
        }
        private string lift_rear_left_state;
        public string Lift_rear_left_state
        {
            get { return lift_rear_left_state; }
            set
            {
                lift_rear_left_state = value;
                On_property_changed("Lift_rear_left_state");
            }
        }
        /// <summary>
        /// Set to Work when telemetry reports a nonzero lift or press state and to Enable when they
        /// are zero; it stays Disable until telemetry is handled for RX or RK.
        /// </summary>
        private GuiVariables.ComponentState state;
        public GuiVariables.ComponentState State
        {
            get { return state; }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }
        private string background_image_path;
        public string Background_image_path
        {
            get { return background_image_path; }
            set
            {
                background_image_path = value;
                // Follows the same null rule as Lift_state: a null path is stored but not
                // announced.
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }
        /// <summary>
        /// These grid background settings live in static fields, so every instance reads and writes
        /// the same values, while only the instance whose setter runs raises the notification.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get { return grid_default_background_image_alignment_x; }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }
        private static AlignmentY grid_default_background_image_alignment_y;
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get { return grid_default_background_image_alignment_y; }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }
        private static Stretch grid_default_background_image_stretch;
        public Stretch Grid_default_background_image_stretch
        {
            get { return grid_default_background_image_stretch; }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }
        private static TileMode grid_default_background_tile_mode;
        public TileMode Grid_default_background_image_tile_mode
        {
            get { return grid_default_background_tile_mode; }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }
        private static double grid_default_background_opacity;
        public double Grid_default_background_image_opacity
        {
            get { return grid_default_background_opacity; }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        #endregion
        #region [CTOR]
        public LiftViewViewModel()
        {
            // Each constructed instance subscribes here and receives every published event;
            // nothing in this class unsubscribes.
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            // The panel starts disabled and only leaves that state once RX or RK telemetry arrives.
            State = GuiVariables.ComponentState.Disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            // The background image is drawn at native size and anchored bottom-left, with the tile
            // mode and the shared opacity constant from GuiVariables.
            Background_image_path = "/SystemView Background/RX Lift Sensor.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            Lift_border_height = "Auto";
            // The RX layout is the default until a ConnectedRobotChangeEvent selects another robot
            // type.
            Lift_rx_visibility = Visibility.Visible;
            Lift_rk_visibility = Visibility.Collapsed;
            Lift_headline = "Lift";
        }
        #endregion
        #region [HANDLER]
        /// <summary>
        /// Dispatches on the runtime type of the event; any other event type published on the bus
        /// is ignored.
        /// </summary>
        void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event((event_to_process as TelemetryResponseEvent));
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event((event_to_process as ConnectedRobotChangeEvent));
            }
        }
        /// <summary>
        /// RS and RC hide both layouts; only RK switches the headline to "Lift &amp; Load".
        /// An unlisted robot type leaves the previous layout in place.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Setters do not compare old and new values, so repeating the current robot type still
            // raises notifications for the visibilities and the headline.
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                    Lift_rx_visibility = Visibility.Collapsed;
                    Lift_rk_visibility = Visibility.Collapsed;
                    Lift_headline = "Lift";
                    break;
                case GlobalVariables.RobotType.RC:
                    Lift_rx_visibility = Visibility.Collapsed;
                    Lift_rk_visibility = Visibility.Collapsed;
                    Lift_headline = "Lift";
                    break;
                case GlobalVariables.RobotType.RX:
                    Lift_rx_visibility = Visibility.Visible;
                    Lift_rk_visibility = Visibility.Collapsed;
                    Lift_headline = "Lift";
                    break;
                case GlobalVariables.RobotType.RK:
                    Lift_rx_visibility = Visibility.Collapsed;
                    Lift_rk_visibility = Visibility.Visible;
                    Lift_headline = "Lift & Load";
                    break;
            }
        }
        /// <summary>
        /// Decodes one telemetry response for the robot type held in Connected_robot_type; for
        /// types other than RX and RK, nothing is updated.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the response list into a new collection, which is then indexed by the API
                // message id, so that id must equal the telemetry message's position in
                // Response_info.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int telemetry_message_id = Server.Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot);
                // Maps parameter names such as "lift_state" to positions in api_parameters; a name
                // missing from the dictionary throws KeyNotFoundException, which the catch below
                // handles.
                Dictionary<string, int> telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                switch (Connected_robot_type)
                {
                    case RobotType.RX:
                        // The numeric lift_state is rendered through GlobalFunctions, while
                        // lift_reading is shown as its plain number text.
                        Lift_state = GlobalFunctions.Convert_robot_lift_state_to_string(response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter);
                        Lift_reading = response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_reading"]].parameter.ToString();
                        // Example: a lift_state of 0 gives Enable, and any nonzero value such as 1
                        // gives Work.
                        if (response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter != 0)
                            State = GuiVariables.ComponentState.Work;

                        else
                            State = GuiVariables.ComponentState.Enable;
                        break;
                    case RobotType.RK:

                        // Each corner reading is a separate parameter, but all four states below
                        // share one lift_state and one lift_press_state value, and the corner
                        // index tells the converter which corner to describe.
                        Lift_front_left_reading = response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_reading_front_left"]].parameter.ToString();
                        Lift_front_right_reading = response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_reading_front_right"]].parameter.ToString();
                        Lift_rear_right_reading = response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_reading_rear_right"]].parameter.ToString();
                        Lift_rear_left_reading = response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_reading_rear_left"]].parameter.ToString();

                        // Example for the check after these four lines: lift_state 0 with
                        // lift_press_state 3 still gives Work, and only both being zero gives
                        // Enable.
                        Lift_front_left_state = GlobalFunctions.Convert_robot_lift_and_load_state_to_string(0, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_press_state"]].parameter);
                        Lift_front_right_state = GlobalFunctions.Convert_robot_lift_and_load_state_to_string(1, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_press_state"]].parameter);
                        Lift_rear_right_state = GlobalFunctions.Convert_robot_lift_and_load_state_to_string(2, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_press_state"]].parameter);
                        Lift_rear_left_state = GlobalFunctions.Convert_robot_lift_and_load_state_to_string(3, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter, response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_press_state"]].parameter);
                        // As for RX: any corner lifted or loaded marks the component as working.
                        if (response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_state"]].parameter != 0 || response_info[telemetry_message_id].api_parameters[telemetry_dictionary["lift_press_state"]].parameter != 0)
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;
                        break;
                }

            }
            catch (Exception ex)
            {
                // Any failure, such as an index out of range or a missing key, is reported through
                // Manager.Catch_exception; properties assigned earlier in the same pass keep their
                // new values.
                Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }

        }


        #endregion
        #region [DOUBLE LEFT CLICK]
        /// <summary>
        /// Toggles the height: "Auto" becomes GuiVariables.MIN_BORDER_HEIGHT, and any other height,
        /// including that minimum, goes back to "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (lift_border_height == "Auto")
                Lift_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Lift_border_height = "Auto";
        }
        #endregion
    }
}
