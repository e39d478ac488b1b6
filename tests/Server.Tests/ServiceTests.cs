using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RobotStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;
using static Server.RobotAPI;

namespace Server.Tests
{
    /// <summary>
    /// The service screens' jobs (burning, factory default, calibrations, diagnostic and BIT tests) driven
    /// as their view models drive Server, against the robot and remote server stand-ins.
    /// </summary>
    public class ServiceTests : Robot_link_test_base
    {
        /// <summary>
        /// Set by Connect; the burning test replaces it on each pass of its loop and disposes the
        /// previous one itself.
        /// </summary>
        private Robot_stand_in robot;
        /// <summary>
        /// The tests table from the first ServerPropertiesEvent that carries one, read in Connect.
        /// </summary>
        private List<TestType> tests_table;

        public ServiceTests()
        {
            Start_remote_server();
        }

        #region Helpers

        /// <summary>
        /// Events of type T still recorded, copied without using them up, unlike Wait_for; only
        /// events that no earlier Wait_for&lt;T&gt; removed are seen.
        /// </summary>
        private List<T> Taken<T>()
        {
            // Record_event adds under the same lock from the publishing thread, so the list is not
            // read while it grows.
            lock (events)
                return events.OfType<T>().ToList();
        }

        /// <summary>
        /// The robot on TCP, connected and identified, with the server's tables read (as at start-up).
        /// </summary>
        private Robot_state Connect(RobotType model)
        {
            // Client_up must come before the robot link so the tests table is in hand before any
            // test needs it.
            Manager.Client_up(ProjectType.ZalvefenApp, "ZALVEFEN", "1");
            // The predicate skips ServerPropertiesEvents that carry no tests table.
            tests_table = Wait_for<ServerPropertiesEvent>(e => e.Tests_type_table != null).Tests_type_table;
            // Connect_over_tcp has already waited for the ConnectedRobotChangeEvent naming the
            // model, so the robot is identified on return.
            robot = Connect_over_tcp(model);
            return robot.State;
        }

        /// <summary>
        /// A firmware file of the model's format holding an image of the version (header, then a body).
        /// </summary>
        private string Write_firmware(RobotType model, int release_id, int test_id)
        {
            // Four header bytes (release id low then high byte, test id, model) and a 600-byte
            // body make 604 bytes; for release 62000 (0xF230) the first two bytes are 0x30 and
            // 0xF2.
            byte[] image = new[] { (byte)release_id, (byte)(release_id >> 8), (byte)test_id, (byte)model }.Concat(Enumerable.Range(0, 600).Select(i => (byte)(i * 31))).ToArray();
            var lines = new List<string>();
            // Sixteen bytes a line: 604 bytes give 37 full lines and one of 12 bytes at offset
            // 592.
            for (int offset = 0; offset < image.Length; offset += 16)
            {
                byte[] data = image.Skip(offset).Take(16).ToArray();
                // RX lines take the Intel HEX layout (length, two address bytes, type 0, data);
                // every other model takes the S1 layout, whose count byte adds 3 for the two
                // address bytes and the checksum.
                byte[] record = model == RobotType.RX ? new[] { (byte)data.Length, (byte)(offset >> 8), (byte)offset, (byte)0 }.Concat(data).ToArray()
                    : new[] { (byte)(data.Length + 3), (byte)(offset >> 8), (byte)offset }.Concat(data).ToArray();
                // Two upper-case hex digits for each byte of the record.
                string hex = string.Concat(record.Select(b => b.ToString("X2")));
                // RX ends each line with the two's complement of the byte sum and S1 with its
                // ones' complement; RK drops the first 6 hex digits (the three count and address
                // bytes) and writes the offset itself, with no checksum.
                lines.Add(model == RobotType.RX ? ":" + hex + ((byte)-record.Sum(b => b)).ToString("X2")
                    : model == RobotType.RK ? "image " + offset.ToString("x4") + " " + hex.Substring(6) : "S1" + hex + ((byte)~record.Sum(b => b)).ToString("X2"));
            }
            // Each format's closing line: the HEX end record, the RK CRC of the whole image, or an
            // S9 record.
            lines.Add(model == RobotType.RX ? ":00000001FF" : model == RobotType.RK ? "crc " + Crc32(image).ToString("x8") : "S9030000FC");
            // Only RK files open with a line naming the release and test id.
            if (model == RobotType.RK)
                lines.Insert(0, "RKS1 " + release_id + "." + test_id);
            // The extension comes from Get_firmware_extension, so each model's file carries the
            // name its own format expects.
            string path = Path.Combine(folder, model + "_" + release_id + Get_firmware_extension(model));
            File.WriteAllLines(path, lines);
            return path;
        }

        #endregion

