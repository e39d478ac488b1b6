using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Server.Events;
using static Server.GlobalVariables;
using static Server.RobotAPI;

namespace Server
{
    /// <summary>
    /// The service procedures on the robot link: burning firmware through the robot's boot loader, the ROM
    /// CRC, the mainboard serial number, factory defaults, calibrations, diagnostic and BIT tests.
    /// </summary>
    public static partial class Manager
    {
        #region Service state

        private const int SERVICE_TIME_OUT = 2000;
        private const int ROBOT_RESTART_TIME_OUT = 60000;
        // Time a test command is given to settle (e.g. a wheel to spin up) before the next one.
        private const int TEST_COMMAND_SETTLE_MS = 300;
        private const long BIT_VALUE_SCALE = 100;

        private static readonly string[] baud_rates = { "9600", "19200", "38400", "57600", "115200" };
        private static RobotType burning_robot_type = RobotType.Unknown;
        private static string burning_port;
        private static uint? burned_image_crc;
        private static volatile bool diagnostic_process_canceled;

        #endregion

        #region Burning

        /// <summary>
        /// The baud rates the boot loaders burn at.
        /// </summary>
        public static IEnumerable<string> Get_Baud_rate_List()
        {
            return baud_rates;
        }

        /// <summary>
        /// The model and port of a robot that is burnt without being connected first.
        /// </summary>
        public static void Set_robot_params(RobotType robot_type, string port)
        {
            burning_robot_type = robot_type;
            burning_port = port;
        }

        /// <summary>
        /// Burns the firmware file (null = the file fetched for the update last offered) into the robot's
        /// boot loader, in blocks (in the background), with UpdateProgressBarEvent progress. The end is BurningResponseEvent:
        /// success when the robot runs the image (and, with verify, reports the image's CRC).
        /// </summary>
        public static void Robot_burnning(RobotType robot_type, string baud_rate, string path, string port, bool verify)
        {
            path = path ?? Software_update_file_path;
            Task.Run(() => Publish(Burn(robot_type == RobotType.Unknown ? burning_robot_type : robot_type, baud_rate, path, port ?? burning_port, verify)));
        }

        private static BurningResponseEvent Burn(RobotType robot_type, string baud_rate, string path, string port, bool verify)
        {
            byte[] image;
            try
            {
                if (string.IsNullOrEmpty(path))
                    return new BurningResponseEvent { Message = "No firmware file to burn." };
                image = Read_firmware_image(robot_type, path);
            }
            catch (Exception exception) when (exception is IOException || exception is FormatException || exception is UnauthorizedAccessException)
            {
                return new BurningResponseEvent { Message = "The firmware file " + Path.GetFileName(path) + " is refused: " + exception.Message };
            }
            if (!Robot_info.Is_connected && !string.IsNullOrEmpty(port))
                Find_robot(false, port, Get_connection_type(DeviceType.Robot));
            int.TryParse(baud_rate, out int baud);
            if (Reply_value(Request("Boot_start", SERVICE_TIME_OUT, (int)robot_type, baud, image.Length, verify ? 1 : 0), "status") != 0)
                return new BurningResponseEvent { Message = "The robot's boot loader did not start." };
            for (int offset = 0; offset < image.Length; offset += BOOT_BLOCK_SIZE)
            {
                byte[] block = image.Skip(offset).Take(BOOT_BLOCK_SIZE).ToArray();
                ResponseInfoType ack = Request("Boot_data", SERVICE_TIME_OUT, offset, new string(block.Select(b => (char)b).ToArray()));
                if (ack == null || Reply_value(ack, "offset") != offset || Reply_value(ack, "status") != 0)
                    return new BurningResponseEvent { Message = "The robot did not take the block at " + offset + "." };
                Publish(new UpdateProgressBarEvent { Proces_state = ProcesState.Proccessing, Status_bar_percent = 100.0 * (offset + block.Length) / image.Length, Message = "Burning " + Path.GetFileName(path) });
            }
            ResponseInfoType end = Request("Boot_end", SERVICE_TIME_OUT);
            long status = Reply_value(end, "status");
            if (end == null || status != 0)
                return new BurningResponseEvent { Message = end == null ? "The robot did not answer at the end of the burn." : "The robot refused the image (" + (status == 2 ? "not for this robot" : "error " + status) + ")." };
            uint crc = Crc32(image);
            if (verify && (uint)Reply_value(end, "crc") != crc)
                return new BurningResponseEvent { Message = "Verification failed: the robot's CRC differs from the image's." };
            burned_image_crc = crc;
            Read_robot_software(robot_type);
            return new BurningResponseEvent { Success = true, Message = "Version " + Reply_value(end, "software_release_id") + "." + Reply_value(end, "software_test_id") + " burned." };
        }

