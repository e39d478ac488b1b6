using System;

namespace Server
{
    /// <summary>
    /// The types of the robot's memory and files: EEPROM parameters and strings, miscellaneous
    /// messages, the mowing program layouts and the SD card files.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region EEPROM

        /// <summary>
        /// The robot's EEPROM parameters; each value is the parameter's index in the EEPROM.
        /// </summary>
        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_ENABLE_GSM = 0,
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 1,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID = 2,
            // Day bitmap: bit 0 Monday ... bit 6 Sunday, 1 = no mowing that day.
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY = 3,
            // Inactive hours: minutes since midnight.
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1 = 4,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM = 5,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO = 6,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2 = 7,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM = 8,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO = 9,
            // Hours between mowing cycles.
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN = 10,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A = 11,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B = 12,
            // Meters; the weekly schedule screen reads them one by one.
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1 = 13,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_2 = 14,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3 = 15,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_4 = 16,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM = 17,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN = 18,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A = 19,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B = 20,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1 = 21,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2 = 22,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3 = 23,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4 = 24,
            // Area class keys 0..37 (see the weekly schedule screen's list).
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN = 25,
            API_EEPROM_PARAM_ID_AREA_ZONE_A = 26,
            API_EEPROM_PARAM_ID_AREA_ZONE_B = 27,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1 = 28,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2 = 29,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3 = 30,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4 = 31,
        }

        /// <summary>
        /// The robot's EEPROM strings, by id.
        /// </summary>
        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 0,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 2,
        }

        /// <summary>
        /// The robot's miscellaneous messages, by id. inactive_time_set: [day bitmap] [window 1 on]
        /// [from] [to] [window 2 on] [from] [to], times as 2 bytes little endian;
        /// subzone_entry_point_distance_set: [sub-zone 0..3] [meters, 4 bytes big endian].
        /// </summary>
        public enum MiscellaneousType
        {
            inactive_time_set = 70,
            ble_name_set = 71,
            subzone_entry_point_distance_set = 72,
        }

        /// <summary>
        /// One parameter of a full read.
        /// </summary>
        public class EepromParamValueType
        {
            public int Parameter_index { get; set; }
            public string Parameter_name { get; set; }
            public long Parameter_value { get; set; }
        }

        #endregion

        #region Mowing program

        /// <summary>
        /// The standard program. Day arrays: 0 = Sunday ... 6 = Saturday; zones: main, A, B, sub-zones 1-4.
        /// </summary>
        public class LawnOptionsInfo
        {
            public bool[] inactive_days = new bool[7];
            public bool incative_time1_enable;
            public bool incative_time2_enable;
            public TimeSpan inactive_hour_from_1;
            public TimeSpan inactive_hour_to_1;
            public TimeSpan inactive_hour_from_2;
            public TimeSpan inactive_hour_to_2;
            public bool program_enable;
            public bool[] program_zones_enabled = new bool[7];
            public bool? show_program_enable;
        }

        /// <summary>
        /// The per-day program. Day arrays: 0 = Sunday ... 6 = Saturday; mow time in minutes as text;
        /// zone = index in main zone, entry point 1, entry point 2, not set.
        /// </summary>
        public class LawnOptionsAlternativeInfo
        {
            public bool program_schedule_on_off;
            public bool[] active_days = new bool[7];
            public TimeSpan[] departure_time = new TimeSpan[7];
            public string[] mow_time_required = new string[7];
            public int[] active_zones = new int[7];
        }

        #endregion

        #region SD card

        public enum SdCardCommand
        {
            GET_FILES_NAME,
            GET_FILE_CONTENT,
            DELETE_FILES,
        }

        /// <summary>
        /// A file on the robot's SD card; Content is filled when the file is read.
        /// </summary>
        public class SdFileType
        {
            public string Name { get; set; }
            public int Size { get; set; }
            public string Content { get; set; }
            public bool Is_read { get; set; }
        }

        #endregion
    }
}