        #region Burning

        [Fact]
        public void Manual_firmware_file_of_each_format_burns_and_the_robot_runs_it()
        {
            // Each model connects afresh and is closed and disposed at the end of its pass, so the
            // next pass starts from a robot that is gone.
            foreach (RobotType model in new[] { RobotType.RS, RobotType.RX, RobotType.RK })
            {
                Robot_state state = Connect(model);
                string path = Write_firmware(model, 62000, 7);

                // Periodic communication is switched off before the burn.
                Manager.Robot_enable_periodic_communication(false);
                // The burn runs on another thread and the test waits for its BurningResponseEvent;
                // the last argument is false only for RK.
                Task.Run(() => Manager.Robot_burnning(model, "38400", path, null, model != RobotType.RK));
                BurningResponseEvent burned = Wait_for<BurningResponseEvent>();
                Assert.True(burned.Success, burned.Message);
                // The last progress bar update of the burn must show 100 percent.
                Assert.Equal(100, Taken<UpdateProgressBarEvent>().Last().Status_bar_percent);
                // After the burn the test waits for the robot to answer again, then runs the ROM
                // CRC test on it.
                Task.Run(() => Manager.Wait_for_robot_response());
                Wait_for<RobotResponseEvent>();
                Task.Run(() => Manager.Robot_check_rom_crc());
                Assert.True(Wait_for<RomCrcTestEvent>().Pass);

                Assert.Equal(62000, state.Software_release_id);
                Assert.Equal(7, Manager.Connected_robot_software.Software_test_id);
                // The ROM now holds the image, compared by CRC with the image read back from the
                // same file.
                Assert.Equal(Crc32(state.Rom_image), Crc32(Read_firmware_image(model, path)));
                Manager.Close_com_port(true);
                // Closing the port publishes a robot change to Unknown, which must be used up
                // before the next model connects.
                Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
                robot.Dispose();
            }
        }

        [Fact]
        public void Release_fetched_from_the_server_burns_when_no_path_is_given()
        {
            Robot_state state = Connect(RobotType.RS);
            Manager.Check_for_software_update();
            Assert.True(Wait_for<SoftwareUpdatesEvent>().Have_update);

            Task.Run(() => Manager.Robot_burnning(RobotType.RS, "38400", null, null, true));

            Assert.True(Wait_for<BurningResponseEvent>().Success);
            Assert.Equal((61000, 2), (state.Software_release_id, state.Software_test_id));
        }

        [Fact]
        public void Corrupt_or_foreign_firmware_is_refused_and_the_robot_keeps_its_software()
        {
            Robot_state state = Connect(RobotType.RS);
            // The ROM CRC and release id before the attempts are checked again after them.
            uint rom_crc = Crc32(state.Rom_image);
            string good = Write_firmware(RobotType.RS, 62000, 1);
            string[] lines = File.ReadAllLines(good);
            string corrupt = Path.Combine(folder, "corrupt.mot"), truncated = Path.Combine(folder, "truncated.mot");
            // Alters the third line from character 10 on, inside that S1 record's data, while
            // keeping the rest of the file.
            File.WriteAllLines(corrupt, lines.Select((line, i) => i == 2 ? line.Replace(line.Substring(10, 2), line.Substring(10, 2) == "00" ? "01" : "00") : line));
            // Drops the last line, the S9 end record.
            File.WriteAllLines(truncated, lines.Take(lines.Length - 1));
            // An RX file, in the other format, offered to an RS robot.
            string other_model = Write_firmware(RobotType.RX, 62000, 1);
            string rc_image_as_mot = Path.Combine(folder, "rc.mot");
            // RC goes through the same S1 branch of Write_firmware as RS, so only the model byte
            // in the header tells this file apart, and its refusal message differs.
            File.Copy(Write_firmware(RobotType.RC, 62000, 1), rc_image_as_mot);

            foreach (string path in new[] { corrupt, truncated, other_model, rc_image_as_mot })
            {
                // Called on the test thread, with no Task.Run; the refusal is read from the
                // published event.
                Manager.Robot_burnning(RobotType.RS, "38400", path, null, false);
                BurningResponseEvent refused = Wait_for<BurningResponseEvent>();
                Assert.False(refused.Success, path);
                Assert.Contains(path == rc_image_as_mot ? "not for this robot" : "refused", refused.Message);
            }
            Assert.Equal(rom_crc, Crc32(state.Rom_image));
            Assert.Equal(61000, state.Software_release_id);
        }

        #endregion

        #region Factory default and mainboard

