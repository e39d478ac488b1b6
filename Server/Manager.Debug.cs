using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot's live debug output (categories, filters, selected parameters), its recording to a debug
    /// file (and an Excel file), the debug options, and the analysis of a saved debug log.
    /// A debug log is text: the header line "ZALVEFEN debug log &lt;model&gt; &lt;serial&gt; &lt;yyyy-MM-dd&gt;", then one
    /// line per debug, "HH:mm:ss.ff &lt;text&gt;"; the text of a defined debug is "&lt;category&gt; &lt;row&gt; &lt;values&gt;".
    /// </summary>
    public static partial class Manager
    {
        #region Debug state

        public const string DEBUG_LOG_HEADER = "ZALVEFEN debug log";
        public const string DEBUG_TIME_FORMAT = "HH:mm:ss.ff";
        public const string DEBUG_FILES_FOLDER = "Debug Files";
        private const string AUTO_STOP_TEXT = "Auto stop";

        private static readonly object debug_lock = new object();
        private static bool debug_raw_data_enable = true, debug_timestamp_enable, debug_selection_enable, debug_graph_enable;
        private static readonly HashSet<string> debug_visible_parameters = new HashSet<string>();
        private static readonly HashSet<int> debug_hidden_fields = new HashSet<int>();
        private static string debug_text_filter = "";
        private static uint debug_bitmap;
        // The recording: every debug line received since the last Init_debug_excel_param, as log lines.
        private static readonly List<string> debug_recording = new List<string>();

        #endregion

        #region Live debug

        /// <summary>
        /// Starts or stops the robot's debug output; the robot's answer is published as GeneralEvent.Debug_enable
        /// (false when it does not answer).
        /// </summary>
        public static void Robot_debug_enable(bool enable, string caller)
        {
            ResponseInfoType reply = RobotAPI.Request("Debug_enable", ROBOT_REPLY_TIME_OUT, enable ? 1 : 0);
            if (reply == null && enable)
                Catch_exception(new TimeoutException("The robot did not answer Debug_enable"), caller);
            Publish(new GeneralEvent { Debug_enable = reply != null && reply.api_parameters.Count > 0 && reply.api_parameters[0].parameter != 0 });
        }

        /// <summary>
        /// Switches the robot's debug output over its Bluetooth link on or off.
        /// </summary>
        public static void Enable_ble_debug(bool enable)
        {
            RobotAPI.Send("Ble_debug", enable ? 1 : 0);
        }

        /// <summary>
        /// Bit n selects the debug category of value n+1 (MiscDebugType).
        /// </summary>
        public static void Set_robot_debug_misc_bitmap(uint bitmap)
        {
            if (RobotAPI.Send("Debug_misc_bitmap", bitmap))
                debug_bitmap = bitmap;
        }

        /// <summary>
        /// The robot's misc debug bitmap; the last one known when it does not answer.
        /// </summary>
        public static uint Get_debug_bitmap()
        {
            ResponseInfoType reply = RobotAPI.Request("Debug_misc_bitmap", ROBOT_REPLY_TIME_OUT);
            if (reply != null && reply.api_parameters.Count > 0)
                debug_bitmap = (uint)reply.api_parameters[0].parameter;
            return debug_bitmap;
        }

        /// <summary>
        /// The parameter names that the debug category debug_id (a MiscDebugType value) prints.
        /// </summary>
        public static IEnumerable<string> Get_robot_all_debug_parameters(int debug_id)
        {
            return Get_debug_parameter_names((MiscDebugType)debug_id);
        }

        /// <summary>
        /// Adds the parameter to, or removes it from, the selection text and graph values of the live debug.
        /// </summary>
        public static void Set_robot_gebug_parameter_visibility(int debug_id, string param_name, bool visible)
        {
            lock (debug_lock)
            {
                if (visible)
                    debug_visible_parameters.Add((MiscDebugType)debug_id + " " + param_name);
                else
                    debug_visible_parameters.Remove((MiscDebugType)debug_id + " " + param_name);
            }
        }

        /// <summary>
        /// Sets the output flags that are not null; clear drops every selected parameter.
        /// </summary>
        public static void Set_debug_parameters(bool? raw_data, bool? timestamp, bool? selection, bool? graph, bool clear = false)
        {
            lock (debug_lock)
            {
                debug_raw_data_enable = raw_data ?? debug_raw_data_enable;
                debug_timestamp_enable = timestamp ?? debug_timestamp_enable;
                debug_selection_enable = selection ?? debug_selection_enable;
                debug_graph_enable = graph ?? debug_graph_enable;
                if (clear)
                    debug_visible_parameters.Clear();
            }
        }

        /// <summary>
        /// Filters the raw text: a line shows only when it contains the text filter (a filter that is not
        /// null replaces it), and field param_id (space separated, from 0) is left out while unchecked.
        /// is_clear drops every filter.
        /// </summary>
        public static void Add_debug_raw_data_filter(string filter = null, int param_id = -1, bool is_checked = true, bool is_clear = false)
        {
            lock (debug_lock)
            {
                if (is_clear)
                {
                    debug_text_filter = "";
                    debug_hidden_fields.Clear();
                }
                if (filter != null)
                    debug_text_filter = filter;
                if (param_id >= 0 && is_checked)
                    debug_hidden_fields.Remove(param_id);
                else if (param_id >= 0)
                    debug_hidden_fields.Add(param_id);
            }
        }

        /// <summary>
        /// One debug line from the robot: recorded, then published filtered, with the selected parameters.
        /// </summary>
        private static void Handle_debug_output(ResponseInfoType response)
        {
            if (response.api_parameters.Count < 2)
                return;
            bool is_title = response.api_parameters[0].parameter != 0;
            string line = response.api_parameters[1].parameter_string;
            DateTime now = DateTime.Now;
            var debug_event = new DebugEvent { Is_title = is_title, Debug_raw_data = "" };
            lock (debug_lock)
            {
                if (!is_title)
                    debug_recording.Add(now.ToString(DEBUG_TIME_FORMAT, CultureInfo.InvariantCulture) + " " + line);
                string shown = (debug_timestamp_enable ? now.ToString(DEBUG_TIME_FORMAT, CultureInfo.InvariantCulture) + " " : "") + line;
                if (debug_raw_data_enable && shown.Contains(debug_text_filter))
                    debug_event.Debug_raw_data = string.Join(" ", shown.Split(' ').Where((field, index) => !debug_hidden_fields.Contains(index))) + "\r\n";
                string[] names = Get_debug_row_names(line, out MiscDebugType type, out string[] values);
                if (!is_title && names != null && (debug_selection_enable || debug_graph_enable))
                {
                    var selected = Enumerable.Range(0, names.Length).Where(i => debug_visible_parameters.Contains(type + " " + names[i])).ToList();
                    if (debug_selection_enable && selected.Count > 0)
                        debug_event.Debug_selection_data = now.ToString(DEBUG_TIME_FORMAT, CultureInfo.InvariantCulture) + " " + type + ": " +
                            string.Join(" ", selected.Select(i => names[i] + "=" + values[i])) + "\r\n";
                    if (debug_graph_enable)
                        debug_event.Debug_graph_parameter = selected.Select(i => new DebugGraphParameterType
                        {
                            Parameter_name = names[i],
                            Graph_Value = new DebugGraphParameterType.GraphValueType(now, double.Parse(values[i], CultureInfo.InvariantCulture)),
                        }).ToList();
                }
            }
            Publish(debug_event);
        }

        /// <summary>
        /// The parameter names of a defined debug's text ("&lt;category&gt; &lt;row&gt; &lt;values&gt;") with its values;
        /// null when the text is not a defined debug of the right length with numbers.
        /// </summary>
        private static string[] Get_debug_row_names(string text, out MiscDebugType type, out string[] values)
        {
            string[] words = text.Trim().Split(' ');
            values = words.Skip(2).ToArray();
            type = Debug_rows.Keys.FirstOrDefault(key => key.ToString() == words[0]);
            if (type == MiscDebugType.None || words.Length < 2 || !int.TryParse(words[1], out int row) || row < 1 || row > Debug_rows[type].Length)
                return null;
            string[] names = Debug_rows[type][row - 1];
            return names.Length == values.Length && values.All(value => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) ? names : null;
        }

        #endregion

        #region Recording

        /// <summary>
        /// Starts a new recording (debug file and Excel table) from the next debug line.
        /// </summary>
        public static void Init_debug_excel_param()
        {
            lock (debug_lock)
                debug_recording.Clear();
        }

        /// <summary>
        /// Writes the recording as a debug log (".TXT" added unless the name ends with ".txt"), and as an Excel
        /// file beside it when the Excel file is enabled. Progress and the result go out as UpdateProgressBarEvent.
        /// </summary>
        public static void Save_debug_file(string folder, string file_name, bool override_file)
        {
            string path = Path.Combine(folder, file_name.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? file_name : file_name + ".TXT");
            try
            {
                if (File.Exists(path) && !override_file)
                {
                    Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Ready, Status_bar_percent = 0, Message = "The file " + path + " already exists" });
                    return;
                }
                List<string> lines;
                lock (debug_lock)
                    lines = new List<string>(debug_recording);
                Directory.CreateDirectory(folder);
                using (var writer = new StreamWriter(path))
                {
                    writer.WriteLine(string.Join(" ", DEBUG_LOG_HEADER, Robot_info.Robot_type, Robot_info.Robot_serial_number, DateTime.Now.ToString("yyyy-MM-dd")).TrimEnd());
                    for (int i = 0; i < lines.Count; i++)
                    {
                        writer.WriteLine(lines[i]);
                        if (i % 1000 == 999)
                            Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Proccessing, Status_bar_percent = 100.0 * i / lines.Count, Message = "Saving debug file" });
                    }
                }
                if (AppSettings.Instance.Enable_excel_file)
                    Save_debug_excel_file(Path.ChangeExtension(path, ".xlsx"), lines);
                Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Ready, Status_bar_percent = 100, Message = "Debug file saved: " + path });
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Catch_exception(exception, "Save_debug_file", 0, path);
                Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Ready, Status_bar_percent = 0, Message = "The debug file was not saved: " + exception.Message });
            }
        }

        /// <summary>
        /// One sheet per category row: a time column, then one column per parameter.
        /// </summary>
        private static void Save_debug_excel_file(string path, List<string> lines)
        {
            using (var workbook = new XLWorkbook())
            {
                foreach (string line in lines)
                {
                    string text = line.Substring(DEBUG_TIME_FORMAT.Length + 1);
                    string[] names = Get_debug_row_names(text, out MiscDebugType type, out string[] values);
                    if (names == null)
                        continue;
                    string sheet_name = type + " " + text.Split(' ')[1];
                    if (!workbook.TryGetWorksheet(sheet_name, out IXLWorksheet sheet))
                    {
                        sheet = workbook.Worksheets.Add(sheet_name);
                        sheet.Cell(1, 1).Value = "Time";
                        for (int i = 0; i < names.Length; i++)
                            sheet.Cell(1, i + 2).Value = names[i];
                    }
                    int row = sheet.LastRowUsed().RowNumber() + 1;
                    sheet.Cell(row, 1).Value = line.Substring(0, DEBUG_TIME_FORMAT.Length);
                    for (int i = 0; i < values.Length; i++)
                        sheet.Cell(row, i + 2).Value = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
                workbook.SaveAs(path);
            }
        }

        /// <summary>
        /// Opens the folder of the saved debug files.
        /// </summary>
        public static void Open_debug_file()
        {
            string folder = Application_local_folder_path + DEBUG_FILES_FOLDER;
            try
            {
                Directory.CreateDirectory(folder);
                Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true });
            }
            catch (Exception exception)
            {
                Catch_exception(exception, "Open_debug_file", 0, folder);
            }
        }

        #endregion

        #region Options

        /// <summary>
        /// Keeps the debug window's layout in the settings (not published: the window sets it).
        /// </summary>
        public static void Set_debug_window_view_configuration(bool show_params, bool show_raw_data, bool show_selection, bool show_graph)
        {
            AppSettings settings = AppSettings.Instance;
            settings.Debug_window_show_params = show_params;
            settings.Debug_window_show_raw_data = show_raw_data;
            settings.Debug_window_show_selection = show_selection;
            settings.Debug_window_show_graph = show_graph;
            settings.Save();
        }

        public static void Enable_debug_excel_file(bool enable)
        {
            AppSettings.Instance.Enable_excel_file = enable;
            Save_debug_options();
        }

        public static void Enable_debug_auto_start(bool enable)
        {
            AppSettings.Instance.Debug_auto_start_enable = enable;
            Save_debug_options();
        }

        /// <summary>
        /// Keeps the option and tells the robot whether it may sleep.
        /// </summary>
        public static void Enable_robot_sleep_mode(bool enable)
        {
            AppSettings.Instance.Robot_sleep_mode_enable = enable;
            RobotAPI.Send("Sleep", enable ? 1 : 0);
            Save_debug_options();
        }

        /// <summary>
        /// Whether the debug output starts when the debug tab is opened.
        /// </summary>
        public static bool Debug_auto_start_enable => AppSettings.Instance.Debug_auto_start_enable;

        private static void Save_debug_options()
        {
            AppSettings.Instance.Save();
            Publish_debug_options();
        }

        /// <summary>
        /// The saved debug options and layout as a DebugWindowConfigurationEvent (after a change, and when the program starts).
        /// </summary>
        private static void Publish_debug_options()
        {
            AppSettings settings = AppSettings.Instance;
            Publish(new DebugWindowConfigurationEvent
            {
                Debug_window_show_params = settings.Debug_window_show_params,
                Debug_window_show_raw_data = settings.Debug_window_show_raw_data,
                Debug_window_show_selection = settings.Debug_window_show_selection,
                Debug_window_show_graph = settings.Debug_window_show_graph,
                Debug_auto_start_enable = settings.Debug_auto_start_enable,
                Enable_excel_file = settings.Enable_excel_file,
                Robot_sleep_mode_enable = settings.Robot_sleep_mode_enable,
            });
        }

        #endregion

        #region Log analysis

        /// <summary>
        /// Reads a debug log into its debug types with time-stamped
        /// values and its text lines, and publishes DebugFileAnalizeEvent. With a stop time (not zero) only the
        /// lines within time_range minutes of it are read. A file that is not a debug log is refused with an
        /// UpdateProgressBarEvent message. The debug definitions are the same for every robot model.
        /// </summary>
        public static void Load_debug_file(RobotType robot_type, string path, TimeSpan? stop_time, int time_range)
        {
            try
            {
                List<(DateTime time, string text)> lines = Read_debug_log(path);
                if (lines == null)
                {
                    Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Ready, Message = path + " is not a debug log" });
                    return;
                }
                bool near_stop = stop_time.HasValue && stop_time.Value != TimeSpan.Zero;
                var standard = new List<DebugFileDataType>();
                var undefined = new List<DateTimeStringPair>();
                var fixed_rows = new Dictionary<string, int>();
                var unfixed = new List<string> { "Unfixed rows:" };
                foreach (var (time, text) in lines)
                {
                    if (near_stop && Math.Abs((time.TimeOfDay - stop_time.Value).TotalMinutes) > time_range)
                        continue;
                    string[] names = Get_debug_row_names(text, out MiscDebugType type, out string[] values);
                    if (names == null)
                    {
                        if (Debug_rows.Keys.Any(key => text.StartsWith(key + " ")))
                            unfixed.Add(time.ToString(DEBUG_TIME_FORMAT, CultureInfo.InvariantCulture) + " " + text);
                        else
                            undefined.Add(new DateTimeStringPair { DateTime = time, String = text });
                        continue;
                    }
                    DebugFileDataType debug = standard.Find(item => item.Debug_name == type.ToString());
                    if (debug == null)
                    {
                        debug = new DebugFileDataType { Debug_name = type.ToString() };
                        standard.Add(debug);
                    }
                    // A row's parameters are added when the row first appears (after the rows before it), so each has values.
                    int row = Array.IndexOf(Debug_rows[type], names) + 1;
                    string row_id = row.ToString();
                    List<DebugFileParamType> row_parameters = debug.Debug_parameters.Where(parameter => parameter.Row_id == row_id).ToList();
                    if (row_parameters.Count == 0)
                    {
                        row_parameters = names.Select(name => new DebugFileParamType { Name = name, Row_id = row_id }).ToList();
                        debug.Debug_parameters.InsertRange(debug.Debug_parameters.Count(parameter => int.Parse(parameter.Row_id) < row), row_parameters);
                    }
                    for (int i = 0; i < values.Length; i++)
                        row_parameters[i].Values.Add(new DebugGraphParameterType.GraphValueType(time, double.Parse(values[i], CultureInfo.InvariantCulture)));
                    string key = type + " row " + row_id;
                    fixed_rows[key] = fixed_rows.TryGetValue(key, out int count) ? count + 1 : 1;
                }
                Publish(new DebugFileAnalizeEvent
                {
                    Standard_debug_file_data = standard,
                    Undefined_debug_file_data = undefined,
                    Fixed_debugs = new[] { "Fixed rows:" }.Concat(fixed_rows.Select(row => row.Key + ": " + row.Value)).ToList(),
                    Unfixed_debugs = unfixed,
                    auto_stop_time_span = stop_time ?? TimeSpan.Zero,
                });
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Catch_exception(exception, "Load_debug_file", 0, path);
                Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Ready, Message = "The debug file was not read: " + exception.Message });
            }
        }

        /// <summary>
        /// The auto stops of a debug log, one "&lt;file name&gt; Auto stop line &lt;n&gt; T=HH:mm:ss" each (none when the
        /// file is not a debug log): the caller finds the file by the first word and takes the time from the sixth
        /// (or last) word, so a name with spaces is given by its longest part without spaces.
        /// </summary>
        public static IEnumerable<string> Serach_stop_operation(string txt_path)
        {
            List<(DateTime time, string text)> lines = Read_debug_log(txt_path) ?? new List<(DateTime time, string text)>();
            string name = Path.GetFileName(txt_path).Split(' ').OrderByDescending(part => part.Length).First();
            return lines.Select((line, index) => (line.time, line.text, number: index + 2))
                .Where(line => line.text.IndexOf(AUTO_STOP_TEXT, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(line => name + " Auto stop line " + line.number + " T=" + line.time.ToString("HH:mm:ss", CultureInfo.InvariantCulture))
                .ToList();
        }

        /// <summary>
        /// The lines of a debug log with their full times (the date from the header, a day added each time the
        /// clock goes back); null when the file is not a debug log. A line without a time is kept at the time before.
        /// </summary>
        private static List<(DateTime time, string text)> Read_debug_log(string path)
        {
            if (!File.Exists(path))
                return null;
            string[] lines = File.ReadAllLines(path);
            string[] header = lines.Length > 0 && lines[0].StartsWith(DEBUG_LOG_HEADER) ? lines[0].Split(' ') : null;
            if (header == null || !DateTime.TryParseExact(header.Last(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return null;
            var result = new List<(DateTime time, string text)>();
            TimeSpan previous = TimeSpan.Zero;
            foreach (string line in lines.Skip(1))
            {
                string text = line;
                if (line.Length > DEBUG_TIME_FORMAT.Length && DateTime.TryParseExact(line.Substring(0, DEBUG_TIME_FORMAT.Length), DEBUG_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime clock))
                {
                    if (clock.TimeOfDay < previous)
                        date = date.AddDays(1);
                    previous = clock.TimeOfDay;
                    text = line.Substring(DEBUG_TIME_FORMAT.Length + 1);
                }
                result.Add((date + previous, text));
            }
            return result;
        }

        /// <summary>
        /// Fills GlobalVariables.RobotState from the values of a navigation row 3 (keys 0..14, a missing value is 0).
        /// </summary>
        public static void Analayze_navigation_debug(List<double> values)
        {
            int count = Debug_rows[MiscDebugType.Navigation][2].Length;
            RobotState.Robot_sensors_state = Enumerable.Range(0, count).ToDictionary(i => i, i => i < values.Count ? values[i] : 0);
        }

        #endregion
    }
}
