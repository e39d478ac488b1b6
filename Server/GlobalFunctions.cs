using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Server
{
    /// <summary>
    /// The formatting rules that turn the robot's raw readings into the panels' text, and the
    /// byte helpers used to build request payloads. Readings come as the long of
    /// api_parameters[i].parameter; text is formatted with the invariant culture.
    /// </summary>
    public static class GlobalFunctions
    {
        #region Units

        /// <summary>
        /// Millivolts as volts, e.g. 12500 gives "12.50 V" (RS_UNCHARGE_MAX_VOLTAGE is 19000 mV).
        /// </summary>
        public static string Convert_robot_voltage_to_string(long millivolts)
        {
            return Format_scaled(millivolts, 1000, "V");
        }

        /// <summary>
        /// Milliamperes as amperes, e.g. -1500 gives "-1.50 A" (a discharging battery reads negative).
        /// </summary>
        public static string Convert_robot_current_to_string(long milliamperes)
        {
            return Format_scaled(milliamperes, 1000, "A");
        }

        /// <summary>
        /// Capacity in ampere hours. The robot reports each capacity field in its own step, so the
        /// caller passes the divisor: 10 for tenths of an Ah (max capacity, returned charge) and
        /// 1000 for mAh (actual capacity). E.g. (52, 10) gives "5.20 Ah".
        /// </summary>
        public static string Convert_robot_capacity_to_string(long capacity, int divisor)
        {
            return Format_scaled(capacity, divisor, "Ah");
        }

        /// <summary>
        /// Whole degrees Celsius (the temperature panel flags a raw mainboard value above 100).
        /// </summary>
        public static string Convert_robot_temperature_to_string(long celsius)
        {
            return celsius.ToString(CultureInfo.InvariantCulture) + " °C";
        }

        /// <summary>
        /// Whole degrees (tilt angles, heading). The unit is not given by the callers; whole
        /// degrees is the plainest reading.
        /// </summary>
        public static string Convert_robot_angle_to_string(long degrees)
        {
            return degrees.ToString(CultureInfo.InvariantCulture) + "°";
        }

        /// <summary>
        /// Drive distance. The unit is not given by the callers; it is read as centimetres and
        /// shown in metres, e.g. 1234 gives "12.34 m".
        /// </summary>
        public static string Convert_robot_distance_to_string(long centimetres)
        {
            return Format_scaled(centimetres, 100, "m");
        }

        /// <summary>
        /// Blade motor speed, read as revolutions per minute (the RK's measured rpm is shown raw).
        /// </summary>
        public static string Convert_robot_speed_to_string(long rpm)
        {
            return rpm.ToString(CultureInfo.InvariantCulture) + " rpm";
        }

        /// <summary>
        /// PWM duty as a percent. The robot takes PWM as a byte (Robot_set_drive_pwm), so 255 is
        /// full duty: 255 gives "100%", 128 gives "50%".
        /// </summary>
        public static string Convert_robot_pwm_to_string(long pwm)
        {
            return Math.Round(pwm * 100.0 / 255, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture) + "%";
        }

        private static string Format_scaled(long value, int divisor, string unit)
        {
            return ((double)value / divisor).ToString("0.00", CultureInfo.InvariantCulture) + " " + unit;
        }

        #endregion

        #region States

        /// <summary>
        /// Battery level, the same codes as the robot state's battery entry: 0 dead, 1 low,
        /// 2 recharge, 3 OK (the battery panel shows Error for 2 and below).
        /// </summary>
        public static string Convert_robot_batery_state_to_string(long state)
        {
            return Code_to_text(state, "Dead", "Low", "Recharge", "OK");
        }

        /// <summary>
        /// Charge stage: below 3 the robot is not charging, 3 is a charge fault and from 4 on it
        /// charges in stages (the history names stage 1 and stage 2), so 4 gives "Charging stage 1".
        /// The names of the codes below 3 are not given by the callers.
        /// </summary>
        public static string Convert_robot_charge_state_to_string(long stage)
        {
            if (stage < 3)
                return "Not charging";
            if (stage == 3)
                return "Charge error";
            return "Charging stage " + (stage - 3).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Where the charge comes from (RS and RC). The codes are not given by the callers; 0 is
        /// read as none, 1 as the base station and 2 as an external charger.
        /// </summary>
        public static string Convert_robot_charge_source_to_string(long source)
        {
            return Code_to_text(source, "None", "Base station", "External charger");
        }

        /// <summary>
        /// Tilt: 0 is level (the panel shows Enable), 1 tilted (the robot state lights tilt on 1).
        /// </summary>
        public static string Convert_robot_tilt_state_to_string(long state)
        {
            return Code_to_text(state, "Level", "Tilted");
        }

        /// <summary>
        /// The RS stop handle: 0 released (Enable), 1 pressed.
        /// </summary>
        public static string Convert_robot_Handle_state_to_string(long state)
        {
            return Code_to_text(state, "Released", "Pressed");
        }

        /// <summary>
        /// The RX lift sensor: 0 down (Enable), 1 lifted.
        /// </summary>
        public static string Convert_robot_lift_state_to_string(long state)
        {
            return Code_to_text(state, "Down", "Lifted");
        }

        /// <summary>
        /// One RK corner (0 front left, 1 front right, 2 rear right, 3 rear left) from the lift and
        /// press bitmaps, bit n for corner n as in the robot state's lift entries.
        /// </summary>
        public static string Convert_robot_lift_and_load_state_to_string(int corner, long lift_state, long lift_press_state)
        {
            bool lifted = ((lift_state >> corner) & 1) != 0;
            bool loaded = ((lift_press_state >> corner) & 1) != 0;
            if (lifted && loaded)
                return "Lifted, loaded";
            if (lifted)
                return "Lifted";
            return loaded ? "Loaded" : "Down";
        }

        /// <summary>
        /// Blade motor direction, the codes the mow panel sends: 0 stop, 1 CW, 2 CCW.
        /// </summary>
        public static string Convert_robot_mow_direction_to_string(long direction)
        {
            return Code_to_text(direction, "Stop", "CW", "CCW");
        }

        /// <summary>
        /// Wheel direction, the codes the drive panel sends: 0 forward, 1 backward.
        /// </summary>
        public static string Convert_robot_drive_direction_to_string(long direction)
        {
            return Code_to_text(direction, "Forward", "Backward");
        }

        /// <summary>
        /// One side of a wire state word: bit 0 left, bit 1 right, set when that sensor is inside
        /// the wire, so 3 (both inside) is the panel's Enable. Each wire has its own state word
        /// (Wire_state, rear_wire_state), so the wire argument (0 front, 1 rear) does not change
        /// the decoding.
        /// </summary>
        public static string Convert_robot_wire_state_to_string(long state, int side, int wire)
        {
            return ((state >> side) & 1) != 0 ? "In" : "Out";
        }

        /// <summary>
        /// Wire signal type, the weekly schedule's SignalType: 0 A, 1 B, 2 C.
        /// </summary>
        public static string Convert_robot_wire_signal_type_to_string(long signal_type)
        {
            return Code_to_text(signal_type, "A", "B", "C");
        }

        /// <summary>
        /// RS bumper bitmap: bit 0 left, bit 1 right. 0 gives "Released".
        /// </summary>
        public static string Convert_robot_bumper_state_to_string(long state)
        {
            return Bits_to_text(state, "Left", "Right");
        }

        /// <summary>
        /// RK bumper bitmap, the robot state's bumper layout: bit 0 left, 1 right, 2 front, 3 rear.
        /// </summary>
        public static string Convert_rk_robot_bumper_state_to_string(long state)
        {
            return Bits_to_text(state, "Left", "Right", "Front", "Rear");
        }

        private static string Code_to_text(long code, params string[] names)
        {
            return code >= 0 && code < names.Length ? names[code] : "Unknown (" + code.ToString(CultureInfo.InvariantCulture) + ")";
        }

        private static string Bits_to_text(long state, params string[] names)
        {
            if (state == 0)
                return "Released";
            List<string> pressed = names.Where((name, bit) => ((state >> bit) & 1) != 0).ToList();
            if (state >> names.Length != 0)
                pressed.Add("Unknown (" + state.ToString(CultureInfo.InvariantCulture) + ")");
            return string.Join(", ", pressed);
        }

        #endregion

        #region Versions

        /// <summary>
        /// A software version word as "major.minor": high byte major, low byte minor, e.g. 0x0203
        /// gives "2.3". The packing is not given by the caller (it shows model_id this way).
        /// </summary>
        public static string Convert_robot_software_version_to_string(long version)
        {
            return (version >> 8).ToString(CultureInfo.InvariantCulture) + "." + (version & 0xFF).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A release or test id after its prefix, e.g. (12, "v") gives "v12".
        /// </summary>
        public static string Convert_robot_software_release_id_to_string(long id, string prefix)
        {
            return prefix + id.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Enum names

        /// <summary>
        /// An enum item name as display text: underscores become spaces, e.g. "last_7_days" gives
        /// "last 7 days". Convert_string_to_enum_item is its inverse, so nothing else changes.
        /// </summary>
        public static string Convert_enum_item_to_string(string enum_item)
        {
            return enum_item.Replace('_', ' ');
        }

        /// <summary>
        /// Display text back to the enum item name.
        /// </summary>
        public static string Convert_string_to_enum_item(string text)
        {
            return text.Replace(' ', '_');
        }

        #endregion

        #region Bytes and bits

        /// <summary>
        /// Bits lowest first, up to the highest set bit: 5 gives {true, false, true}, 0 gives none.
        /// A negative value gives all 32 bits.
        /// </summary>
        public static IEnumerable<bool> dec_to_bitmap(int value)
        {
            List<bool> bits = new List<bool>();
            for (uint rest = (uint)value; rest != 0; rest >>= 1)
                bits.Add((rest & 1) != 0);
            return bits;
        }

        /// <summary>
        /// Element i sets bit i, e.g. {true, false, true} gives 5.
        /// </summary>
        public static int Convert_bool_array_to_bitmap(bool[] bits)
        {
            int bitmap = 0;
            for (int i = 0; i < bits.Length; i++)
                if (bits[i])
                    bitmap |= 1 << i;
            return bitmap;
        }

        /// <summary>
        /// Two bytes, little endian as on the robot link, e.g. 1380 (0x0564) gives {0x64, 0x05}.
        /// </summary>
        public static byte[] Convert_short_value_to_byte_array(short value)
        {
            return new[] { (byte)value, (byte)(value >> 8) };
        }

        #endregion
    }
}
