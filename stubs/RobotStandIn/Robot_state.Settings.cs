// Stands in for the robot (a device): its memory and files - the EEPROM table with its defaults, the
// strings, the clock, the mowing program, the operation and battery logs and the SD card files - and
// what it does with the messages that read and write them.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using static Server.GlobalVariables;

namespace RobotStandIn
{
    public partial class Robot_state
    {
        #region Memory and files

        private const int SD_CHUNK = 200;
        private static readonly DateTime robot_epoch = new DateTime(2000, 1, 1);

        // The factory values of the EEPROM; a parameter not named here defaults to 0.
        private static readonly Dictionary<EepromParameterId, long> eeprom_defaults = new Dictionary<EepromParameterId, long>
        {
            { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_GSM, 1 },
            { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1, 1 },
            { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM, 1380 },
            { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO, 360 },
            { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN, 24 },
            { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A, 84 },
            { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B, 168 },
            { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM, 1 },
            { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN, 1 },
            { EepromParameterId.API_EEPROM_PARAM_ID_AREA_ZONE_MAIN, 1 },
        };

        private readonly Dictionary<int, long> eeprom = new Dictionary<int, long>();
        private readonly Dictionary<int, string> strings = new Dictionary<int, string>();
        // Per-day program, in the order of the Lawn_options_get reply.
        private readonly Dictionary<string, long> lawn_options = new Dictionary<string, long>();
        // Records of the operation events log (time, operation, minutes) and the battery log (time, run minutes, used mAh).
        private readonly List<long[]>[] logs = { new List<long[]>(), new List<long[]>() };
        private readonly SortedDictionary<string, string> sd_files = new SortedDictionary<string, string>();
        private TimeSpan clock_offset;

        public int Automatic_operation_mode { get; private set; }

        public DateTime Robot_time => DateTime.Now + clock_offset;

        public long Get_eeprom_value(EepromParameterId id) { lock (state_lock) return eeprom[(int)id]; }

        public IReadOnlyList<long[]> Get_log(int log) { lock (state_lock) return logs[log].ToList(); }

        public IReadOnlyDictionary<string, string> Get_sd_files() { lock (state_lock) return new Dictionary<string, string>(sd_files); }

