/*
 * Drives a WPF view for analysing robot log files. Dropped or browsed logs go to Server.Manager
 * for loading, and each DebugFileAnalizeEvent that comes back refills the lists of debug names,
 * parameters and text debugs. Parameters and text debugs are dragged onto line charts as GraphType
 * objects. Chart clicks, text-debug selection and the video slider are kept on one time axis:
 * Video_date_created is the log time at video second 0, and Video_max_value is the video length in
 * seconds. The player exists only after a video is loaded, which needs a loaded log; all backing
 * fields are static, so every instance shares one state.
 */
#region Using Directives

using GalaSoft.MvvmLight.Command;
using Server;
using System.Collections.ObjectModel;
using ZALVEFEN;
using System.Collections.Generic;
using Server.Events;
using System.Windows.Controls;
using System.Threading;
using System.Linq;
using System.Windows.Input;
using Vlc.DotNet.Wpf;
using System.Windows.Shapes;
using System.IO;
using System;
using System.Text;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;
using System.Windows;
using static Server.GlobalVariables;
using static Server.GlobalVariables.GraphType;
using System.Reflection;
using LiveCharts;
using System.Data;
using static ZALVEFEN.GuiVariables;

#endregion

namespace ZALVEFEN
{
    public class LogAnalizerViewModel : ViewModelBase
    {
        private static readonly object lockObj = new object();
        
