using System.Collections.Generic;
using System.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot protocol's settings and records part: the layouts of its messages (rows 0x10-0x2F of
    /// Messages), the factory default kinds, and turning raw bytes into a message's values.
    /// </summary>
    public static partial class RobotAPI
    {
        #region Factory default

        /// <summary>
        /// What a factory default resets on the robot.
        /// </summary>
        public enum FactoryDefaultType
        {
            None,
            Software,
            Hardware,
            Out_of_box,
            Erase,
            Release,
            SW_Upgrade,
            EngineeringYield,
            Rk_robot,
            apply_factory_default,
        }

        #endregion

        #region Settings layouts

        // A read or write of one EEPROM parameter (bitmap bit 0 = its default value). result 1 = done,
        // 0 = no such parameter. Strings likewise.
        private const string EEPROM_PARAM_GET_LAYOUT = "param_id:U2 bitmap:U1";
        private const string EEPROM_PARAM_REPLY_LAYOUT = "param_id:U2 bitmap:U1 result:U1 value:U4";
        private const string EEPROM_PARAM_SET_LAYOUT = "param_id:U2 bitmap:U1 value:U4";
        private const string EEPROM_STRING_REPLY_LAYOUT = "param_id:U2 result:U1 text:T30";
        private const string EEPROM_STRING_SET_LAYOUT = "param_id:U2 bitmap:U1 text:T30";
        // A miscellaneous message: its id, the number of data bytes and the bytes (one character each).
        private const string MISCELLANEOUS_LAYOUT = "param_id:U1 length:U1 data:T250";
        // Date as days since 2000-01-01, time as seconds since midnight, as in the telemetry.
        private const string DATE_TIME_LAYOUT = "date:U2 time:U4";
        private const string MOW_MOTOR_LAYOUT = "time_out:U2 left_pwm:U1 right_pwm:U1 left_direction:U1 right_direction:U1";
        // The per-day program: day bitmap bit 0 = Sunday; departure in minutes since midnight; mow time in minutes.
        private const string LAWN_OPTIONS_LAYOUT =
            "schedule_on_off:U1 active_days:U1 " +
            "departure_0:U2 departure_1:U2 departure_2:U2 departure_3:U2 departure_4:U2 departure_5:U2 departure_6:U2 " +
            "mow_time_0:U2 mow_time_1:U2 mow_time_2:U2 mow_time_3:U2 mow_time_4:U2 mow_time_5:U2 mow_time_6:U2 " +
            "zone_0:U1 zone_1:U1 zone_2:U1 zone_3:U1 zone_4:U1 zone_5:U1 zone_6:U1";
        // One record of a log (0 = operation events: time, operation, minutes; 1 = battery: time,
        // run minutes, used mAh), time as seconds since 2000-01-01.
        private const string LOG_RECORD_LAYOUT = "log:U1 count:U2 index:U2 time:U4 value_1:U2 value_2:U2";
        private const string SD_FILE_LAYOUT = "count:U2 index:U2 size:U4 name:T32";
        private const string SD_FILE_READ_LAYOUT = "result:U1 size:U4 offset:U4 length:U1 data:T200";

        #endregion

        #region Raw values

        /// <summary>
        /// The values of a request given as raw bytes, in layout order: each number from its bytes
        /// (little endian, missing bytes 0), each text from its bytes (as many as there are).
        /// </summary>
        public static object[] Get_values(List<Api_parameter> layout, IList<byte> data)
        {
            var values = new object[layout.Count];
            int offset = 0;
            for (int i = 0; i < layout.Count; i++)
            {
                if (layout[i].Type == ParameterType.Text)
                {
                    values[i] = text_encoding.GetString(data.Skip(offset).Take(layout[i].Size).ToArray());
                    offset += layout[i].Size;
                    continue;
                }
                long value = 0;
                for (int b = layout[i].Size - 1; b >= 0; b--)
                    value = value << 8 | (offset + b < data.Count ? data[offset + b] : 0);
                values[i] = value;
                offset += layout[i].Size;
            }
            return values;
        }

        /// <summary>
        /// Bytes as a text parameter, one character each.
        /// </summary>
        public static string Get_text(IEnumerable<byte> data)
        {
            return text_encoding.GetString(data.ToArray());
        }

        #endregion
    }
}
