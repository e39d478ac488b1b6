// Stands in for the robot's debug output: the categories its misc debug bitmap selects, printed as text lines
// ("<category> <row> <values>", first a title line of parameter names per row) computed from its state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Server;
using static Server.GlobalVariables;

namespace RobotStandIn
{
    public partial class Link_streams
    {
        public const int DEBUG_INTERVAL = 100;

        public bool Debug_enabled;
        public DateTime Debug_due;
        // The categories whose title lines were sent on this link since the output started.
        public uint Debug_titles_sent;
    }

    public partial class Robot_state
    {
        #region Debug state

        // The bitmap is the EEPROM value, so the EEPROM messages and factory defaults read and change it too.
        public uint Debug_misc_bitmap
        {
            get { lock (state_lock) return (uint)eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP]; }
            private set { eeprom[(int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP] = value; }
        }
        public bool Ble_debug_enabled { get; private set; }
        public bool Sleep_mode_enabled { get; private set; }

        #endregion

        private void Add_debug_handlers()
        {
            On("Debug_enable", (payload, streams) =>
            {
                streams.Debug_enabled = payload.Length > 0 && payload[0] != 0;
                streams.Debug_titles_sent = 0;
                return Reply("Debug_enable", name => streams.Debug_enabled ? 1 : 0);
            });
            On("Debug_misc_bitmap", (payload, streams) =>
            {
                if (payload.Length >= 4)
                    Debug_misc_bitmap = BitConverter.ToUInt32(payload, 0);
                return Reply("Debug_misc_bitmap", name => Debug_misc_bitmap);
            });
            On("Ble_debug", (payload, streams) =>
            {
                Ble_debug_enabled = payload.Length > 0 && payload[0] != 0;
                return Reply("Ble_debug", name => Ble_debug_enabled ? 1 : 0);
            });
            On("Sleep", (payload, streams) =>
            {
                Sleep_mode_enabled = payload.Length > 0 && payload[0] != 0;
                return Reply("Sleep", name => Sleep_mode_enabled ? 1 : 0);
            });
        }

        /// <summary>
        /// The debug lines due on a link: every row of each selected category, after its title lines.
        /// </summary>
        private IEnumerable<byte[]> Due_debug_frames(Link_streams streams, DateTime now)
        {
            var frames = new List<byte[]>();
            if (!streams.Debug_enabled || now < streams.Debug_due)
                return frames;
            streams.Debug_due = now.AddMilliseconds(Link_streams.DEBUG_INTERVAL);
            foreach (MiscDebugType type in Debug_rows.Keys)
            {
                uint bit = 1u << ((int)type - 1);
                if ((Debug_misc_bitmap & bit) == 0)
                    continue;
                string[][] rows = Debug_rows[type];
                double[][] values = Get_debug_values(type);
                for (int row = 0; row < rows.Length; row++)
                {
                    if ((streams.Debug_titles_sent & bit) == 0)
                        frames.AddRange(Reply("Debug_output", name => name == "is_title" ? 1 : (object)(type + " " + (row + 1) + " " + string.Join(" ", rows[row]))));
                    frames.AddRange(Reply("Debug_output", name => name == "is_title" ? 0 :
                        (object)(type + " " + (row + 1) + " " + string.Join(" ", values[row].Select(value => value.ToString(CultureInfo.InvariantCulture))))));
                }
                streams.Debug_titles_sent |= bit;
            }
            return frames;
        }

        /// <summary>
        /// The values the category prints, by row, in the order of Debug_rows.
        /// </summary>
        private double[][] Get_debug_values(MiscDebugType type)
        {
            double left = Drive_speed(drive_left_pwm, drive_left_direction), right = Drive_speed(drive_right_pwm, drive_right_direction);
            bool moving = left != 0 || right != 0;
            double radians = heading / 10 * Math.PI / 180;
            double percent = Math.Round(100 * battery_capacity / Battery_capacity_max);
            int buttons = Enumerable.Range(0, button_pressed_until.Length).Where(i => button_pressed_until[i] > DateTime.UtcNow).Sum(i => 1 << i);
            switch (type)
            {
                case MiscDebugType.Navigation:
                    return new[]
                    {
                        new[] { Math.Round(distance_cm * Math.Cos(radians)), Math.Round(distance_cm * Math.Sin(radians)), Math.Round(heading / 10), Math.Round(distance_cm), left, right, Math.Round(heading / 10), 0 },
                        new double[] { 0, 0, 0, 0, 1, 0, 0 },
                        new double[] { 0, 0, 0, 0, 0, 0, percent < 5 ? 0 : percent < 20 ? 1 : On_base && !Battery_full ? 2 : 3, 0, 0,
                            moving ? 1 : 0, On_base ? 2 : 1, moving ? 1 : 0, 0, On_base ? 2 : moving ? 3 : 1, buttons },
                    };
                case MiscDebugType.Drive:
                    return new[] { new double[] { drive_left_pwm, drive_right_pwm, drive_left_direction, drive_right_direction, Math.Round(drive_left_odometer), Math.Round(drive_right_odometer) } };
                case MiscDebugType.Mow:
                    return new[] { new double[] { mow_pwm, mow_direction, Mow_current, Math.Round(mow_odometer) } };
                default:
                    return new[] { new double[] { Math.Round(battery_capacity), percent, Battery_current, On_base ? 1 : 0 } };
            }
        }
    }
}
