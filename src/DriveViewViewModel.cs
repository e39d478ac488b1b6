/*
 * Shows a connected robot's drive telemetry and drive controls in a WPF view, using
 * property-change notifications, a chart series and relay commands. The constructor subscribes
 * Process_event_core to the core publisher. That handler sends telemetry responses and
 * connected-robot changes to their own handlers. A static flag, toggled by Switch_view, decides
 * what telemetry does: it either refreshes the parameter strings and derives State, or appends the
 * left motor current and a timestamp to the chart. The slider commands parse one side's PWM,
 * remember it in a static field and send both sides to Manager in one call.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using LiveCharts;
using LiveCharts.Wpf;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using static Server.GlobalFunctions;
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;


namespace ZALVEFEN
{
    /// <summary>
    /// Several backing fields are static, so every instance shares them. Each constructor call
    /// resets them to their start values, which also affects instances created earlier.
    /// </summary>
    public class DriveViewViewModel : ViewModelBase
    {
        #region *** Parameters properties ***

        /// <summary>
        /// Guards only the first creation of the shared instance inside Instance.
        /// </summary>
        private static readonly object                     lockObj        = new object();
        /// <summary>
        /// Volatile, so the unlocked first check in Instance reads the reference another thread may
        /// have just written, not a cached value.
        /// </summary>
        private static     volatile DriveViewViewModel        instance;

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the instance exists. The
        /// inner test, under the lock, stops two threads that both saw null from each creating one.
        /// The constructor is also public, so other instances can exist; they share all the static
        /// fields.
        /// </summary>
        public static      DriveViewViewModel                 Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DriveViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }


        // event handlers 
        public RelayCommand<object>              Border_double_click_command        { get; set; }
        public RelayCommand                      Switch_view_command                { get; set; }
        /// <summary>
        /// Each PWM command receives the slider value as a string. The handler parses it, and text
        /// that does not parse as an int becomes 0.
        /// </summary>
        public RelayCommand<string>              Drive_motor_left_pwm_change_command { get; set; }
        public RelayCommand<string>              Drive_motor_right_pwm_change_command { get; set; }

        /// <summary>
        /// Null until first assigned. The getter reports null as "Auto", but Border_resize reads
        /// this field directly. The constructor therefore stores "Auto" explicitly, so that the
        /// first double click shrinks the border instead of setting "Auto" again.
        /// </summary>
        private                 string                     drive_border_height;
        public                  string                     Drive_border_height
        {
            get
            {
                return drive_border_height == null ? "Auto" : drive_border_height;
            }

            set
            {
                drive_border_height = value;
                On_property_changed("Drive_border_height");
            }
        }

        private string                                     drive_motor_pwm_left;
        public  string Drive_motor_pwm_left
        {
            get
            {
                return drive_motor_pwm_left;
            }

            set
            {
                drive_motor_pwm_left = value;
                On_property_changed("Drive_motor_pwm_left");
            }
        }

        private string                                     drive_motor_pwm_right;
        public  string Drive_motor_pwm_right
        {
            get
            {
                return drive_motor_pwm_right;
            }

            set
            {
                drive_motor_pwm_right = value;
                On_property_changed("Drive_motor_pwm_right");
            }
        }

        /// <summary>
        /// Parameters_view and Graph_view are always set together as an opposite pair, by the
        /// constructor and by Switch_view.
        /// </summary>
        private Visibility                                 parameters_view;
        public  Visibility                                 Parameters_view
        {
            get
            {
                return parameters_view;
            }

            set
            {
                parameters_view = value;
                On_property_changed("Parameters_view");
            }
        }


        private Visibility                                 graph_view;
        public  Visibility                                 Graph_view
        {
            get
            {
                return graph_view;
            }

            set
            {
                graph_view = value;
                On_property_changed("Graph_view");
            }
        }


        /// <summary>
        /// Visible only after an RK robot is reported. The other handled robot types collapse it,
        /// and the constructor starts it collapsed.
        /// </summary>
        private Visibility                                 drive_motor_pwm_slider_visibility;
        public  Visibility                                 Drive_motor_pwm_slider_visibility
        {
            get
            {
                return drive_motor_pwm_slider_visibility;
            }

            set
            {
                drive_motor_pwm_slider_visibility = value;
                On_property_changed("Drive_motor_pwm_slider_visibility");
            }
        }

        /// <summary>
        /// True sends telemetry to the text parameters; false sends the left current to the chart.
        /// It is static, so every instance follows the same view mode.
        /// </summary>
        private static bool                      Is_parameters_view;

        /// <summary>
        /// Holds exactly one LineSeries, created in the constructor. The graph branch of the
        /// telemetry handler writes to index 0, so replacing this with an empty collection makes
        /// that branch throw into the handler's catch.
        /// </summary>
        public                  SeriesCollection                   drive_parameters;
        public                  SeriesCollection                   Drive_parameters
        {
            get
            {
                return drive_parameters;
            }

            set
            {
                drive_parameters = value;
                On_property_changed("Drive_parameters");
            }
        }

        /// <summary>
        /// Receives one timestamp per chart point, so it grows in step with the series values.
        /// Nothing here removes entries from either list.
        /// </summary>
        public List<string> labels;
        public List<string> Labels
        {
            get
            {
                return labels;
            }

            set
            {
                labels = value;
                On_property_changed("Labels");
            }
        }

        /// <summary>
        /// Last commanded signed PWM per side; the sign carries the direction. These are kept
        /// because each slider command carries only one side, while Manager.Robot_set_drive_pwm
        /// needs both sides every time.
        /// </summary>
        private static int Drive_pwm_left;
        private static int Drive_pwm_right;
        

        #endregion

        #region *** Telemetry properties ***

        /// <summary>
        /// Drive parameters 
        /// </summary> 
        private string          drive_heading_direction;
        public  string          Drive_heading_direction
        {
            get
            {
                return drive_heading_direction;
            }

            // Like the other string telemetry setters, this stores any value but notifies only for
            // non-null. Assigning null therefore leaves the bound view showing the previous text
            // until the next notification.
            set
            {
                drive_heading_direction = value;
                if (value != null) { On_property_changed("Drive_heading_direction"); }
            }
        }

        private string          drive_distance;
        public  string          Drive_distance
        {
            get
            {
                return drive_distance;
            }

            set
            {
                drive_distance = value;
                if (value != null) { On_property_changed("Drive_distance"); }
            }
        }

        private string          drive_left_direction;
        public  string          Drive_left_direction
        {
            get
            {
                return drive_left_direction;
            }

            set
            {
                drive_left_direction = value;
                if (value != null) { On_property_changed("Drive_left_direction"); }
            }
        }

        private string          drive_left_pwm;
        public  string          Drive_left_pwm
        {
            get
            {
                return drive_left_pwm;
            }

            set
            {
                drive_left_pwm = value;
                if (value != null) { On_property_changed("Drive_left_pwm"); }
            }
        }

        private string          drive_left_current;
        public  string          Drive_left_current
        {
            get
            {
                return drive_left_current;
            }

            set
            {
                drive_left_current = value;
                if (value != null) { On_property_changed("Drive_left_current"); }
            }
        }

        private string          drive_left_speed;
        public  string          Drive_left_speed
        {
            get
            {
                return drive_left_speed;
            }

            set
            {
                drive_left_speed = value;
                if (value != null) { On_property_changed("Drive_left_speed"); }
            }
        }

        private string          drive_left_odometer;
        public  string          Drive_left_odometer
        {
            get
            {
                return drive_left_odometer;
            }

            set
            {
                drive_left_odometer = value;
                if (value != null) { On_property_changed("Drive_left_odometer"); }
            }
        }

        /// <summary>
        /// Null until the first telemetry in parameter view. The setter always notifies, and the
        /// telemetry handler stores true for any nonzero raw flag.
        /// </summary>
        private bool?           drive_left_ovc;
        public  bool?           Drive_left_ovc
        {
            get
            {
                return drive_left_ovc;
            }

            set
            {
                drive_left_ovc = value;
                On_property_changed("Drive_left_ovc");
            }
        }

        private string          drive_right_direction;
        public  string          Drive_right_direction
        {
            get
            {
                return drive_right_direction;
            }

            set
            {
                drive_right_direction = value;
                if (value != null) { On_property_changed("Drive_right_direction"); }
            }
        }

        private string          drive_right_pwm;
        public  string          Drive_right_pwm
        {
            get
            {
                return drive_right_pwm;
            }

            set
            {
                drive_right_pwm = value;
                if (value != null) { On_property_changed("Drive_right_pwm"); }
            }
        }

        private string          drive_right_current;
        public  string          Drive_right_current
        {
            get
            {
                return drive_right_current;
            }

            set
            {
                drive_right_current = value;
                if (value != null) { On_property_changed("Drive_right_current"); }
            }
        }

        private string          drive_right_speed;
        public  string          Drive_right_speed
        {
            get
            {
                return drive_right_speed;
            }

            set
            {
                drive_right_speed = value;
                if (value != null) { On_property_changed("Drive_right_speed"); }
            }
        }

        private string          drive_right_odometer;
        public  string          Drive_right_odometer
        {
            get
            {
                return drive_right_odometer;
            }

            set
            {
                drive_right_odometer = value;
                if (value != null) { On_property_changed("Drive_right_odometer"); }
            }
        }

        private bool?           drive_right_ovc;
        public  bool?           Drive_right_ovc
        {
            get
            {
                return drive_right_ovc;
            }

            set
            {
                drive_right_ovc = value;
                On_property_changed("Drive_right_ovc");
            }
        }

        /// <summary>
        /// Disable from the constructor until telemetry arrives in parameter view. After that the
        /// telemetry handler sets Work, Enable or Error.
        /// </summary>
        private GuiVariables.ComponentState                drive_state;
        public GuiVariables.ComponentState                 State
        {
            get
            {
                return drive_state;
                
            }

            set
            {
                drive_state = value;
                On_property_changed("State");
            }
        }


        #endregion

        #region *** Drive screen properties ***

        /// <summary>
        /// Notifies only for non-null paths, as the telemetry strings do. The robot-change handler
        /// switches it between per-type images.
        /// </summary>
        private string                                     background_image_path;
        public  string                                     Background_image_path
        {
            get
            {
                return background_image_path;
            }

            set
            {
                background_image_path = value;
                if (value != null) { On_property_changed("Background_image_path"); }
            }
        }

        /// <summary>
        /// Static with an initializer, and the constructor assigns the same value again. The
        /// robot-change handler keeps it at Right for every handled type.
        /// </summary>
        private static AlignmentX                          grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Right;
        public  AlignmentX                                 Grid_default_background_image_alignment_x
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

        private static AlignmentY                          grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
        public  AlignmentY                                 Grid_default_background_image_alignment_y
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

        private static Stretch                             grid_default_background_image_stretch      = System.Windows.Media.Stretch.None;
        public Stretch                                     Grid_default_background_image_stretch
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

        private static TileMode                            grid_default_background_tile_mode          = System.Windows.Media.TileMode.Tile;
        public TileMode                                    Grid_default_background_image_tile_mode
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
        /// Starts from the shared GuiVariables opacity constant and is reassigned the same constant
        /// in the constructor.
        /// </summary>
        private static double                              grid_default_background_opacity            = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
        public double                                      Grid_default_background_image_opacity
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

        #region *** Constructor ***

        /// <summary>
        /// Subscribes to the publisher first, then creates the commands, and then sets every bound
        /// property so the view starts in parameter mode with a disabled state. Each instance adds
        /// its own subscription to the publisher.
        /// </summary>
        public DriveViewViewModel()
        {
            // Subscribe to events of core publisher
            Publisher.Instance.Raise_custom_event          += Process_event_core;

            #region *** Event handlers ***

            // The commands are created without a can-execute predicate, so the view may always
            // execute them.
            Border_double_click_command                    = new RelayCommand<object>(Border_resize, false);
            Switch_view_command                            = new RelayCommand(Switch_view, false);
            Drive_motor_left_pwm_change_command            = new RelayCommand<string>(Drive_motor_left_pwm_change,  false);
            Drive_motor_right_pwm_change_command           = new RelayCommand<string>(Drive_motor_right_pwm_change, false);

            #endregion 

            // Keeps the component shown as disabled until the first telemetry response computes a
            // real state.
            State = GuiVariables.ComponentState.Disable;

            #region *** Parameters properties ***


            // These defaults match the RS case of Handle_selected_robot_change_event, so the view
            // looks like an RS drive before any robot-change event.
            Background_image_path                          = @"/SystemView Background/RS Drive.png";
            Grid_default_background_image_alignment_x      = System.Windows.Media.AlignmentX.Right;
            Grid_default_background_image_alignment_y      = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch          = System.Windows.Media.Stretch.None;
            Grid_default_background_image_tile_mode        = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity          = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;


            // One empty line series of long values. The graph branch of the telemetry handler
            // appends left motor current samples at index 0.
            Drive_parameters                               = new SeriesCollection
            {
                new LineSeries { Values = new ChartValues<long>() }
            };
            Labels                                         = new List<string>();         
                     
            // Must agree with the two visibilities set just below. Switch_view only toggles the
            // flag and then derives both visibilities from it.
            Is_parameters_view                             = true;
            Drive_motor_pwm_slider_visibility              = Visibility.Collapsed;
            
            Parameters_view = System.Windows.Visibility.Visible;
            Graph_view      = System.Windows.Visibility.Collapsed;
            Drive_border_height = "Auto";
            
            // Resets both remembered PWM values. The first slider move therefore sends the
            // untouched side as magnitude 0 with direction byte 1.
            Drive_pwm_left = 0;
            Drive_pwm_right = 0;
            

            
            #endregion
        }

        #endregion
        #region *** Processing events ***
        /// <summary>
        /// Event handler for events from Core.
        /// </summary>
        /// <param name="event_to_process">Event is raised by Core publisher.</param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Dispatches by runtime event type. Any other event type raised by the publisher is
            // ignored here.
            if (event_to_process is TelemetryResponseEvent) { Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent); }
            else if (event_to_process is ConnectedRobotChangeEvent) { Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent); }
        }

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // There is no default case, so an unlisted robot type leaves the background image and
            // slider visibility as they were.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Right;
                    Background_image_path = @"/SystemView Background/RS Drive.png";
                    Drive_motor_pwm_slider_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RC:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Right;
                    Background_image_path = @"/SystemView Background/RC Drive.png";
                    Drive_motor_pwm_slider_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RX:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Right;
                    Background_image_path = @"/SystemView Background/RX Drive.png";
                    Drive_motor_pwm_slider_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RK:
                    Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Right;
                    Background_image_path = @"/SystemView Background/RK Drive.png";
                    // RK is the only handled type that shows the PWM sliders.
                    Drive_motor_pwm_slider_visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Reads one telemetry response. The Telemetry message id picks the message entry, and
        /// named field indices pick each raw parameter. Any exception is passed to
        /// Manager.Catch_exception instead of escaping to the publisher.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the response list so it can be indexed by the message id returned just
                // below.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                var api_message_id = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);
                // Maps telemetry field names to positions in api_parameters. A missing name throws
                // KeyNotFoundException into the catch below. Properties assigned before the
                // failing line keep their new values, and the rest keep their old ones.
                Dictionary<string, int> telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Parameter view refreshes every text field and the state; graph view only records
                // the left current.
                if(Is_parameters_view) { 

                //updatae the drive params
                Drive_heading_direction     = Convert_robot_angle_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["robot_heading_direction"]].parameter);
                Drive_distance              = Convert_robot_distance_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["robot_drive_distance"]].parameter);

                    // Update drive info            
                    Drive_left_direction        = Convert_robot_drive_direction_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_direction"]].parameter);
                Drive_left_pwm              = Convert_robot_pwm_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_pwm"]].parameter);
                Drive_left_current          = Convert_robot_current_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_current"]].parameter);
                Drive_left_speed            = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_speed"]].parameter.ToString();
                Drive_left_odometer         = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_odometer_ticks"]].parameter.ToString();
                // Any nonzero raw value counts as overcurrent; 0 means none.
                Drive_left_ovc              = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_overcurrent"]].parameter == 0 ? false : true;

                Drive_right_direction       = Convert_robot_drive_direction_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_direction"]].parameter);
                Drive_right_pwm             = Convert_robot_pwm_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_pwm"]].parameter);
                Drive_right_current         = Convert_robot_current_to_string(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_current"]].parameter);
                Drive_right_speed           = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_speed"]].parameter.ToString();
                Drive_right_odometer        = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_odometer_ticks"]].parameter.ToString();
                Drive_right_ovc             = response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_overcurrent"]].parameter == 0 ? false : true;

                // Work when either side's raw PWM is above zero, otherwise Enable. For example, a
                // left PWM of 0 and a right PWM of 35 gives Work.
                if (response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_pwm"]].parameter > 0 || response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_right_pwm"]].parameter > 0)
                    State = GuiVariables.ComponentState.Work;
                else
                    State = GuiVariables.ComponentState.Enable;

                // Checked after the PWM test so an overcurrent overrides it. With a right PWM of
                // 35 and a right overcurrent flag of 1, State becomes Work and then Error, so the
                // view is notified twice.
                if (Drive_left_ovc == true || Drive_right_ovc == true )
                    State = GuiVariables.ComponentState.Error;

            }
                else
                {
                    // Only the left motor current is charted; all the text properties keep their
                    // last values while the graph view is shown.
                    Drive_parameters[0].Values.Add(response_info[api_message_id].api_parameters[telemetry_data_dictionary["drive_left_current"]].parameter);


                    // The format gives hours, minutes, seconds and hundredths, for example
                    // 14:03:07:25. One label is added per appended sample.
                    Labels.Add(DateTime.Now.ToString("HH:mm:ss:ff"));
                }

            }
            catch (Exception ex) { Manager.Catch_exception(ex); }
        }

        private void Drive_motor_left_pwm_change(string left_pwm)
        {
            // TryParse leaves 0 when the text is null or not an integer. A bad slider value
            // therefore commands 0 for that side.
            int left_pwm_val = 0;
            Int32.TryParse(left_pwm, out left_pwm_val);
            Drive_motor_pwm_change(pwm_left: left_pwm_val);

        }

        private void Drive_motor_right_pwm_change(string right_pwm)
        {
            int right_pwm_val = 0;
            Int32.TryParse(right_pwm, out right_pwm_val);
            Drive_motor_pwm_change(pwm_right: right_pwm_val);

        }

        /// <summary>
        /// Stores whichever side was given and keeps the other side's last remembered value. It
        /// then always sends both sides to the robot in one call.
        /// </summary>
        private void Drive_motor_pwm_change(int? pwm_left = null, int? pwm_right = null) { 

            if (pwm_left != null) Drive_pwm_left = (int)pwm_left;
            if (pwm_right != null) Drive_pwm_right = (int)pwm_right;

            // Sends magnitude and direction separately. For example, a left of -120 and a right of
            // 0 send magnitudes 120 and 0 with direction bytes 1 and 1. Only a strictly positive
            // value gets direction 0. The byte casts keep the low eight bits, so a magnitude
            // reaches the robot unchanged only within 0 to 255.
            Manager.Robot_set_drive_pwm((byte) Math.Abs(Drive_pwm_left), (byte) Math.Abs(Drive_pwm_right), 
                (byte)(Drive_pwm_left > 0 ? 0 : 1), (byte)(Drive_pwm_right > 0 ? 0 : 1));
        }

        /// <summary>
        /// Toggles the border between "Auto" and GuiVariables.MIN_BORDER_HEIGHT. The test reads the
        /// backing field, so a null field does not count as "Auto" here.
        /// </summary>
        private void Border_resize(object name)
        {
            if(drive_border_height == "Auto")
                Drive_border_height = GuiVariables.MIN_BORDER_HEIGHT;

            else
                Drive_border_height = "Auto";
        }

        /// <summary>
        /// Flips the shared flag first, then derives both visibilities from it. The next telemetry
        /// response follows the new mode: a flip to false moves updates to the chart, and a flip
        /// back resumes the text fields and state.
        /// </summary>
        private void Switch_view()
        {
            Is_parameters_view = !Is_parameters_view;
            if (Is_parameters_view)
            {

                Parameters_view = System.Windows.Visibility.Visible;
                Graph_view      = System.Windows.Visibility.Collapsed;
            
            }
            else
            {
                Parameters_view = System.Windows.Visibility.Collapsed;
                Graph_view      = System.Windows.Visibility.Visible;
            }
        }

        #endregion
    }
}
