using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// What the program reads from and writes to the robot's memory and files: EEPROM parameters and
    /// strings, miscellaneous and raw messages, saved settings files, the mowing program, the logs and
    /// the SD card.
    /// </summary>
    public static partial class Manager
    {
        #region Settings state

        public const int ROBOT_REPLY_TIME_OUT = 1000;
        public const string ROBOT_SETTINGS_FOLDER = "Robot settings";
        public const string ROBOT_EEPROM_FOLDER = "Robot EEPROM";

        // Dates on the robot count from here (days, or seconds for the log records).
        private static readonly DateTime robot_epoch = new DateTime(2000, 1, 1);
        private static readonly int eeprom_parameters_count = Enum.GetValues(typeof(EepromParameterId)).Length;

        // One EEPROM or record request on the link at a time, so that each reply is its request's.
        private static readonly object eeprom_lock = new object();
        private static int settings_read_running;
        private static readonly object sd_card_lock = new object();
        private static List<SdFileType> sd_files = new List<SdFileType>();

        /// <summary>
        /// The robot as a device: its type and sending messages by wire id.
        /// </summary>
        public static DeviceTypeAPI Robot_api { get; } = new DeviceTypeAPI();

        /// <summary>
        /// The last operations of the robot, newest first, filled by Last_robot_operation_get_tables.
        /// </summary>
        public static DataTable Last_robot_operation_table { get; private set; }

        private class Saved_settings
        {
            public string Robot_serial_number;
            public RobotType Robot_type;
            public DateTime Date;
            public Dictionary<string, long> Parameters;
        }

        #endregion

        #region Name tables

        public static Dictionary<int, string> Get_robot_eeprom_param_names()
        {
            return Get_enum_table(typeof(EepromParameterId));
        }

        public static Dictionary<int, string> Get_robot_eeprom_string_names()
        {
            return Get_enum_table(typeof(EepromStringId));
        }

        public static Dictionary<int, string> Get_robot_miscellaneous_names()
        {
            return Get_enum_table(typeof(MiscellaneousType));
        }

        /// <summary>
        /// The API messages by their position in Response_info.
        /// </summary>
        public static Dictionary<int, string> Get_robot_api_messages_names()
        {
            return Enumerable.Range(0, RobotAPI.Messages.Count).ToDictionary(i => i, i => RobotAPI.Messages[i].Name);
        }

        private static Dictionary<int, string> Get_enum_table(Type type)
        {
            return Enum.GetValues(type).Cast<object>().ToDictionary(item => Convert.ToInt32(item), item => item.ToString());
        }

        private static Type Find_enum(string enum_name)
        {
            return typeof(Manager).Assembly.GetTypes().FirstOrDefault(type => type.IsEnum && type.Name == enum_name);
        }

        /// <summary>
        /// The value of the member (prefix + item_name) of the Server enum of that name, -1 when there is none.
        /// </summary>
        public static int Get_index_of_enum_value(string enum_name, string item_name, string prefix = "")
        {
            Type type = Find_enum(enum_name);
            string name = prefix + item_name;
            return type != null && item_name != null && Enum.GetNames(type).Contains(name) ? Convert.ToInt32(Enum.Parse(type, name)) : -1;
        }

        /// <summary>
        /// The member names of the Server enum of that name in value order; without with_first_item the
        /// first one (the "none" member at 0) is left out, so position n holds the member of value n + 1.
        /// </summary>
        public static List<string> Get_enum_as_list(string enum_name, bool with_first_item)
        {
            Type type = Find_enum(enum_name);
            if (type == null)
                return new List<string>();
            return Enum.GetValues(type).Cast<object>().Select(item => item.ToString()).Skip(with_first_item ? 0 : 1).ToList();
        }

        #endregion

        #region EEPROM parameters and strings

        /// <summary>
        /// The reply to an EEPROM request if the robot did it for the asked id, else null.
        /// </summary>
        private static ResponseInfoType Request_eeprom(string name, params object[] values)
        {
            ResponseInfoType reply = Request_in_turn(name, values);
            return reply != null && Get_reply_value(reply, "param_id") == Convert.ToInt64(values[0]) && Get_reply_value(reply, "result") == 1 ? reply : null;
        }

        /// <summary>
        /// Sends the request and waits for its reply (null if none came), one request on the link at a time.
        /// </summary>
        private static ResponseInfoType Request_in_turn(string name, params object[] values)
        {
            lock (eeprom_lock)
                return RobotAPI.Request(name, ROBOT_REPLY_TIME_OUT, values);
        }

        private static string Get_reply_text(ResponseInfoType reply, string name)
        {
            return reply?.api_parameters.Find(parameter => parameter.name == name)?.parameter_string;
        }

        /// <summary>
        /// A parameter's current (or default) value, -1 when the robot has no such parameter or does not answer.
        /// </summary>
        public static long Get_robot_eeprom_parameter_value_by_index(short index, bool get_default)
        {
            ResponseInfoType reply = index < 0 ? null : Request_eeprom("Eeprom_param_get", index, get_default ? 1 : 0);
            return reply == null ? -1 : Get_reply_value(reply, "value");
        }

        /// <summary>
        /// Asks the robot for a parameter, up to tries times; the value comes as EepromParameterResponseEvent.
        /// </summary>
        public static void Get_robot_eeprom_parameter_by_index(int index, int tries)
        {
            Task.Run(() =>
            {
                for (int i = 0; i < tries && Request_eeprom("Eeprom_param_get", index, 0) == null; i++)
                {
                }
            });
        }

        /// <summary>
        /// Writes a parameter; true when the robot stored that value. A negative index (an unknown name) is refused.
        /// </summary>
        public static bool Set_robot_eeprom_param(int index, uint value)
        {
            ResponseInfoType reply = index < 0 ? null : Request_eeprom("Eeprom_param_set", index, 0, value);
            return reply != null && Get_reply_value(reply, "value") == value;
        }

        /// <summary>
        /// Publishes a parameter's current value from a read or write reply (Handle_robot_message).
        /// </summary>
        private static void Publish_eeprom_parameter(ResponseInfoType reply)
        {
            if (Get_reply_value(reply, "result") != 1 || (Get_reply_value(reply, "bitmap") & 1) != 0)
                return;
            int index = (int)Get_reply_value(reply, "param_id");
            Publish(new EepromParameterResponseEvent { Param_index = index, Param_name = Enum.GetName(typeof(EepromParameterId), index), Param_value = (int)Get_reply_value(reply, "value") });
        }

        /// <summary>
        /// Reads every parameter; progress (if given) is told how many have been asked so far.
        /// </summary>
        private static List<EepromParamValueType> Read_all_params(bool get_default = false, Action<int> progress = null)
        {
            var values = new List<EepromParamValueType>();
            int asked = 0;
            foreach (EepromParameterId id in Enum.GetValues(typeof(EepromParameterId)))
            {
                ResponseInfoType reply = Request_eeprom("Eeprom_param_get", (int)id, get_default ? 1 : 0);
                if (reply != null)
                    values.Add(new EepromParamValueType { Parameter_index = (int)id, Parameter_name = id.ToString(), Parameter_value = Get_reply_value(reply, "value") });
                progress?.Invoke(++asked);
            }
            return values;
        }

        /// <summary>
        /// Reads all the robot's strings and parameters in the background: EepromParametersResponseEvent
        /// with Get_settings_init, EepromStringResponseEvent, then EepromParametersResponseEvent with the
        /// values (also when the read failed). A request while a read runs is left to that read;
        /// progress (if given) is told how many parameters have been asked so far.
        /// </summary>
        public static void Robot_enable_get_settings(Action<int> progress = null)
        {
            if (Interlocked.Exchange(ref settings_read_running, 1) == 1)
                return;
            Task.Run(() =>
            {
                var values = new List<EepromParamValueType>();
                try
                {
                    Publish(new EepromParametersResponseEvent { Get_settings_init = true, All_params_returned = false });
                    RobotAPI.Send("Eeprom_string");
                    values = Read_all_params(false, progress);
                }
                catch (Exception exception)
                {
                    Catch_exception(exception, nameof(Robot_enable_get_settings));
                }
                finally
                {
                    settings_read_running = 0;
                }
                Publish(new EepromParametersResponseEvent { All_params_requested = true, All_params_returned = values.Count == eeprom_parameters_count, Eeprom_param_values = values });
            });
        }

        /// <summary>
        /// A string's text, "" when the robot has no such string or does not answer.
        /// </summary>
        public static string Get_robot_eeprom_string_value_by_id(int id)
        {
            return Get_reply_text(Request_eeprom("Eeprom_string_get", id, 0), "text") ?? "";
        }

        public static bool Set_robot_eeprom_string(int id, string value)
        {
            return Request_eeprom("eeprom_string_set", id, 0, value ?? "") != null;
        }

        /// <summary>
        /// Writes the GSM enable flag, up to tries times; true when the robot stored it.
        /// </summary>
        public static bool Robot_set_gsm_enable_flag(bool enable, int tries)
        {
            for (int i = 0; i < tries; i++)
                if (Set_robot_eeprom_param((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_GSM, enable ? 1u : 0u))
                    return true;
            return false;
        }

        #endregion

        #region Robot commands

        /// <summary>
        /// Sends the named miscellaneous message (see MiscellaneousType); an unknown name is refused.
        /// </summary>
        public static bool Robot_miscellaneous(string name, List<byte> parameters, bool none_block_flag = true)
        {
            int id = Get_index_of_enum_value(nameof(MiscellaneousType), name);
            return id >= 0 && Robot_api.Robot_send_miscellaneous(id, parameters ?? new List<byte>(), none_block_flag);
        }

        /// <summary>
        /// Sends the named API message, its request filled in layout order: param_id, bitmap, the number
        /// of parameters for a length, a text from the parameters left (one byte each), else the next
        /// parameter. Returns the frame sent (none for an unknown name or no link).
        /// </summary>
        public static byte[] Robot_api_message(string name, List<uint> parameters, int param_id, byte bitmap)
        {
            int index = RobotAPI.Get_message_index(name);
            if (index < 0)
                return new byte[0];
            RobotAPI.Api_message message = RobotAPI.Messages[index];
            var data = new Queue<uint>(parameters);
            object[] values = message.Request.Select(parameter =>
                parameter.Name == "param_id" ? param_id : parameter.Name == "bitmap" ? bitmap : parameter.Name == "length" ? parameters.Count
                : parameter.Type == RobotAPI.ParameterType.Text ? RobotAPI.Get_text(data.Select(value => (byte)value)) : (object)(data.Count > 0 ? data.Dequeue() : 0u)).ToArray();
            byte[] frame = RobotAPI.Build_frame(message.Id, values.Length == 0 ? new byte[0] : RobotAPI.Encode(message.Request, values));
            return RobotAPI.Send(name, values) ? frame : new byte[0];
        }

        /// <summary>
        /// Sets the robot's clock (null = the PC's time now).
        /// </summary>
        public static void Set_robot_date_time(DateTime? date_time = null)
        {
            DateTime time = date_time ?? DateTime.Now;
            RobotAPI.Send("Set_date_time", (int)(time.Date - robot_epoch).TotalDays, (long)time.TimeOfDay.TotalSeconds);
        }

        public static void Final_test_enable()
        {
            RobotAPI.Send("Final_test_enable");
        }

        public static void Robot_reset()
        {
            RobotAPI.Send("Reset");
        }

        public static void Robot_drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            Robot_set_drive_pwm(left_pwm, right_pwm, left_direction, right_direction);
        }

        /// <summary>
        /// Runs the blade motors for time_out ms (0 = stop).
        /// </summary>
        public static void Robot_mow_motors_enable(int time_out, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            RobotAPI.Send("Mow_motor", time_out, left_pwm, right_pwm, left_direction, right_direction);
        }

        /// <summary>
        /// Asks the robot the CRC of its program; the answer comes as GeneralEvent (Send_rom_crc, Rom_crc).
        /// </summary>
        public static void Robot_get_rom_crc()
        {
            Task.Run(() =>
            {
                ResponseInfoType reply = RobotAPI.Request("rom_memory_test", ROBOT_REPLY_TIME_OUT);
                Publish(new GeneralEvent { Send_rom_crc = true, Rom_crc = reply == null ? (long?)null : Get_reply_value(reply, "crc") });
            });
        }

        /// <summary>
        /// Names the robot's BLE radio after its serial number.
        /// </summary>
        public static void Robot_set_ble_name()
        {
            Robot_miscellaneous(nameof(MiscellaneousType.ble_name_set), Encoding.ASCII.GetBytes(Robot_info.Robot_serial_number).ToList());
        }

        #endregion

        #region BIT error codes

        // Each built-in test's failure code is a bitmap: bit n set = the n-th error of the test.
        private static readonly Dictionary<string, string[]> bit_errors = new Dictionary<string, string[]>
        {
            { "Drive_motors", new[] { "Left drive motor not connected", "Right drive motor not connected", "Left drive motor over current", "Right drive motor over current" } },
            { "Mow_motors", new[] { "Mow motor not connected", "Mow motor over current", "Mow motor stalled" } },
            { "Battery", new[] { "Battery voltage low", "Battery cells unbalanced", "Battery temperature out of range" } },
            { "Sensors", new[] { "Bumper stuck", "Lift sensor stuck", "Tilt sensor failure" } },
            { "Wire", new[] { "No wire signal", "Wire signal weak" } },
        };

        /// <summary>
        /// The built-in tests of a robot type (the RK has no perimeter wire; none for Unknown).
        /// </summary>
        public static List<string> Get_robot_bits(RobotType robot_type)
        {
            return robot_type == RobotType.Unknown ? new List<string>() : bit_errors.Keys.Where(test => !(robot_type == RobotType.RK && test == "Wire")).ToList();
        }

        /// <summary>
        /// The errors that a test's failure code stands for.
        /// </summary>
        public static IEnumerable<string> Get_bit_error_messages(string test_type, RobotType robot_type, int failure)
        {
            if (test_type == null || !Get_robot_bits(robot_type).Contains(test_type))
                return new List<string>();
            string[] errors = bit_errors[test_type];
            return Enumerable.Range(0, 32).Where(bit => (failure >> bit & 1) != 0).Select(bit => bit < errors.Length ? errors[bit] : "Unknown error bit " + bit).ToList();
        }

        #endregion

        #region Settings files

        /// <summary>
        /// Writes a new file of the connected robot (named by its serial number and the time) into the folder
        /// of the application's folder; false, and logged for the caller, when it cannot be written.
        /// </summary>
        private static bool Write_new_file(string folder, string extension, Action<string> write, string caller)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(Application_local_folder_path, folder));
                write(Path.Combine(Application_local_folder_path, folder, Robot_info.Robot_serial_number + "_" + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss") + extension));
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Catch_exception(exception, caller);
                return false;
            }
        }

        /// <summary>
        /// Reads every parameter of the robot and saves them to a settings file; false if any is missing.
        /// </summary>
        public static bool Save_robot_setting()
        {
            List<EepromParamValueType> values = Read_all_params();
            if (values.Count != eeprom_parameters_count)
                return false;
            var saved = new Saved_settings { Robot_serial_number = Robot_info.Robot_serial_number, Robot_type = Robot_info.Robot_type, Date = DateTime.Now, Parameters = values.ToDictionary(value => value.Parameter_name, value => value.Parameter_value) };
            return Write_new_file(ROBOT_SETTINGS_FOLDER, ".json", path => File.WriteAllText(path, JsonConvert.SerializeObject(saved, Formatting.Indented)), "Save_robot_setting");
        }

        /// <summary>
        /// Dumps every parameter (value and default) and string of the robot to a text file.
        /// </summary>
        public static bool Save_robot_eeprom_to_file()
        {
            List<EepromParamValueType> values = Read_all_params(), defaults = Read_all_params(true);
            if (values.Count != eeprom_parameters_count || defaults.Count != eeprom_parameters_count)
                return false;
            var lines = values.Select((value, i) => value.Parameter_index + "\t" + value.Parameter_name + "\t" + value.Parameter_value + "\t" + defaults[i].Parameter_value).ToList();
            lines.AddRange(Get_robot_eeprom_string_names().Select(item => item.Key + "\t" + item.Value + "\t" + Get_robot_eeprom_string_value_by_id(item.Key)));
            return Write_new_file(ROBOT_EEPROM_FOLDER, ".txt", path => File.WriteAllLines(path, lines), "Save_robot_eeprom_to_file");
        }

        /// <summary>
        /// The saved settings files (name → path), newest first; connected_robot_only keeps the
        /// connected robot's own.
        /// </summary>
        public static Dictionary<string, string> Get_robot_settings_List(bool connected_robot_only)
        {
            string folder = Path.Combine(Application_local_folder_path, ROBOT_SETTINGS_FOLDER);
            if (!Directory.Exists(folder))
                return new Dictionary<string, string>();
            return Directory.GetFiles(folder, "*.json")
                .Where(path => !connected_robot_only || Path.GetFileName(path).StartsWith(Robot_info.Robot_serial_number + "_"))
                .OrderByDescending(File.GetLastWriteTimeUtc).ThenByDescending(path => path)
                .ToDictionary(Path.GetFileNameWithoutExtension, path => path);
        }

        /// <summary>
        /// Writes a saved settings file (null = the connected robot's newest) back to the robot and
        /// publishes LoadSettingsResultEvent: Sucess when every value was stored (an unknown name fails).
        /// </summary>
        public static void Load_robot_settings(string path = null)
        {
            bool success = false;
            try
            {
                path = path ?? Get_robot_settings_List(true).Values.FirstOrDefault();
                Saved_settings saved = JsonConvert.DeserializeObject<Saved_settings>(File.ReadAllText(path));
                success = saved?.Parameters != null && saved.Parameters
                    .Select(parameter => Set_robot_eeprom_param(Get_index_of_enum_value(nameof(EepromParameterId), parameter.Key), (uint)parameter.Value)).ToList().All(done => done);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is JsonException)
            {
                Catch_exception(exception, "Load_robot_settings", 0, path);
            }
            Publish(new LoadSettingsResultEvent { Sucess = success });
        }

        #endregion

        #region Mowing program

        /// <summary>
        /// Reads the program of the connected robot's layout, the other left null: the per-day program
        /// on an RS (the model whose mow-time choices LawnOptionsViewModel lists), the standard
        /// program (EEPROM) on the others; LawnOptionsResponseEvent.
        /// </summary>
        public static void Get_lawn_options_data()
        {
            Task.Run(() =>
            {
                bool per_day = Robot_info.Robot_type == RobotType.RS;
                LawnOptionsAlternativeInfo alternative = per_day ? Read_lawn_options_alternative_info() : null;
                Publish(new LawnOptionsResponseEvent
                {
                    Lawn_options_info = per_day ? null : Read_lawn_options_info(),
                    Lawn_options_alternative_info = alternative,
                    Lawn_options_table = alternative == null ? null : Get_lawn_options_table(alternative),
                });
            });
        }

        private static LawnOptionsInfo Read_lawn_options_info()
        {
            List<EepromParamValueType> read = Read_all_params();
            if (read.Count != eeprom_parameters_count)
                return null;
            Dictionary<EepromParameterId, long> values = read.ToDictionary(value => (EepromParameterId)value.Parameter_index, value => value.Parameter_value);
            var info = new LawnOptionsInfo
            {
                incative_time1_enable = values[EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1] != 0,
                incative_time2_enable = values[EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2] != 0,
                inactive_hour_from_1 = TimeSpan.FromMinutes(values[EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM]),
                inactive_hour_to_1 = TimeSpan.FromMinutes(values[EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO]),
                inactive_hour_from_2 = TimeSpan.FromMinutes(values[EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM]),
                inactive_hour_to_2 = TimeSpan.FromMinutes(values[EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO]),
                program_enable = values[EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM] != 0,
                show_program_enable = true,
            };
            // The EEPROM's day bitmap starts on Monday, the arrays on Sunday.
            for (int day = 0; day < 7; day++)
                info.inactive_days[day] = (values[EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY] >> (day + 6) % 7 & 1) != 0;
            for (int zone = 0; zone < 7; zone++)
                info.program_zones_enabled[zone] = values[EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN + zone] != 0;
            return info;
        }

        private static LawnOptionsAlternativeInfo Read_lawn_options_alternative_info()
        {
            ResponseInfoType reply = Request_in_turn("Lawn_options_get");
            if (reply == null)
                return null;
            var info = new LawnOptionsAlternativeInfo { program_schedule_on_off = Get_reply_value(reply, "schedule_on_off") != 0 };
            for (int day = 0; day < 7; day++)
            {
                info.active_days[day] = (Get_reply_value(reply, "active_days") >> day & 1) != 0;
                info.departure_time[day] = TimeSpan.FromMinutes(Get_reply_value(reply, "departure_" + day));
                info.mow_time_required[day] = Get_reply_value(reply, "mow_time_" + day).ToString();
                info.active_zones[day] = (int)Get_reply_value(reply, "zone_" + day);
            }
            return info;
        }

        private static DataTable Get_lawn_options_table(LawnOptionsAlternativeInfo info)
        {
            var table = new DataTable("Program");
            foreach (string column in new[] { "Day", "Mowing", "Departure", "Mow time (min)", "Zone" })
                table.Columns.Add(column);
            for (int day = 0; day < 7; day++)
                table.Rows.Add(((DayOfWeek)day).ToString(), info.active_days[day] ? "Yes" : "No", info.departure_time[day].ToString(@"hh\:mm"), info.mow_time_required[day], info.active_zones[day]);
            return table;
        }

        private static byte[] Get_minutes_bytes(TimeSpan time)
        {
            return GlobalFunctions.Convert_short_value_to_byte_array((short)(time.Hours * 60 + time.Minutes));
        }

        /// <summary>
        /// Writes the standard program: inactive days and hours (inactive_time_set), program and zone
        /// enables; true when the robot stored all of it.
        /// </summary>
        public static bool Send_lawn_options_data(LawnOptionsInfo info)
        {
            byte days = 0;
            for (int day = 0; day < 7; day++)
                if (info.inactive_days[day])
                    days |= (byte)(1 << (day + 6) % 7);
            var data = new List<byte> { days, (byte)(info.incative_time1_enable ? 1 : 0) };
            data.AddRange(Get_minutes_bytes(info.inactive_hour_from_1));
            data.AddRange(Get_minutes_bytes(info.inactive_hour_to_1));
            data.Add((byte)(info.incative_time2_enable ? 1 : 0));
            data.AddRange(Get_minutes_bytes(info.inactive_hour_from_2));
            data.AddRange(Get_minutes_bytes(info.inactive_hour_to_2));
            bool stored = Robot_miscellaneous(nameof(MiscellaneousType.inactive_time_set), data, false);
            stored &= Set_robot_eeprom_param((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM, info.program_enable ? 1u : 0u);
            for (int zone = 0; zone < 7; zone++)
                stored &= Set_robot_eeprom_param((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN + zone, info.program_zones_enabled[zone] ? 1u : 0u);
            return stored;
        }

        /// <summary>
        /// Writes the per-day program; true when the robot stored it. A mow time that is not a number is 0.
        /// </summary>
        public static bool Send_lawn_options_data(LawnOptionsAlternativeInfo info)
        {
            var values = new List<object> { info.program_schedule_on_off ? 1 : 0, Enumerable.Range(0, 7).Sum(day => info.active_days[day] ? 1 << day : 0) };
            values.AddRange(info.departure_time.Select(time => (object)(time.Hours * 60 + time.Minutes)));
            values.AddRange(info.mow_time_required.Select(text => (object)(int.TryParse(text, out int minutes) ? minutes : 0)));
            values.AddRange(info.active_zones.Cast<object>());
            ResponseInfoType reply = Request_in_turn("Lawn_options_set", values.ToArray());
            return reply != null && Get_reply_value(reply, "result") == 1;
        }

        #endregion

        #region Logs

        // Operation codes of the operation events log (as the automatic operation modes).
        private static readonly string[] operation_names = { "None", "Edge", "Scan", "Go to base", "Learn sub-zone entry point", "Learn zone edge distance", "Edge terminate test", "Follow wire near wire test" };

        /// <summary>
        /// A log of the robot record by record (0 = operation events, 1 = battery run time); null when
        /// the robot does not answer.
        /// </summary>
        private static DataTable Read_log(int log)
        {
            var table = new DataTable(log == 0 ? "Operation events" : "Battery run time");
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add(log == 0 ? "Operation" : "Run time (min)", log == 0 ? typeof(string) : typeof(long));
            table.Columns.Add(log == 0 ? "Duration (min)" : "Used capacity (mAh)", typeof(long));
            for (int index = 0, count = 1; index < count; index++)
            {
                ResponseInfoType reply = Request_in_turn("Operation_log_get", log, index);
                if (reply == null || Get_reply_value(reply, "log") != log || Get_reply_value(reply, "index") != index)
                    return null;
                count = (int)Get_reply_value(reply, "count");
                if (index >= count)
                    break;
                long value = Get_reply_value(reply, "value_1");
                table.Rows.Add(robot_epoch.AddSeconds(Get_reply_value(reply, "time")), log == 1 ? value : value < operation_names.Length ? operation_names[value] : (object)value.ToString(), Get_reply_value(reply, "value_2"));
            }
            return table;
        }

        /// <summary>
        /// Reads both logs; OperationLogResponseEvent.
        /// </summary>
        public static void Get_operation_log_data()
        {
            Task.Run(() => Publish(new OperationLogResponseEvent { Operation_events_log_table = Read_log(0), Battery_run_time_log_table = Read_log(1) }));
        }

        private static bool Erase_log(int log)
        {
            ResponseInfoType reply = Request_in_turn("Operation_log_erase", log);
            return reply != null && Get_reply_value(reply, "log") == log && Get_reply_value(reply, "count") == 0;
        }

        public static bool Erase_operation_log_data()
        {
            return Erase_log(0);
        }

        public static bool Erase_battery_run_time_log_data()
        {
            return Erase_log(1);
        }

        /// <summary>
        /// Fills Last_robot_operation_table with the robot's last operations, newest first (kept as it
        /// was when the robot does not answer).
        /// </summary>
        public static void Last_robot_operation_get_tables(int number_of_operations = 10)
        {
            DataTable log = Read_log(0);
            if (log == null)
                return;
            DataTable table = log.Clone();
            foreach (DataRow row in log.Rows.Cast<DataRow>().Reverse().Take(number_of_operations))
                table.ImportRow(row);
            Last_robot_operation_table = table;
        }

        #endregion

        #region SD card

        private static void Publish_sd_card(SdCardCommand command, int files_count, string file_content)
        {
            List<SdFileType> files;
            lock (sd_card_lock)
                files = new List<SdFileType>(sd_files);
            Publish(new SdCardEvent { Sd_card_command = command, Sd_files = files, Files_count = files_count, File_content = file_content });
        }

        /// <summary>
        /// Lists the SD card's files (a file listed before keeps its object and content); SdCardEvent
        /// GET_FILES_NAME with the number of files the robot reported.
        /// </summary>
        public static void Get_sd_card_files_name()
        {
            Task.Run(() =>
            {
                var files = new List<SdFileType>();
                int count = 1;
                for (int index = 0; index < count; index++)
                {
                    ResponseInfoType reply = Request_in_turn("Sd_files_get", index);
                    if (reply == null || Get_reply_value(reply, "index") != index)
                    {
                        // A robot that does not answer the first request has no files to list.
                        count = index == 0 ? 0 : count;
                        continue;
                    }
                    count = (int)Get_reply_value(reply, "count");
                    string name = Get_reply_text(reply, "name");
                    SdFileType file;
                    lock (sd_card_lock)
                        file = sd_files.Find(known => known.Name == name) ?? new SdFileType { Name = name };
                    file.Size = (int)Get_reply_value(reply, "size");
                    if (index < count)
                        files.Add(file);
                }
                lock (sd_card_lock)
                    sd_files = files;
                Publish_sd_card(SdCardCommand.GET_FILES_NAME, count, null);
            });
        }

        /// <summary>
        /// Reads a listed file into its Content; SdCardEvent GET_FILE_CONTENT. A name not listed is refused.
        /// </summary>
        public static void Get_sd_card_files_content(string file_name)
        {
            SdFileType file;
            lock (sd_card_lock)
                file = sd_files.Find(known => known.Name == file_name);
            if (file == null)
                return;
            var content = new StringBuilder();
            for (int offset = 0, size = 1; offset < size;)
            {
                ResponseInfoType reply = Request_in_turn("Sd_file_read", file_name, offset);
                if (reply == null || Get_reply_value(reply, "result") != 1 || Get_reply_value(reply, "offset") != offset)
                {
                    content = null;
                    break;
                }
                size = (int)Get_reply_value(reply, "size");
                int length = (int)Get_reply_value(reply, "length");
                string data = Get_reply_text(reply, "data");
                content.Append(data.Substring(0, Math.Min(length, data.Length)));
                if (length == 0)
                    break;
                offset += length;
            }
            if (content != null)
                file.Content = content.ToString();
            Publish_sd_card(SdCardCommand.GET_FILE_CONTENT, sd_files.Count, file.Content);
        }

        /// <summary>
        /// Deletes the files on the SD card; SdCardEvent DELETE_FILES with the files left.
        /// </summary>
        public static void Delete_sd_card_files(List<string> names)
        {
            Task.Run(() =>
            {
                foreach (string name in names)
                {
                    ResponseInfoType reply = Request_in_turn("Sd_file_delete", name);
                    if (reply != null && Get_reply_value(reply, "result") == 1)
                        lock (sd_card_lock)
                            sd_files.RemoveAll(file => file.Name == name);
                }
                Publish_sd_card(SdCardCommand.DELETE_FILES, sd_files.Count, null);
            });
        }

        #endregion
    }
}
