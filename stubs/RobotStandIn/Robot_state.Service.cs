// Stands in for the robot's service side (a device): its boot loader, which takes an image, reports its
// CRC and runs the version in the image's header; the factory defaults that reset its EEPROM values by
// type; its calibrations; the test commands and BIT tests, whose results are computed from its state and
// the inputs sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using static Server.GlobalVariables;
using static Server.RobotAPI;

namespace RobotStandIn
{
    public partial class Robot_state
    {
        #region Service state

        // The oldest software that can write the serial number of a new mainboard.
        private const int SERIAL_NUMBER_MIN_RELEASE = 60000;
        private const int API_VERSION = 3;
        private const int BUMPER_REST_READING = 150;
        private const int WIRE_AMPLITUDE_PER_GAIN = 50;

        public int Software_test_id { get; private set; }
        public string Esb => "ESB-" + Model + "-01";
        public int Boot_baud_rate { get; private set; }
        public byte[] Rom_image { get; private set; }
        private byte[] boot_image;
        private int calibrated_mask, passed_mask;

        // The EEPROM parameters each factory default resets to their factory values, by name (Erase writes
        // every value erased, None resets nothing, the RK reset is refused by the other models).
        private static bool Program_parameter(string name) => name.Contains("PROGRAM") || name.Contains("AREA") || name.Contains("ENTRY_POINT");
        private static bool Hardware_parameter(string name) => name.EndsWith("ENABLE_GSM") || name.EndsWith("WIRE_SIGNAL_TYPE_ID");
        private static readonly Dictionary<FactoryDefaultType, Func<string, bool>> factory_default_parameters = new Dictionary<FactoryDefaultType, Func<string, bool>>
        {
            [FactoryDefaultType.Software] = Program_parameter,
            [FactoryDefaultType.SW_Upgrade] = Program_parameter,
            [FactoryDefaultType.apply_factory_default] = Program_parameter,
            [FactoryDefaultType.Hardware] = Hardware_parameter,
            [FactoryDefaultType.Out_of_box] = name => true,
            [FactoryDefaultType.Release] = name => Program_parameter(name) || name.EndsWith("DEBUG_MISC_BITMAP"),
            [FactoryDefaultType.EngineeringYield] = name => Hardware_parameter(name) || name.EndsWith("DEBUG_MISC_BITMAP"),
            [FactoryDefaultType.Rk_robot] = name => Program_parameter(name) || Hardware_parameter(name),
        };

        // BIT tests by id: input names and defaults (scaled by 100 as on the wire). The screen writes output 1 on
        // input row 0 and output i >= 4 on row i - 3 only when there are more than two input rows.
        private static readonly Dictionary<int, (string name, long value)[]> bit_inputs = new Dictionary<int, (string, long)[]>
        {
            [40] = new[] { ("Left threshold", 20000L), ("Samples", 1000L), ("Right threshold", 20000L) },
            [41] = new[] { ("Gain", 1000L), ("Target amplitude", 50000L), ("Tolerance", 1000L) },
        };

        #endregion

