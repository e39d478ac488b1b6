/*
 * Backs the mow motor panel, holding display text, layout flags and commands for the view to bind
 * to. Instance creates one shared object on first use, and its constructor subscribes
 * Process_event_core to Publisher and sets the starting layout. Robot change events pick the
 * background image, text alignment and visible rows for the model named in the event. Telemetry
 * responses are decoded by the model in Connected_robot_type: parameters are located through the
 * telemetry message id and a name-to-index dictionary, formatted into strings, and used to set
 * State to Work, Enable or Error. The commands toggle the border height and send PWM and direction
 * values through Manager.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System.Windows.Media;
using System.Windows;
using System.Collections.ObjectModel;

namespace ZALVEFEN
{
    /// <summary>
    /// ViewModel class for the mow motors view
    /// </summary>
    public class MowViewViewModel : ViewModelBase
    {
        #region Singleton related
        /// <summary>
        /// Monitor taken only while no instance exists yet, so creating the shared object happens
        /// at most once even when several threads ask for it together.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Marked volatile so the unlocked first check in Instance reads the reference another
        /// thread wrote rather than a value cached by this thread.
        /// </summary>
        private static volatile MowViewViewModel instance = null;
        /// <summary>
        /// Get Singleton instance
        /// </summary>
        public static MowViewViewModel Instance
        {
            get
            {
                // After the object exists, every call returns here without taking the lock.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Two threads can both pass the outer check; only the first to enter the
                        // lock constructs, and the second finds a non-null instance and reuses it.
                        // Without this check two view models would each subscribe to Publisher and
                        // both handle every event.
                        if (instance == null)
                        {
                            // Construction subscribes to Publisher, so the first read of Instance
                            // is what starts this panel receiving telemetry and robot change
                            // events.
                            instance = new MowViewViewModel();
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
        /// <summary>
        /// Relay command for the mow motors pwm
        /// </summary>
        public RelayCommand<string> Mow_motor_pwm_change_command { get; set; }
        /// <summary>
        /// Relay command to stop mow motor
        /// </summary>
        public RelayCommand Stop_mow_motor_command { get; set; }
        #endregion

        #region Private properties
        /// <summary>
        /// Null means unset, and the getter reports "Auto" for it; Border_resize compares this
        /// field directly rather than the property.
        /// </summary>
        string mow_border_height;
        /// <summary>
        /// Left motor display strings; only the RS branch of the telemetry handler writes them, so
        /// under other models they keep their last value, null until an RS telemetry arrives.
        /// </summary>
        string mow_left_direction;
        string mow_left_pwm;
        string mow_left_current;
        string mow_left_speed;
        string mow_left_odometer;
        /// <summary>
        /// Null until the first RS telemetry; true when the raw overcurrent parameter is nonzero.
        /// </summary>
        bool? mow_left_ovc;
        /// <summary>
        /// Right-hand fields double as the single motor for RC, RX and RK. Direction is written for
        /// RS, RC and RK, speed and odometer only for RS and RC, and pwm, current and overcurrent
        /// for every listed model.
        /// </summary>
        string mow_right_direction;
        string mow_right_pwm;
        string mow_right_current;
        string mow_right_speed;
        string mow_right_odometer;
        /// <summary>
        /// Written only by the RK branch, from the measured rpm parameter.
        /// </summary>
        string mow_right_rpm;
        /// <summary>
        /// Holds either the temperature as raw integer text or "---" when the
        /// thermistor-disconnected flag is nonzero; written only for RK.
        /// </summary>
        string mow_right_temp;
        string mow_left_temp;
        bool? mow_right_ovc;
        /// <summary>
        /// Starts at Disable from the constructor; only telemetry moves it to Work, Enable or
        /// Error, and robot change events leave it as it is.
        /// </summary>
        GuiVariables.ComponentState mow_state;
        /// <summary>
        /// Visibility fields start at default(Visibility), which is Visible, so every row the
        /// constructor doesn't collapse is shown until the first robot change event sets them all.
        /// </summary>
        Visibility mow_direction_visibility;
        Visibility mow_speed_visibility;
        Visibility mow_odometer_visibility;
        Visibility mow_rpm_visibility;
        Visibility mow_left_visibility;
        Visibility mow_direction_left_visibility;
        Visibility mow_pwm_left_visibility;
        Visibility mow_current_left_visibility;
        Visibility mow_speed_left_visibility;
        Visibility mow_odometer_left_visibility;
        Visibility mow_ovc_left_visibility;
        Visibility mow_pwm_control_visibility;
        /// <summary>
        /// The two choices offered for the PWM control; the entry at index 0 is the one
        /// Mow_motor_pwm_change sends as direction code 1.
        /// </summary>
        List<string> mow_directions;
        /// <summary>
        /// Starts at the first entry of Mow_directions, set by the constructor.
        /// </summary>
        string selected_mow_direction;
        Visibility mow_temp_visibility;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets and sets the border height
        /// </summary>
        public string Mow_border_height
        {
            get
            {
                // Null is reported as "Auto" so a binding always receives a usable height string.
                if (mow_border_height == null)
                {
                    return "Auto";
                }
                else
                    return mow_border_height;
            }

            set
            {
                mow_border_height = value;
                // The name passed must match the property name exactly or bindings to it won't
                // refresh.
                On_property_changed("Mow_border_height");
            }
        }


        /// <summary>
        /// Gets or sets the left mow motor direction
        /// </summary>
        public string Mow_left_direction
        {
            get
            {
                return mow_left_direction;
            }
            set
            {
                mow_left_direction = value;

                // A null value is stored but raises no notification, so a bound view keeps showing
                // the old text until a non-null value arrives. The other string setters with this
                // check behave the same way.
                if (value != null)
                {
                    On_property_changed("Mow_left_direction");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor pwm
        /// </summary>
        public string Mow_left_pwm
        {
            get
            {
                return mow_left_pwm;
            }
            set
            {
                mow_left_pwm = value;

                if (value != null)
                {
                    // Telemetry passes the raw integer as text here, with no unit conversion.
                    On_property_changed("Mow_left_pwm");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor current 
        /// </summary>
        public string Mow_left_current
        {
            get
            {
                return mow_left_current;
            }
            set
            {
                mow_left_current = value;

                if (value != null)
                {
                    // Receives text produced by GlobalFunctions.Convert_robot_current_to_string
                    // from the raw parameter.
                    On_property_changed("Mow_left_current");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor speed
        /// </summary>
        public string Mow_left_speed
        {
            get
            {
                return mow_left_speed;
            }
            set
            {
                mow_left_speed = value;

                if (value != null)
                {
                    // Receives text produced by GlobalFunctions.Convert_robot_speed_to_string.
                    On_property_changed("Mow_left_speed");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor odometer 
        /// </summary>
        public string Mow_left_odometer
        {
            get
            {
                return mow_left_odometer;
            }
            set
            {
                mow_left_odometer = value;

                if (value != null)
                {
                    // Receives the raw odometer tick count as text.
                    On_property_changed("Mow_left_odometer");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor overcurrent status
        /// </summary>
        public bool? Mow_left_ovc
        {
            get
            {
                return mow_left_ovc;
            }
            set
            {
                mow_left_ovc = value;
                // Notifies on every assignment, including null, since the nullable bool has no
                // null check.
                On_property_changed("Mow_left_ovc");
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor direction
        /// </summary>
        public string Mow_right_direction
        {
            get
            {
                return mow_right_direction;
            }
            set
            {
                mow_right_direction = value;
                // Unlike the other string setters for motor readings, this one notifies even when
                // the value is null.
                On_property_changed("Mow_right_direction");
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor pwm
        /// </summary>
        public string Mow_right_pwm
        {
            get
            {
                return mow_right_pwm;
            }
            set
            {
                mow_right_pwm = value;

                if (value != null)
                {
                    On_property_changed("Mow_right_pwm");
                }
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor current 
        /// </summary>
        public string Mow_right_current
        {
            get
            {
                return mow_right_current;
            }
            set
            {
                mow_right_current = value;

                if (value != null)
                {
                    On_property_changed("Mow_right_current");
                }
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor speed
        /// </summary>
        public string Mow_right_speed
        {
            get
            {
                return mow_right_speed;
            }
            set
            {
                mow_right_speed = value;

                if (value != null)
                {
                    On_property_changed("Mow_right_speed");
                }
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor odometer 
        /// </summary>
        public string Mow_right_odometer
        {
            get
            {
                return mow_right_odometer;
            }
            set
            {
                mow_right_odometer = value;

                if (value != null)
                {
                    On_property_changed("Mow_right_odometer");
                }
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor rpm
        /// </summary>
        public string Mow_right_rpm
        {
            get
            {
                return mow_right_rpm;
            }
            set
            {
                mow_right_rpm = value;
                // Notifies unconditionally; only the RK telemetry branch assigns it.
                On_property_changed("Mow_right_rpm");
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor temp
        /// </summary>
        public string Mow_right_temp
        {
            get
            {
                return mow_right_temp;
            }
            set
            {
                mow_right_temp = value;
                // Notifies unconditionally; only the RK telemetry branch assigns it, with either
                // the reading or "---".
                On_property_changed("Mow_right_temp");
            }
        }

        /// <summary>
        /// Gets or sets the left mow motor temp
        /// </summary>
        public string Mow_left_temp
        {
            get
            {
                return mow_left_temp;
            }
            set
            {
                mow_left_temp = value;
                // Notifies on every assignment, like the right temperature setter.
                On_property_changed("Mow_left_temp");
            }
        }

        /// <summary>
        /// Gets or sets the right mow motor overcurrent status
        /// </summary>
        public bool? Mow_right_ovc
        {
            get
            {
                return mow_right_ovc;
            }
            set
            {
                mow_right_ovc = value;
                // Nullable bool; the telemetry branches set it to true or false, never null.
                On_property_changed("Mow_right_ovc");
            }
        }

        /// <summary>
        /// The state of the mow motors
        /// </summary>
        public GuiVariables.ComponentState State
        {
            get
            {
                return mow_state;
            }

            set
            {
                mow_state = value;
                // Notifies on every assignment even if the value is unchanged; a telemetry message
                // that ends in Error assigns twice, first Work or Enable and then Error, so two
                // notifications are raised.
                On_property_changed("State");
            }
        }

        /// <summary>
        /// Gets and sets the mow direction visibility
        /// </summary>
        public Visibility Mow_direction_visibility
        {
            get
            {
                return mow_direction_visibility;
            }

            set
            {
                mow_direction_visibility = value;
                // Every visibility setter notifies on each assignment, and each model case of the
                // robot change handler assigns all thirteen flags, so one event raises thirteen
                // notifications.
                On_property_changed("Mow_direction_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the right mow speed visibility
        /// </summary>
        public Visibility Mow_speed_visibility
        {
            get
            {
                return mow_speed_visibility;
            }

            set
            {
                mow_speed_visibility = value;
                On_property_changed("Mow_speed_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the right mow odometer visibility
        /// </summary>
        public Visibility Mow_odometer_visibility
        {
            get
            {
                return mow_odometer_visibility;
            }

            set
            {
                mow_odometer_visibility = value;
                On_property_changed("Mow_odometer_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the mow rpm visibility
        /// </summary>
        public Visibility Mow_rpm_visibility
        {
            get
            {
                return mow_rpm_visibility;
            }

            set
            {
                mow_rpm_visibility = value;
                On_property_changed("Mow_rpm_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow left visibility
        /// </summary>
        public Visibility Mow_left_visibility
        {
            get
            {
                return mow_left_visibility;
            }

            set
            {
                mow_left_visibility = value;
                On_property_changed("Mow_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow direction visibility
        /// </summary>
        public Visibility Mow_direction_left_visibility
        {
            get
            {
                return mow_direction_left_visibility;
            }

            set
            {
                mow_direction_left_visibility = value;
                On_property_changed("Mow_direction_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow pwm visibility
        /// </summary>
        public Visibility Mow_pwm_left_visibility
        {
            get
            {
                return mow_pwm_left_visibility;
            }

            set
            {
                mow_pwm_left_visibility = value;
                On_property_changed("Mow_pwm_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow current visibility
        /// </summary>
        public Visibility Mow_current_left_visibility
        {
            get
            {
                return mow_current_left_visibility;
            }

            set
            {
                mow_current_left_visibility = value;
                On_property_changed("Mow_current_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow speed visibility
        /// </summary>
        public Visibility Mow_speed_left_visibility
        {
            get
            {
                return mow_speed_left_visibility;
            }

            set
            {
                mow_speed_left_visibility = value;
                On_property_changed("Mow_speed_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow odometer visibility
        /// </summary>
        public Visibility Mow_odometer_left_visibility
        {
            get
            {
                return mow_odometer_left_visibility;
            }

            set
            {
                mow_odometer_left_visibility = value;
                On_property_changed("Mow_odometer_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the left mow ovc visibility
        /// </summary>
        public Visibility Mow_ovc_left_visibility
        {
            get
            {
                return mow_ovc_left_visibility;
            }

            set
            {
                mow_ovc_left_visibility = value;
                On_property_changed("Mow_ovc_left_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the mow pwm control visibility
        /// </summary>
        public Visibility Mow_pwm_control_visibility
        {
            get
            {
                return mow_pwm_control_visibility;
            }

            set
            {
                mow_pwm_control_visibility = value;
                // Collapsed by the constructor and by every model case except RK, the only one
                // that shows the PWM control.
                On_property_changed("Mow_pwm_control_visibility");
            }
        }

        /// <summary>
        /// Gets and sets the mow directions
        /// </summary>
        public List<string> Mow_directions
        {
            get
            {
                return mow_directions;
            }

            set
            {
                mow_directions = value;
                // Mow_motor_pwm_change compares the selection against index 0 of whatever list is
                // here, so a replacement list must hold at least one entry and its first entry
                // becomes direction code 1.
                On_property_changed("Mow_directions");
            }
        }

        /// <summary>
        /// Get and sets the selected mow direction
        /// </summary>
        public string Selected_mow_direction
        {
            get
            {
                return selected_mow_direction;
            }

            set
            {
                selected_mow_direction = value;
                // Any value other than the first entry of Mow_directions, null included, is sent
                // as direction code 2.
                On_property_changed("Selected_mow_direction");
            }
        }

        /// <summary>
        /// Gets and sets the mow temperature visibility
        /// </summary>
        public Visibility Mow_temp_visibility
        {
            get
            {
                return mow_temp_visibility;
            }
            set
            {
                mow_temp_visibility = value;
                // Visible only in the RK case of the robot change handler.
                On_property_changed("Mow_temp_visibility");
            }
        }
   
        #endregion

        #region Private properties
        /// <summary>
        /// Set by the constructor and by each model case of the robot change handler except
        /// Unknown.
        /// </summary>
        string background_image_path;
        /// <summary>
        /// These layout fields are static, so they are shared by all instances of this class; a
        /// setter on one instance changes what every instance returns, but only the instance whose
        /// setter ran raises the notification.
        /// </summary>
        static System.Windows.Media.AlignmentX grid_default_background_image_alignment_x;
        static System.Windows.Media.AlignmentY grid_default_background_image_alignment_y;
        static System.Windows.Media.Stretch grid_default_background_image_stretch;
        static System.Windows.Media.TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;

        /// <summary>
        /// Center for RS and from the constructor, Left for RC, RX and RK.
        /// </summary>
        HorizontalAlignment text_horizontal_aligment;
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
                    // Null is stored without a notification, so the view keeps the previous image.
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
                // Writes the shared static field behind this property.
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
                // Set once from GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY; the robot
                // change handler does not change it.
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        /// <summary>
        /// Gets or sets the Text horizontal aligment
        /// </summary>
        public HorizontalAlignment Text_horizontal_aligment
        {
            get
            {
                return text_horizontal_aligment;
            }
            set
            {
                text_horizontal_aligment = value;
                // The robot change handler sets this per model together with the image alignment.
                On_property_changed("Text_horizontal_aligment");
            }
        }
        #endregion

        /// <summary>
        /// Constructor of the class MowViewViewModel
        /// </summary>
        public MowViewViewModel()
        {
            //Add inner methond to publisher event pool - Mass Event handler
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            // Disable holds until the first telemetry response sets a running state.
            State = GuiVariables.ComponentState.Disable;
            // Each command invokes a private method of this class; none has a can-execute check,
            // so they are always enabled.
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Mow_motor_pwm_change_command = new RelayCommand<string>(Mow_motor_pwm_change);
            Stop_mow_motor_command = new RelayCommand(Stop_mow_motor);

            // Background and layout defaults match the RS case of the robot change handler, so
            // the panel looks the same before any robot change event arrives.
            Background_image_path = "/SystemView Background/RS Mow.png";
            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
            // The robot change handler sets only the x alignment, path and text alignment, so this
            // y alignment, the stretch, tile mode and opacity stay as set here for every model.
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = System.Windows.Media.Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            //visibilities
            Mow_pwm_control_visibility = Visibility.Collapsed;
            // Only the RK layout turns the RPM, temperature and PWM control rows back on;
            // every other model leaves them collapsed.
            Mow_rpm_visibility = Visibility.Collapsed;
            Mow_temp_visibility = Visibility.Collapsed;

            // Starting at "Auto" means the first double click switches the border to
            // GuiVariables.MIN_BORDER_HEIGHT.
            Mow_border_height = "Auto";
            // Matches the RS case, as the background defaults above do.
            Text_horizontal_aligment = System.Windows.HorizontalAlignment.Center;
            //Mow motor controll
            Mow_directions = new List<string> { "CW", "CCW" };
            // Selects "CW", so a PWM change sent before the user picks a direction goes out with
            // direction code 1.
            Selected_mow_direction = Mow_directions[0];
        }
        /// <summary>
        /// PUblisher process event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="event_to_process"></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Dispatch by runtime type; events of any other type are ignored.
            if (event_to_process is Server.Events.TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as Server.Events.TelemetryResponseEvent);
            }
            else if (event_to_process is Server.Events.ConnectedRobotChangeEvent)
            {
                // Robot change events only change layout; decoding is chosen separately from
                // Connected_robot_type when telemetry arrives.
                Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent);
            }
        }
        /// <summary>
        /// Handle the Selected robot change event
        /// </summary>
        /// <param name="selected_robot_change_event"></param>
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Each model case resets every visibility flag, so switching models never leaves rows
            // visible from the previous model. The Unknown case and any unlisted type keep the
            // current layout unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                // RS shows both motor columns: the right-hand direction, speed and odometer rows
                // and every left-side row, with centered text over a left-aligned image.
                case RobotType.RS:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
                    Background_image_path = "/SystemView Background/RS Mow.png";
                    Text_horizontal_aligment = System.Windows.HorizontalAlignment.Center;

                    //visibilities
                    Mow_direction_visibility = Visibility.Visible;
                    Mow_speed_visibility = Visibility.Visible;
                    Mow_odometer_visibility = Visibility.Visible;
                    Mow_left_visibility = Visibility.Visible;
                    Mow_rpm_visibility = Visibility.Collapsed;
                    Mow_direction_left_visibility = Visibility.Visible;
                    Mow_pwm_left_visibility = Visibility.Visible;
                    Mow_current_left_visibility = Visibility.Visible;
                    Mow_speed_left_visibility = Visibility.Visible;
                    Mow_odometer_left_visibility = Visibility.Visible;
                    Mow_ovc_left_visibility = Visibility.Visible;
                    Mow_pwm_control_visibility = Visibility.Collapsed;
                    Mow_temp_visibility = Visibility.Collapsed;
                    break;
                // RC keeps direction, speed and odometer for its one motor and collapses every
                // left-side row.
                case RobotType.RC:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Center;
                    Background_image_path = "/SystemView Background/RC Mow.png";
                    Text_horizontal_aligment = System.Windows.HorizontalAlignment.Left;

                    //visibilities
                    Mow_direction_visibility = Visibility.Visible;
                    Mow_speed_visibility = Visibility.Visible;
                    Mow_odometer_visibility = Visibility.Visible;
                    Mow_left_visibility = Visibility.Collapsed;
                    Mow_rpm_visibility = Visibility.Collapsed;
                    Mow_direction_left_visibility = Visibility.Collapsed;
                    Mow_pwm_left_visibility = Visibility.Collapsed;
                    Mow_current_left_visibility = Visibility.Collapsed;
                    Mow_speed_left_visibility = Visibility.Collapsed;
                    Mow_odometer_left_visibility = Visibility.Collapsed;
                    Mow_ovc_left_visibility = Visibility.Collapsed;
                    Mow_pwm_control_visibility = Visibility.Collapsed;
                    Mow_temp_visibility = Visibility.Collapsed;
                    break;
                // RX collapses every flag here, though the telemetry handler still updates pwm,
                // current and overcurrent for it.
                case RobotType.RX:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Center;
                    Background_image_path = "/SystemView Background/RX Mow.png";
                    Text_horizontal_aligment = System.Windows.HorizontalAlignment.Left;

                    //visibilities
                    Mow_direction_visibility = Visibility.Collapsed;
                    Mow_speed_visibility = Visibility.Collapsed;
                    Mow_odometer_visibility = Visibility.Collapsed;
                    Mow_left_visibility = Visibility.Collapsed;
                    Mow_rpm_visibility = Visibility.Collapsed;
                    Mow_direction_left_visibility = Visibility.Collapsed;
                    Mow_pwm_left_visibility = Visibility.Collapsed;
                    Mow_current_left_visibility = Visibility.Collapsed;
                    Mow_speed_left_visibility = Visibility.Collapsed;
                    Mow_odometer_left_visibility = Visibility.Collapsed;
                    Mow_ovc_left_visibility = Visibility.Collapsed;
                    Mow_pwm_control_visibility = Visibility.Collapsed;
                    Mow_temp_visibility = Visibility.Collapsed;
                    break;
                // RK shows direction, rpm, temperature and the PWM control while hiding speed,
                // odometer and every left-side row.
                case RobotType.RK:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
                    Background_image_path = "/SystemView Background/RK Mow.png";
                    Text_horizontal_aligment = System.Windows.HorizontalAlignment.Left;

                    //visibilities
                    Mow_direction_visibility = Visibility.Visible;
                    Mow_speed_visibility = Visibility.Collapsed;
                    Mow_odometer_visibility = Visibility.Collapsed;
                    Mow_left_visibility = Visibility.Collapsed;
                    Mow_rpm_visibility = Visibility.Visible;
                    Mow_direction_left_visibility = Visibility.Collapsed;
                    Mow_pwm_left_visibility = Visibility.Collapsed;
                    Mow_current_left_visibility = Visibility.Collapsed;
                    Mow_speed_left_visibility = Visibility.Collapsed;
                    Mow_odometer_left_visibility = Visibility.Collapsed;
                    Mow_ovc_left_visibility = Visibility.Collapsed;
                    Mow_pwm_control_visibility = Visibility.Visible;
                    Mow_temp_visibility = Visibility.Visible;
                    break;
                case RobotType.Unknown:
                    break;

            }
        }
        /// <summary>
        /// Handles the telemetry response event
        /// </summary>
        /// <param name="telemetry_response_event">the response event to handle</param>
        public void Handle_telemetry_response_event(Server.Events.TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // A new collection is built from Response_info, so adds or removes on the event's
                // sequence after this point cannot shift the positions read below.
                ObservableCollection<ResponseInfoType> local_clone_response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // The telemetry message id is used directly as a position in the response list.
                int telemetry_index = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);
                // Maps parameter names to positions in api_parameters. A missing name throws
                // KeyNotFoundException, which the catch below handles; properties assigned earlier
                // in the same call keep their new values.
                Dictionary<string, int> temmetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Decoding follows the shared Connected_robot_type, not the event; Unknown and any
                // unlisted type update nothing.
                switch (Connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                        // RS has two blade motors; the other models fill only the right-hand
                        // fields, which the view shows as the single motor.
                        Mow_left_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_direction"]].parameter);
                        // PWM is shown as the raw integer, unlike current and speed, which go
                        // through converters.
                        Mow_left_pwm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_pwm"]].parameter.ToString();
                        Mow_left_current = GlobalFunctions.Convert_robot_current_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_current"]].parameter);
                        Mow_left_speed = GlobalFunctions.Convert_robot_speed_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_speed"]].parameter);
                        Mow_left_odometer = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_odometer_ticks"]].parameter.ToString();
                        // Any nonzero raw value counts as overcurrent: 0 gives false, 3 gives
                        // true.
                        Mow_left_ovc = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_overcurrent"]].parameter == 0 ? false : true);
                        Mow_right_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_direction"]].parameter);
                        Mow_right_pwm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_current"]].parameter);
                        Mow_right_speed = GlobalFunctions.Convert_robot_speed_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_speed"]].parameter);
                        Mow_right_odometer = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_odometer_ticks"]].parameter.ToString();
                        Mow_right_ovc = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_overcurrent"]].parameter == 0 ? false : true);

                        // Work when either motor's PWM is above zero, otherwise Enable; zero or
                        // negative PWM on both counts as not running. Overcurrent then overrides:
                        // left PWM 0, right PWM 120 and right overcurrent 1 gives Work and then
                        // Error.
                        if((local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_left_pwm"]].parameter > 0) || (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_pwm"]].parameter > 0))
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;

                        // Both flags were just assigned true or false above, so neither is null at
                        // this point.
                        if ((Mow_left_ovc == true) || (Mow_right_ovc == true))
                            State = GuiVariables.ComponentState.Error;
                        break;
                    // RC reports one motor under unsided names such as "mow_pwm", and these are
                    // stored in the right-hand properties.
                    case GlobalVariables.RobotType.RC:
                        Mow_right_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_direction"]].parameter);
                        Mow_right_pwm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_current"]].parameter);
                        Mow_right_speed = GlobalFunctions.Convert_robot_speed_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_speed"]].parameter);
                        Mow_right_odometer = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_odometer_ticks"]].parameter.ToString();
                        Mow_right_ovc = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_overcurrent"]].parameter == 0 ? false : true);

                        // Same rule as RS with a single PWM: above zero is Work, otherwise Enable,
                        // and overcurrent turns it into Error.
                        if ((local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter > 0))
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;

                        if (Mow_right_ovc == true)
                            State = GuiVariables.ComponentState.Error;
                        break;
                    // RX updates only pwm, current and overcurrent; direction, speed and odometer
                    // keep whatever they held before.
                    case GlobalVariables.RobotType.RX:
                        Mow_right_pwm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_current"]].parameter);
                        Mow_right_ovc = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_overcurrent"]].parameter == 0 ? false : true);
                        if ((local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter > 0))
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;

                        if (Mow_right_ovc == true)
                            State = GuiVariables.ComponentState.Error;
                        break;
                    // RK reads the sided name "mow_right_direction" for direction but the unsided
                    // names for pwm, current and overcurrent.
                    case GlobalVariables.RobotType.RK:
                        Mow_right_pwm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_current"]].parameter);
                        Mow_right_ovc = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_overcurrent"]].parameter == 0 ? false : true);
                        Mow_right_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_direction"]].parameter);
                        Mow_right_rpm = local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_measured_rpm"]].parameter.ToString();
                        // A nonzero thermistor-disconnected flag shows "---" instead of a reading;
                        // flag 0 with temperature 42 shows "42".
                        Mow_right_temp = (local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_right_termistor_disconnected"]].parameter != 0 ? "---" : local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_temperature_right"]].parameter.ToString());
                        // RK State follows the same PWM and overcurrent rule as RC and RX.
                        if ((local_clone_response_info[telemetry_index].api_parameters[temmetry_dictionary["mow_pwm"]].parameter > 0))
                            State = GuiVariables.ComponentState.Work;
                        else
                            State = GuiVariables.ComponentState.Enable;

                        if (Mow_right_ovc == true)
                            State = GuiVariables.ComponentState.Error;
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any failure, such as a missing name or an index outside the list, is passed to
                // Manager.Catch_exception with this method's name; State may then keep its value
                // from the previous message.
                Manager.Catch_exception(exc, "Handle_telemetry_response_event");
            }
        }
        /// <summary>
        /// the event handler for the double click event of the border
        /// </summary>
        /// <param name="name"></param>
        private void Border_resize(object name)
        {    
            // "Auto" switches to GuiVariables.MIN_BORDER_HEIGHT; any other value, including a null
            // field, switches back to "Auto".
            if (mow_border_height == "Auto")
                Mow_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Mow_border_height = "Auto";
        }
        /// <summary>
        /// mow motor control
        /// </summary>
        /// <param name="pwm">string pwm value to send to the robot</param>
        private void Mow_motor_pwm_change(string pwm)
        {
            int pwm_to_send = 0;
            int Selected_mow_direction_to_send = 0;
            // Null, empty, non-numeric or out-of-range text fails the parse and nothing is sent; a
            // signed value such as "-50" parses and is passed on unchanged, with no clamping here.
            if(Int32.TryParse(pwm, out pwm_to_send))
            {
                // A string comparison against the first list entry: "CW" gives code 1, anything
                // else gives 2. For example pwm "80" with "CCW" selected calls
                // Robot_set_mow_pwm(80, 2).
                if(Selected_mow_direction == Mow_directions[0])
                {
                    Selected_mow_direction_to_send = 1; //CW
                }
                else
                {
                    Selected_mow_direction_to_send = 2; //CCW
                }
                Manager.Robot_set_mow_pwm(pwm_to_send, Selected_mow_direction_to_send);
            }
        }

        /// <summary>
        /// Stops the mow motor
        /// </summary>
        private void Stop_mow_motor()
        {
            // Stop sends PWM 0 with direction code 0, a code the PWM change command never
            // produces, since that command only sends 1 or 2.
            Manager.Robot_set_mow_pwm(0, 0);
        }
    }
}
