/*
 * Keeps bindable bumper telemetry text, component state and layout visibility for a WPF bumper
 * view, refreshing them from events raised through Publisher. A telemetry response event is looked
 * up by parameter name and written into string properties. A robot change event switches between
 * the RS and RK bumper layouts. Every setter raises a property change notification so bound
 * controls redraw, and a double-click command toggles the border height. Instance lazily creates
 * one shared view model. The public constructor still lets further instances be made, and each one
 * subscribes its own handler and shares the static background image fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server.Events;
using static Server.GlobalFunctions;
using static Server.GlobalVariables;
using static ZALVEFEN.GuiVariables;
using Server;

namespace ZALVEFEN
{
    public class BumperViewViewModel : ViewModelBase
    {
        #region Constructor & Singleton
        /// <summary>
        /// Guards the one-time creation inside Instance; it is static, so every thread locks the
        /// same object.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile so that a thread reading the field outside the lock sees the reference written
        /// by another thread rather than a stale null.
        /// </summary>
        private static volatile BumperViewViewModel instance;
        
        public static BumperViewViewModel Instance
        {
            get
            {
                // The first check skips the lock entirely once the instance exists, which is the
                // common path after startup.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Two threads can both pass the outer check; the second check inside the
                        // lock lets only the first one construct, so the other returns the same
                        // object.
                        if (instance == null)
                        {
                            instance = new BumperViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound to a double-click on the bumper border; the command parameter is passed through
        /// but Border_resize ignores it.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }
        /// <summary>
        /// Each constructed instance adds its own handler to the publisher's event, so the
        /// publisher holds a reference to every instance and will call each of them on every event.
        /// </summary>
        public BumperViewViewModel()
        {
            // Subscribe to events
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            // Inits
            State = ComponentState.Disable;
            // No can-execute predicate is given, so the command is always enabled.
            Border_double_click_command = new RelayCommand<object>(Border_resize);

            // Default background image parameters
            Background_image_path = @"/SystemView Background/RS Bumper.png";
            // These setters write static fields, so constructing any instance resets the shared
            // background values seen by all instances.
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Storing "Auto" in the field matters because Border_resize compares the field, not
            // the getter, so the first double-click shrinks the border to the minimum.
            Bumper_border_height = "Auto";

            // These defaults show the RS layout, the same result the Unknown robot type produces
            // later.
            Bumper_rs_visibility = Visibility.Visible;
            Bumper_rk_visibility = Visibility.Collapsed;
        }
        #endregion

        #region Variables
        /// <summary>
        /// Null reads as "Auto" through the getter. If the field were left null, the first
        /// Border_resize call would set "Auto" again instead of the minimum height.
        /// </summary>
        private string bumper_border_height = null;

        public string Bumper_border_height
        {
            get
            {
                if (bumper_border_height == null)
                {
                    // Default value
                    return "Auto";
                }

                return bumper_border_height;
            }
            set
            {
                bumper_border_height = value;
                On_property_changed("Bumper_border_height");
            }
        }

        private string bumper_state = null;

        /// <summary>
        /// The setter always stores the value but notifies only for non-null values, so assigning
        /// null leaves a bound view showing the previous text until it rereads the property.
        /// </summary>
        public string Bumper_state
        {
            get
            {
                return bumper_state;
            }
            set
            {
                bumper_state = value;

                if (value != null)
                {
                    On_property_changed("Bumper_state");
                }
            }
        }

        private string bumper_left_reading = null;
        /// <summary>
        /// Uses the same non-null notification rule as Bumper_state; it is filled only for the RS
        /// layout.
        /// </summary>
        public string Bumper_left_reading
        {
            get
            {
                return bumper_left_reading;
            }
            set
            {
                bumper_left_reading = value;

                if (value != null)
                {
                    On_property_changed("Bumper_left_reading");
                }
            }
        }

        private string bumper_right_reading = null;
        public string Bumper_right_reading
        {
            get
            {
                return bumper_right_reading;
            }
            set
            {
                bumper_right_reading = value;

                if (value != null)
                {
                    On_property_changed("Bumper_right_reading");
                }
            }
        }

        private string bumper_reading_x = null;
        /// <summary>
        /// The x, y and z readings use the same non-null notification rule and are filled only for
        /// the RK layout.
        /// </summary>
        public string Bumper_reading_x
        {
            get
            {
                return bumper_reading_x;
            }
            set
            {
                bumper_reading_x = value;

                if (value != null)
                {
                    On_property_changed("Bumper_reading_x");
                }
            }
        }

        private string bumper_reading_y = null;
        public string Bumper_reading_y
        {
            get
            {
                return bumper_reading_y;
            }
            set
            {
                bumper_reading_y = value;

                if (value != null)
                {
                    On_property_changed("Bumper_reading_y");
                }
            }
        }

        private string bumper_reading_z = null;
        public string Bumper_reading_z
        {
            get
            {
                return bumper_reading_z;
            }
            set
            {
                bumper_reading_z = value;

                if (value != null)
                {
                    On_property_changed("Bumper_reading_z");
                }
            }
        }

        private ComponentState state;
        /// <summary>
        /// Starts as Disable from the constructor, and its setter notifies on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public ComponentState State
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

        private Visibility bumper_rs_visibility;
        public Visibility Bumper_rs_visibility
        {
            get
            {
                return bumper_rs_visibility;
            }
            set
            {
                bumper_rs_visibility = value;
                On_property_changed("Bumper_rs_visibility");
            }
        }

        private Visibility bumper_rk_visibility;
        public Visibility Bumper_rk_visibility
        {
            get
            {
                return bumper_rk_visibility;
            }
            set
            {
                bumper_rk_visibility = value;
                On_property_changed("Bumper_rk_visibility");
            }
        }

        private string background_image_path;
        /// <summary>
        /// Represents sources which are used as background images for system view grids.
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
        /// Static, so the value is shared by all instances. The property that exposes it is an
        /// instance member, so only the instance whose setter ran raises the change notification.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        /// <summary>
        /// Represents Alignment X for system view grids.
        /// </summary>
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

        private static AlignmentY grid_default_background_image_alignment_y;
        /// <summary>
        /// Represents Alignment Y for system view grids.
        /// </summary>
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

        private static Stretch grid_default_background_image_stretch;
        /// <summary>
        /// Represents Stretch for system view grids.
        /// </summary>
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

        private static TileMode grid_default_background_tile_mode;
        /// <summary>
        /// Represents Tile Mode for system view grids.
        /// </summary>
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

        private static double grid_default_background_opacity;
        /// <summary>
        /// Represents Opacity for system view grids.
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

        #region Methods

        /// <summary>
        /// Routes by runtime event type. Any other event type from the publisher is ignored.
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

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Unknown falls back to the RS layout. Any other value leaves both
            // visibilities unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Bumper_rs_visibility = Visibility.Visible;
                    Bumper_rk_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RK:
                    Bumper_rs_visibility = Visibility.Collapsed;
                    Bumper_rk_visibility = Visibility.Visible;
                    break;
                case RobotType.Unknown:
                    Bumper_rs_visibility = Visibility.Visible;
                    Bumper_rk_visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        
        /// <summary>
        /// Processing an event containing data on the responses gathered.
        /// </summary>
        /// <param name="telemetry_response_event">Object representing event args containing needed data.</param>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            // A missing name in the dictionary, an index outside response_info or api_parameters,
            // or null event data throws inside this block and is handed to
            // Manager.Catch_exception. Properties already assigned before the throw keep their new
            // values.
            try
            {
                // The constructor copies the event's response list into a new collection before it
                // is indexed below.
                var response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // Position of the Telemetry message within response_info; it is used as the index
                // for every lookup below.
                int response_index = Manager.Get_api_message_id("Telemetry");
                // Maps telemetry parameter names to their positions in api_parameters, so each
                // field is found by name rather than by a fixed index.
                Dictionary<string, int> result_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // The layout follows Connected_robot_type, not the robot type carried by the
                // event. Telemetry is read per model: RS has left and right readings, RK has x, y
                // and z readings.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                        // The numeric state is turned into display text by a global conversion
                        // function. The same raw value is read again below to choose State.
                        Bumper_state = Convert_robot_bumper_state_to_string(response_info[response_index].api_parameters[result_dictionary["bumper_state"]].parameter);
                        Bumper_left_reading = (response_info[response_index].api_parameters[result_dictionary["bumper_left_reading"]].parameter).ToString();
                        // For RS, State is assigned only after both readings, so a failed reading
                        // lookup leaves State at its previous value.
                        Bumper_right_reading = (response_info[response_index].api_parameters[result_dictionary["bumper_right_reading"]].parameter).ToString();
                        // A non-zero bumper_state shows the component as Work and zero shows it as
                        // Enable. For example, 3 gives Work and 0 gives Enable. State stays
                        // Disable until the first telemetry arrives for RS or RK.
                        if (response_info[response_index].api_parameters[result_dictionary["bumper_state"]].parameter != 0) State = ComponentState.Work;
                        else State = ComponentState.Enable;
                        break;
                    case RobotType.RK:
                        // RK uses its own conversion function for the state text.
                        Bumper_state = Convert_rk_robot_bumper_state_to_string(response_info[response_index].api_parameters[result_dictionary["bumper_state"]].parameter);
                        // For RK, State is assigned before the x, y and z lookups, so a failing
                        // reading still leaves Bumper_state and State updated.
                        if (response_info[response_index].api_parameters[result_dictionary["bumper_state"]].parameter != 0) State = ComponentState.Work;
                        else State = ComponentState.Enable;
                        Bumper_reading_x = (response_info[response_index].api_parameters[result_dictionary["bumper_x_reading"]].parameter).ToString();
                        Bumper_reading_y = (response_info[response_index].api_parameters[result_dictionary["bumper_y_reading"]].parameter).ToString();
                        Bumper_reading_z = (response_info[response_index].api_parameters[result_dictionary["bumper_z_reading"]].parameter).ToString();
                        break;
                    // Any other connected robot type, including Unknown, leaves every telemetry
                    // property as it was.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
        }

        /// <summary>
        /// Toggles the border between auto sizing and a fixed minimum. For example, "Auto" becomes
        /// MIN_BORDER_HEIGHT and the next call returns it to "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            // Compares the field directly. Any value other than exactly "Auto", such as the
            // minimum height or null, switches the border back to "Auto".
            if (bumper_border_height == "Auto")
                Bumper_border_height = MIN_BORDER_HEIGHT;
            else
                Bumper_border_height = "Auto";
        }
        #endregion
    }
}
