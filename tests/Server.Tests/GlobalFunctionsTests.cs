/*
 * Checks GlobalFunctions' converters and bit helpers with table-driven theories. The converters
 * cover raw robot readings to unit strings, state codes and bitmaps to names, and packed words to
 * versions. The helpers turn ints and bool arrays into bits and shorts into bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using Xunit;

namespace Server.Tests
{
    public class GlobalFunctionsTests
    {
        /// <summary>
        /// Converters that share the long-to-string shape are looked up by the first InlineData
        /// argument. A misspelled key throws KeyNotFoundException and fails that case.
        /// </summary>
        private static readonly Dictionary<string, Func<long, string>> rules = new Dictionary<string, Func<long, string>>
        {
            ["voltage"] = GlobalFunctions.Convert_robot_voltage_to_string,
            ["current"] = GlobalFunctions.Convert_robot_current_to_string,
            ["distance"] = GlobalFunctions.Convert_robot_distance_to_string,
            ["pwm"] = GlobalFunctions.Convert_robot_pwm_to_string,
            ["battery"] = GlobalFunctions.Convert_robot_batery_state_to_string,
            ["charge_stage"] = GlobalFunctions.Convert_robot_charge_state_to_string,
            ["charge_source"] = GlobalFunctions.Convert_robot_charge_source_to_string,
            ["tilt"] = GlobalFunctions.Convert_robot_tilt_state_to_string,
            ["mow_direction"] = GlobalFunctions.Convert_robot_mow_direction_to_string,
            ["drive_direction"] = GlobalFunctions.Convert_robot_drive_direction_to_string,
            ["signal_type"] = GlobalFunctions.Convert_robot_wire_signal_type_to_string,
            ["bumper"] = GlobalFunctions.Convert_robot_bumper_state_to_string,
            ["rk_bumper"] = GlobalFunctions.Convert_rk_robot_bumper_state_to_string,
            ["version"] = GlobalFunctions.Convert_robot_software_version_to_string,
        };

        /// <summary>
        /// Examples: voltage 12500 is divided by 1000 to give 12.50 V, and 5 gives 0.01 V rather
        /// than 0.00. Distance 1234 is divided by 100 to give 12.34 m. PWM scales 0 to 255 onto 0
        /// to 100 percent, so 128 gives 50%.
        /// </summary>
        [Theory]
        [InlineData("voltage", 12500, "12.50 V")]
        [InlineData("voltage", 19000, "19.00 V")]
        [InlineData("voltage", 5, "0.01 V")]
        [InlineData("current", -1500, "-1.50 A")]
        [InlineData("current", 0, "0.00 A")]
        [InlineData("distance", 1234, "12.34 m")]
        [InlineData("pwm", 0, "0%")]
        [InlineData("pwm", 128, "50%")]
        [InlineData("pwm", 255, "100%")]
        public void Readings_are_scaled_to_their_units(string rule, long raw, string expected)
        {
            Assert.Equal(expected, rules[rule](raw));
        }

        /// <summary>
        /// The divisor comes from the caller: 52 / 10 gives 5.20 Ah and 4200 / 1000 gives 4.20 Ah,
        /// both with two decimals.
        /// </summary>
        [Theory]
        [InlineData(52, 10, "5.20 Ah")]
        [InlineData(4200, 1000, "4.20 Ah")]
        [InlineData(0, 1000, "0.00 Ah")]
        public void Capacity_uses_the_callers_divisor(long raw, int divisor, string expected)
        {
            Assert.Equal(expected, GlobalFunctions.Convert_robot_capacity_to_string(raw, divisor));
        }

        /// <summary>
        /// A code outside a converter's known set gives "Unknown (code)", negatives included.
        /// Charge stages 0 and 2 share "Not charging".
        /// </summary>
        [Theory]
        [InlineData("battery", 0, "Dead")]
        [InlineData("battery", 3, "OK")]
        [InlineData("battery", 4, "Unknown (4)")]
        [InlineData("battery", -1, "Unknown (-1)")]
        [InlineData("charge_stage", 0, "Not charging")]
        [InlineData("charge_stage", 2, "Not charging")]
        [InlineData("charge_stage", 3, "Charge error")]
        [InlineData("charge_stage", 4, "Charging stage 1")]
        [InlineData("charge_stage", 5, "Charging stage 2")]
        [InlineData("charge_source", 1, "Base station")]
        [InlineData("tilt", 1, "Tilted")]
        [InlineData("mow_direction", 0, "Stop")]
        [InlineData("mow_direction", 2, "CCW")]
        [InlineData("drive_direction", 1, "Backward")]
        [InlineData("drive_direction", 2, "Unknown (2)")]
        [InlineData("signal_type", 2, "C")]
        [InlineData("signal_type", 3, "Unknown (3)")]
        public void State_codes_give_their_names(string rule, long code, string expected)
        {
            Assert.Equal(expected, rules[rule](code));
        }

        /// <summary>
        /// Bumper 3 sets bits 0 and 1, giving "Left, Right", while 4 lies outside the bumper bits.
        /// For rk_bumper, 12 is bits 2 and 3 ("Front, Rear"), and 17 names bit 0 and then shows the
        /// whole value as unknown. Version 0x0203 gives high byte 2 and low byte 3, so "2.3".
        /// </summary>
        [Theory]
        [InlineData("bumper", 0, "Released")]
        [InlineData("bumper", 2, "Right")]
        [InlineData("bumper", 3, "Left, Right")]
        [InlineData("bumper", 4, "Unknown (4)")]
        [InlineData("rk_bumper", 12, "Front, Rear")]
        [InlineData("rk_bumper", 17, "Left, Unknown (17)")]
        [InlineData("version", 0x0203, "2.3")]
        [InlineData("version", 7, "0.7")]
        public void Bitmaps_and_packed_words_are_decoded(string rule, long raw, string expected)
        {
            Assert.Equal(expected, rules[rule](raw));
        }

        /// <summary>
        /// In these cases the bit at the side's index decides: state 2 has bit 1 set, so side 1
        /// reads In, and state 1 has bit 1 clear, so side 1 reads Out.
        /// </summary>
        [Theory]
        [InlineData(3, 0, 0, "In")]
        [InlineData(1, 1, 0, "Out")]
        [InlineData(2, 1, 1, "In")]
        [InlineData(0, 0, 1, "Out")]
        public void Wire_state_decodes_one_side(long state, int side, int wire, string expected)
        {
            Assert.Equal(expected, GlobalFunctions.Convert_robot_wire_state_to_string(state, side, wire));
        }

        /// <summary>
        /// The corner number picks the bit in both masks. Corner 2 checks bit 2, which is clear in
        /// 0b1011, so neither lift nor load is set and the result is "Down".
        /// </summary>
        [Theory]
        [InlineData(0, 0b0001, 0b0001, "Lifted, loaded")]
        [InlineData(1, 0b0001, 0b0010, "Loaded")]
        [InlineData(3, 0b1000, 0, "Lifted")]
        [InlineData(2, 0b1011, 0b1011, "Down")]
        public void Lift_and_load_reads_the_corner_bit(int corner, long lift, long press, string expected)
        {
            Assert.Equal(expected, GlobalFunctions.Convert_robot_lift_and_load_state_to_string(corner, lift, press));
        }

        [Fact]
        public void Enum_names_round_trip_through_display_text()
        {
            foreach (string name in new[] { "last_day", "last_7_days", "last_3_months", "all" })
                Assert.Equal(name, GlobalFunctions.Convert_string_to_enum_item(GlobalFunctions.Convert_enum_item_to_string(name)));
            // Underscores become spaces for display, and the reverse conversion restores the exact
            // name.
            Assert.Equal("last 7 days", GlobalFunctions.Convert_enum_item_to_string("last_7_days"));
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(5, "101")]
        [InlineData(8, "0001")]
        [InlineData(-1, "11111111111111111111111111111111")]
        public void Dec_to_bitmap_lists_bits_lowest_first(int value, string expected)
        {
            // The list runs from bit 0 up to the highest set bit: 5 gives 101, 8 gives 0001, 0
            // gives an empty list, and -1 gives all 32 bits.
            Assert.Equal(expected, string.Concat(GlobalFunctions.dec_to_bitmap(value).Select(b => b ? '1' : '0')));
        }

        [Theory]
        [InlineData(new[] { true, false, false, false, false, false, false }, 1)]
        [InlineData(new[] { false, false, false, false, false, false, true }, 64)]
        [InlineData(new[] { true, true, true, true, true, true, true }, 127)]
        public void Bool_array_sets_bit_per_element(bool[] days, int expected)
        {
            // Element i sets bit i, so seven true days give 127.
            Assert.Equal(expected, GlobalFunctions.Convert_bool_array_to_bitmap(days));
        }

        [Theory]
        [InlineData(1380, new byte[] { 0x64, 0x05 })]
        [InlineData(0, new byte[] { 0x00, 0x00 })]
        [InlineData(-2, new byte[] { 0xFE, 0xFF })]
        public void Short_is_two_bytes_little_endian(short value, byte[] expected)
        {
            // 1380 is 0x0564, stored low byte first as 64 05. -2 in two's complement is 0xFFFE,
            // stored as FE FF.
            Assert.Equal(expected, GlobalFunctions.Convert_short_value_to_byte_array(value));
        }
    }
}