        private void Register_service_handlers()
        {
            Rom_image = Image_of(Software_release_id, Software_test_id);
            On("Get_software_version", (payload, streams) => Reply("Get_software_version", name =>
                name == "software_release_id" ? Software_release_id : name == "software_test_id" ? Software_test_id : name == "api_version" ? API_VERSION : (object)Esb));
            On("Boot_start", (payload, streams) =>
            {
                bool model_matches = payload[0] == (int)Model;
                Boot_baud_rate = Read(payload, 1, 4);
                boot_image = model_matches ? new byte[Read(payload, 5, 4)] : null;
                return Reply("Boot_start", name => model_matches ? 0 : 1);
            });
            On("Boot_data", (payload, streams) =>
            {
                int offset = Read(payload, 0, 4);
                bool taken = boot_image != null && offset < boot_image.Length;
                if (taken)
                    Array.Copy(payload, 4, boot_image, offset, Math.Min(BOOT_BLOCK_SIZE, boot_image.Length - offset));
                return Reply("Boot_data", name => name == "offset" ? offset : taken ? 0 : 1);
            });
            On("Boot_end", (payload, streams) =>
            {
                // The boot loader runs an image whose header names this model.
                int status = boot_image == null ? 1 : boot_image.Length < IMAGE_HEADER_SIZE || boot_image[3] != (int)Model ? 2 : 0;
                if (status == 0)
                {
                    Rom_image = boot_image;
                    Software_release_id = Read(Rom_image, 0, 2);
                    Software_test_id = Rom_image[2];
                }
                uint crc = boot_image == null ? 0 : RobotAPI.Crc32(boot_image);
                boot_image = null;
                return Reply("Boot_end", name => name == "status" ? status : name == "crc" ? crc : name == "software_release_id" ? Software_release_id : (object)Software_test_id);
            });
            On("Mainboard_replacement", (payload, streams) =>
            {
                string serial = Get_text(payload).TrimEnd('\0');
                int status = Software_release_id < SERIAL_NUMBER_MIN_RELEASE ? 1 : serial.Length == 0 ? 2 : 0;
                if (status == 0)
                    Robot_serial_number = strings[(int)EepromStringId.API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER] = serial;
                return Reply("Mainboard_replacement", name => status);
            });
            On("Factory_default", (payload, streams) =>
            {
                var type = (FactoryDefaultType)payload[0];
                int reset = Factory_default(type);
                return Reply("Factory_default", name => name == "status" ? (reset < 0 ? 1 : 0) : Math.Max(reset, 0));
            });
            On("Calibration_state", (payload, streams) => Reply("Calibration_state", name => name == "calibrated_mask" ? calibrated_mask : passed_mask));
            On("Run_test_command", (payload, streams) =>
            {
                long[] results = new long[4];
                int status = Run_test_command(payload[2], payload[3], results);
                return Reply("Run_test_command", name => name == "status" ? status : (object)results[name[name.Length - 1] - '0']);
            });
            On("Cancel_test", (payload, streams) =>
            {
                Set_drive(0, 0, 0, 0);
                mow_pwm = 0;
                return null;
            });
            On("Bit_test_inputs", (payload, streams) =>
            {
                var inputs = bit_inputs.TryGetValue(payload[0], out var known) ? known : new (string, long)[0];
                return Reply("Bit_test_inputs", name => Bit_field(name, "input_name_", "input_value_", payload[0], i => i < inputs.Length ? inputs[i] : ("", 0L)));
            });
            On("Bit", (payload, streams) =>
            {
                int id = payload[1], mask = payload[2];
                var defaults = bit_inputs.TryGetValue(id, out var known) ? known : new (string, long)[0];
                long[] inputs = Enumerable.Range(0, BIT_IO_COUNT).Select(i => (mask >> i & 1) != 0 ? Read(payload, 3 + 4 * i, 4) : i < defaults.Length ? defaults[i].Item2 : 0).ToArray();
                var outputs = Bit_outputs(id, inputs);
                return Reply("Bit", name => name.StartsWith("output_error_") ? outputs[name[name.Length - 1] - '0'].error
                    : Bit_field(name, "output_name_", "output_value_", id, i => (outputs[i].name, outputs[i].value), i => inputs[i]));
            });
        }

        #region Service work

        /// <summary>
        /// An image of the software version: its header (release id, test id, model) and a body.
        /// </summary>
        private byte[] Image_of(int release_id, int test_id)
        {
            return new[] { (byte)release_id, (byte)(release_id >> 8), (byte)test_id, (byte)Model }.Concat(Enumerable.Range(0, 60).Select(i => (byte)(i * 7))).ToArray();
        }

        private static int Read(byte[] payload, int offset, int size)
        {
            int value = 0;
            for (int b = size - 1; b >= 0; b--)
                value = value << 8 | payload[offset + b];
            return value;
        }

