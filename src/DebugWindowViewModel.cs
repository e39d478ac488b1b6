/*
 * Runs a WPF debug view for a connected robot, fed by server events from Publisher.Instance. Robot
 * debug output becomes appended text in a raw-data editor, a selection editor and an optional
 * pop-out window, and live line series on a LiveCharts graph. A uint bitmap holds the selected
 * debug types: bit n matches the n-th button, and the buttons are built from the MiscDebugType
 * names when a robot connects. Each change to the bitmap is sent to the robot through Manager.
 * Graph lines are keyed by parameter name in debug_type_indexes, and those keys must match
 * positions in Debug_params_values. Panel visibility and grid placement are recomputed whenever
 * the show flags change, and a one-shot 30-minute timer that starts after a full parameter load
 * hides the graph.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using ZALVEFEN.Models;
using System.Timers;
using System.Windows.Media;
using ICSharpCode.AvalonEdit;
using LiveCharts.Configurations;
using LiveCharts.Geared;

namespace ZALVEFEN
{
    public class DebugWindowViewModel : ViewModelBase
    {
        /* Start of singleton moudle */
        private static readonly Object lockObj = new Object();
        /// <summary>
        /// Volatile makes a reference assigned inside the lock visible to threads that read it
        /// outside the lock in the first null check of Instance.
        /// </summary>
        private static volatile DebugWindowViewModel instance;

        public static DebugWindowViewModel Instance
        {
            get
            {
                // Double-checked locking: the unlocked check skips the lock once the instance
                // exists, and the second check inside the lock stops two threads that both saw
                // null from each creating one.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new DebugWindowViewModel();
                    }
                }
                return instance;
            }
        }
        /* End of singleton module */

        /* Commands */
        public RelayCommand<DebugCommandParameters> Selected_debug_changed_command { get; set; }
        public RelayCommand Clear_messages_command { get; set; }
        public RelayCommand Browse_debug_command { get; set; }
        public RelayCommand Save_debug_command { get; set; }
        /// <summary>
        /// Bound to a ListBox SelectionChanged event; the handler casts e.Source to ListBox and the
        /// changed items to Label.
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> debug_parameters_selected_changed_command { get; set; }
        public RelayCommand Start_debug_command { get; set; }
        public RelayCommand Stop_debug_command { get; set; }
        public RelayCommand Add_timestamp_command { get; set; }
        public RelayCommand Controls_visibility_change_command { get; set; }
        /// <summary>
        /// Carries one raw-data parameter checkbox's id and new checked state to Manager as a
        /// column filter.
        /// </summary>
        public RelayCommand<DebugRawParamFilter> Raw_debug_param_filter_command { get; set; }
        public RelayCommand<string> Raw_debug_data_filter_changed_command { get; set; }
        public RelayCommand Clear_debug_raw_data_filter_command { get; set; }
        /// <summary>
        /// The bool is the new state for every parameter checkbox at once; it also flips the toggle
        /// button text.
        /// </summary>
        public RelayCommand<bool> Check_debug_raw_param_filter_command { get; set; }
        public RelayCommand Open_in_dialog_command { get; set; }

        /// <summary>
        /// Visible until a complete EEPROM parameter load is reported, then swapped with
        /// Debug_window_visibility; the two are always set as a pair.
        /// </summary>
        private Visibility waiting_for_settings_visibility;
        public Visibility Waiting_for_settings_visibility //Visibility for debug waiting label
        {
            get { return waiting_for_settings_visibility; }
            set
            {
                waiting_for_settings_visibility = value;
                On_property_changed("Waiting_for_settings_visibility");
            }
        }

        private Visibility debug_window_visibility;
        public Visibility Debug_window_visibility //Visibility for debug tab
        {
            get { return debug_window_visibility; }
            set
            {
                debug_window_visibility = value;
                On_property_changed("Debug_window_visibility");
            }
        }

        private Visibility debug_raw_data_visibility;
        public Visibility Debug_raw_data_visibility //Visibility for debug raw data dock panel
        {
            get { return debug_raw_data_visibility; }
            set
            {
                debug_raw_data_visibility = value;
                On_property_changed("Debug_raw_data_visibility");
            }
        }

        private Visibility debug_selection_data_visibility;
        public Visibility Debug_selection_visibility //Visibility for debug selection dock panel
        {
            get { return debug_selection_data_visibility; }
            set
            {
                debug_selection_data_visibility = value;
                On_property_changed("Debug_selection_visibility");
            }
        }

        private Visibility debug_graph_data_visibility;
        public Visibility Debug_graph_visibility //Visibility for debug graph dock panel
        {
            get { return debug_graph_data_visibility; }
            set
            {
                debug_graph_data_visibility = value;
                On_property_changed("Debug_graph_visibility");
            }
        }

        /// <summary>
        /// Static backing field, so the button list is shared by every instance of this view model.
        /// Each button's Tag is 0 or 1 and mirrors one bit of Debug_bitmap.
        /// </summary>
        private static List<Button> debug_types_list;
        public List<Button> Debug_types_list //Debug buttons list
        {
            get { return debug_types_list; }
            set
            {
                debug_types_list = value;
                On_property_changed("Debug_types_list");
            }
        }

        private static int debug_raw_data_font_size;
        public int Debug_raw_data_font_size //Debug raw data text font size
        {
            // The effective size is the base size plus the slider offset. With base 12 and slider
            // 4 the editor binds to 16.
            get { return debug_raw_data_font_size + Debug_raw_data_slider_font_size; }
            set
            {
                debug_raw_data_font_size = value;
                On_property_changed("Debug_raw_data_font_size");
            }
        }
        private static int debug_raw_data_slider_font_size;
        public int Debug_raw_data_slider_font_size //Debug raw data text font size
        {
            get { return debug_raw_data_slider_font_size; }
            set
            {
                debug_raw_data_slider_font_size = value;
                // Raises the change for the combined size property rather than for this one, so
                // bindings on Debug_raw_data_font_size pick up the new sum.
                On_property_changed("Debug_raw_data_font_size");
            }
        }

        private static int debug_selection_font_size;
        public int Debug_selection_font_size //Debug selection text font size
        {
            // Same base-plus-slider sum as the raw-data font size. The constructor sets the base
            // to 12.
            get { return debug_selection_font_size + Debug_selection_slider_font_size; }
            set
            {
                debug_selection_font_size = value;
                On_property_changed("Debug_selection_font_size");
            }
        }
        private static int debug_selection_slider_font_size;
        public int Debug_selection_slider_font_size //Debug selection text font size
        {
            get { return debug_selection_slider_font_size; }
            set
            {
                debug_selection_slider_font_size = value;
                // Notifies the combined selection font size so its binding recomputes base plus
                // slider.
                On_property_changed("Debug_selection_font_size");
            }
        }

        private static bool debug_param_list_is_checked;
        /// <summary>
        /// Only stored and passed to Manager with the other view flags; unlike the other three
        /// flags, it drives no panel placement here.
        /// </summary>
        public bool Debug_param_list_is_checked //true if the debug selection control is visible
        {
            get { return debug_param_list_is_checked; }
            set
            {
                debug_param_list_is_checked = value;
                On_property_changed("Debug_param_list_is_checked");
            }
        }

        private static bool debug_graph_is_checked;
        public bool Debug_graph_is_checked //true if the debug graph control is visible
        {
            get { return debug_graph_is_checked; }
            set
            {
                debug_graph_is_checked = value;
                On_property_changed("Debug_graph_is_checked");
            }
        }

        private static bool debug_selection_is_checked;
        public bool Debug_selection_is_checked //true if the debug selection control is visible
        {
            get { return debug_selection_is_checked; }
            set
            {
                debug_selection_is_checked = value;
                On_property_changed("Debug_selection_is_checked");
            }
        }

        private static bool debug_raw_data_is_checked;
        public bool Debug_raw_data_is_checked //true if the debug raw data control is visible
        {
            get { return debug_raw_data_is_checked; }
            set
            {
                debug_raw_data_is_checked = value;
                On_property_changed("Debug_raw_data_is_checked");
            }
        }

        /// <summary>
        /// This and the following row/column index and span properties are grid placements for the
        /// three panels. Only Controls_visibility_change writes them, from the raw, selection and
        /// graph flags.
        /// </summary>
        private static int debug_selection_row_index;
        public int Debug_selection_row_index
        {
            get { return debug_selection_row_index; }
            set
            {
                debug_selection_row_index = value;
                On_property_changed("Debug_selection_row_index");
            }
        }
        private static int debug_selection_row_span;
        public int Debug_selection_row_span
        {
            get { return debug_selection_row_span; }
            set
            {
                debug_selection_row_span = value;
                On_property_changed("Debug_selection_row_span");
            }
        }
        private static int debug_selection_column_index;
        public int Debug_selection_column_index
        {
            get { return debug_selection_column_index; }
            set
            {
                debug_selection_column_index = value;
                On_property_changed("Debug_selection_column_index");
            }
        }
        private static int debug_selection_column_span;
        public int Debug_selection_column_span
        {
            get { return debug_selection_column_span; }
            set
            {
                debug_selection_column_span = value;
                On_property_changed("Debug_selection_column_span");
            }
        }

        private static int debug_raw_data_row_index;
        public int Debug_raw_data_row_index
        {
            get { return debug_raw_data_row_index; }
            set
            {
                debug_raw_data_row_index = value;
                On_property_changed("Debug_raw_data_row_index");
            }
        }
        private static int debug_raw_data_row_span;
        public int Debug_raw_data_row_span
        {
            get { return debug_raw_data_row_span; }
            set
            {
                debug_raw_data_row_span = value;
                On_property_changed("Debug_raw_data_row_span");
            }
        }
        private static int debug_raw_data_column_index;
        public int Debug_raw_data_column_index
        {
            get { return debug_raw_data_column_index; }
            set
            {
                debug_raw_data_column_index = value;
                On_property_changed("Debug_raw_data_column_index");
            }
        }
        private static int debug_raw_data_column_span;
        public int Debug_raw_data_column_span
        {
            get { return debug_raw_data_column_span; }
            set
            {
                debug_raw_data_column_span = value;
                On_property_changed("Debug_raw_data_column_span");
            }
        }

        private static int debug_graph_row_index;
        public int Debug_graph_row_index
        {
            get { return debug_graph_row_index; }
            set
            {
                debug_graph_row_index = value;
                On_property_changed("Debug_graph_row_index");
            }
        }
        private static int debug_graph_row_span;
        public int Debug_graph_row_span
        {
            get { return debug_graph_row_span; }
            set
            {
                debug_graph_row_span = value;
                On_property_changed("Debug_graph_row_span");
            }
        }
        private static int debug_graph_column_index;
        public int Debug_graph_column_index
        {
            get { return debug_graph_column_index; }
            set
            {
                debug_graph_column_index = value;
                On_property_changed("Debug_graph_column_index");
            }
        }
        private static int debug_graph_column_span;
        public int Debug_graph_column_span
        {
            get { return debug_graph_column_span; }
            set
            {
                debug_graph_column_span = value;
                On_property_changed("Debug_graph_column_span");
            }
        }

        private TextEditor raw_data_text_box;
        public TextEditor Raw_data_text_box //debug raw data text box
        {
            get { return raw_data_text_box; }
            set
            {
                raw_data_text_box = value;
                // A null assignment still replaces the field but raises no change, so bound views
                // keep the old editor.
                if (value != null)
                    On_property_changed("Raw_data_text_box");
            }
        }

        private TextEditor selection_text_box;

        public TextEditor Selection_text_box //debug selection text box
        {
            get { return selection_text_box; }
            set
            {
                selection_text_box = value;
                if (value != null)
                    On_property_changed("Selection_text_box");
            }
        }

        /// <summary>
        /// Maps a button index to its MiscDebugType enum name. It is rebuilt on each robot
        /// connection and read by Get_debug_id.
        /// </summary>
        private Dictionary<int, string> current_debug_type;

        
        public double AxisStep { get; set; } //value that represent every step we make on t sis
        public double AxisUnit { get; set; } // the axis unit.
        /// <summary>
        /// Upper bound of the graph's value axis. Add_value_to_graph only ever raises it, and
        /// Clear_messages resets it.
        /// </summary>
        public double axisMax;
        public double AxisMax //max value that we have on the graph
        {
            get { return axisMax; }
            set
            {
                axisMax = value;
                On_property_changed("AxisMax");
            }
        }
        public double axisMin;
        /// <summary>
        /// Lower bound of the value axis. Add_value_to_graph only lowers it, to one below the
        /// smallest value seen.
        /// </summary>
        public double AxisMin //min value that we have on the graph
        {
            get { return axisMin; }
            set
            {
                axisMin = value;
                On_property_changed("AxisMin");
            }
        }

        public SeriesCollection debug_params_values;
        /// <summary>
        /// One GLineSeries per parameter picked for graphing, in the order they were added. Its
        /// index is the key stored in debug_type_indexes.
        /// </summary>
        public SeriesCollection Debug_params_values //debug graph values to updated
        {
            get { return debug_params_values; }
            set
            {
                debug_params_values = value;
                On_property_changed("Debug_params_values");
            }
        }

        /// <summary>
        /// Holds one HH:mm:ss string per plotted value, appended across all series in arrival
        /// order. It is replaced by Clear_messages.
        /// </summary>
        public List<string> Labels { get; set; } // Error checker for proper indexing

        /// <summary>
        /// Key is the position of a series in Debug_params_values and value is the parameter name.
        /// It is cleared together with replacing the series collection so keys and positions stay
        /// aligned.
        /// </summary>
        public Dictionary<int, string> debug_type_indexes; // Stores graph debug indexes

        /* Tab control finctions -> START*/
        private int Selected_debug_id;
       

        /// <summary>
        /// The graph's X value is DateTime ticks, so this turns a tick count back into HH:mm:ss;
        /// for example, the ticks of 14:05:09 display as "14:05:09".
        /// </summary>
        public Func<double, string> YFormatter { get; set; } //Used for line graph for retrieving dates.

        /* Tab control functions -> END*/

        /* Debug selection functions -> START */

        private static List<Label> debug_smart_select_labels;

        public List<Label> Debug_selection_parameters_labels //debug parameters label
        {
            get { return debug_smart_select_labels; }
            set
            {
                debug_smart_select_labels = value;
                On_property_changed("Debug_selection_parameters_labels");
            }
        }

        /* Debug selection functions -> END */

        /* Debug raw data -> START */

        private static List<CheckBox> raw_debug_param_filter_check_box;
        /// <summary>
        /// One checkbox per space-separated field of a raw debug line, labelled 0, 1, 2 and so on.
        /// The label is the param_id sent to Manager when it is toggled.
        /// </summary>
        public List<CheckBox> Raw_debug_param_filter_check_box //debug parameters check box control
        {
            get { return raw_debug_param_filter_check_box; }
            set
            {
                raw_debug_param_filter_check_box = value;
                On_property_changed("Raw_debug_param_filter_check_box");
            }
        }

        /// <summary>
        /// Free-text raw-data filter. Typed changes reach Manager through
        /// Raw_debug_data_filter_changed_command, and Clear_debug_raw_data_filter empties it.
        /// </summary>
        private static string raw_debug_data_filter;
        public string Raw_debug_data_filter //text box filter for debug message
        {
            get { return raw_debug_data_filter; }
            set
            {
                raw_debug_data_filter = value;
                On_property_changed("Raw_debug_data_filter");
            }
        }

        private static string raw_data_param_filter_content;
        /// <summary>
        /// Text of the toggle-all button. It names the action the next click would take: "Clear
        /// all" while the boxes are checked, "Check all" after they were cleared.
        /// </summary>
        public string Raw_data_param_filter_content
        {
            get { return raw_data_param_filter_content; }
            set
            {
                raw_data_param_filter_content = value;
                On_property_changed("Raw_data_param_filter_content");
            }
        }

        /* Debug raw data -> END */

        private static bool timestamp_enable;
        /// <summary>
        /// Flipped by Add_timestamp, which also pushes the new value to Manager.
        /// </summary>
        public bool Timestamp_enable //true if debug should add time stamp to debug massages
        {
            get { return timestamp_enable; }
            set
            {
                timestamp_enable = value;
                On_property_changed("Timestamp_enable");
            }
        }

        private static bool debug_enable;
        /// <summary>
        /// Only written from a GeneralEvent that carries a value; events without one leave it
        /// unchanged.
        /// </summary>
        public bool Debug_enable //true if debug should mesure time for messages
        {
            get { return debug_enable; }
            set
            {
                debug_enable = value;
                On_property_changed("Debug_enable");
            }
        }

        private static bool timeStamp_background;
        public bool TimeStamp_background
        {
            get { return timeStamp_background; }
            set
            {
                timeStamp_background = value;
                On_property_changed("TimeStamp_background");
            }
        }

        /* Debug buttons -> START */
        private static string start_debug_button_content;
        public string Start_debug_button_content //Start debug button content
        {
            get { return start_debug_button_content; }
            set
            {
                start_debug_button_content = value;
                On_property_changed("Start_debug_button_content");
            }
        }
        /* Debug buttons -> END*/
        private uint Debug_bitmap = 0;

        /// <summary>
        /// One-shot timer (AutoReset false). It is restarted on each complete parameter load and,
        /// when it fires, turns the graph panel off.
        /// </summary>
        private System.Timers.Timer Close_graph_view_timer;
        private static int Close_graph_view_timer_interval;
        /// <summary>
        /// Copied from the window configuration event. Nothing in this class reads it back.
        /// </summary>
        private static bool Debug_auto_start_enable;

        /* Debug Window Dialog -> Start */
        private Window Debug_window_dialog;
        /// <summary>
        /// Non-null only while the pop-out window is open; Handle_debug_event writes raw data into
        /// it when it is set.
        /// </summary>
        private TextEditor Debug_window_dialog_text_box;
        /* Debug Window Dialog -> End */

        private static double debug_window_max_height;
        public double Debug_window_max_height
        {
            get { return debug_window_max_height; }
            set
            {
                debug_window_max_height = value;
                On_property_changed("Debug_window_max_height");
            }
        }

        /// <summary>
        /// Wires the commands and subscribes to Publisher.Instance. Without the subscription none
        /// of the Handle_* methods run. It also builds the two read-only editors and arms, but does
        /// not start, the graph auto-close timer.
        /// </summary>
        public DebugWindowViewModel()
        {
            // The handler runs on whatever thread raises the event. The handlers that touch
            // controls directly marshal to the UI thread through Application.Current.Dispatcher.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            /* Start of Commands Region*/
            Selected_debug_changed_command = new RelayCommand<DebugCommandParameters>(Selected_debug_changed);
            Clear_messages_command = new RelayCommand(Clear_messages);
            Start_debug_command = new RelayCommand(Start_debug);
            Stop_debug_command = new RelayCommand(Stop_debug);
            Add_timestamp_command = new RelayCommand(Add_timestamp);
            Save_debug_command = new RelayCommand(Save_debug);
            Browse_debug_command = new RelayCommand(Browse_debug); //Debug Browse folder
            Controls_visibility_change_command = new RelayCommand(Controls_visibility_change);
            debug_parameters_selected_changed_command = new RelayCommand<SelectionChangedEventArgs>(debug_parameters_selected_changed);
            /* Raw Data Filter Commands */
            Raw_debug_param_filter_command = new RelayCommand<DebugRawParamFilter>(Raw_debug_param_filter);
            Raw_debug_data_filter_changed_command = new RelayCommand<string>(Raw_debug_data_filter_changed);
            Clear_debug_raw_data_filter_command = new RelayCommand(Clear_debug_raw_data_filter);
            Check_debug_raw_param_filter_command = new RelayCommand<bool>(Check_debug_raw_param_filter);
            /* Debug Window Diolog -> Start */
            Open_in_dialog_command = new RelayCommand(Open_in_dialog);
            /* Debug Window Diolog -> End */
            /* End of Commands Region*/
            /* Debug buttons region -> START */
            current_debug_type = new Dictionary<int, string>();
            Selected_debug_id = 0;
            /* Debug buttons region -> END */
            //Tab control region
            Debug_selection_parameters_labels = new List<Label>();
            /* Debug raw data region */
            Raw_debug_param_filter_check_box = new List<CheckBox>();
            Labels = new List<string>();
            YFormatter = value => new DateTime((long)value).ToString("HH:mm:ss");
            Debug_params_values = new SeriesCollection();
            debug_type_indexes = new Dictionary<int, string>();
            // Starts with the minimum above the maximum. Add_value_to_graph widens both with
            // Math.Max/Math.Min, so the first value moves each bound toward it; for example, value
            // 0 gives AxisMax 1 and AxisMin -1.
            AxisMin = 5;
            AxisMax = -5;

            Start_debug_button_content = "Stop";
            Raw_data_param_filter_content = "Clear all";
            Debug_raw_data_font_size = 12;
            Debug_selection_font_size = 12;

            // The raw-data editor is created here and exposed through the property, so the view
            // hosts this instance. Handle_debug_event appends to it and Clear_messages empties it.
            Raw_data_text_box = new TextEditor()
            {
                Name = "DebugRawData",
                Padding = new Thickness(15, 0, 15, -10),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                IsReadOnly = true,

            };

            Selection_text_box = new TextEditor()
            {
                Name = "DebugSelectionData",
                Padding = new Thickness(10, 0, 10, 10),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                IsReadOnly = true,
                Style = null,
            };

            // The debug tab stays hidden behind the waiting label until
            // Handle_eeprom_parameters_response_event reports that all parameters came back.
            Waiting_for_settings_visibility = Visibility.Visible;
            Debug_window_visibility = Visibility.Collapsed;
            // Sends the initial state to Manager: timestamps off, plus the current selection and
            // graph flags.
            Manager.Set_debug_parameters(null, false, Debug_selection_is_checked, Debug_graph_is_checked);
            Close_graph_view_timer_interval = 1800000; //1800000ms = 30 minutes
            Close_graph_view_timer = new System.Timers.Timer(Close_graph_view_timer_interval);
            Close_graph_view_timer.Enabled = false;
            // It fires once per full parameter load, so a graph the user shows again stays shown.
            Close_graph_view_timer.AutoReset = false;
            Close_graph_view_timer.Elapsed += Handle_close_graph_interap;
        }

        /// <summary>
        /// Routes each published event by its runtime type. Only the first matching type test runs,
        /// and events of any other type are ignored.
        /// </summary>
        private void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            // When connection is done (3 events)
            if (event_to_process is ConnectedRobotChangeEvent)
                Handle_connected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            // For debug
            else if (event_to_process is DebugEvent)
                Handle_debug_event(event_to_process as DebugEvent);
            // When params are done (& All_params_requested)
            else if (event_to_process is EepromParameterResponseEvent)
                Handle_eeprom_parameter_response_event(event_to_process as EepromParameterResponseEvent);
            // When done reading eeprom
            else if (event_to_process is EepromParametersResponseEvent)
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            // Update processing bar
            else if (event_to_process is UpdateProgressBarEvent)
                Handle_update_progress_bar_event(event_to_process as UpdateProgressBarEvent);
            // Debug window
            else if (event_to_process is DebugWindowConfigurationEvent)
                Handle_debug_window_configuration_event(event_to_process as DebugWindowConfigurationEvent);
            // General events
            else if(event_to_process is GeneralEvent)
                Handle_general_event(event_to_process as GeneralEvent);
        }

        /// <summary>
        /// Nullable value: a GeneralEvent without Debug_enable leaves the current flag alone.
        /// </summary>
        private void Handle_general_event(GeneralEvent general_event)
        {
            if (general_event.Debug_enable.HasValue)
            {
                Debug_enable = general_event.Debug_enable.Value;
            }
        }

        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            // Only responses to a request for all parameters change visibility; other responses of
            // this type are ignored here.
            if (eeprom_parameter_response_event.All_params_requested)
            {
                // A null All_params_returned counts as failure and takes the else branch.
                if (eeprom_parameter_response_event.All_params_returned.HasValue && eeprom_parameter_response_event.All_params_returned.Value)
                {
                    Debug_window_visibility = Visibility.Visible;
                    Waiting_for_settings_visibility = Visibility.Collapsed;
                    // Disabling, resetting Interval and enabling again restarts the 30-minute
                    // countdown from now. A second complete load therefore postpones the graph
                    // close instead of keeping the first deadline.
                    Close_graph_view_timer.Enabled = false;
                    Close_graph_view_timer.Interval = Close_graph_view_timer_interval;
                    Close_graph_view_timer.Enabled = true;
                }
                else
                {
                    // Incomplete load: the waiting label comes back and the pending graph close is
                    // cancelled.
                    Waiting_for_settings_visibility = Visibility.Visible;
                    Debug_window_visibility = Visibility.Collapsed;
                    Close_graph_view_timer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the debug-type buttons on the UI thread for a newly connected robot. It then
        /// re-applies the bitmap and loads the parameter labels of the chosen debug type.
        /// </summary>
        public void Handle_connected_robot_change_event(ConnectedRobotChangeEvent connected_robot_change)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // An Unknown robot type leaves the existing buttons, map and selection untouched.
                if (connected_robot_change.Robot_type != GlobalVariables.RobotType.Unknown)
                {
                    // Debug Buttons initialization
                    List<string> debug_types_string_list = Manager.Get_enum_as_list("MiscDebugType", false);
                    List<Button> debug_list = new List<Button>();
                    var debug_button = new Button();

                    // Launch ui memebers initialization
                    Debug_types_list = new List<Button>();
                    current_debug_type = new Dictionary<int, string>();

                    // Blocks the UI thread for 50 ms, because this runs inside Dispatcher.Invoke.
                    System.Threading.Thread.Sleep(50);
                    // Each enum name gets the next index in current_debug_type and a button
                    // showing its display string. Tag 0 marks it unselected until the bitmap is
                    // applied below.
                    for (int loop_index = 0; loop_index < debug_types_string_list.Count(); loop_index++)
                    {
                        current_debug_type.Add(loop_index, debug_types_string_list[loop_index]);
                        debug_button = new Button();
                        debug_button.Content = GlobalFunctions.Convert_enum_item_to_string(debug_types_string_list[loop_index]);
                        debug_button.Tag = 0;
                        debug_list.Add(debug_button);
                    }

                    Debug_types_list = debug_list;

                    // Reads Debug_bitmap as it stood before the next line replaces it with
                    // Manager's bitmap. The chosen id is the highest set bit plus one, or 0 when
                    // no bit is set.
                    Selected_debug_id = Get_last_selected_debug(Debug_bitmap);
                    // Applies Manager's bitmap to the new buttons and also stores it in
                    // Debug_bitmap.
                    Mark_selected_debugs_buttons((int)Manager.Get_debug_bitmap());
                    Refresh_selected_debug_parameters(Selected_debug_id, false);
                }
            });
        }

        /// <summary>
        /// Only the debug bitmap parameter is handled; any other parameter name falls through the
        /// switch with no effect.
        /// </summary>
        public void Handle_eeprom_parameter_response_event(EepromParameterResponseEvent eeprom_parameter_response_event)
        {
            string param_name = eeprom_parameter_response_event.Param_name;
            switch (param_name)
            {
                case "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP":
                    // Param_value is taken as the bitmap, so bit n sets Tag 1 on button n.
                    Mark_selected_debugs_buttons(eeprom_parameter_response_event.Param_value);
                    break;
            }
        }

        /// <summary>
        /// Spreads one debug line over the visible panels: raw text, selection text, and graph
        /// values. Each target is written only when its show flag is on.
        /// </summary>
        public void Handle_debug_event(DebugEvent debug_event)
        {
            // The lambda contains no await, so its whole body runs on the UI thread. Any exception
            // inside it is caught and reported below.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    if (Debug_raw_data_is_checked)
                    {
                        string raw_data = debug_event.Debug_raw_data;
                        // Counts fields split on single spaces, so "12 34 56" gives 3, and two
                        // adjacent spaces add an empty field to the count.
                        int param_count = raw_data.Split(' ').Count();
                        if (!debug_event.Is_title)
                        {
                            // Title lines never touch the checkboxes. A data line rebuilds them
                            // only when it has more fields than boxes exist, so a shorter line
                            // keeps the current set and the user's unchecked boxes.
                            if (Raw_debug_param_filter_check_box.Count < param_count)
                            {
                                // The list is replaced with an empty one first, so the loop below
                                // starts at 0 and builds a full new set. For example, with 2 boxes
                                // and a 3-field line, boxes "0", "1" and "2" are created, all
                                // checked.
                                Raw_debug_param_filter_check_box = new List<CheckBox>();
                                List<CheckBox> check_boxes = new List<CheckBox>();
                                for (int loop_index = Raw_debug_param_filter_check_box.Count; loop_index < param_count; loop_index++)
                                {
                                    check_boxes.Add(new CheckBox()
                                    {
                                        Content = loop_index.ToString(),
                                        IsChecked = true,
                                        Margin = new Thickness(2),
                                    }
                                    );
                                }
                                Raw_debug_param_filter_check_box = check_boxes;
                            }
                        }
                        // Raw data is appended for title lines too; only the checkbox rebuild is
                        // skipped for them.
                        Raw_data_text_box.AppendText(raw_data);
                        Raw_data_text_box.ScrollToEnd();
                        // Mirrors the same text into the pop-out window while it is open;
                        // Close_debug_dialog nulls the editor when it closes.
                        if (Debug_window_dialog_text_box != null)
                        {
                            Debug_window_dialog_text_box.AppendText(raw_data);
                            Debug_window_dialog_text_box.ScrollToEnd();
                        }
                    }
                    // Selection text is appended only for non-title lines that carry selection
                    // data and only while the selection panel is shown.
                    if (debug_event.Debug_selection_data != null && Debug_selection_is_checked && !debug_event.Is_title)
                    {
                        Selection_text_box.AppendText(debug_event.Debug_selection_data);
                        Selection_text_box.ScrollToEnd();
                    }
                    // Graph values are plotted only while the graph panel is shown, so values that
                    // arrive while it is hidden are dropped rather than buffered.
                    if (Debug_graph_is_checked && !debug_event.Is_title && debug_event.Debug_graph_parameter != null)
                        Add_value_to_graph(debug_event.Debug_graph_parameter);
                }
                catch (Exception ex)
                {
                    // The number passed with the exception is an identifier for this handler; the
                    // exception does not escape the dispatched call.
                    Manager.Catch_exception(ex, "Handle_debug_event", 1002);
                }
            });
        }

        /// <summary>
        /// Any state other than Ready only updates the progress dialog. Ready closes it and, after
        /// a 500 ms pause, shows the event's message in an OK dialog.
        /// </summary>
        private async void Handle_update_progress_bar_event(UpdateProgressBarEvent update_progress_bar_event)
        {
            if (update_progress_bar_event.Proces_state != ProcesState.Ready)
                Update_process_dialog(update_progress_bar_event.Proces_state, update_progress_bar_event.Status_bar_percent, null, update_progress_bar_event.Message, false);
            else
            {
                Update_process_dialog(ProcesState.Ready, double.NaN, "");
                Close_message_dialog("Handle_update_progress_bar_event", 1014);
                // Async void: the caller does not wait for the pause or the final dialog.
                await Task.Delay(500);
                await Open_message_dialog(GuiVariables.DialogType.Ok, "", update_progress_bar_event.Message);
            }

        }

        /// <summary>
        /// Copies the four show flags and the auto-start flag from the event, then applies them.
        /// The apply step also writes the same flags back to Manager.
        /// </summary>
        private void Handle_debug_window_configuration_event(DebugWindowConfigurationEvent debug_window_configuration_event)
        {
            Debug_param_list_is_checked = debug_window_configuration_event.Debug_window_show_params;
            Debug_raw_data_is_checked = debug_window_configuration_event.Debug_window_show_raw_data;
            Debug_selection_is_checked = debug_window_configuration_event.Debug_window_show_selection;
            Debug_graph_is_checked = debug_window_configuration_event.Debug_window_show_graph;
            Debug_auto_start_enable = debug_window_configuration_event.Debug_auto_start_enable;
            Controls_visibility_change();
        }

        /// <summary>
        /// Toggles one debug type. parameters.is_checked is the button's state before the click,
        /// and parameters.shifting is its bit position.
        /// </summary>
        public void Selected_debug_changed(DebugCommandParameters parameters)
        {
            Selected_debug_id = parameters.debug_id;
            if (parameters.is_checked == 0) //if the debug is not currently checked
            {
                // Selecting sets the bit. For example, bitmap 0b0001 with shifting 2 becomes
                // 0b0101 (5), and the clicked type becomes the current one.
                Debug_bitmap |= (uint)1 << parameters.shifting;
                Refresh_selected_debug_parameters(Selected_debug_id, false);
            }
            else
            {
                // Deselecting clears the bit, and the current type moves to the highest remaining
                // selected bit. Unchecking shifting 2 from 0b0101 leaves 0b0001, so
                // Get_last_selected_debug returns 1.
                Debug_bitmap &= ~((uint)1 << parameters.shifting);
                Selected_debug_id = Get_last_selected_debug(Debug_bitmap);
                // true asks Manager to reset its debug parameter selection as well, because the
                // type whose labels were shown may have changed.
                Refresh_selected_debug_parameters(Selected_debug_id, true);
            }
            // Refreshes every button Tag from the new bitmap, then sends the bitmap to the robot.
            Mark_selected_debugs_buttons((int)Debug_bitmap);
            Manager.Set_robot_debug_misc_bitmap(Debug_bitmap);
        }

        /// <summary>
        /// Turns a ListBox pick into a parameter visibility change for the current debug type. Only
        /// the first added or removed item is used.
        /// </summary>
        private void debug_parameters_selected_changed(SelectionChangedEventArgs e)
        {
            // An empty list, such as after Refresh_selected_debug_parameters swaps in a new label
            // list, is ignored.
            if (((ListBox)e.Source).Items.Count > 0)
            {
                string working_parameter;
                // Additions win over removals, so a change that both adds and removes items only
                // handles the added one.
                if (e.AddedItems.Count > 0)
                {
                    working_parameter = ((Label)e.AddedItems[0]).Content.ToString();
                    Manager.Set_robot_gebug_parameter_visibility(Selected_debug_id, working_parameter, true);
                    // Adding a parameter also creates its graph line, once per name. Removing it
                    // only hides the parameter; the existing line stays in the graph.
                    Add_line_to_graph(working_parameter);
                }
                else
                {
                    if (e.RemovedItems.Count > 0)
                    {
                        working_parameter = ((Label)e.RemovedItems[0]).Content.ToString();
                        Manager.Set_robot_gebug_parameter_visibility(Selected_debug_id, working_parameter, false);
                    }
                }
            }
        }

        /// <summary>
        /// Start and stop only forward an enable flag to Manager along with the caller's name.
        /// </summary>
        public void Start_debug()
        {
            Manager.Robot_debug_enable(true, "Start_debug");
        }

        public void Stop_debug()
        {
            Manager.Robot_debug_enable(false, "Stop_debug");
        }

        private void Add_timestamp()
        {
            // Flips the flag; the same as Timestamp_enable = !Timestamp_enable.
            Timestamp_enable = !Timestamp_enable ? true : false;
            Manager.Set_debug_parameters(null, Timestamp_enable, null, null);
        }

        /// <summary>
        /// Empties all text outputs and the graph, and resets the parameter selection and Manager's
        /// Excel parameter state.
        /// </summary>
        private void Clear_messages()
        {
            Raw_data_text_box.Text = string.Empty;
            Selection_text_box.Text = string.Empty;
            Debug_window_dialog_text_box?.Clear();
            Labels = new List<string>();
            Debug_params_values = new SeriesCollection();
            // Cleared together with the new SeriesCollection so that index keys restart at 0 with
            // the first new line.
            debug_type_indexes.Clear();
            // Resets the bounds inverted again, so the next values widen them from around zero.
            AxisMin = 1;
            AxisMax = -1;
            Refresh_selected_debug_parameters(Selected_debug_id, true);
            Manager.Init_debug_excel_param();
        }

        /// <summary>
        /// Asks for a target file and then saves through Manager while a process dialog is shown.
        /// </summary>
        private async void Save_debug()
        {
            string file_path = Manager.Application_local_folder_path + @"Debug Files\";
            string file_name = string.Empty;
            bool override_file = false;

            var dialog = new Microsoft.Win32.SaveFileDialog();
            // The default name is the robot serial number plus the current time, for example
            // "<serial>_2024.01.31_13.45.10".
            dialog.FileName = Manager.Robot_info.Robot_serial_number + "_" + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss");
            dialog.InitialDirectory = file_path;
            // ShowDialog returns a nullable bool, so both true and null continue; only an explicit
            // false cancels.
            if (dialog.ShowDialog() != false)
            {
                file_name = Path.GetFileName(dialog.FileName);
                file_path = Path.GetDirectoryName(dialog.FileName);
                // Passes the dialog's OverwritePrompt setting as the override flag.
                override_file = dialog.OverwritePrompt;
                Update_process_dialog(ProcesState.Proccessing, 0);
                // The save runs as the follow-up action of the process dialog, which is set to 0%
                // just before.
                await Open_message_dialog(GuiVariables.DialogType.Process, "Save debug file", "Please wait...", 
                    Task_to_execute_after: new Action(() => Manager.Save_debug_file(file_path, file_name, override_file)));
            }
        }

        /// <summary>
        /// Forwards one checkbox change to Manager's raw-data filter by column index.
        /// </summary>
        private void Raw_debug_param_filter(DebugRawParamFilter debug_raw_param_filter)
        {
            Manager.Add_debug_raw_data_filter(param_id: debug_raw_param_filter.Param_id, is_checked: debug_raw_param_filter.Is_checked);
        }

        private void Raw_debug_data_filter_changed(string filter)
        {
            Manager.Add_debug_raw_data_filter(filter);
        }

        /// <summary>
        /// Drops all parameter checkboxes, so the next data line rebuilds a fresh, all-checked set.
        /// It also empties the text filter and tells Manager to clear its filters.
        /// </summary>
        private void Clear_debug_raw_data_filter()
        {
            Raw_debug_param_filter_check_box = new List<CheckBox>();
            Raw_debug_data_filter = string.Empty;
            Manager.Add_debug_raw_data_filter(is_clear: true);
        }
        /// <summary>
        /// Sets every parameter checkbox to the same state and sends one filter update per index to
        /// Manager.
        /// </summary>
        private void Check_debug_raw_param_filter(bool is_selected)
        {
            // The button text then offers the opposite action.
            if (is_selected)
                Raw_data_param_filter_content = "Clear all";
            else
                Raw_data_param_filter_content = "Check all";
            for (int loop_index = 0; loop_index < Raw_debug_param_filter_check_box.Count; loop_index++)
            {
                Raw_debug_param_filter_check_box[loop_index].IsChecked = is_selected;
                Manager.Add_debug_raw_data_filter(param_id: loop_index, is_checked: is_selected);
            }
        }

        /// <summary>
        /// Opens the raw-data pop-out window. A second request while one is open returns without
        /// doing anything.
        /// </summary>
        private async void Open_in_dialog()
        {
            if (Is_debug_window_popup_enable)
                return;
            Debug_window_dialog_text_box = new TextEditor();
            Debug_window_dialog = new Window()
            {
                Content = Debug_window_dialog_text_box
            };
            // The Closing handler resets the editor field and the flag, so the window can be
            // opened again.
            Debug_window_dialog.Closing += Close_debug_dialog;
            Debug_window_dialog.Show();
            Is_debug_window_popup_enable = true;
        }
        /// <summary>
        /// Nulls the pop-out editor first so Handle_debug_event stops writing to it, then clears
        /// the open flag and asks TabControlViewModel to re-run its tab selection logic.
        /// </summary>
        private void Close_debug_dialog(object sender, CancelEventArgs e)
        {
            Debug_window_dialog_text_box = null;
            Is_debug_window_popup_enable = false;
            TabControlViewModel.Instance.Tab_control_selection_change();
        }

        /// <summary>
        /// Runs when the one-shot graph timer fires, 30 minutes after the last complete parameter
        /// load. It turns the graph off and recomputes the layout, which also tells Manager to stop
        /// graph output.
        /// </summary>
        private void Handle_close_graph_interap(Object sender, ElapsedEventArgs e)
        {
            Debug_graph_is_checked = false;
            Controls_visibility_change();
        }

        /// <summary>
        /// Rebuilds the selectable parameter labels for one debug type from Manager. With clear
        /// set, it also asks Manager to reset its parameter selection.
        /// </summary>
        public void Refresh_selected_debug_parameters(int debug_id, bool clear)
        {
            // A new list is assigned before filling it, so the view is notified once, when the
            // list is still empty. The labels added after that reach it through the shared
            // reference.
            Debug_selection_parameters_labels = new List<Label>();
            foreach (var param in Manager.Get_robot_all_debug_parameters(debug_id))
            {
                Debug_selection_parameters_labels.Add(new Label() { Content = param, Background = Brushes.Transparent });
            }
            if (clear)
                Manager.Set_debug_parameters(null, null, null, null, true);
        }

        /// <summary>
        /// Returns the 1-based id of a debug type name. With entries {0:"A",1:"B"}, "B" gives 2; a
        /// name not in the map gives the default key 0 plus 1, which is also 1.
        /// </summary>
        public int Get_debug_id(string debug_name)
        {
            return current_debug_type.FirstOrDefault(x => x.Value == debug_name).Key + 1;
        }

        private void Add_line_to_graph(string param_name)
        {
            // Creates at most one line per parameter name; repeated selections of the same name
            // are skipped.
            if (!debug_type_indexes.Values.Contains(param_name))
            {
                // The key is the series count before the add, so it equals the index the new
                // series will have. With two lines present, the third gets key 2.
                debug_type_indexes.Add(Debug_params_values.Count, param_name);
                // Plots each point with X as timestamp ticks and Y as the value, which is why
                // YFormatter converts ticks back to a time.
                var mapper = Mappers.Xy<DebugGraphParameterType.GraphValueType>()
                            .X(model => model.Timestamp.Ticks)
                            .Y(model => model.Value);
                // Registers the mapper in LiveCharts' global configuration for this value type; it
                // is registered again each time a line is added.
                Charting.For<DebugGraphParameterType.GraphValueType>(mapper);
                YFormatter = value => new DateTime((long)value).ToString("HH:mm:ss");
                Debug_params_values.Add(new GLineSeries {Title = param_name, Values = new ChartValues<DebugGraphParameterType.GraphValueType>(), DataLabels = false });
            }
        }
        /// <summary>
        /// Appends each incoming value to the series of its parameter and widens the axis bounds by
        /// a margin of one.
        /// </summary>
        private void Add_value_to_graph(List<DebugGraphParameterType> debug_graph_parameter)
        {
            foreach (DebugGraphParameterType item in debug_graph_parameter)
            {
                // The series is looked up by name; a value of a parameter without a line is not
                // plotted.
                if (!debug_type_indexes.ContainsValue(item.Parameter_name))
                    continue;
                // Labels grows by one entry for every plotted value of any series, not per series.
                Labels.Add(item.Graph_Value.Timestamp.ToString("HH:mm:ss"));
                // Reverse lookup from name to key. The ContainsValue check above guarantees a
                // match, and the key indexes the series.
                int index = debug_type_indexes.FirstOrDefault(x => x.Value == item.Parameter_name).Key;
                Debug_params_values[index].Values.Add(new DebugGraphParameterType.GraphValueType(item.Graph_Value.Timestamp, item.Graph_Value.Value));
                // Keeps one unit of headroom. With AxisMax -5 and AxisMin 5, a value of 3 gives
                // AxisMax max(-5, 4) = 4 and AxisMin min(5, 2) = 2.
                AxisMax = Math.Max(AxisMax, item.Graph_Value.Value + 1);
                AxisMin = Math.Min(AxisMin, item.Graph_Value.Value - 1);
            }
        }
        /// <summary>
        /// Applies a bitmap to the button tags and stores it as the current Debug_bitmap.
        /// </summary>
        private void Mark_selected_debugs_buttons(int debug_bitmap)
        {
            long mask = 0x01;
            int uint_num_of_bit = 32;
            
            // Stored before dispatching, so code that reads Debug_bitmap right after this call
            // already sees the new value.
            Debug_bitmap = (uint)debug_bitmap;

            // Tags are set on the UI thread because the buttons are UI elements; the call can come
            // from event threads.
            Application.Current.Dispatcher.Invoke(async () =>
                {
                    // Bit n maps to button n. A set bit marks the button selected with tag 1, and
                    // a clear bit gives tag 0. Bits without a button (none before a robot is
                    // connected) are skipped.
                    for (int loop_index = 0; loop_index < uint_num_of_bit && loop_index < (Debug_types_list?.Count ?? 0); loop_index++)
                    {
                        // Example: bitmap 5 (0b101) tags buttons 0 and 2 with 1 and button 1 with
                        // 0.
                        if ((debug_bitmap & mask) != 0)
                        {
                            Debug_types_list[loop_index].Tag = 1; // selected
                        }
                        else
                            Debug_types_list[loop_index].Tag = 0;   // non selected
                        // Moves the mask to the next bit, in step with the next button index.
                        mask <<= 1;
                    }
                });
        }

        /// <summary>
        /// Returns one plus the position of the highest set bit. For example, 6 (0b0110) has bits 1
        /// and 2 set and gives 3; an empty bitmap gives 0.
        /// </summary>
        private int Get_last_selected_debug(uint debug_bitmap)
        {
            long mask = 0x01;
            int uint_num_of_bit = 32;
            int last_selected_debug_id = 0;

            // Scans all 32 bits with no early exit, so the last set bit found wins.
            for (int loop_index = 0; loop_index < uint_num_of_bit; loop_index++)
            {
                if ((debug_bitmap & mask) != 0)
                {
                    last_selected_debug_id = loop_index + 1;
                }
                mask <<= 1;
            }
            return last_selected_debug_id;
        }

        /// <summary>
        /// Opening a saved debug file is left entirely to Manager.
        /// </summary>
        private void Browse_debug()
        {
            Manager.Open_debug_file();
        }

        /// <summary>
        /// Derives panel visibility and grid placement from the three show flags and sends the
        /// flags to Manager. It runs after any flag change, including the graph timer.
        /// </summary>
        private void Controls_visibility_change()
        {
            Debug_raw_data_visibility = Debug_raw_data_is_checked ? Visibility.Visible : Visibility.Collapsed;
            Debug_selection_visibility = Debug_selection_is_checked ? Visibility.Visible : Visibility.Collapsed;
            Debug_graph_visibility = Debug_graph_is_checked ? Visibility.Visible : Visibility.Collapsed;
            Manager.Set_debug_window_view_configuration(Debug_param_list_is_checked, 
                Debug_raw_data_is_checked, Debug_selection_is_checked, Debug_graph_is_checked);
            Manager.Set_debug_parameters(null, null, Debug_selection_is_checked, Debug_graph_is_checked); // for stop of excel live

            // With the graph shown, it takes both columns by default, and raw data and selection
            // start in row 0 with span 1.
            if (Debug_graph_is_checked)
            {
                //Graph in the middle in a bigger size
                Debug_graph_column_index = 0;
                Debug_graph_column_span = 2;

                Debug_raw_data_row_index = 0;
                Debug_raw_data_row_span = 1;

                Debug_selection_row_index = 0;
                Debug_selection_row_span = 1;
                if (!Debug_raw_data_is_checked && !Debug_selection_is_checked)
                {
                    // Graph alone: it fills both rows and both columns.
                    Debug_graph_row_index = 0;
                    Debug_graph_row_span = 2;
                }
                else if (Debug_raw_data_is_checked && !Debug_selection_is_checked)
                {
                    // Raw data over the graph: raw data spans both columns in row 0, and the graph
                    // sits in row 1.
                    Debug_graph_row_index = 1;
                    Debug_graph_row_span = 1;
                    Debug_raw_data_column_index = 0;
                    Debug_raw_data_column_span = 2;
                }
                else if (!Debug_raw_data_is_checked && Debug_selection_is_checked)
                {
                    // Selection beside the graph: selection takes column 0 over both rows, and the
                    // graph takes column 1 over both rows.
                    Debug_graph_row_index = 0;
                    Debug_graph_row_span = 2;
                    Debug_graph_column_index = 1;
                    Debug_graph_column_span = 1;
                    Debug_selection_row_index = 0;
                    Debug_selection_row_span = 2;
                    Debug_selection_column_index = 0;
                    Debug_selection_column_span = 1;
                }
                else if (Debug_raw_data_is_checked && Debug_selection_is_checked)
                {
                    // All three: selection in column 0 and raw data in column 1 on row 0, with the
                    // graph across both columns in row 1.
                    Debug_graph_row_index = 1;
                    Debug_graph_row_span = 1;
                    Debug_selection_column_index = 0;
                    Debug_selection_column_span = 1;
                    Debug_raw_data_column_index = 1;
                    Debug_raw_data_column_span = 1;
                }
            }
            else
            {
                // Without the graph, both text panels span both rows.
                Debug_raw_data_row_index = 0;
                Debug_raw_data_row_span = 2;

                Debug_selection_row_index = 0;
                Debug_selection_row_span = 2;

                // Neither text panel shown: column placements keep their previous values.
                if (!Debug_raw_data_is_checked && !Debug_selection_is_checked)
                { }
                else if (Debug_raw_data_is_checked && !Debug_selection_is_checked)
                {
                    Debug_raw_data_column_index = 0;
                    Debug_raw_data_column_span = 2;
                }
                else if (!Debug_raw_data_is_checked && Debug_selection_is_checked)
                {
                    Debug_selection_column_index = 0;
                    Debug_selection_column_span = 2;
                }
                else if (Debug_raw_data_is_checked && Debug_selection_is_checked)
                {
                    // Both text panels side by side: selection on the left, raw data on the right.
                    Debug_selection_column_index = 0;
                    Debug_selection_column_span = 1;
                    Debug_raw_data_column_index = 1;
                    Debug_raw_data_column_span = 1;
                }
            }
        }
    }
}
