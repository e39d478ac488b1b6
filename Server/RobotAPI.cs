/*
 * Holds the table of API messages, each mapping a name to an id and to request and response
 * layouts parsed from "name:TypeSize" strings, and converts between values and framed bytes. On
 * the sending side, Encode turns values into a little-endian payload by a layout, and Build_frame
 * wraps it with the start bytes, id, length and checksum. On the receiving side, Read_frame hunts
 * for the start pair, reads the header, payload and checksum, and reports a closed link, a bad
 * checksum or an unknown id. Decode then turns the payload into named parameters by the message's
 * response layout. The shared text_encoding gives one byte per character for text in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot protocol: the table of API messages (name, id, parameter names with their byte sizes),
    /// framing, and encoding and decoding of payloads. A message's position in the table is its position
    /// in Response_info. To add a message, add a row to Messages (at the end, the positions of the
    /// others are read by the callers) and, in the robot stand-in, a handler for its id.
    /// Frame: 0xAA 0x55, id (1 byte), payload length (2 bytes LE), payload, checksum (sum of id, length
    /// and payload bytes mod 256). Multi-byte values are little endian.
    /// </summary>
    public static partial class RobotAPI
    {
        #region Message table

        /// <summary>
        /// Parse_layout picks Signed for a type letter S, Text for T, and Unsigned for any other
        /// letter. Decode sign-extends only Signed values; Encode writes every number the same way,
        /// as its low bytes.
        /// </summary>
        public enum ParameterType
        {
            Unsigned,
            Signed,
            Text,
        }

        /// <summary>
        /// Size is the parameter's byte count in the payload. For Text it is a fixed field width:
        /// Encode pads the text with zero bytes to that width, and Decode trims trailing NULs.
        /// </summary>
        public class Api_parameter
        {
            public string Name;
            public int Size;
            public ParameterType Type;
        }

        /// <summary>
        /// Both layouts are parsed once in the constructor, so a malformed layout string makes the
        /// static initialization of Messages throw rather than failing later at send time.
        /// </summary>
        public class Api_message
        {
            public string Name;
            public byte Id;
            public List<Api_parameter> Request;
            public List<Api_parameter> Response;

            /// <summary>
            /// An empty layout string gives an empty parameter list, so a message with no payload
            /// has zero-length requests or replies.
            /// </summary>
            public Api_message(string name, byte id, string request, string response)
            {
                Name = name;
                Id = id;
                Request = Parse_layout(request);
                Response = Parse_layout(response);
            }
        }

        /// <summary>
        /// "name:U2 other:S2 text:T30" = unsigned, signed or text parameters with their byte sizes.
        /// </summary>
        public static List<Api_parameter> Parse_layout(string layout)
        {
            // Splitting on spaces and line breaks with RemoveEmptyEntries lets layouts be joined
            // with extra spaces, as the concatenated layout constants are.
            return layout.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(item =>
            {
                // Only parts[0] and parts[1] are used. An item without a colon makes parts[1]
                // throw, and anything after a second colon is ignored.
                string[] parts = item.Split(':');
                // Only the first letter of the type decides the kind. For example, "S2" gives
                // Signed, "T30" gives Text, and "U4" or any other letter gives Unsigned.
                ParameterType type = parts[1][0] == 'S' ? ParameterType.Signed : parts[1][0] == 'T' ? ParameterType.Text : ParameterType.Unsigned;
                // The size is the digits after the letter, so "T30" is 30 bytes and "U4" is 4.
                // Non-numeric digits make int.Parse throw FormatException.
                return new Api_parameter { Name = parts[0], Size = int.Parse(parts[1].Substring(1)), Type = type };
            }).ToList();
        }

        // The telemetry reply: every reading that the system-view panels show, for every model
        // (a reading that a model lacks is sent as 0). Units as GlobalFunctions reads them: mV, mA,
        // whole degrees (C and angles), PWM 0-255, battery_capacity in mAh, battery_capacity_max and
        // battery_capacity_charge in 0.1 Ah.
        private const string TELEMETRY_LAYOUT =
            "model_id:U2 software_version_id:U2 software_version_test_id:U1 hardware_version_id:U1 " +
            "coprocessor_software_version:U2 coprocessor_software_version_test_id:U1 get_robot_current_date:U2 get_robot_current_rtc_time:U4 " +
            "accelerometer_x_reading:S2 accelerometer_y_reading:S2 accelerometer_z_reading:S2 tilt_state:U1 tilt_angle_vertical:S2 tilt_angle_horizontal:S2 slope_state:U1 " +
            "battery_voltage:U2 battery_state:U1 battery_capacity_max:U2 battery_capacity:U2 battery_current:S2 battery_percent:U1 " +
            "battery_cell_1_voltage:U2 battery_cell_2_voltage:U2 battery_cell_3_voltage:U2 battery_cell_4_voltage:U2 battery_cell_5_voltage:U2 battery_cell_6_voltage:U2 battery_cell_7_voltage:U2 battery_cell_8_voltage:U2 " +
            "battery_cell_1_absolute_voltage:U2 battery_cell_2_absolute_voltage:U2 battery_cell_3_absolute_voltage:U2 battery_cell_4_absolute_voltage:U2 " +
            "battery_cell_5_absolute_voltage:U2 battery_cell_6_absolute_voltage:U2 battery_cell_7_absolute_voltage:U2 battery_cell_8_absolute_voltage:U2 " +
            "bumper_state:U1 bumper_left_reading:S2 bumper_right_reading:S2 bumper_x_reading:S2 bumper_y_reading:S2 bumper_z_reading:S2 robot_buttons:U2 " +
            "charge_stage:U1 charge_voltage:U2 charge_pwm:U1 charge_source:U1 charge_battery_cell_voltage_balance:U1 charge_current:S2 battery_capacity_charge:U2 " +
            "robot_heading_direction:S2 robot_drive_distance:U4 " +
            "drive_left_direction:U1 drive_left_pwm:U1 drive_left_current:S2 drive_left_speed:S2 drive_left_odometer_ticks:U4 drive_left_overcurrent:U1 " +
            "drive_right_direction:U1 drive_right_pwm:U1 drive_right_current:S2 drive_right_speed:S2 drive_right_odometer_ticks:U4 drive_right_overcurrent:U1 " +
            "front_wheel_dropoff_state:U1 front_wheel_dropoff_reading:S2 front_wheel_odometer_ticks:U4 handle_state:U1 handle_reading:S2 ds_ir_detect_front:U1 ds_ir_detect_rear:U1 " +
            "lift_state:U1 lift_press_state:U1 lift_reading:S2 lift_reading_front_left:S2 lift_reading_front_right:S2 lift_reading_rear_right:S2 lift_reading_rear_left:S2 " +
            "mow_pwm:U1 mow_direction:U1 mow_current:S2 mow_speed:S2 mow_odometer_ticks:U4 mow_overcurrent:U1 " +
            "mow_left_pwm:U1 mow_left_direction:U1 mow_left_current:S2 mow_left_speed:S2 mow_left_odometer_ticks:U4 mow_left_overcurrent:U1 " +
            "mow_right_pwm:U1 mow_right_direction:U1 mow_right_current:S2 mow_right_speed:S2 mow_right_odometer_ticks:U4 mow_right_overcurrent:U1 " +
            "mow_right_measured_rpm:S2 mow_right_termistor_disconnected:U1 humidity_reading:U2 system_switch_on_off:U1 system_switch_voltage:U2 " +
            "battery_temperature:S2 mainboard_temperature:S2 mow_temperature:S2 mow_left_temperature:S2 mow_right_temperature:S2 mow_temperature_right:S2 " +
            "Wire_state:U1 rear_wire_state:U1 wire_gain_left:U1 wire_gain_right:U1 " +
            "wire_left_agc_voltage:U2 wire_left_amplitude:S2 wire_left_double_frequency_magnitude:U2 wire_left_frequency_magnitude:U2 wire_left_gain:U1 " +
            "wire_left_in_out_count:U2 wire_left_linear_amplitude:S2 wire_left_phase_shift:S2 wire_left_relative_amplitude:S2 " +
            "wire_right_agc_voltage:U2 wire_right_amplitude:S2 wire_right_double_frequency_magnitude:U2 wire_right_frequency_magnitude:U2 wire_right_gain:U1 " +
            "wire_right_in_out_count:U2 wire_right_linear_amplitude:S2 wire_right_phase_shift:S2 wire_right_relative_amplitude:S2 " +
            "rear_wire_left_amplitude:S2 rear_wire_left_count:U2 rear_wire_left_double_frequency_magnitude:U2 rear_wire_left_frequency_magnitude:U2 " +
            "rear_wire_left_gain:U1 rear_wire_left_linear_amplitude:S2 rear_wire_left_phase_shift:S2 " +
            "rear_wire_right_amplitude:S2 rear_wire_right_count:U2 rear_wire_right_double_frequency_magnitude:U2 rear_wire_right_frequency_magnitude:U2 " +
            "rear_wire_right_gain:U1 rear_wire_right_linear_amplitude:S2 rear_wire_right_phase_shift:S2";

        // The analog (A2D) reply: raw readings, each model's panel reads its own names from it.
        private const string ANALOG_LAYOUT =
            "mainboard_version:U2 battery_cell_1_voltage:S2 battery_cell_1_2_voltage:S2 battery_cell_1_3_voltage:S2 battery_cell_1_4_voltage:S2 " +
            "battery_cell_1_5_voltage:S2 battery_cell_1_6_voltage:S2 battery_cell_1_7_voltage:S2 battery_cell_1_8_voltage:S2 " +
            "battery_high_current:S2 battery_low_current:S2 battery_temperature:S2 battery_volt:S2 battery_current:S2 " +
            "mow_current:S2 mow_temperature:S2 mow_right_current:S2 mow_left_current:S2 mow_right_temperature:S2 mow_left_temperature:S2 " +
            "front_wheel_dropoff:S2 front_wheel_odometer:S2 drive_right_current:S2 drive_left_current:S2 drive_motor_left_version:S2 drive_motor_right_version:S2 " +
            "system_switch_voltage:S2 humidity:S2 charge_voltage:S2 mainboard_temperature:S2 wire_amplitude:S2 robot_button_stop_disconnect:S2 robot_button_setting:S2 " +
            "multiplexer_4:S2 multiplexer_5:S2 handle_state:S2 bumper_left:S2 bumper_right:S2 system_current_low:S2 mow_motor_current:S2 " +
            "drive_motor_1_current:S2 drive_motor_2_current:S2 charge_volt:S2 charge_current:S2 lift:S2 robot_button_stop:S2 wire_gain:S2 system_disable_device:S2 " +
            "drive_motor_r_current:S2 drive_motor_l_current:S2 drive_motor_temperature_out:S2 lift_rear_right:S2 lift_rear_left:S2 lift_front_l:S2 lift_front_r:S2 " +
            "mow_motor_r_current:S2 mow_motor_l_current:S2 mow_motor_temperature_r:S2 mow_motor_temperature_l:S2 slippage:S2 temperature_ambient:S2 system_current:S2";

        /// <summary>
        /// The API messages. The callers read A2d at position 1 and Eeprom_string at position 9.
        /// A stream request (enable, interval ms; 0 = the robot's own interval) switches pushed replies
        /// on or off; a Telemetry request with no payload asks for one reply.
        /// </summary>
        public static readonly List<Api_message> Messages = new List<Api_message>
        {
            new Api_message("Robot_get_type", 0x01, "", "robot_type:U1"),
            new Api_message("A2d", 0x02, "enable:U1 interval:U2", ANALOG_LAYOUT),
            new Api_message("Telemetry", 0x03, "enable:U1 interval:U2", TELEMETRY_LAYOUT),
            new Api_message("Get_robot_info", 0x04, "", "model_id:U2 robot_configuration:U1 software_release_id:U2"),
            new Api_message("Periodic_communication", 0x05, "enable:U1 interval:U2", ""),
            new Api_message("drive_motor", 0x06, "left_pwm:U1 right_pwm:U1 left_direction:U1 right_direction:U1", ""),
            new Api_message("Set_mow_pwm", 0x07, "pwm:U1 direction:U1", ""),
            new Api_message("remote_control", 0x08, "mow:U1 down:U1 up:U1 right:U1 left:U1", ""),
            new Api_message("Fake_button_press", 0x09, "button_index:U1", ""),
            new Api_message("Eeprom_string", 0x0A, "",
                "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER:T30 API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER:T30 API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME:T30"),
            // The RK's configuration: UI and BLE software, monitor release and test, wire signal type
            // (the order of GlobalVariables.RobotConfigurationParameters).
            new Api_message("Robot_configuration", 0x70, "", "UI_software_id:U2 BLE_software_id:U2 Monitor_release_id:U2 Monitor_test_id:U1 Wire_signal_type:U1"),
            new Api_message("Check_connection", 0x7F, "sequence:U1", "sequence:U1"),
            new Api_message("Eeprom_param_get", 0x10, EEPROM_PARAM_GET_LAYOUT, EEPROM_PARAM_REPLY_LAYOUT),
            new Api_message("Eeprom_param_set", 0x11, EEPROM_PARAM_SET_LAYOUT, EEPROM_PARAM_REPLY_LAYOUT),
            new Api_message("Eeprom_string_get", 0x12, EEPROM_PARAM_GET_LAYOUT, EEPROM_STRING_REPLY_LAYOUT),
            new Api_message("eeprom_string_set", 0x13, EEPROM_STRING_SET_LAYOUT, EEPROM_STRING_REPLY_LAYOUT),
            new Api_message("Miscellaneous", 0x14, MISCELLANEOUS_LAYOUT, "param_id:U1 result:U1"),
            new Api_message("Automatic_operation", 0x15, "mode:U1 sub_zone:U1", ""),
            new Api_message("Set_date_time", 0x16, DATE_TIME_LAYOUT, ""),
            new Api_message("Final_test_enable", 0x17, "", ""),
            new Api_message("Reset", 0x18, "", ""),
            new Api_message("Mow_motor", 0x19, MOW_MOTOR_LAYOUT, ""),
            new Api_message("rom_memory_test", 0x1A, "", "crc:U4"),
            new Api_message("Lawn_options_get", 0x1B, "", LAWN_OPTIONS_LAYOUT),
            new Api_message("Lawn_options_set", 0x1C, LAWN_OPTIONS_LAYOUT, "result:U1"),
            new Api_message("Operation_log_get", 0x1D, "log:U1 index:U2", LOG_RECORD_LAYOUT),
            new Api_message("Operation_log_erase", 0x1E, "log:U1", "log:U1 count:U2"),
            new Api_message("Sd_files_get", 0x1F, "index:U2", SD_FILE_LAYOUT),
            new Api_message("Sd_file_read", 0x20, "name:T32 offset:U4", SD_FILE_READ_LAYOUT),
            new Api_message("Sd_file_delete", 0x21, "name:T32", "result:U1"),
            new Api_message("Debug_enable", 0x50, "enable:U1", "enable:U1"),
            new Api_message("Debug_misc_bitmap", 0x51, "bitmap:U4", "bitmap:U4"),
            new Api_message("Debug_output", 0x52, "", "is_title:U1 line:T240"),
            new Api_message("Ble_debug", 0x53, "enable:U1", "enable:U1"),
            new Api_message("Sleep", 0x54, "enable:U1", "enable:U1"),
            // Service procedures (0x30-0x4F): boot loader, serial number (the ROM CRC is rom_memory_test), factory default, tests.
            new Api_message("Get_software_version", 0x30, "", "software_release_id:U2 software_test_id:U1 api_version:U1 esb:T20"),
            new Api_message("Boot_start", 0x31, "robot_type:U1 baud_rate:U4 image_size:U4 verify:U1", "status:U1"),
            new Api_message("Boot_data", 0x32, "offset:U4 data:T" + RobotAPI.BOOT_BLOCK_SIZE, "offset:U4 status:U1"),
            new Api_message("Boot_end", 0x33, "", "status:U1 crc:U4 software_release_id:U2 software_test_id:U1"),
            new Api_message("Mainboard_replacement", 0x35, "robot_serial_number:T30", "status:U1"),
            new Api_message("Factory_default", 0x36, "type:U1", "status:U1 values_reset:U2"),
            new Api_message("Calibration_state", 0x37, "", "calibrated_mask:U2 passed_mask:U2"),
            new Api_message("Run_test_command", 0x38, "test_id:U2 command_id:U1 api_message_type:U1", "status:U1 result_0:S4 result_1:S4 result_2:S4 result_3:S4"),
            new Api_message("Cancel_test", 0x39, "", ""),
            new Api_message("Bit_test_inputs", 0x3A, "bit_test_id:U1", "bit_test_id:U1 " + BIT_INPUTS_LAYOUT),
            new Api_message("Bit", 0x3B, "device:U1 bit_test_id:U1 override_mask:U1 input_value_0:S4 input_value_1:S4 input_value_2:S4 input_value_3:S4",
                "bit_test_id:U1 input_value_0:S4 input_value_1:S4 input_value_2:S4 input_value_3:S4 " + BIT_OUTPUTS_LAYOUT),
        };

        /// <summary>
        /// The message's position in the table (and in Response_info), -1 for no such message.
        /// </summary>
        public static int Get_message_index(string name)
        {
            // FindIndex returns the first row whose name matches with case-sensitive equality, or
            // -1. With a duplicated name, the first row wins.
            return Messages.FindIndex(message => message.Name == name);
        }

        public static int Get_message_index(byte id)
        {
            // Ids are not in ascending order in the table (0x70 and 0x7F come before 0x10), so the
            // id is found by a linear search rather than used as an index. The first row with that
            // id wins.
            return Messages.FindIndex(message => message.Id == id);
        }

        /// <summary>
        /// Each reply parameter's name mapped to its position in api_parameters.
        /// </summary>
        public static Dictionary<string, int> Get_parameters_dictionary(string name)
        {
            // An unknown name gives index -1, and Messages[-1] throws ArgumentOutOfRangeException
            // instead of returning an empty dictionary.
            List<Api_parameter> layout = Messages[Get_message_index(name)].Response;
            // For Get_robot_info this gives model_id→0, robot_configuration→1 and
            // software_release_id→2, matching Decode's api_parameters order. Decode stops at the
            // first parameter that does not fit, so positions past that point are missing from a
            // short reply. A layout with a duplicated name would make ToDictionary throw.
            return Enumerable.Range(0, layout.Count).ToDictionary(i => layout[i].Name, i => i);
        }

        #endregion

        #region Framing

        /// <summary>
        /// Every frame begins with FRAME_START_1 immediately followed by FRAME_START_2, and
        /// Read_frame scans the stream for exactly this pair.
        /// </summary>
        public const byte FRAME_START_1 = 0xAA;
        public const byte FRAME_START_2 = 0x55;

        // Text parameters are single bytes per character; an erased EEPROM byte (0xFF) reads 'ÿ'.
        private static readonly Encoding text_encoding = Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// The frame is the payload plus six bytes: two start bytes, the id, two length bytes and
        /// the checksum. For example, id 0x7F with payload {0x05} gives AA 55 7F 01 00 05 85, since
        /// 0x7F+0x01+0x00+0x05 = 0x85.
        /// </summary>
        public static byte[] Build_frame(byte id, byte[] payload)
        {
            var frame = new byte[payload.Length + 6];
            frame[0] = FRAME_START_1;
            frame[1] = FRAME_START_2;
            frame[2] = id;
            // The length goes low byte first, and only its low 16 bits are kept. The payload
            // length must stay within 65535 for the header to match the bytes that follow.
            frame[3] = (byte)payload.Length;
            frame[4] = (byte)(payload.Length >> 8);
            Array.Copy(payload, 0, frame, 5, payload.Length);
            // The checksum sums the payload.Length + 3 bytes starting at index 2 (the id, both
            // length bytes and the payload) and keeps the low byte. This is the same sum that
            // Read_frame checks.
            frame[frame.Length - 1] = (byte)frame.Skip(2).Take(payload.Length + 3).Sum(b => b);
            return frame;
        }

        /// <summary>
        /// Reads the next frame from the stream, skipping bytes until the frame start. Blocks until a
        /// frame is read or the stream ends.
        /// </summary>
        public static ApiMessageReceiverResults Read_frame(Stream stream, out byte id, out byte[] payload)
        {
            // Both outs are set before any return, so a caller that gets Link_closed while the
            // start is being searched for sees id 0 and a null payload.
            id = 0;
            payload = null;
            // Starting previous at -1 means the first byte can never complete a start pair. Every
            // byte before the pair is discarded, including a lone 0xAA.
            int previous = -1, current;
            while (true)
            {
                current = stream.ReadByte();
                if (current < 0)
                    return ApiMessageReceiverResults.Link_closed;
                // In the input AA AA 55, the second AA becomes previous and the 55 then completes
                // the pair, so a repeated start byte does not lose the frame.
                if (previous == FRAME_START_1 && current == FRAME_START_2)
                    break;
                previous = current;
            }
            // The three header bytes are the id and the two length bytes, in that order.
            byte[] header = new byte[3];
            if (!Read_exactly(stream, header))
                return ApiMessageReceiverResults.Link_closed;
            id = header[0];
            // The length is little endian: header bytes 0x10 0x01 give 0x0110 = 272 payload bytes.
            // A zero length gives an empty array, and the checksum is then read straight away.
            payload = new byte[header[1] | header[2] << 8];
            byte[] checksum = new byte[1];
            // The || skips the checksum read if the payload is cut short. The id and payload array
            // stay set even when Link_closed is returned.
            if (!Read_exactly(stream, payload) || !Read_exactly(stream, checksum))
                return ApiMessageReceiverResults.Link_closed;
            // Summing the header (id and length) plus the payload and keeping the low byte repeats
            // Build_frame's checksum over the same bytes.
            if ((byte)(header.Sum(b => b) + payload.Sum(b => b)) != checksum[0])
                return ApiMessageReceiverResults.Bad_checksum;
            // A bad checksum is reported before an unknown id. An unknown id still hands its id
            // and payload back to the caller.
            return Get_message_index(id) < 0 ? ApiMessageReceiverResults.Unknown_message : ApiMessageReceiverResults.Ok;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops until the buffer is full.
        /// It returns false when a read gives no bytes, that is, when the stream has ended. An
        /// empty buffer returns true without reading.
        /// </summary>
        private static bool Read_exactly(Stream stream, byte[] buffer)
        {
            for (int done = 0, count; done < buffer.Length; done += count)
            {
                count = stream.Read(buffer, done, buffer.Length - done);
                if (count <= 0)
                    return false;
            }
            return true;
        }

        #endregion

        #region Payloads

        /// <summary>
        /// The payload of the given values (long-convertible numbers or strings), in layout order.
        /// </summary>
        public static byte[] Encode(List<Api_parameter> layout, IList<object> values)
        {
            // Values are matched to layout entries by position, so values must have at least
            // layout.Count items. The payload length is always the sum of the layout sizes.
            var payload = new List<byte>();
            for (int i = 0; i < layout.Count; i++)
            {
                // Each field starts zero-filled, so a shorter text is padded with NULs and a
                // number's unused bytes stay 0.
                byte[] bytes = new byte[layout[i].Size];
                if (layout[i].Type == ParameterType.Text)
                {
                    // A null string encodes as an all-zero field, and a non-string value for a
                    // Text parameter throws at the cast. Text longer than the field is cut at Size
                    // bytes.
                    byte[] text = text_encoding.GetBytes((string)values[i] ?? "");
                    Array.Copy(text, bytes, Math.Min(text.Length, bytes.Length));
                }
                else
                {
                    // Convert.ToInt64 accepts any numeric type and turns a null object into 0. A
                    // value outside the long range throws OverflowException.
                    long value = Convert.ToInt64(values[i]);
                    // Bytes are written low first and the upper bytes are dropped. For example,
                    // 300 in a U1 field becomes 0x2C, and -2 in an S2 field becomes FE FF as two's
                    // complement.
                    for (int b = 0; b < bytes.Length; b++)
                        bytes[b] = (byte)(value >> (8 * b));
                }
                payload.AddRange(bytes);
            }
            return payload.ToArray();
        }

        /// <summary>
        /// The reply of the message decoded by its response layout; a short payload leaves the
        /// missing parameters out.
        /// </summary>
        public static ResponseInfoType Decode(Api_message message, byte[] payload)
        {
            var response = new ResponseInfoType { api_name = message.Name };
            int offset = 0;
            foreach (Api_parameter layout in message.Response)
            {
                // Decoding stops at the first parameter that does not fully fit, so every later
                // parameter is left out even if it is smaller. Bytes past the last parameter are
                // ignored.
                if (offset + layout.Size > payload.Length)
                    break;
                var parameter = new ApiParameterType { name = layout.Name };
                if (layout.Type == ParameterType.Text)
                {
                    // Trailing NULs from Encode's padding are trimmed. NULs before other
                    // characters are kept, and an erased 0xFF byte stays as 'ÿ'.
                    parameter.parameter_string = text_encoding.GetString(payload, offset, layout.Size).TrimEnd('\0');
                }
                else
                {
                    // The value is built from the most significant byte down, so the payload bytes
                    // 34 12 give 0x1234.
                    for (int b = layout.Size - 1; b >= 0; b--)
                        parameter.parameter = parameter.parameter << 8 | payload[offset + b];
                    // Sign extension moves the value to the top of the 64 bits and shifts it back.
                    // For example, an S2 value of 0xFFFE is shifted left by 48 and back, giving
                    // -2. An 8-byte value already fills the width, so it is left as it is.
                    if (layout.Type == ParameterType.Signed && layout.Size < 8)
                        parameter.parameter = parameter.parameter << (64 - 8 * layout.Size) >> (64 - 8 * layout.Size);
                }
                // Numbers also get their decimal text in parameter_string, so every decoded
                // parameter has a string form. Text parameters keep their decoded text.
                parameter.parameter_string = parameter.parameter_string ?? parameter.parameter.ToString();
                response.api_parameters.Add(parameter);
                // The offset advances by the declared size whatever the content, which keeps each
                // parameter aligned with the positions Encode writes.
                offset += layout.Size;
            }
            return response;
        }

        #endregion
    }
}