        [Fact]
        public void Factory_default_resets_the_eeprom_values_of_its_type()
        {
            Robot_state state = Connect(RobotType.RS);
            // Both values are set away from their defaults first, so the resets that follow can be
            // seen in the robot's EEPROM.
            const EepromParameterId mow_cycle = EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN, gsm = EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_GSM;
            Assert.True(Manager.Set_robot_eeprom_param((int)mow_cycle, 10) && Manager.Set_robot_eeprom_param((int)gsm, 0));

            // A handler that needs the waiting thread (as Dispatcher.Invoke needs the UI thread) does not hold up the wait.
            var returned = new ManualResetEventSlim();
            // Blocks on a FactoryDefaultEvent until the test sets returned, holding up the
            // publishing thread as a Dispatcher.Invoke handler would.
            EventHandler<BaseEventArgs> needs_caller = (sender, e) => { if (e is FactoryDefaultEvent) returned.Wait(WAIT_MS); };
            Publisher.Instance.Raise_custom_event += needs_caller;
            to_undo.Add(() => Publisher.Instance.Raise_custom_event -= needs_caller);
            var watch = Stopwatch.StartNew();
            Manager.Robot_factory_default(FactoryDefaultType.Software, true, Manager.ROBOT_REPLY_TIME_OUT, true, sender: this);
            // Robot_factory_default returned before the handler was released, so the call does not
            // wait for handlers to finish.
            Assert.True(watch.ElapsedMilliseconds < WAIT_MS);
            returned.Set();

            Assert.True(Wait_for<FactoryDefaultEvent>().Success);
            Assert.True(Wait_for<GeneralEvent>(e => e.Factory_default != null).Factory_default);
            // After the software reset the mow cycle is back at 24 while GSM stays 0.
            Assert.Equal((24, 0), (state.Get_eeprom_value(mow_cycle), state.Get_eeprom_value(gsm)));

            Manager.Robot_factory_default(FactoryDefaultType.Hardware, true);
            Assert.True(Wait_for<FactoryDefaultEvent>().Success);
            Assert.True(Wait_for<GeneralEvent>(e => e.Factory_default != null).Factory_default);
            // The hardware reset brings GSM back to 1, which the software reset did not.
            Assert.Equal(1, state.Get_eeprom_value(gsm));

            // No type, and the RK reset on another model, are refused.
            foreach (FactoryDefaultType refused in new[] { FactoryDefaultType.None, FactoryDefaultType.Rk_robot })
            {
                Manager.Robot_factory_default(refused, true);
                Assert.False(Wait_for<FactoryDefaultEvent>().Success);
                Assert.False(Wait_for<GeneralEvent>(e => e.Factory_default != null).Factory_default);
            }
        }

        [Fact]
        public void Mainboard_replacement_writes_the_serial_number()
        {
            Robot_state state = Connect(RobotType.RS);

            // Run on another thread; the result comes as a MainboardReplecementEvent.
            Task.Run(() => Manager.Robot_mainboard_replacement("RS00012345"));

            MainboardReplecementEvent written = Wait_for<MainboardReplecementEvent>();
            // Both flags are nullable; null or false passes.
            Assert.False(written.Software_update_fail == true || written.Need_software_update == true);
            Assert.Equal("RS00012345", state.Robot_serial_number);
        }

        #endregion

        #region Calibrations and tests

        [Fact]
        public void Calibration_reports_its_result_and_the_robot_holds_its_state()
        {
            Connect(RobotType.RS);
            // Called with no argument before the first calibration, and with false before later
            // runs.
            Manager.Cancel_diagnostic_process();

            // Test id 10 is run as a calibration: its tree row has Is_calibration set.
            Manager.Start_test(10);
            Assert.Equal("Test Pass", Wait_for<UpdateTestTreeEvent>(e => e.Is_calibration).Test_tree.Result_value);
            Assert.Equal(TestState.Completed, Wait_for<TestResultEvent>().Test.Test_state);
            Manager.Robot_check_calibration_state();
            // Calibration 1 is reported as done.
            Assert.True(Wait_for<CalibrationStateEvent>().Calibrations_state[1]);

            // A calibration of a moving robot fails with its reason.
            Manager.Robot_set_drive_pwm(40, 40, 0, 0);
            // The drive PWM is set first, so the robot is moving when the calibration starts.
            Manager.Cancel_diagnostic_process(false);
            Manager.Start_test(10);
            Assert.Equal("The robot is moving", Wait_for<UpdateTestTreeEvent>(e => e.Is_calibration).Test_tree.Result_value);
            Assert.Equal(TestState.Canceled, Wait_for<TestResultEvent>().Test.Test_state);
            Manager.Robot_check_calibration_state();
            // The failed calibration leaves calibration 1 reported as not done.
            Assert.False(Wait_for<CalibrationStateEvent>().Calibrations_state[1]);
        }