        /// <summary>
        /// Waits (at most a minute) until the robot answers again after its restart, then publishes RobotResponseEvent.
        /// </summary>
        public static void Wait_for_robot_response()
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ROBOT_RESTART_TIME_OUT);
            while (DateTime.UtcNow < end && Robot_get_type(false, 500) == RobotType.Unknown)
                Thread.Sleep(200);
            Publish(new RobotResponseEvent());
        }

        /// <summary>
        /// Asks the robot the CRC of its ROM and compares it with the image burned last: RomCrcTestEvent.
        /// </summary>
        public static void Robot_check_rom_crc()
        {
            ResponseInfoType reply = Request("rom_memory_test", SERVICE_TIME_OUT);
            if (reply == null)
                Publish(new RomCrcTestEvent { Message = "The robot did not answer." });
            else if (burned_image_crc == null)
                Publish(new RomCrcTestEvent { Message = "No image was burned to compare with (ROM CRC " + Reply_value(reply, "crc").ToString("X8") + ")." });
            else
            {
                bool pass = (uint)Reply_value(reply, "crc") == burned_image_crc;
                Publish(new RomCrcTestEvent { Pass = pass, Message = pass ? "ROM CRC " + burned_image_crc.Value.ToString("X8") + " matches the image." : "ROM CRC " + Reply_value(reply, "crc").ToString("X8") + " differs from the image's " + burned_image_crc.Value.ToString("X8") + "." });
            }
        }

        /// <summary>
        /// Reads the software the robot runs into Connected_robot_software.
        /// </summary>
        private static void Read_robot_software(RobotType robot_type)
        {
            ResponseInfoType reply = Request("Get_software_version", SERVICE_TIME_OUT);
            if (reply == null)
                return;
            Connected_robot_software = new RobotSoftwareType
            {
                Robot_type = robot_type,
                Esb = reply.api_parameters[Get_parameters_dictionary("Get_software_version")["esb"]].parameter_string,
                Software_release_id = Reply_value(reply, "software_release_id"),
                Software_test_id = Reply_value(reply, "software_test_id"),
            };
            robot_api_version = (int)Reply_value(reply, "api_version");
            Robot_info.Software_release_id = (int)Connected_robot_software.Software_release_id;
        }

        private static int robot_api_version;

        private static long Reply_value(ResponseInfoType reply, string name)
        {
            return reply == null ? -1 : Get_reply_value(reply, name);
        }

        #endregion

        #region Mainboard and factory default

        /// <summary>
        /// Writes the robot's serial number into a new mainboard: MainboardReplecementEvent.
        /// </summary>
        public static void Robot_mainboard_replacement(string robot_serial_number)
        {
            long status = Reply_value(Request("Mainboard_replacement", SERVICE_TIME_OUT, robot_serial_number), "status");
            Publish(new MainboardReplecementEvent
            {
                Software_update_fail = status < 0,
                Need_software_update = status == 1,
                Message = status < 0 ? "The robot did not answer." : status == 0 ? "Serial number " + robot_serial_number + " written." : status == 1 ? string.Empty : "The robot refused the serial number.",
            });
            if (status == 0)
                Robot_info.Robot_serial_number = robot_serial_number;
        }

        /// <summary>
        /// Resets the robot's EEPROM values of the type. With flag_wait_for_factory_default the call waits
        /// (at most time_out_factory_default ms) for the robot's answer, otherwise it returns at once. The
        /// result is GeneralEvent.Factory_default and FactoryDefaultEvent (when publish_result), published after the answer.
        /// </summary>
        public static void Robot_factory_default(FactoryDefaultType type, bool flag_wait_for_factory_default = false, int time_out_factory_default = ROBOT_REPLY_TIME_OUT, bool publish_result = true, object sender = null)
        {
            Task<ResponseInfoType> reset = Task.Run(() => Request("Factory_default", time_out_factory_default, (int)type));
            // Only the answer is waited for: the handlers run on another thread, so a waiting UI thread they invoke is not blocked on them.
            reset.ContinueWith(answer =>
            {
                ResponseInfoType reply = answer.Result;
                bool success = Reply_value(reply, "status") == 0;
                if (!publish_result)
                    return;
                Publish(new GeneralEvent { Factory_default = success });
                Publish(new FactoryDefaultEvent
                {
                    Success = success,
                    Message = success ? "Factory default (" + type + ") done: " + Reply_value(reply, "values_reset") + " values reset." : reply == null ? "The robot did not answer the factory default." : "The robot refused the factory default " + type + ".",
                });
            }, TaskScheduler.Default);
            if (flag_wait_for_factory_default)
                reset.Wait();
        }

        #endregion

        #region Calibrations and tests

        /// <summary>
        /// Publishes CalibrationStateEvent: each calibration the robot holds (by indication id), passed or failed.
        /// </summary>
        public static void Robot_check_calibration_state()
        {
            Task.Run(() =>
            {
                ResponseInfoType reply = Request("Calibration_state", SERVICE_TIME_OUT);
                if (reply == null)
                    return;
                long calibrated = Reply_value(reply, "calibrated_mask"), passed = Reply_value(reply, "passed_mask");
                Publish(new CalibrationStateEvent
                {
                    Calibrations_state = Enumerable.Range(0, 16).Where(id => (calibrated >> id & 1) != 0).ToDictionary(id => id, id => (passed >> id & 1) != 0),
                });
            });
        }

        /// <summary>
        /// true stops the running test (and the robot's motors); false clears a cancel left from before.
        /// </summary>
        public static void Cancel_diagnostic_process(bool cancel = true)
        {
            diagnostic_process_canceled = cancel;
            if (cancel)
                RobotAPI.Send("Cancel_test");
        }

        /// <summary>
        /// Whether a test made for that hardware configuration, software and API version runs on the
        /// connected robot (the robot's must be at least as new).
        /// </summary>
        public static bool Check_robot_validation(int robot_configuration, long software_release_id, long software_test_id, int api_version_id)
        {
            RobotSoftwareType software = Connected_robot_software;
            return software != null && Robot_info.Robot_configuration >= robot_configuration && robot_api_version >= api_version_id
                && (software.Software_release_id > software_release_id || software.Software_release_id == software_release_id && software.Software_test_id >= software_test_id);
        }

        /// <summary>
        /// The test tables kept from the remote server's last answer (or its saved copy).
        /// </summary>
        private static List<TestType> Get_tests_table()
        {
            string path = Path.Combine(Application_local_folder_path, SERVER_PROPERTIES_FILE_NAME);
            return File.Exists(path) ? JToken.Parse(File.ReadAllText(path))["Tests_type_table"]?.ToObject<List<TestType>>() ?? new List<TestType>() : new List<TestType>();
        }

        /// <summary>
        /// Runs the test's commands on the robot one after the other. Each result is published as
        /// UpdateTestTreeEvent with its limits (a calibration: one row per command, pass or its reasons), and the end as
        /// TestResultEvent: Completed when every command ran (the message tells pass or fail), Canceled when cancelled
        /// while it runs, the robot did not answer or a calibration failed.
        /// </summary>
        public static void Start_test(int test_id)
        {
            // A cancel made before the start (the screens cancel whatever ran before) does not stop this test.
            diagnostic_process_canceled = false;
            TestType test = Get_tests_table().Find(t => t.Test_id == test_id);
            if (test == null)
            {
                Publish(new TestResultEvent { User_message = "Test " + test_id + " is not in the test tables.", Test = new TestRunType { Test_id = test_id, Test_state = TestState.Canceled } });
                return;
            }
            bool calibration = test.Test_group == TestGroupType.Calibration || test.Test_group == TestGroupType.Bit_calibration;
            var failures = new List<string>();
            TestState state = TestState.Completed;
            foreach (TestCommandType command in test.Test_commands)
            {
                ResponseInfoType reply = diagnostic_process_canceled ? null : Request("Run_test_command", SERVICE_TIME_OUT, test_id, command.Command_id, command.Api_message_type);
                if (reply == null)
                {
                    state = TestState.Canceled;
                    break;
                }
                long status = Reply_value(reply, "status");
                var command_failures = new List<string>();
                if (status != 0)
                    command_failures.Add(Test_failure_reason(status));
                foreach (TestResultLimitType limit in command.Results)
                {
                    long value = Reply_value(reply, "result_" + limit.Result_index);
                    if (value < limit.Result_min_value || value > limit.Result_max_value)
                        command_failures.Add(limit.Result_name + " " + value + " is out of " + limit.Result_min_value + "-" + limit.Result_max_value);
                    // A calibration's values are not rows: its one row per command, after them, tells pass or the reasons.
                    if (!calibration)
                        Publish(new UpdateTestTreeEvent
                        {
                            Is_test = true,
                            Test_tree = new TestTreeType { Test_id = test_id, Command_id = command.Command_id, Result_index = limit.Result_index, Test_Name = test.Button_text,
                                Command_Name = command.Command_name, Result_Name = limit.Result_name, Result_value = value.ToString(),
                                Result_min_value = limit.Result_min_value.ToString(CultureInfo.InvariantCulture), Result_max_value = limit.Result_max_value.ToString(CultureInfo.InvariantCulture) },
                        });
                }
                failures.AddRange(command_failures.Select(failure => command.Command_name + ": " + failure));
                if (calibration)
                    Publish(new UpdateTestTreeEvent
                    {
                        Is_calibration = true,
                        Test_tree = new TestTreeType { Test_id = test_id, Command_id = command.Command_id, Test_Name = test.Button_text, Command_Name = command.Command_name,
                            Result_Name = command.Command_name, Result_value = command_failures.Count == 0 ? "Test Pass" : string.Join("; ", command_failures) },
                    });
                for (int waited = 0; waited < TEST_COMMAND_SETTLE_MS && !diagnostic_process_canceled; waited += 20)
                    Thread.Sleep(20);
            }
            if (diagnostic_process_canceled)
                state = TestState.Canceled;
            bool stopped = state == TestState.Canceled;
            // The calibration screen shows a failed calibration's reasons only for a state that is not Completed.
            if (calibration && failures.Count > 0)
                state = TestState.Canceled;
            RobotAPI.Send("Cancel_test");
            Publish(new TestResultEvent
            {
                Image_path = test.Test_image_path,
                User_message = stopped ? test.Button_text + " stopped." : failures.Count == 0 ? test.Button_text + ": Test Pass" : test.Button_text + " failed:\\n" + string.Join("\\n", failures),
                Ok_button_text = DialogsUserButton.Ok,
                Cancel_button_text = DialogsUserButton.Done,
                Test = new TestRunType { Test_id = test_id, Test_state = state },
            });
        }

        private static string Test_failure_reason(long status)
        {
            return status == 1 ? "The robot is moving" : status == 2 ? "The robot does not know the command" : "Error " + status;
        }

        #endregion

        #region BIT tests

        /// <summary>
        /// Asks the robot the inputs of the BIT test and their defaults: BitTestInputsEvent.
        /// </summary>
        public static void Get_bit_test_input_params(int bit_test_id)
        {
            Task.Run(() =>
            {
                ResponseInfoType reply = Request("Bit_test_inputs", SERVICE_TIME_OUT, bit_test_id);
                if (reply == null)
                    return;
                List<string> names = Bit_names(reply, "input_name_", BIT_IO_COUNT).TakeWhile(name => name != "").ToList();
                Publish(new BitTestInputsEvent { Input_names = names, Input_values = Enumerable.Range(0, names.Count).Select(i => Bit_value(reply, "input_value_" + i)).ToList() });
            });
        }

        /// <summary>
        /// Runs the BIT test on the device, with the inputs overridden by row (others keep the robot's
        /// defaults): BitTestResultsEvent. The values are in the PC's number format, as the screen writes and reads them.
        /// </summary>
        public static void Start_bit_test(int device, int bit_test_id, Dictionary<int, string> params_to_change = null)
        {
            Task.Run(() =>
            {
                var values = new object[BIT_IO_COUNT];
                int mask = 0;
                for (int i = 0; i < BIT_IO_COUNT; i++)
                {
                    values[i] = 0L;
                    if (params_to_change != null && params_to_change.TryGetValue(i, out string text) && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
                    {
                        values[i] = (long)Math.Round(value * BIT_VALUE_SCALE);
                        mask |= 1 << i;
                    }
                }
                ResponseInfoType inputs = Request("Bit_test_inputs", SERVICE_TIME_OUT, bit_test_id);
                ResponseInfoType reply = Request("Bit", SERVICE_TIME_OUT, new object[] { device, bit_test_id, mask }.Concat(values).ToArray());
                if (reply == null || inputs == null)
                    return;
                List<string> names = Bit_names(inputs, "input_name_", BIT_IO_COUNT).TakeWhile(name => name != "").ToList();
                Publish(new BitTestResultsEvent
                {
                    Input_names = names,
                    Input_values = Enumerable.Range(0, names.Count).Select(i => Bit_value(reply, "input_value_" + i)).ToList(),
                    Output_names = Bit_names(reply, "output_name_", BIT_OUTPUT_COUNT),
                    Output_values = Enumerable.Range(0, BIT_OUTPUT_COUNT).Select(i => Bit_value(reply, "output_value_" + i)).ToList(),
                    // Error i goes on the screen's row i: the RK shows every output, the others outputs 1, 4, 5, ...
                    Errors_messages = Enumerable.Range(0, BIT_OUTPUT_COUNT).Where(i => Robot_info.Robot_type == RobotType.RK || i == 1 || i >= 4)
                        .Select(i => Bit_error(Reply_value(reply, "output_error_" + i))).ToList(),
                });
            });
        }

        private static List<string> Bit_names(ResponseInfoType reply, string prefix, int count)
        {
            return Enumerable.Range(0, count).Select(i => Get_reply_text(reply, prefix + i) ?? "").ToList();
        }

        private static string Bit_value(ResponseInfoType reply, string name)
        {
            return (Reply_value(reply, name) / (double)BIT_VALUE_SCALE).ToString(CultureInfo.CurrentCulture);
        }

        private static string Bit_error(long code)
        {
            return code == 0 ? string.Empty : code == 1 ? "Below the limit" : code == 2 ? "Above the limit" : "Error " + code;
        }

        #endregion
    }
}