        /// <summary>
        /// Factory values, a week of logs and the SD card files written from them.
        /// </summary>
        private void Add_settings_handlers()
        {
            foreach (EepromParameterId id in Enum.GetValues(typeof(EepromParameterId)))
                eeprom[(int)id] = eeprom_defaults.TryGetValue(id, out long value) ? value : 0;
            strings[(int)EepromStringId.API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER] = Robot_serial_number;
            strings[(int)EepromStringId.API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER] = Mainboard_serial_number;
            strings[(int)EepromStringId.API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME] = Mainboard_version;
            for (int day = 0; day < 7; day++)
            {
                lawn_options["departure_" + day] = 9 * 60;
                lawn_options["mow_time_" + day] = 60;
            }
            for (int days_ago = 6; days_ago >= 1; days_ago--)
            {
                long time = Robot_seconds(DateTime.Now.Date.AddDays(-days_ago).AddHours(10));
                logs[0].Add(new[] { time, 1 + days_ago % 3, 40 + 5 * days_ago });
                logs[1].Add(new[] { time, 40 + 5 * days_ago, (long)(Battery_capacity_max * (40 + 5 * days_ago) / 180) });
            }
            sd_files["LOG0001.TXT"] = string.Concat(logs[0].Select(record => robot_epoch.AddSeconds(record[0]).ToString("yyyy-MM-dd HH:mm") + " operation " + record[1] + " " + record[2] + " min\r\n"));
            sd_files["BATTERY.TXT"] = string.Concat(logs[1].Select(record => robot_epoch.AddSeconds(record[0]).ToString("yyyy-MM-dd HH:mm") + " run " + record[1] + " min " + record[2] + " mAh\r\n"));
            sd_files["EMPTY.TXT"] = "";

            On("Eeprom_param_get", (payload, streams) =>
            {
                var request = Read_request("Eeprom_param_get", payload);
                int id = (int)Number(request, "param_id");
                bool known = eeprom.ContainsKey(id);
                long value = !known ? 0 : (Number(request, "bitmap") & 1) != 0 ? (eeprom_defaults.TryGetValue((EepromParameterId)id, out long factory) ? factory : 0) : eeprom[id];
                return Eeprom_reply("Eeprom_param_get", id, Number(request, "bitmap"), known, value);
            });
            On("Eeprom_param_set", (payload, streams) =>
            {
                var request = Read_request("Eeprom_param_set", payload);
                int id = (int)Number(request, "param_id");
                bool known = eeprom.ContainsKey(id);
                if (known)
                    eeprom[id] = Number(request, "value");
                return Eeprom_reply("Eeprom_param_set", id, 0, known, known ? eeprom[id] : 0);
            });
            On("Eeprom_string_get", (payload, streams) =>
            {
                int id = (int)Number(Read_request("Eeprom_string_get", payload), "param_id");
                return Reply("Eeprom_string_get", name => name == "param_id" ? id : name == "result" ? (strings.ContainsKey(id) ? 1 : 0) : name == "text" ? (strings.TryGetValue(id, out string text) ? text : "") : (object)0);
            });
            On("eeprom_string_set", (payload, streams) =>
            {
                var request = Read_request("eeprom_string_set", payload);
                int id = (int)Number(request, "param_id");
                bool known = strings.ContainsKey(id);
                if (known)
                    strings[id] = Text(request, "text");
                return Reply("eeprom_string_set", name => name == "param_id" ? id : name == "result" ? (known ? 1 : 0) : name == "text" ? "" : (object)0);
            });
            On("Miscellaneous", (payload, streams) =>
            {
                var request = Read_request("Miscellaneous", payload);
                int id = (int)Number(request, "param_id");
                byte[] data = ((string)request["data"]).Take((int)Number(request, "length")).Select(c => (byte)c).ToArray();
                bool done = Do_miscellaneous(id, data);
                return Reply("Miscellaneous", name => name == "param_id" ? id : (object)(done ? 1 : 0));
            });
            On("Automatic_operation", (payload, streams) =>
            {
                var request = Read_request("Automatic_operation", payload);
                Automatic_operation_mode = (int)Number(request, "mode");
                // Going to the base docks the robot; every other mode drives it off and is logged.
                On_base = Automatic_operation_mode == 3;
                logs[0].Add(new[] { Robot_seconds(Robot_time), Automatic_operation_mode, 0L });
                return null;
            });
            On("Set_date_time", (payload, streams) =>
            {
                var request = Read_request("Set_date_time", payload);
                clock_offset = robot_epoch.AddDays(Number(request, "date")).AddSeconds(Number(request, "time")) - DateTime.Now;
                return null;
            });
            On("Final_test_enable", (payload, streams) => null);
            On("Reset", (payload, streams) =>
            {
                // A restart stops the motors.
                Set_drive(0, 0, 0, 0);
                mow_pwm = mow_direction = 0;
                return null;
            });
            On("Mow_motor", (payload, streams) =>
            {
                var request = Read_request("Mow_motor", payload);
                mow_pwm = (int)Math.Min(100, Math.Max(Number(request, "left_pwm"), Number(request, "right_pwm")));
                mow_direction = mow_pwm == 0 ? 0 : (int)Number(request, "left_direction");
                return null;
            });
            On("rom_memory_test", (payload, streams) => Reply("rom_memory_test", name => RobotAPI.Crc32(Rom_image)));
            On("Lawn_options_get", (payload, streams) => Reply("Lawn_options_get", lawn_options));
            On("Lawn_options_set", (payload, streams) =>
            {
                foreach (var item in Read_request("Lawn_options_set", payload))
                    lawn_options[item.Key] = Convert.ToInt64(item.Value);
                return Reply("Lawn_options_set", name => 1);
            });
            On("Operation_log_get", (payload, streams) =>
            {
                var request = Read_request("Operation_log_get", payload);
                int log = (int)Number(request, "log"), index = (int)Number(request, "index");
                List<long[]> records = log < logs.Length ? logs[log] : new List<long[]>();
                long[] record = index < records.Count ? records[index] : new long[3];
                return Reply("Operation_log_get", name => name == "log" ? log : name == "count" ? records.Count : name == "index" ? index
                    : name == "time" ? record[0] : name == "value_1" ? record[1] : (object)record[2]);
            });
            On("Operation_log_erase", (payload, streams) =>
            {
                int log = (int)Number(Read_request("Operation_log_erase", payload), "log");
                if (log < logs.Length)
                    logs[log].Clear();
                return Reply("Operation_log_erase", name => name == "log" ? log : (object)(log < logs.Length ? 0 : 1));
            });
            On("Sd_files_get", (payload, streams) =>
            {
                int index = (int)Number(Read_request("Sd_files_get", payload), "index");
                var file = sd_files.ElementAtOrDefault(index);
                return Reply("Sd_files_get", name => name == "count" ? sd_files.Count : name == "index" ? index
                    : name == "size" ? (file.Value ?? "").Length : name == "name" ? file.Key ?? "" : (object)0);
            });
            On("Sd_file_read", (payload, streams) =>
            {
                var request = Read_request("Sd_file_read", payload);
                int offset = (int)Number(request, "offset");
                bool known = sd_files.TryGetValue(Text(request, "name"), out string content) && offset <= content.Length;
                string chunk = known ? content.Substring(offset, Math.Min(SD_CHUNK, content.Length - offset)) : "";
                return Reply("Sd_file_read", name => name == "result" ? (known ? 1 : 0) : name == "size" ? (content ?? "").Length : name == "offset" ? offset
                    : name == "length" ? chunk.Length : name == "data" ? chunk : (object)0);
            });
            On("Sd_file_delete", (payload, streams) =>
            {
                bool deleted = sd_files.Remove(Text(Read_request("Sd_file_delete", payload), "name"));
                return Reply("Sd_file_delete", name => deleted ? 1 : 0);
            });
        }