        /// <summary>
        /// Created lazily by Instance under lockObj; volatile, so a thread that passes the outer
        /// null check sees a fully built object.
        /// </summary>
        private static volatile LogAnalizerViewModel instance;
        /// <summary>
        /// Set true when the user presses the mouse on the text-debug list, and false when
        /// Undefine_debugs_selection_item_change picks a line from code. While true, a text-debug
        /// selection moves the video, and slider changes are sent to the player as seeks.
        /// </summary>
        private bool user_flag = false;
        /// <summary>
        /// Cleared by Position_changed when the player reports a new position, and set true once
        /// Video_slider_change has finished. A slider change that follows a player callback is
        /// therefore not written back as a seek, unless user_flag is set.
        /// </summary>
        private bool slider_flag = false;
        private System.Windows.Threading.DispatcherTimer timer ;
        public static LogAnalizerViewModel Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check keeps
                // two threads that both saw null from creating two instances.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new LogAnalizerViewModel();
                        }
                    }
                }

                return instance;
            }
        }


        #region Commands

        public RelayCommand Browse_debug_command { get; set; }
        public RelayCommand<SelectionChangedEventArgs> Debug_type_selected_changed_command { get; set; }
        public RelayCommand<SelectionChangedEventArgs> Undefined_debug_selected_changed_command { get; set; }
        public RelayCommand<MouseButtonEventArgs> Debug_param_selected_changed_command { get; set; }
        public RelayCommand<MouseButtonEventArgs> Undefined_debug_param_selected_changed_command { get; set; }
        public RelayCommand Add_chart_command { get; set; }
        public RelayCommand Clear_parameters_command { get; set; }
        public RelayCommand Clear_Charts_command { get; set; }
        public RelayCommand<System.Windows.DragEventArgs> Debug_file_droped_command { get; set; }
        public RelayCommand<TextChangedEventArgs> Undefined_debug_filter_text_changed_command { get; set; }
        public RelayCommand<KeyEventArgs> Undefined_debug_filter_next_command { get; set; }
        public RelayCommand<bool> Change_selected_undefined_debug_command { get; set; }
        public RelayCommand<System.Windows.RoutedPropertyChangedEventArgs<double>> Video_slider_change_command { get; set; }
        public RelayCommand Browse_video_command { get; set; }
        public RelayCommand Play_video_command { get; set; }
        public RelayCommand Pause_video_command { get; set; }
        public RelayCommand Stop_video_command { get; set; }


        #endregion

        #region Bindings
        /// <summary>
        /// Each collection property replaces its static field and raises the change notice, so
        /// bindings switch to the new instance rather than tracking edits to the old one.
        /// </summary>
        private static ObservableCollection<string> robots_type;
        public ObservableCollection<string> Robots_type
        {
            get { return robots_type; }
            set
            {
                robots_type = value;
                On_property_changed("Robots_type");
            }
        }
        private static string selected_stop_cases_from_debugs;
        public string Selected_stop_cases_from_debugs
        {
            get { return selected_stop_cases_from_debugs; }
            set
            {
                selected_stop_cases_from_debugs = value;
                On_property_changed("Selected_stop_cases_from_debugs");
            }
        }
        private static string selected_robot_type;
        public string Selected_robot_type
        {
            get { return selected_robot_type; }
            set
            {
                selected_robot_type = value;
                On_property_changed("Selected_robot_type");
            }
        }
        private static double delta;
        public double Delta
        {
            get { return delta; }
            set
            {
                delta = value;
                // The start time is shifted before the notice is raised, and shifts add up:
                // setting 2 and then 3 moves the video start 5 seconds later in total.
                Set_video_delta_by_user();
                On_property_changed("Delta");
            }
        }
        private static double video_value;
        public double Video_value
        {
            get { return video_value; }
            set
            {
                // Seconds into the video. Position_changed writes it from the player, and
                // Video_slider_change reads it back to find log times.
                video_value = value;
                On_property_changed("Video_value");
            }
        }  
        /// <summary>
        /// Index in Standard_debug_file_data of the debug named "Navigation", or null;
        /// Video_slider_change runs its navigation analysis only when this has a value.
        /// </summary>
        private static int? navigation_debug_place;
        public int? Navigation_debug_place
        {
            get { return navigation_debug_place; }
            set
            {
                navigation_debug_place = value;
                On_property_changed("Navigation_debug_place");
            }
        }
        private static double last_video_value;
        public double Last_video_value
        {
            get { return last_video_value; }
            set
            {
                last_video_value = value;
                On_property_changed("Last_video_value");
            }
        }
        private static double video_value_temp;
        public double Video_value_temp
        {
            get { return video_value_temp; }
            set
            {
                video_value_temp = value;
                On_property_changed("Video_value_temp");
            }
        }
        /// <summary>
        /// Log time that video second 0 stands for. The default DateTime means no video start was
        /// set, which Undefined_debug_selected_changed tests for.
        /// </summary>
        private static DateTime video_date_created;
        public DateTime Video_date_created
        {
            get { return video_date_created; }
            set
            {
                video_date_created = value;
                On_property_changed("Video_date_created");
            }
        }
        private TimeSpan video_date_created_by_user;
        public TimeSpan Video_date_created_by_user
        {
            get { return video_date_created_by_user; }
            set
            {
                video_date_created_by_user = value;
                On_property_changed("Video_date_created_by_user");
                // Raised first, then the video start time is recomputed from the player's current
                // time, which is 0 before a video has created the player.
                Set_video_date_created_by_user();
            }
        }
        /// <summary>
        /// Video length in whole seconds, set by Position_changed. Every player position below is a
        /// fraction computed as seconds divided by this value.
        /// </summary>
        private static double video_max_value;
        public double Video_max_value
        {
            get { return video_max_value; }
            set
            {
                video_max_value = value;
                On_property_changed("Video_max_value");
            }
        }
        private static ObservableCollection<string> debug_types_list;
        public ObservableCollection<string> Debug_types_list
        {
            get { return debug_types_list; }
            set
            {
                debug_types_list = value;
                On_property_changed("Debug_types_list");
            }
        }
        private static ObservableCollection<string> debug_parameters_list;
        public ObservableCollection<string> Debug_parameters_list
        {
            get { return debug_parameters_list; }
            set
            {
                debug_parameters_list = value;
                On_property_changed("Debug_parameters_list");
            }
        }
        private static ObservableCollection<LineChartUserControl> line_charts;
        public ObservableCollection<LineChartUserControl> Line_charts
        {
            get { return line_charts; }
            set
            {
                line_charts = value;
                On_property_changed("Line_charts");
            }
        }
        /// <summary>
        /// One display string per entry of Undefined_debug_file_data, in the same order, formatted
        /// "HH:mm:ss:ff - text". Three methods parse or rebuild this exact format, so it must
        /// change in all of them at once.
        /// </summary>
        private static List<string> undefined_debugs;
        public List<string> Undefined_debugs
        {
            get { return undefined_debugs; }
            set
            {
                undefined_debugs = value;
                On_property_changed("Undefined_debugs");
            }
        }
        private static List<string> undefined_debugs_filtered;
        public List<string> Undefined_debugs_filtered
        {
            get { return undefined_debugs_filtered; }
            set
            {
                undefined_debugs_filtered = value;
                On_property_changed("Undefined_debugs_filtered");
            }
        }
        private static string selected_UnDefined_debug;
        public string Selected_UnDefined_debug
        {
            get { return selected_UnDefined_debug; }
            set
            {
                selected_UnDefined_debug = value;
                On_property_changed("Selected_UnDefined_debug");
            }
        }
        private static string fixed_rows_count;
        public string Fixed_rows_count
        {
            get { return fixed_rows_count; }
            set
            {
                fixed_rows_count = value;
                On_property_changed("Fixed_rows_count");
            }
        }
        private static string fixed_rows_count_tooltip;
        public string Fixed_rows_count_tooltip
        {
            get { return fixed_rows_count_tooltip; }
            set
            {
                fixed_rows_count_tooltip = value;
                On_property_changed("Fixed_rows_count_tooltip");
            }
        }
        private static string unfixed_rows_count;
        public string Unfixed_rows_count
        {
            get { return unfixed_rows_count; }
            set
            {
                unfixed_rows_count = value;
                On_property_changed("Unfixed_rows_count");
            }
        }
        private static string unfixed_rows_count_tooltip;
        public string Unfixed_rows_count_tooltip
        {
            get { return unfixed_rows_count_tooltip; }
            set
            {
                unfixed_rows_count_tooltip = value;
                On_property_changed("Unfixed_rows_count_tooltip");
            }
        }
        private static string undefined_debug_filter;
        public string Undefined_debug_filter
        {
            get { return undefined_debug_filter; }
            set
            {
                undefined_debug_filter = value;
                On_property_changed("Undefined_debug_filter");
            }
        }
        /// <summary>
        /// True drags every text debug onto a chart; false drags only the lines selected in the
        /// list.
        /// </summary>
        private static bool drag_all_Undefined_debug;
        public bool Drag_all_Undefined_debug
        {
            get { return drag_all_Undefined_debug; }
            set
            {
                drag_all_Undefined_debug = value;
                On_property_changed("Drag_all_Undefined_debug");
            }
        }
        private static VlcControl media_element_object;
        public VlcControl Media_element_object
        {
            get { return media_element_object; }
            set
            {
                media_element_object = value;
                On_property_changed("Media_element_object");
            }
        }
        private static DateTime date_time_from_list;
        public DateTime Date_time_from_list
        {
            get { return date_time_from_list; }
            set
            {
                date_time_from_list = value;
                On_property_changed("Date_time_from_list");
            }
        }

        private static RobotStateUserControl robot_state_user_control;
        public RobotStateUserControl Robot_state_user_control
        {
            get { return robot_state_user_control; }
            set
            {
                robot_state_user_control = value;
                On_property_changed("Robot_state_user_control");
            }
        }

        private static int time_range;
        public int Time_range
        {
            get { return time_range; }
            set
            {
                time_range = value;
                On_property_changed("Time_range");
            }
        }

        private static bool serach_stop;
        public bool Serach_stop
        {
            get { return serach_stop; }
            set
            {
                serach_stop = value;
                // Visibility is updated before the notice for Serach_stop is raised.
                if (Serach_stop)
                    Serach_stop_range_visibility = System.Windows.Visibility.Visible;
                else
                    Serach_stop_range_visibility = System.Windows.Visibility.Collapsed;

                On_property_changed("Serach_stop");
            }
        }
        private static System.Windows.Visibility serach_stop_range_visibility;
        public System.Windows.Visibility Serach_stop_range_visibility
        {
            get { return serach_stop_range_visibility; }
            set
            {
                serach_stop_range_visibility = value;
                On_property_changed("Serach_stop_range_visibility");
            }
        }

        /// <summary>
        /// Data from the latest DebugFileAnalizeEvent. Several methods read element 0 and its first
        /// parameter, so they need a log with at least one debug holding at least one parameter.
        /// </summary>
        public static List<DebugFileDataType> Standard_debug_file_data;
        public static List<DateTimeStringPair> Undefined_debug_file_data;
        /// <summary>
        /// Debug picked in the type list; its parameters fill Debug_parameters_list and are
        /// searched when one is dragged.
        /// </summary>
        public static DebugFileDataType Selected_debug;
        public static string Selected_debug_name;
        /// <summary>
        /// Position in UnDefined_selected_list, the set of text debugs matching the filter; moved
        /// with wrap-around by Change_selected_undefined_debug.
        /// </summary>
        public static int UnDefined_selected_index;
        public static List<string> UnDefined_selected_list;
        #endregion Bindings

        public LogAnalizerViewModel()        
        {
            // Every event raised through Publisher reaches Process_event_core, which is how loaded
            // log data and chart clicks arrive here.
            Publisher.Instance.Raise_custom_event += Process_event_core;

            /// UI Commands
            Browse_debug_command = new RelayCommand(Browse_debug);
            Debug_type_selected_changed_command = new RelayCommand<SelectionChangedEventArgs>(debug_type_selected_changed);
            Undefined_debug_selected_changed_command = new RelayCommand<SelectionChangedEventArgs>(Undefined_debug_selected_changed);
            Debug_param_selected_changed_command = new RelayCommand<MouseButtonEventArgs>(Debug_param_selected_changed);
            Undefined_debug_param_selected_changed_command = new RelayCommand<MouseButtonEventArgs>(Undefined_debug_param_selected_changed);
            Add_chart_command = new RelayCommand(Add_chart);
            Clear_parameters_command = new RelayCommand(Clear_parameters);
            Clear_Charts_command = new RelayCommand(Clear_Charts);
            Debug_file_droped_command = new RelayCommand<System.Windows.DragEventArgs>(Debug_file_droped);
            Undefined_debug_filter_text_changed_command = new RelayCommand<TextChangedEventArgs>(Undefined_debug_filter_text_changed);
            Undefined_debug_filter_next_command = new RelayCommand<KeyEventArgs>(Undefined_debug_filter_next);
            Change_selected_undefined_debug_command = new RelayCommand<bool>(Change_selected_undefined_debug);
            Video_slider_change_command = new RelayCommand<System.Windows.RoutedPropertyChangedEventArgs<double>>(Video_slider_change);
            Play_video_command = new RelayCommand(Play_video);
            Pause_video_command = new RelayCommand(Pause_video);
            Stop_video_command = new RelayCommand(Stop_video);
            Browse_video_command = new RelayCommand(Browse_video);
            /// Bindings
            Standard_debug_file_data = new List<DebugFileDataType>();
            Selected_debug = new DebugFileDataType();
            Selected_debug_name = string.Empty;
            Undefined_debugs = new List<string>();
            Undefined_debugs_filtered = new List<string>();
            Selected_UnDefined_debug = string.Empty;

            // One empty chart exists from the start, so there is a drop target before the user
            // adds one.
            Line_charts = new ObservableCollection<LineChartUserControl>();
            Line_charts.Add(new LineChartUserControl(true));
            Robot_state_user_control = new RobotStateUserControl();
            // The control starts without a player. SourceProvider.MediaPlayer stays null until
            // CreatePlayer runs in Browse_video or Play_video(string), which is why callers test
            // it for null.
            Media_element_object = new VlcControl();
            // Unknown is left out of the choice list; the default selection must stay one of the
            // listed names because Enum.Parse reads it later.
            List<string> robot_type_names = RobotType.GetNames(typeof(RobotType)).ToList<string>();
            robot_type_names.Remove(RobotType.Unknown.ToString());
            Robots_type = new ObservableCollection<string>(robot_type_names);
            Selected_robot_type = RobotType.RS.ToString();
            Fixed_rows_count = "0";
            Fixed_rows_count_tooltip = "";
            Unfixed_rows_count = "0";
            Unfixed_rows_count_tooltip = "";
            Drag_all_Undefined_debug = true;
            // Default time range passed to log loading on drop and on browse.
            Time_range = 5;
            Serach_stop_range_visibility = System.Windows.Visibility.Collapsed;
        }

        ////////////////////////////////////////////////////////////////////// EVENT HANDLERS ////////////////////////////////////////////////////////////////////////////


        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Events of any other type are ignored.
            if (event_to_process is DebugFileAnalizeEvent)
            {

                Handle_debug_file_analize_event(event_to_process as DebugFileAnalizeEvent);
            }

            else if (event_to_process is ChartSelectedPointEvent)
            {
                Handle_chart_selected_point_event(event_to_process as ChartSelectedPointEvent);
            }
        }


        /// <summary>
        /// Replaces every list with data from the loaded log and resets the filter and selection.
        /// UnDefined_selected_list is emptied, so arrow-key stepping has nothing to move through
        /// until filter text is typed.
        /// </summary>
        public void Handle_debug_file_analize_event(DebugFileAnalizeEvent debug_file_analize_event)
        {

            /// Keep lists
            Debug_types_list = new ObservableCollection<string>(debug_file_analize_event.Standard_debug_file_data.Select(debug_names => debug_names.Debug_name).ToList<string>());
            Standard_debug_file_data = debug_file_analize_event.Standard_debug_file_data;
            Undefined_debug_file_data = debug_file_analize_event.Undefined_debug_file_data;
            // The shown counts are one less than the lengths of Fixed_debugs and Unfixed_debugs; a
            // list of 4 shows "3". Each tooltip lists every entry, one per line.
            Fixed_rows_count = (debug_file_analize_event.Fixed_debugs.Count-1).ToString();
            Fixed_rows_count_tooltip = string.Join(Environment.NewLine, debug_file_analize_event.Fixed_debugs);
            Unfixed_rows_count = (debug_file_analize_event.Unfixed_debugs.Count()-1).ToString();
            Unfixed_rows_count_tooltip = string.Join(Environment.NewLine, debug_file_analize_event.Unfixed_debugs);
            // "ff" gives hundredths, so an entry at 10:00:45.5 with text "x" becomes "10:00:45:50
            // - x".
            Undefined_debugs = new List<string>(Undefined_debug_file_data.Select(d => d.DateTime.ToString("HH:mm:ss:ff") + " - " + d.String).ToList<string>());
            // Both properties now refer to the same list instance, not a copy.
            Undefined_debugs_filtered = Undefined_debugs;
            Undefined_debug_filter = "";
            Selected_UnDefined_debug = "";

            UnDefined_selected_list = new List<string>();



            // Null when the log has no "Navigation" debug, so no place from an earlier log is used.
            int navigation_place = Standard_debug_file_data.FindIndex((debug_name) => debug_name.Debug_name == "Navigation");
            Navigation_debug_place = navigation_place >= 0 ? navigation_place : (int?)null;

            // A stop picked in the drop dialog leads here. The stop time is the calendar date of
            // the first value of the first parameter plus auto_stop_time_span: a span of 10:15:30
            // gives that day at 10:15:30, and the nearest text debug is then selected.
            if (Selected_stop_cases_from_debugs != string.Empty)
            {
                if (Standard_debug_file_data.Count > 0)
                {
                    DateTime stop_time = Standard_debug_file_data[0].Debug_parameters[0].Values[0].Timestamp.Date;
                    stop_time = stop_time.Add(debug_file_analize_event.auto_stop_time_span);
                    Undefine_debugs_selection_item_change(stop_time);
                }
                    
            }
        }

        /// <summary>
        /// Runs when a chart point is clicked. It moves the text-debug selection, every chart
        /// marker and the video to the clicked time; it does nothing before text debugs are loaded.
        /// </summary>
        public void Handle_chart_selected_point_event(ChartSelectedPointEvent chart_selected_point_event)
        {
            if (Undefined_debug_file_data != null && Undefined_debug_file_data.Count > 0)
            {

                ChartPoint closest_point = chart_selected_point_event.Point;
                // The cast needs chart points built as LiveCharts DateTimePoint; other point types
                // throw here.
                DateTime closesttime = ((LiveCharts.Defaults.DateTimePoint)closest_point.Instance).DateTime;

                // Picking the line from code clears user_flag, so the resulting selection change
                // does not also seek the video.
                Undefine_debugs_selection_item_change(closesttime);

                /// Publish line charts at new closesttime
                Server.Manager.Publish(new LineChartChangePointEvent(closesttime, closest_point.Y));

                
                /// Change play position
                if( Media_element_object.SourceProvider.MediaPlayer != null)
                    Media_element_object.SourceProvider.MediaPlayer.Position = (((float)closesttime.TimeOfDay.Ticks - (float)Video_date_created.TimeOfDay.Ticks) / 10000000) / (float)Video_max_value;
            }
        }
        #region Command implementations
        public void Browse_debug()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Cancelling the dialog leaves all current data untouched.
            if (openFileDialog.ShowDialog() != true)
                return;
            Clear_all();

            // Enum.Parse throws unless Selected_robot_type is a RobotType name; the constructor
            // default and the Robots_type list keep it one. No time span is passed on this path.
            Server.Manager.Load_debug_file((RobotType)Enum.Parse(typeof(RobotType), Selected_robot_type), openFileDialog.FileName, default(TimeSpan?), Time_range);
        }

        /// <summary>
        /// Fills the parameter list for the debug name just selected. When the selection is
        /// cleared, AddedItems is empty and the indexer throws; that, like a name with no matching
        /// debug, goes to Catch_exception and leaves the parameter list as it was.
        /// </summary>
        public void debug_type_selected_changed(SelectionChangedEventArgs selection_changed_event_args)
        {
            try
            {
                Selected_debug_name = selection_changed_event_args.AddedItems[0].ToString();
                Selected_debug = Standard_debug_file_data.Find(debug => debug.Debug_name == Selected_debug_name);
                Debug_parameters_list = new ObservableCollection<string>(Selected_debug.Debug_parameters.Select(param => param.Name));
            }catch (Exception e)
            {
                Server.Manager.Catch_exception(e);
            }
            
        }

        public void Undefined_debug_selected_changed(SelectionChangedEventArgs selection_changed_event_args)
        {
            
            try
            {
                (selection_changed_event_args.OriginalSource as ListBox).ScrollIntoView(selection_changed_event_args.AddedItems[0]);
                string time_string = selection_changed_event_args.AddedItems[0].ToString();
                // The first eight characters are "HH:mm:ss"; "10:00:45:50 - x" parses to 10:00:45.
                time_string = time_string.Substring(0, 8);
                TimeSpan time = new TimeSpan();
                time = TimeSpan.Parse(time_string);
                // The line carries only a time, so the date is taken from the video start.
                Date_time_from_list = Video_date_created.Date;
                Date_time_from_list = Video_date_created.Date + time;
                // The two-digit field is hundredths ("ff"), so ":56" adds 560 ms.
                Date_time_from_list = Date_time_from_list.AddMilliseconds(Convert.ToDouble(selection_changed_event_args.AddedItems[0].ToString().Substring(9, 2)) * 10);
                // With a video start of 10:00:00 and the line "10:00:45:50 - x", delta is 45.5 s.
                // For a 91 s video, the position then set is 0.5.
                TimeSpan delta = Date_time_from_list.Subtract(Video_date_created);

                if (user_flag == true)
                {
                    /// Change video position by time computations
                    if (Media_element_object.SourceProvider.MediaPlayer != null)
                        Media_element_object.SourceProvider.MediaPlayer.Position = (TimeSpan.FromSeconds(delta.TotalSeconds).Ticks / 10000000f) / (float)Video_max_value;
                    // With no video start set, the chart markers move instead: to the first value
                    // of the first parameter that lies later in the day than the selected line.
                    if (Video_date_created == new DateTime())
                    {
                        DateTime closesttime = Standard_debug_file_data[0].Debug_parameters[0].Values.Find(param => param.Timestamp.TimeOfDay > Date_time_from_list.TimeOfDay).Timestamp;
                        /// Publish line charts at new closesttime
                        Server.Manager.Publish(new LineChartChangePointEvent(closesttime, Standard_debug_file_data[0].Debug_parameters[0].Values.Where(date_time => date_time.Timestamp == closesttime).First().Value));
                    }


                }
            }
            catch (Exception e)
            {
                Server.Manager.Catch_exception(e);
            }
           

        }

        /// <summary>
        /// Tests only the control. A control that has no player yet makes the queued call do
        /// nothing.
        /// </summary>
        public void Play_video()
        {
            if (Media_element_object == null)
                return;

            // Play, pause and stop run on the thread pool so the UI thread does not wait on the
            // player; they do nothing until a video has created the player.
            ThreadPool.QueueUserWorkItem(stateInfo => media_element_object.SourceProvider.MediaPlayer?.Play());
        }
        public void Pause_video()
        {
            ThreadPool.QueueUserWorkItem(stateInfo => media_element_object.SourceProvider.MediaPlayer?.Pause()); 
        }
        public void Stop_video()
        {
            ThreadPool.QueueUserWorkItem(stateInfo => media_element_object.SourceProvider.MediaPlayer?.Stop()); 
        }
        /// <summary>
        /// async void, because it awaits the error dialog; a video can be opened only after a log
        /// holds data.
        /// </summary>
        public async void Browse_video()
        {
            if (Standard_debug_file_data != null && Standard_debug_file_data.Count > 0)
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

                if (openFileDialog.ShowDialog() == true)
                {
                    Assembly currentAssembly = Assembly.GetEntryAssembly();
                    string currentDirectory = new FileInfo(currentAssembly.Location).DirectoryName;

                    // libvlc is loaded from a folder beside the entry assembly that matches the
                    // process bitness: IntPtr.Size 4 in a 32-bit process gives win-x86, anything
                    // else gives win-x64.
                    DirectoryInfo libDirectory = new DirectoryInfo(System.IO.Path.Combine(currentDirectory, "libvlc", IntPtr.Size == 4 ? "win-x86" : "win-x64"));
                    Media_element_object.SourceProvider.CreatePlayer(libDirectory);

                    // Must follow CreatePlayer, because MediaPlayer exists only from then on; it
                    // hooks PositionChanged so the slider follows playback.
                    init_media_element();
                    Media_element_object.SourceProvider.MediaPlayer.Play(new Uri(openFileDialog.FileName));
                    // The video is taken to start at the first log timestamp until Delta or
                    // Video_date_created_by_user moves it.
                    Video_date_created = Standard_debug_file_data[0].Debug_parameters[0].Values[0].Timestamp;
                }
            }
            else
            {
                await Open_message_dialog(DialogType.Ok, "Error!", "You must add log before add video!");
                return;
            }
 
        }
     
        /// <summary>
        /// Starts dragging the parameter under the mouse press. Marking the press handled keeps
        /// later handlers of the routed event from acting on it.
        /// </summary>
        public void Debug_param_selected_changed(MouseButtonEventArgs selection_changed_event_args)
        {
            try
            {
                /// 1. Getting parameter name
                selection_changed_event_args.Handled = true;
                ListBox listBox_source = (System.Windows.Controls.ListBox)selection_changed_event_args.Source;
                ListBox parent = listBox_source;
                // The item is found by hit-testing at the pointer, not from the list selection. A
                // press off any item gives null; the lookup below then finds no parameter and the
                // failure goes to the catch.
                string selected_param_name = (string)GetDataFromListBox(parent, selection_changed_event_args.GetPosition(listBox_source));

                /// 2. Getting PARAMETER DATA
                DebugFileParamType selected_param = Selected_debug.Debug_parameters.Find(param => param.Name == selected_param_name);
               
                List<DateTime> param_timestamps = selected_param.Values.Select(x => x.Timestamp).ToList<DateTime>();
                List<double> param_values = selected_param.Values.Select(y => y.Value).ToList<double>();
                // Timestamps and values are combined by ZipAll into chart points, each with the
                // label format "HH.mm.ss.ff" and an empty text.
                List<GraphType.Parameter> params_to_graph = param_timestamps.ZipAll(param_values, (a, b) => new GraphType.Parameter(a, b, "HH.mm.ss.ff","")).ToList<GraphType.Parameter>();

                List<GraphType.Graph> type_graphs = new List<Graph>()
                {
                    new GraphType.Graph(params_to_graph)
                    
                };

                GraphType type = new GraphType(selected_param.Name, type_graphs);
    
                if (type != null)
                {
                    // DoDragDrop runs until the drop ends. The receiving chart must accept
                    // GraphType data.
                    DragDrop.DoDragDrop(parent, type, System.Windows.DragDropEffects.Move);
                }
            }
            catch(Exception e)
            {
                Server.Manager.Catch_exception(e);
            }
           

        }
        /// <summary>
        /// Starts dragging text debugs onto a chart, either all of them or only the selected lines,
        /// as chosen by Drag_all_Undefined_debug.
        /// </summary>
        public void Undefined_debug_param_selected_changed(MouseButtonEventArgs selection_changed_event_args)
        {
            try
            {
                // Set first, so selections made with this press may move the video in
                // Undefined_debug_selected_changed.
                user_flag = true;
                ListBox listBox_source = (System.Windows.Controls.ListBox)selection_changed_event_args.Source;
                ListBox parent = listBox_source;

                GraphType type;
                List<GraphType.Parameter> parameteres = new List<Parameter>();
                List<GraphType.Graph> graphs = new List<Graph>();

                if (Drag_all_Undefined_debug)
                {
                    List<DateTime> params_timestamps = Undefined_debug_file_data.Select(x => x.DateTime).ToList();
                    List<string> params_strings = Undefined_debug_file_data.Select(x => x.String).ToList();
                    // Each text debug becomes a point with y value 0, with its text passed as the
                    // fourth argument.
                    parameteres = params_timestamps.ZipAll(params_strings, (a, b) => new GraphType.Parameter(a, 0, "HH.mm.ss.ff", b)).ToList<GraphType.Parameter>();
                }
                else
                {
                    foreach (DateTimeStringPair point in Undefined_debug_file_data)
                    {
                        // Rebuilds the display string in the format of
                        // Handle_debug_file_analize_event, so that the selected items can be
                        // matched; both places must use the same format.
                        if (parent.SelectedItems.Contains(point.DateTime.ToString("HH:mm:ss:ff") + " - " + point.String))
                            parameteres.Add(new Parameter(point.DateTime, 0, "HH.mm.ss.ff", point.String));
                    }
                        
                } 
                graphs = new List<Graph>()
                    {
                        new GraphType.Graph(parameteres)
                    
                    };



                // All dragged text debugs go into one graph titled "Text Debugs".
                type = new GraphType("Text Debugs", graphs);

                /// Drag GraphType to Line_charts ListBox
                if (type != null)
                {
                    DragDrop.DoDragDrop(parent, type, System.Windows.DragDropEffects.Move);
                }
            }catch(Exception e)
            {
                Server.Manager.Catch_exception(e);
            }
            

        }

        public void Add_chart()
        {
            Line_charts.Add(new LineChartUserControl(true));
        }
        public void Clear_parameters()
        {
            Debug_parameters_list = new ObservableCollection<string>();
        }
        public void Clear_Charts()
        {
            // Replaces the collection instead of clearing it, then adds one empty chart so a drop
            // target remains.
            Line_charts = new ObservableCollection<LineChartUserControl>();
            Add_chart();
        }
        /// <summary>
        /// Handles files dropped on the window. Several files may carry logs (.txt, searched for
        /// stops) and a .mp4 video; a single file is either a .txt log or a .mp4 video; data
        /// dragged out of a mail client arrives as FileGroupDescriptor and FileContents and is
        /// written to the temp folder.
        /// </summary>
        private async void Debug_file_droped(System.Windows.DragEventArgs drag_event_args)
        {
            string[] debugs_file_path = (string[])drag_event_args.Data.GetData(System.Windows.DataFormats.FileDrop); 
            string file_path = string.Empty;
                
            List<string> auto_stop = new List<string>(); 
            // The replaced control's player is released, so an older video does not keep playing.
            Media_element_object.Dispose();
            Media_element_object = new VlcControl();

            // The ".txt" checks ignore case, as logs come as ".TXT" and ".txt".
            if (debugs_file_path != null && debugs_file_path.ToList().Find(x => x.IndexOf(".txt", StringComparison.OrdinalIgnoreCase) >= 0) != null)
            {
                Clear_all();
                file_path = debugs_file_path.ToList().Find(x => x.IndexOf(".txt", StringComparison.OrdinalIgnoreCase) >= 0).ToString();
                Clear_Charts();
            }
               
            TimeSpan time_span = new TimeSpan();
            string video_path= string.Empty;

            if (drag_event_args.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                // Several dropped files: logs are searched for stops, and a video path is noted
                // for later.
                if (debugs_file_path.Count() > 1)
                { 
                    foreach (string debug_file_paths in debugs_file_path)
                    {
                        // Stops are searched only in log paths, and only when Serach_stop is on.
                        if (debug_file_paths.IndexOf(".txt", StringComparison.OrdinalIgnoreCase) >= 0 && Serach_stop)
                            auto_stop.AddRange(Manager.Serach_stop_operation(debug_file_paths));

                        // This ".mp4" check is case-sensitive. When several videos are dropped,
                        // the last one wins.
                        if (debug_file_paths.Contains(".mp4"))
                        {
                            Media_element_object = new VlcControl();
                            video_path = debug_file_paths;
                        }
                    }


                    if (Serach_stop && auto_stop.Count > 0)
                    {
                        // Cancel returns before anything is loaded, so neither the log nor the
                        // video is used.
                        if (await Open_message_dialog(DialogType.Selection, "Load auto stop", "Select auto stop", content_listbox_collection: auto_stop) == DialogsUserButton.Cancel)
                            return;
                        Selected_stop_cases_from_debugs = CustomDialogViewModel.Instance.Custom_content_selected_item;
                        // The first space-separated token of the chosen entry is matched as a
                        // substring of each dropped path. An empty token matches none, so
                        // file_path stays as set above.
                        string selected_path = Selected_stop_cases_from_debugs.Split(' ').First();

                        foreach (string selected_path_from_user in debugs_file_path)
                        {
                            if (selected_path_from_user.Contains(selected_path) && selected_path != string.Empty)
                            {
                                // The last token, minus its first two characters, is split on ':'
                                // into hours, minutes and seconds; "t=10:15:30" gives "10:15:30",
                                // that is 10 h 15 min 30 s. Convert.ToInt16 throws on a part that
                                // is not a number.
                                string[] array = Selected_stop_cases_from_debugs.Split(' ').ToList()[Selected_stop_cases_from_debugs.Split(' ').ToList().Count() - 1].ToString().Remove(0,2).Split(':');
                                time_span = new TimeSpan(Convert.ToInt16(array[0]), Convert.ToInt16(array[1]), Convert.ToInt16(array[2]));
                                file_path = selected_path_from_user;
                                break;
                            }
                        }
                    }
                    
                }
                else //single load -need for time sync
                {       

                    // A single file: the stop search runs even when Serach_stop is off, but the
                    // dialog opens only when it is on.
                    if (((string[])drag_event_args.Data.GetData(System.Windows.DataFormats.FileDrop))[0].IndexOf(".txt", StringComparison.OrdinalIgnoreCase) >= 0)
                    {

                        file_path = ((string[])drag_event_args.Data.GetData(System.Windows.DataFormats.FileDrop))[0];
                        auto_stop.AddRange(Manager.Serach_stop_operation(file_path));
                        if (Serach_stop && auto_stop.Count > 0)
                        {
                            if (await Open_message_dialog(DialogType.Selection, "Load auto stop", "Select auto stop", content_listbox_collection: auto_stop) == DialogsUserButton.Cancel)
                                return;
                            Selected_stop_cases_from_debugs = CustomDialogViewModel.Instance.Custom_content_selected_item;
                            string selected_path = Selected_stop_cases_from_debugs.Split(' ').First();

                            foreach (string selected_path_from_user in debugs_file_path)
                            {
                                if (selected_path_from_user.Contains(selected_path) && selected_path != string.Empty)
                                {
                                    // Here the time is read from the token at index 5 of the
                                    // entry, not from the last token.
                                    string[] array= Selected_stop_cases_from_debugs.Split(' ').ToList()[5].ToString().Remove(0, 2).Split(':');
                                    time_span = new TimeSpan(Convert.ToInt16(array[0]), Convert.ToInt16(array[1]), Convert.ToInt16(array[2])); 
                                    file_path = selected_path_from_user;
                                    break;
                                }
                            }
                        }
                    }
                    else if (((string[])drag_event_args.Data.GetData(System.Windows.DataFormats.FileDrop))[0].Contains(".mp4"))
                        Play_video(((string[])drag_event_args.Data.GetData(System.Windows.DataFormats.FileDrop))[0]);
                }


            }
            else if (drag_event_args.Data.GetDataPresent("FileGroupDescriptor"))
            {
                // Data dragged out of a mail client: only the first 512 bytes of the descriptor
                // are read.
                System.IO.Stream theStream = (System.IO.Stream)drag_event_args.Data.GetData("FileGroupDescriptor");
                byte[] fileGroupDescriptor = new byte[512];
                theStream.Read(fileGroupDescriptor, 0, 512);
                //used to build the filename from the FileGroupDescriptor block
                StringBuilder fileName = new StringBuilder("");
                //this trick gets the filename of the passed attached file
                for (int i = 76; fileGroupDescriptor[i] != 0; i++)
                    fileName.Append(Convert.ToChar(fileGroupDescriptor[i]));
                theStream.Close();
                string path = System.IO.Path.GetTempPath();

                //put the file into the temp directory
                string theFile = path + fileName.ToString();

                //reading file from memorystream
                MemoryStream ms = (MemoryStream)drag_event_args.Data.GetData("FileContents", true);
                byte[] fileBytes = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(fileBytes, 0, (int)ms.Length);

                //writing file to hard disk
                System.IO.FileStream fs = new System.IO.FileStream(theFile, System.IO.FileMode.Create);
                fs.Write(fileBytes, 0, fileBytes.Length);
                fs.Close();

                System.IO.FileInfo tempFile = new System.IO.FileInfo(theFile);
                file_path = tempFile.FullName;


            }

            // One load per drop. file_path is empty when nothing usable was dropped, and time_span
            // stays zero unless a stop was chosen.
            if (file_path != string.Empty)
                Server.Manager.Load_debug_file((RobotType)Enum.Parse(typeof(RobotType), Selected_robot_type), file_path, time_span, time_range);
            // Started after the load call, because Play_video(string) needs log data to set the
            // video start time.
            if (video_path != string.Empty)
                Play_video(video_path);
        }

        /// <summary>
        /// Same steps as Browse_video but with a given path. Each call creates a player on the
        /// current control and hooks a new PositionChanged handler.
        /// </summary>
        public async void Play_video(string video_path)
        {
            if (Standard_debug_file_data != null && Standard_debug_file_data.Count > 0)
            {
                {
                    string file_path = string.Empty;

                    Assembly currentAssembly = Assembly.GetEntryAssembly();
                    string currentDirectory = new FileInfo(currentAssembly.Location).DirectoryName;

                    DirectoryInfo libDirectory = new DirectoryInfo(System.IO.Path.Combine(currentDirectory, "libvlc", IntPtr.Size == 4 ? "win-x86" : "win-x64"));
                    Media_element_object.SourceProvider.CreatePlayer(libDirectory);

                    init_media_element();
                    Media_element_object.SourceProvider.MediaPlayer.Play(new Uri(video_path));

                    Video_date_created = Standard_debug_file_data[0].Debug_parameters[0].Values[0].Timestamp;
                }
            }
            else
            {
                await Open_message_dialog(DialogType.Ok, "Error!", "You must add log before add video!");
                return;
            }

        }

        #region Undefined debugs filtering
        /// <summary>
        /// Case-sensitive substring match over all text debugs, not over Undefined_debugs_filtered.
        /// The first match is selected; with no match, the previous selection stays.
        /// </summary>
        public void Undefined_debug_filter_text_changed(TextChangedEventArgs text_changed_event_args)
        {
            string filter_text = (text_changed_event_args.OriginalSource as TextBox).Text;
            UnDefined_selected_list = Undefined_debugs.FindAll(a => a.Contains(filter_text));
            UnDefined_selected_index = 0;
            if(UnDefined_selected_list.Count>0)
                Selected_UnDefined_debug = UnDefined_selected_list[UnDefined_selected_index];

        }
        /// <summary>
        /// Up or Left steps back, Down, Right or Return steps forward; any other key does nothing.
        /// </summary>
        public void Undefined_debug_filter_next(KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Left)
            {
                Change_selected_undefined_debug(false);
            }
                
            else if (keyEventArgs.Key == Key.Down || keyEventArgs.Key == Key.Right|| keyEventArgs.Key == Key.Return)
            {
                Change_selected_undefined_debug(true);
            }
               
               
        }
        #endregion

        /// <summary>
        /// Keeps the video, the text-debug list, the chart markers and the robot state in step with
        /// the slider.
        /// </summary>
        private void Video_slider_change(System.Windows.RoutedPropertyChangedEventArgs<double> value_changed_event_args)
        {
            // Seeks as a fraction of the length: a new value of 30 in a 120 s video sets position
            // 0.25. The seek is queued on the thread pool.
            if((user_flag || slider_flag) && Media_element_object.SourceProvider.MediaPlayer != null)
                ThreadPool.QueueUserWorkItem(stateInfo => Media_element_object.SourceProvider.MediaPlayer.Position = ((float)value_changed_event_args.NewValue / (float)Video_max_value));
            // Selects the text debug nearest to the video start plus the slider seconds; this also
            // clears user_flag.
            Undefine_debugs_selection_item_change(Video_date_created.AddSeconds(Video_value));


            // Nearest timestamp of the first parameter by absolute tick distance, found by sorting
            // all of them on each call. The value published is the first one at that timestamp.
            DateTime closesttime = Standard_debug_file_data[0].Debug_parameters[0].Values.Select(defined_timestamp => defined_timestamp.Timestamp).ToList().
                    OrderBy(x => Math.Abs(((Video_date_created).AddSeconds(Video_value).Ticks - x.Ticks))).First();


            Server.Manager.Publish(new LineChartChangePointEvent(closesttime, Standard_debug_file_data[0].Debug_parameters[0].Values.Where(date_time => date_time.Timestamp == closesttime).First().Value));

            // analyze debugs ------------------------------------------
            if (Navigation_debug_place.HasValue)
            {
                TimeSpan diff = new TimeSpan();
                // The Navigation debug's parameter at index 29 supplies the nearest navigation
                // timestamp.
                DateTime closesttime_with_navigation = Standard_debug_file_data[Convert.ToInt32(Navigation_debug_place)].Debug_parameters[29].Values.Select(defined_timestamp => defined_timestamp.Timestamp).ToList().
                        OrderBy(x => Math.Abs(((Video_date_created).AddSeconds(Video_value).Ticks - x.Ticks))).First();
                diff = closesttime_with_navigation.Subtract(closesttime);
                // diff is the navigation time minus the chart time. The block runs when diff is
                // under a quarter minute (15 s), so any negative diff passes as well.
                if (diff.TotalMinutes<0.25)
                {
                    List<double> all_direction_values=new List<double>();
                    // Values of every parameter whose Row_id is "3" are collected where their
                    // timestamp exactly equals the navigation timestamp.
                    var direction_params = Standard_debug_file_data[Convert.ToInt32(Navigation_debug_place)].Debug_parameters.Where(row => row.Row_id=="3").ToList();
                    foreach (var debug_param in direction_params) {
                        for (int j = 0; j < debug_param.Values.Count; j++)
                        {
                            if (debug_param.Values[j].Timestamp ==closesttime_with_navigation) { /// find the parameter with correct time, and append it to list
                                all_direction_values.Add(debug_param.Values[j].Value);
                            }
                        }
                    }
                    if (all_direction_values.Count>0)
                    {
                        Manager.Analayze_navigation_debug(all_direction_values);
                        Server.Manager.Publish(new RobotStateEvent());
                    }
                    else
                    {
                        // With no value at that time, the sensor dictionary is replaced by an
                        // empty one before RobotStateEvent is published.
                        RobotState.Robot_sensors_state = new Dictionary<int, double>(); 
                        Server.Manager.Publish(new RobotStateEvent());

                    }
                }
            }
            //-----------------
            slider_flag = true;


        }
        /// <summary>
        /// Steps through UnDefined_selected_list with wrap-around: in a list of 3, next from index
        /// 2 goes to 0, and previous from 0 goes to 2.
        /// </summary>
        public void Change_selected_undefined_debug(bool next) 
        {
            if (next)
            {
                if (UnDefined_selected_index < UnDefined_selected_list.Count-1)
                    UnDefined_selected_index++;
                else
                    UnDefined_selected_index = 0;
            }
            else
            {
                if (UnDefined_selected_index >= 1)
                    UnDefined_selected_index--;
                else
                    UnDefined_selected_index = UnDefined_selected_list.Count-1;

            }
            // On an empty list, stepping back leaves the index at -1 and stepping forward leaves
            // it at 0; this check keeps either from being used.
            if (UnDefined_selected_list.Count>0)
                Selected_UnDefined_debug = UnDefined_selected_list[UnDefined_selected_index];
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Returns the list item under a point in the ListBox, or null when the point hits nothing
        /// or only the ListBox itself.
        /// </summary>
        private static object GetDataFromListBox(System.Windows.Controls.ListBox source, System.Windows.Point point)
        {
            System.Windows.UIElement element = source.InputHitTest(point) as System.Windows.UIElement;
            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;
                while (data == DependencyProperty.UnsetValue)
                {
                    // ItemFromContainer returns UnsetValue for elements that are not item
                    // containers, so the search moves up the visual tree until it meets one.
                    data = source.ItemContainerGenerator.ItemFromContainer(element);
                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = VisualTreeHelper.GetParent(element) as System.Windows.UIElement;

                    }
                    // Reaching the ListBox means the point was on the list but not inside any
                    // item.
                    if (element == source)
                    {
                        return null;
                    }
                }

                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Empties the lists and the fixed-row count before a new log is loaded.
        /// </summary>
        public void Clear_all()
        {
            Debug_types_list = new ObservableCollection<string>();
            Debug_parameters_list = new ObservableCollection<string>();
            Undefined_debugs = new List<string>();
            Undefined_debugs_filtered = new List<string>();
            Selected_UnDefined_debug = string.Empty;
            Fixed_rows_count_tooltip = string.Empty;
            Fixed_rows_count = string.Empty;
        }

        public void init_media_element()
        {
            // Must run after CreatePlayer; each call adds one more handler to the current player.
            Media_element_object.SourceProvider.MediaPlayer.PositionChanged += Position_changed;
        }

        /// <summary>
        /// Selects the text-debug line whose time is nearest to the given timestamp; used for chart
        /// clicks, slider moves and chosen stops.
        /// </summary>
        public void Undefine_debugs_selection_item_change(DateTime timestamp) 
        {
            try
            {
                if (Undefined_debug_file_data.Count > 0)
                {

                    DateTime closesttime = new DateTime();
                    // Cleared before the selection is set, so a selection change made here does
                    // not seek the video.
                    user_flag = false;
                    if (Undefined_debug_file_data != null)
                        closesttime = Undefined_debug_file_data.Select(undefined_timestamp => undefined_timestamp.DateTime).ToList().
                               OrderBy(x => Math.Abs((timestamp.Ticks - x.Ticks))).First();
                    if (Undefined_debugs.Count > 0)
                        Selected_UnDefined_debug = Undefined_debugs.ToArray().FirstOrDefault(debug => debug.ToString().Split('-')[0] == closesttime.ToString("HH:mm:ss:ff") + " ").ToString();

                }
            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// Sets the video start time to the time the user typed, then shifts it by the current play
        /// time: Time is in ms, so 90000 ms gives -1.5 minutes, that is -1 minute and -30 seconds
        /// here.
        /// </summary>
        public void Set_video_date_created_by_user()
        {
            double minutes= -((Media_element_object.SourceProvider.MediaPlayer?.Time ?? 0) / 1000.0 / 60.0);
            int Minutes = (int)(minutes);
            // The fractional minutes as seconds: -0.5 min gives -30.
            int Seconds = (int)((minutes - Minutes) * 60);
            // Keeps the date and replaces the time of day with the typed time. Typing 10:05:00
            // with the player at 90000 ms gives a start of 10:03:30, so the frame on screen maps
            // to 10:05:00.
            Video_date_created = Video_date_created.Date + Video_date_created_by_user;
            Video_date_created= Video_date_created.AddMinutes(Minutes);
            Video_date_created = Video_date_created.AddSeconds(Seconds);
        }

        /// <summary>
        /// Called from the Delta setter; each call moves the start again by the current Delta.
        /// </summary>
        public void Set_video_delta_by_user()
        { 
            Video_date_created = Video_date_created.AddSeconds(Delta);
        }

        /// <summary>
        /// Player callback: converts the position fraction into the slider value and refreshes the
        /// stored length.
        /// </summary>
        private void Position_changed(object sender, Vlc.DotNet.Core.VlcMediaPlayerPositionChangedEventArgs e)
        {
            slider_flag = false;
            Vlc.DotNet.Core.VlcMediaPlayer media_player = (Vlc.DotNet.Core.VlcMediaPlayer)sender; 
            // Uses the length stored by the previous callback: a position of 0.25 with 120 s
            // stored gives 30.
            Video_value = Video_max_value * media_player.Position;
            // Length is in milliseconds and is cut to whole seconds: 125400 gives 125.
            Video_max_value = (int)media_player.Length/1000;
                                                     
        }


        #endregion
    }
}