        [Fact]
        public async Task Diagnostic_test_reports_its_results_and_a_cancelled_test_stops()
        {
            Connect(RobotType.RS);
            TestType drive_test = tests_table.Find(t => t.Test_id == 1);
            // The drive test's requirements from the server's tests table must fit the connected
            // robot, or Start_test would not be a fair check.
            Assert.True(Manager.Check_robot_validation(drive_test.Robot_configuration, drive_test.Software_release_id, drive_test.Software_test_id, drive_test.Api_version_id));

            Manager.Cancel_diagnostic_process(false);
            // Runs on the test thread, so its rows are already recorded when it returns.
            Manager.Start_test(1);
            List<UpdateTestTreeEvent> rows = Taken<UpdateTestTreeEvent>();
            // Two rows, command ids 1 and 2, each with result 750.
            Assert.Equal(new[] { 1, 2 }, rows.Select(e => e.Test_tree.Command_id));
            Assert.All(rows, e => Assert.True(e.Is_test && e.Test_tree.Result_value == "750"));
            TestResultEvent passed = Wait_for<TestResultEvent>();
            Assert.Equal(TestState.Completed, passed.Test.Test_state);
            Assert.Contains("Test Pass", passed.User_message);
            // Uses up every tree row recorded so far, so the Taken check after the cancel sees
            // only rows that come later.
            Wait_for<UpdateTestTreeEvent>(e => e.Test_tree.Command_id == 2);

            Manager.Cancel_diagnostic_process(false);
            // This run is on another thread so it can be cancelled while running.
            Task test = Task.Run(() => Manager.Start_test(1));
            // The first row shows the test has started; Wait_for also uses it up.
            Wait_for<UpdateTestTreeEvent>();
            Manager.Cancel_diagnostic_process(true);
            Assert.Equal(TestState.Canceled, Wait_for<TestResultEvent>().Test.Test_state);
            // The test task must end within WAIT_MS of the cancel.
            Assert.Same(test, await Task.WhenAny(test, Task.Delay(WAIT_MS)));
            // No row comes after the one the test waited for.
            Assert.Empty(Taken<UpdateTestTreeEvent>());
            Manager.Get_robot_telemetry();
            TelemetryResponseEvent telemetry = Wait_for<TelemetryResponseEvent>();
            // The cancel left the left drive motor at PWM 0.
            Assert.Equal(0, Telemetry_value(telemetry, "drive_left_pwm"));
        }

        [Fact]
        public void Bit_test_runs_with_an_overridden_input_and_its_outputs_follow_it()
        {
            Connect(RobotType.RS);
            // BIT test 40 lists its inputs with their default values.
            Manager.Get_bit_test_input_params(40);
            BitTestInputsEvent inputs = Wait_for<BitTestInputsEvent>();
            Assert.Equal(new[] { "Left threshold", "Samples", "Right threshold" }, inputs.Input_names);
            Assert.Equal(new[] { "200", "10", "200" }, inputs.Input_values);

            // A first run with the default inputs.
            Manager.Start_bit_test(0x01, 40);
            BitTestResultsEvent defaults = Wait_for<BitTestResultsEvent>();
            // The screen writes and reads the values in the PC's number format.
            CultureInfo pc_culture = CultureInfo.CurrentCulture;
            // The screen formats numbers in the PC's culture; German uses a decimal comma, so
            // "100,5" must be read in that culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Input 0 is overridden with 100,5, above its default of 200 written as text.
            Manager.Start_bit_test(0x01, 40, new Dictionary<int, string> { [0] = "100,5" });
            BitTestResultsEvent overridden = Wait_for<BitTestResultsEvent>();
            // The culture is put back right after the run, so later code reads numbers as before.
            CultureInfo.CurrentCulture = pc_culture;

            // The screen (robots other than RK) shows output 1 on row 0 and output i >= 4 on row i - 3, over the
            // input rows when there are more than two and at least i - 2 of them, and error i on row i.
            int left = overridden.Output_names.IndexOf("Left pressed");
            // Example: "Left pressed" at output 4 is on row 1; at output 1 it is on row 0.
            int row = left == 1 ? 0 : left - 3;
            // Checks the mapping above holds for this output and input count before the rows are
            // compared.
            Assert.True((left == 1 || left >= 4) && inputs.Input_names.Count > 2 && inputs.Input_names.Count >= left - 2);
            // With the defaults the output is 0 and its row shows no error.
            Assert.Equal(("0", ""), (defaults.Output_values[left], defaults.Errors_messages[row]));
            Assert.Equal("100,5", overridden.Input_values[0]);
            // With the override the output is 1 and its row shows the error text.
            Assert.Equal(("1", "Above the limit"), (overridden.Output_values[left], overridden.Errors_messages[row]));
        }

        #endregion
    }
}