        #endregion

        #region Helpers

        private static Dictionary<string, object> Read_request(string message_name, byte[] payload)
        {
            List<RobotAPI.Api_parameter> layout = RobotAPI.Messages[RobotAPI.Get_message_index(message_name)].Request;
            object[] values = RobotAPI.Get_values(layout, payload);
            return Enumerable.Range(0, layout.Count).ToDictionary(i => layout[i].Name, i => values[i]);
        }

        private static long Number(Dictionary<string, object> request, string name) => Convert.ToInt64(request[name]);

        private static string Text(Dictionary<string, object> request, string name) => ((string)request[name]).TrimEnd('\0');

        private static long Robot_seconds(DateTime time) => (long)(time - robot_epoch).TotalSeconds;

        private static IEnumerable<byte[]> Eeprom_reply(string message_name, int id, long bitmap, bool known, long value)
        {
            return Reply(message_name, name => name == "param_id" ? id : name == "bitmap" ? bitmap : name == "result" ? (known ? 1 : 0) : (object)value);
        }

        /// <summary>
        /// inactive_time_set, ble_name_set and subzone_entry_point_distance_set into the EEPROM; false
        /// for another id or too few bytes.
        /// </summary>
        private bool Do_miscellaneous(int id, byte[] data)
        {
            switch ((MiscellaneousType)id)
            {
                case MiscellaneousType.inactive_time_set when data.Length >= 11:
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY] = data[0];
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1] = data[1];
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM] = BitConverter.ToInt16(data, 2);
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO] = BitConverter.ToInt16(data, 4);
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2] = data[6];
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM] = BitConverter.ToInt16(data, 7);
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO] = BitConverter.ToInt16(data, 9);
                    return true;
                case MiscellaneousType.ble_name_set:
                    return true;
                case MiscellaneousType.subzone_entry_point_distance_set when data.Length >= 5 && data[0] < 4:
                    eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1 + data[0]] = data[1] << 24 | data[2] << 16 | data[3] << 8 | data[4];
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
