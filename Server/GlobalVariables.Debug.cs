using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    /// <summary>
    /// The robot's debug output: its categories, the parameters each one prints, and the records that a
    /// debug log is read back into.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Debug categories

        /// <summary>
        /// The robot's debug categories. Bit n of the misc debug bitmap selects the category of value n+1.
        /// </summary>
        public enum MiscDebugType
        {
            None,
            Navigation,
            Drive,
            Mow,
            Battery,
        }

        /// <summary>
        /// The parameter names that each category prints, by row: a debug line is "&lt;category&gt; &lt;row&gt;
        /// &lt;values&gt;". Navigation row 3 is the robot state replayed by the log analyzer (15 values).
        /// </summary>
        public static readonly Dictionary<MiscDebugType, string[][]> Debug_rows = new Dictionary<MiscDebugType, string[][]>
        {
            { MiscDebugType.Navigation, new[]
                {
                    new[] { "x", "y", "heading", "distance", "left_speed", "right_speed", "target_heading", "gps_quality" },
                    new[] { "wire_left", "wire_right", "wire_distance", "perimeter_count", "zone", "sub_zone", "slope_angle" },
                    new[] { "bumper", "wire_state", "lift", "lift_press", "tilt", "slope", "battery_state", "mow_overcurrent_left",
                        "mow_overcurrent_right", "local_state", "global_state", "automatic_state", "ds_search", "system_mode", "buttons" },
                } },
            { MiscDebugType.Drive, new[] { new[] { "left_pwm", "right_pwm", "left_direction", "right_direction", "left_odometer", "right_odometer" } } },
            { MiscDebugType.Mow, new[] { new[] { "mow_pwm", "mow_direction", "mow_current", "mow_odometer" } } },
            { MiscDebugType.Battery, new[] { new[] { "capacity", "percent", "current", "on_base" } } },
        };

        /// <summary>
        /// Every parameter name of the category, rows in order.
        /// </summary>
        public static List<string> Get_debug_parameter_names(MiscDebugType type)
        {
            return Debug_rows.TryGetValue(type, out string[][] rows) ? rows.SelectMany(row => row).ToList() : new List<string>();
        }

        #endregion

        #region Live debug

        public class DebugGraphParameterType
        {
            public string Parameter_name { get; set; }
            public GraphValueType Graph_Value { get; set; }

            public class GraphValueType
            {
                public DateTime Timestamp { get; set; }
                public double Value { get; set; }

                public GraphValueType(DateTime timestamp, double value)
                {
                    Timestamp = timestamp;
                    Value = value;
                }
            }
        }

        #endregion

        #region Debug log records

        public class DebugFileDataType
        {
            public string Debug_name { get; set; }
            public List<DebugFileParamType> Debug_parameters { get; set; } = new List<DebugFileParamType>();
        }

        public class DebugFileParamType
        {
            public string Name { get; set; }
            /// <summary>
            /// The row of the debug message that prints the parameter, "1" for the first.
            /// </summary>
            public string Row_id { get; set; }
            public List<DebugGraphParameterType.GraphValueType> Values { get; set; } = new List<DebugGraphParameterType.GraphValueType>();
        }

        public class DateTimeStringPair
        {
            public DateTime DateTime { get; set; }
            public string String { get; set; }
        }

        /// <summary>
        /// The robot state replayed from a log's navigation rows.
        /// </summary>
        public static class RobotState
        {
            /// <summary>
            /// Keys 0..14: bumper bitmap, wire state, lift bitmap, lift press bitmap, tilt, slope, battery state,
            /// mow over-current left and right, local, global and automatic state, DS search, system mode, buttons.
            /// </summary>
            public static Dictionary<int, double> Robot_sensors_state { get; set; } = new Dictionary<int, double>();
        }

        #endregion
    }
}