        /// <summary>
        /// Resets the EEPROM values of the type to their factory values (Hardware and Erase also forget the
        /// calibrations); the number reset, -1 when refused.
        /// </summary>
        private int Factory_default(FactoryDefaultType type)
        {
            bool erase = type == FactoryDefaultType.Erase;
            Func<string, bool> reset_it = erase ? name => true : factory_default_parameters.TryGetValue(type, out var parameters) ? parameters : null;
            if (reset_it == null || type == FactoryDefaultType.Rk_robot && Model != RobotType.RK)
                return -1;
            var reset = eeprom.Keys.Where(id => reset_it(((EepromParameterId)id).ToString())).ToList();
            foreach (int id in reset)
                eeprom[id] = erase ? 0xFF : eeprom_defaults.TryGetValue((EepromParameterId)id, out long value) ? value : 0;
            if (erase || type == FactoryDefaultType.Hardware || type == FactoryDefaultType.Out_of_box)
                calibrated_mask = passed_mask = 0;
            return reset.Count;
        }

        /// <summary>
        /// Runs one test command: 33 drives one wheel (1 left, 2 right) and measures its current;
        /// 52 and 53 calibrate the front wheel and the bumper, which needs the robot to stand still.
        /// Status 0 done, 1 the robot is moving, 2 unknown command.
        /// </summary>
        private int Run_test_command(int command_id, int api_message_type, long[] results)
        {
            switch (api_message_type)
            {
                case 33:
                    Set_drive(command_id == 1 ? 50 : 0, command_id == 2 ? 50 : 0, 0, 0);
                    results[0] = Drive_current(command_id == 1 ? drive_left_pwm : drive_right_pwm);
                    return 0;
                case 52:
                case 53:
                    int indication = api_message_type == 52 ? 1 : 2;
                    bool still = drive_left_pwm == 0 && drive_right_pwm == 0 && mow_pwm == 0;
                    calibrated_mask |= 1 << indication;
                    passed_mask = still ? passed_mask | 1 << indication : passed_mask & ~(1 << indication);
                    if (!still)
                        return 1;
                    results[0] = indication == 1 ? (long)(distance_cm * 2) % 100 : BUMPER_REST_READING;
                    return 0;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// The BIT outputs (values scaled by 100) from the inputs: 40 compares the bumper readings with
        /// each side's threshold, 41 sets the wire gain and measures the amplitude against the target within
        /// the tolerance. Output 0 is the test-active flag and outputs 2 and 3 are unused, as the screen reads them.
        /// </summary>
        private (string name, long value, int error)[] Bit_outputs(int id, long[] inputs)
        {
            var outputs = Enumerable.Repeat(("", 0L, 0), BIT_OUTPUT_COUNT).ToArray();
            if (!bit_inputs.ContainsKey(id))
                return outputs;
            outputs[0] = ("Test active", 100, 0);
            if (id == 40)
            {
                bool left = BUMPER_REST_READING * 100L > inputs[0], right = BUMPER_REST_READING * 100L > inputs[2];
                outputs[1] = ("Left pressed", left ? 100 : 0, left ? 2 : 0);
                outputs[4] = ("Right pressed", right ? 100 : 0, right ? 2 : 0);
                outputs[5] = ("Bumper reading", BUMPER_REST_READING * 100L, 0);
            }
            else
            {
                long amplitude = WIRE_AMPLITUDE_PER_GAIN * inputs[0];
                outputs[1] = ("Amplitude", amplitude, amplitude < inputs[1] - inputs[2] ? 1 : amplitude > inputs[1] + inputs[2] ? 2 : 0);
                outputs[4] = ("Gain error", amplitude - inputs[1], 0);
            }
            return outputs;
        }

        private static object Bit_field(string name, string name_prefix, string value_prefix, int id, Func<int, (string, long)> field, Func<int, long> input = null)
        {
            int index = name[name.Length - 1] - '0';
            if (name.StartsWith(name_prefix))
                return field(index).Item1;
            if (name.StartsWith(value_prefix))
                return field(index).Item2;
            if (name.StartsWith("input_value_"))
                return input(index);
            return id;
        }

        #endregion
    }
}
