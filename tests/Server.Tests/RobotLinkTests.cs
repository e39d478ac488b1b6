using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RobotStandIn;
using Server;
using Server.Events;
using Server.Networks;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot link driven as the main window and the panels drive it, against the robot stand-in.
    /// </summary>
    [Collection("Robot link")]
    public partial class RobotLinkTests : Robot_link_test_base
    {
        public override void Dispose()
        {
            base.Dispose();
            Bluetooth.Radio = null;
        }

        #region Helpers

        /// <summary>
        /// A socat pty pair: the program's end and the robot's end.
        /// </summary>
        private (string program_end, string robot_end) Start_pty_pair()
        {
            string program_end = Path.Combine(folder, "ttyProgram"), robot_end = Path.Combine(folder, "ttyRobot");
            // raw,echo=0 makes the ptys pass bytes unaltered and without echo, so frames arrive
            // exactly as written.
            var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={program_end} pty,raw,echo=0,link={robot_end}") { UseShellExecute = false });
            // Registered at once, so socat is killed even if the wait below fails.
            to_undo.Add(() => { socat.Kill(); socat.WaitForExit(WAIT_MS); socat.Dispose(); });
            var watch = Stopwatch.StartNew();
            // socat creates the links asynchronously. The loop polls every 20 ms and fails the
            // test after WAIT_MS if they never appear.
            while (!(File.Exists(program_end) && File.Exists(robot_end)))
            {
                Assert.True(watch.ElapsedMilliseconds < WAIT_MS, "socat made no pty pair");
                Thread.Sleep(20);
            }
            return (program_end, robot_end);
        }

        /// <summary>
        /// No telemetry comes once the one under way is through.
        /// </summary>
        private void Assert_telemetry_stopped()
        {
            // The pause lets replies already in flight arrive. Clearing then discards them, so
            // only telemetry sent after stopping can fail the 300 ms check.
            Thread.Sleep(200);
            lock (events) events.Clear();
            Assert_none_for<TelemetryResponseEvent>(300);
        }

        #endregion

        #region Finding the robot

        [Fact]
        public void Robot_over_tcp_is_identified_and_goes_away()
        {
            Robot_stand_in robot = Start_robot(RobotType.RK);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.SocketTCP, RobotType.RS);
            Manager.Find_robot(true, null, Manager.Get_connection_type(DeviceType.Robot));

            EepromStringResponseEvent strings = Wait_for<EepromStringResponseEvent>();
            Assert.True(strings.All_strings_returned);
            // The serial number is found in the EEPROM string reply at the parameter index that
            // the string dictionary gives for its id.
            Assert.Equal(robot.State.Robot_serial_number, strings.Response_info[9].api_parameters[strings.Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string);
            Assert.Equal(robot.State.Robot_configuration, Wait_for<RobotConfigurationEvent>().Robot_configuration);
            ConnectedRobotChangeEvent change = Wait_for<ConnectedRobotChangeEvent>();
            Assert.Equal((RobotType.RK, ConnectionType.SocketTCP), (change.Robot_type, change.Communication_type));
            Assert.Equal("127.0.0.1:" + robot.Tcp_port, Manager.Get_com_setting());
            RobotConfigurationInfo info = Manager.Get_robot_info();
            Assert.Equal((robot.State.Robot_serial_number, robot.State.Model_id, true), (info.Robot_serial_number, info.Model_id, info.Is_connected));
            Assert.Equal(robot.State.Robot_configuration, Manager.Get_robot_configuration());
            Assert.Equal(RobotType.RK, Manager.Robot_get_type(false, 1000));

            robot.Dispose();
            Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.False(Manager.Get_robot_info().Is_connected);
        }

        [Fact]
        public void Robot_over_serial_port_is_identified()
        {
            var (program_end, robot_end) = Start_pty_pair();
            Robot_stand_in robot = new Robot_stand_in(new Robot_state(RobotType.RS));
            to_undo.Add(robot.Dispose);
            robot.Start_serial(robot_end);

            Manager.Find_robot(true, program_end, ConnectionType.USB_Serial);

            Assert.Equal(RobotType.RS, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.Equal(robot.State.Robot_serial_number, Manager.Get_robot_info().Robot_serial_number);
            Assert.Equal(program_end, Manager.Get_com_setting());
            // The port that found the robot is written to the settings file.
            Assert.Contains(program_end, File.ReadAllText(Manager.Application_local_folder_path + AppSettings.SETTINGS_FILE_NAME));
        }

        [Fact]
        public void Port_without_robot_yields_unknown_after_the_waiting_time()
        {
            var (program_end, _) = Start_pty_pair();
            // Limits how long the search waits for a robot reply to 300 ms.
            Manager.Set_connect_robot_wating_time(300);

            var watch = Stopwatch.StartNew();
            Manager.Find_robot(true, program_end, ConnectionType.USB_Serial);

            ConnectedRobotChangeEvent change = Wait_for<ConnectedRobotChangeEvent>();
            Assert.Equal((RobotType.Unknown, ConnectionType.USB_Serial), (change.Robot_type, change.Communication_type));
            // The Unknown result may not come before the 300 ms wait is over, and must come within
            // WAIT_MS.
            Assert.InRange(watch.ElapsedMilliseconds, 300, WAIT_MS);
            // A failed search leaves the com setting empty.
            Assert.Equal("", Manager.Get_com_setting());
        }

        [Fact]
        public void Closing_the_port_loses_the_robot_and_opening_finds_it_again()
        {
            Connect_over_tcp(RobotType.RX);

            // With true, the port closes and the robot is reported Unknown. Robot_get_type also
            // answers Unknown.
            Manager.Close_com_port(true);
            Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.Equal(RobotType.Unknown, Manager.Robot_get_type(false, 300));

            Manager.Close_com_port(false);
            Assert.Equal(RobotType.RX, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
        }

        [Fact]
        public void Connection_type_change_lists_ble_devices_and_the_robot_is_found_through_the_radio()
        {
            Robot_stand_in robot = Start_robot(RobotType.RC);
            Bluetooth.Radio = new BluetoothRadio.Bluetooth_radio_stand_in("Robot " + robot.State.Robot_serial_number, "127.0.0.1", robot.Tcp_port);

            Manager.Set_connection_type(ConnectionType.BLE, DeviceType.Robot);
            // Switching to BLE scans the radio and publishes the device names in a
            // ServerSettingEvent.
            ServerSettingEvent setting = Wait_for<ServerSettingEvent>();
            Assert.Equal(ConnectionType.BLE, setting.Connection_type);
            Assert.Equal(new[] { "Robot " + robot.State.Robot_serial_number }, setting.Ble_devices);
            Assert.Equal(ConnectionType.BLE, Manager.Get_connection_type(DeviceType.Robot));

            Manager.Find_robot(true, setting.Ble_devices[0], ConnectionType.BLE);
            // Unknown announcements can come before the BLE connection succeeds, so this waits for
            // the first known type.
            ConnectedRobotChangeEvent change = Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type != RobotType.Unknown);
            Assert.Equal((RobotType.RC, ConnectionType.BLE), (change.Robot_type, change.Communication_type));

            Manager.Set_connection_type(ConnectionType.USB_Serial, DeviceType.Robot);
            // Leaving BLE drops the robot first. The setting event for USB_Serial follows,
            // carrying the port list.
            Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            setting = Wait_for<ServerSettingEvent>();
            Assert.Equal((ConnectionType?)ConnectionType.USB_Serial, setting.Connection_type);
            Assert.NotNull(setting.Server_com_ports);
            Manager.Get_all_ports();
            // A plain port listing publishes a setting event with no connection type.
            Assert.Null(Wait_for<ServerSettingEvent>().Connection_type);
        }

        [Fact]
        public void Auto_search_saves_the_port_found_and_a_broken_search_loses_the_robot()
        {
            Robot_stand_in robot = Start_robot(RobotType.RC);
            Bluetooth.Radio = new BluetoothRadio.Bluetooth_radio_stand_in("Robot", "127.0.0.1", robot.Tcp_port);

            // "Auto" lets the search pick a device itself. The name it connects through is saved
            // as the com port.
            Manager.Find_robot(true, "Auto", ConnectionType.BLE);
            Assert.Equal(RobotType.RC, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.Equal("Robot", AppSettings.Instance.Com_port);

            // The broken radio throws on every scan and connect. The search must end with an
            // Unknown robot rather than the exception reaching the test.
            Bluetooth.Radio = new Broken_radio();
            Manager.Find_robot(true, "Robot", ConnectionType.BLE);
            Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.False(Manager.Get_robot_info().Is_connected);
        }

        /// <summary>
        /// Radio whose Scan and Connect both throw IOException.
        /// </summary>
        private class Broken_radio : Bluetooth.IBluetooth_radio
        {
            public List<string> Scan() => throw new IOException("radio off");
            public Stream Connect(string device_name) => throw new IOException("radio off");
        }

        #endregion

        #region Streams and commands

        [Fact]
        public void Telemetry_carries_every_panel_key_and_follows_the_commands()
        {
            Robot_stand_in robot = Connect_over_tcp(RobotType.RC);
            Manager.Robot_enable_telemetry(true, 50);

            TelemetryResponseEvent first = Wait_for<TelemetryResponseEvent>();
            foreach (string key in new[] { "model_id", "battery_voltage", "battery_cell_8_absolute_voltage", "robot_buttons", "charge_stage", "drive_right_overcurrent",
                "mow_right_termistor_disconnected", "lift_reading_rear_left", "ds_ir_detect_rear", "Wire_state", "rear_wire_right_phase_shift", "tilt_angle_horizontal" })
                Assert.True(first.Telemetry_data_dictionary.ContainsKey(key), key);
            // The dictionary and the reply have the same count, so every telemetry parameter has a
            // key.
            Assert.Equal(first.Telemetry_data_dictionary.Count, first.Response_info[Manager.Get_api_message_id("Telemetry")].api_parameters.Count);
            Assert.Equal(robot.State.Model_id, Telemetry_value(first, "model_id"));
            Assert.Equal(4, Telemetry_value(first, "charge_stage"));

            Manager.Robot_set_drive_pwm(40, 30, 0, 1);
            Manager.Robot_set_mow_pwm(60.0, 2);
            // Worked numbers: 60% mow power becomes PWM 153, which is 60% of 255. The right side,
            // at PWM 30 with direction 1, reads speed -300. With motors running, battery current
            // turns negative and the charge stage drops to 0.
            Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "drive_left_pwm") == 40 && Telemetry_value(e, "drive_right_speed") == -300
                && Telemetry_value(e, "mow_pwm") == 153 && Telemetry_value(e, "mow_direction") == 2 && Telemetry_value(e, "mow_speed") == 2100
                && Telemetry_value(e, "battery_current") < 0 && Telemetry_value(e, "charge_stage") == 0);
            // Capacity is sampled once motors run and must later fall below that sample.
            long capacity = Telemetry_value(Wait_for<TelemetryResponseEvent>(), "battery_capacity");
            Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "battery_capacity") < capacity);

            Manager.Robot_remote_control(true, false, true, false, false);
            // This remote-control combination gives both drive sides PWM 50 with the right side
            // forward, and the blade at 255.
            Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "drive_left_pwm") == 50 && Telemetry_value(e, "drive_right_pwm") == 50
                && Telemetry_value(e, "drive_right_direction") == 0 && Telemetry_value(e, "mow_pwm") == 255);
            Manager.Robot_remote_control(false, false, false, false, false);
            // All flags false stops drive and blade.
            Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "drive_left_pwm") == 0 && Telemetry_value(e, "mow_pwm") == 0);

            Manager.Robot_fake_button_press(2);
            // Button code 2 sets bit 4. The mask ignores any other bits that may be set.
            Wait_for<TelemetryResponseEvent>(e => ((long)Telemetry_value(e, "robot_buttons") & 4) != 0);
            Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "robot_buttons") == 0);
        }

        [Fact]
        public void Analog_data_carries_every_panel_key_and_follows_the_mow_pwm()
        {
            Connect_over_tcp(RobotType.RS);
            // The mow PWM is set before analog data starts, so the first reply already reflects
            // it.
            Manager.Robot_set_mow_pwm(50.0, 1);
            Manager.Robot_enable_analog_data(true);

            AnalogDataResponseEvent analog = Wait_for<AnalogDataResponseEvent>();
            GlobalVariables.ResponseInfoType reply = analog.Response_info[1];
            foreach (string key in new[] { "mainboard_version", "battery_cell_1_8_voltage", "mow_motor_temperature_l", "robot_button_stop_disconnect", "lift_front_r", "system_current" })
                Assert.True(analog.Analog_data_dictionary.ContainsKey(key), key);
            Assert.Equal(analog.Analog_data_dictionary.Count, reply.api_parameters.Count);
            Assert.Equal(1000, reply.api_parameters[analog.Analog_data_dictionary["mow_motor_current"]].parameter);
            // The cumulative reading over cells 1 to 7 is seven times cell 1's voltage.
            Assert.Equal(7 * reply.api_parameters[analog.Analog_data_dictionary["battery_cell_1_voltage"]].parameter,
                reply.api_parameters[analog.Analog_data_dictionary["battery_cell_1_7_voltage"]].parameter);
        }

        [Fact]
        public void Stopping_telemetry_or_periodic_communication_stops_the_events()
        {
            Connect_over_tcp(RobotType.RS);
            Manager.Robot_enable_telemetry(true, 30);
            Wait_for<TelemetryResponseEvent>();

            // Turning periodic communication off halts telemetry while telemetry itself stays
            // enabled, and turning it back on resumes telemetry.
            Manager.Robot_enable_periodic_communication(false);
            Assert_telemetry_stopped();
            Manager.Robot_enable_periodic_communication(true);
            Wait_for<TelemetryResponseEvent>();

            Manager.Robot_enable_telemetry(false);
            Assert_telemetry_stopped();

            // With telemetry off, a one-off request still yields a reply.
            Manager.Get_robot_telemetry();
            Wait_for<TelemetryResponseEvent>();
        }

        #endregion

        #region Protocol

        [Fact]
        public void Frames_are_found_after_noise_bad_checksums_are_refused_and_signed_values_keep_their_sign()
        {
            RobotAPI.Api_message telemetry = RobotAPI.Messages[Manager.Get_api_message_id("Telemetry")];
            // -300 tests sign keeping, and 70000 is a value above 65535. All other parameters are
            // zero.
            var values = telemetry.Response.Select(p => (object)(p.Name == "drive_right_speed" ? -300L : p.Name == "robot_drive_distance" ? 70000L : 0L)).ToList();
            byte[] frame = RobotAPI.Build_frame(telemetry.Id, RobotAPI.Encode(telemetry.Response, values));
            byte[] bad = (byte[])frame.Clone();
            // Changing the final byte makes Read_frame report Bad_checksum for this copy.
            bad[bad.Length - 1]++;
            // The stream holds three noise bytes, then the bad frame, then the good one.
            var stream = new MemoryStream(new byte[] { 0x55, 0xAA, 0x00 }.Concat(bad).Concat(frame).ToArray());

            // The first read skips the noise and refuses the bad frame. The second read returns
            // the good frame.
            Assert.Equal(ApiMessageReceiverResults.Bad_checksum, RobotAPI.Read_frame(stream, out _, out _));
            Assert.Equal(ApiMessageReceiverResults.Ok, RobotAPI.Read_frame(stream, out byte id, out byte[] payload));
            ResponseInfoType reply = RobotAPI.Decode(telemetry, payload);
            Dictionary<string, int> dictionary = RobotAPI.Get_parameters_dictionary("Telemetry");
            Assert.Equal((telemetry.Id, -300L, 70000L), (id, reply.api_parameters[dictionary["drive_right_speed"]].parameter, reply.api_parameters[dictionary["robot_drive_distance"]].parameter));
            // Once the stream is used up, a read reports Link_closed.
            Assert.Equal(ApiMessageReceiverResults.Link_closed, RobotAPI.Read_frame(stream, out _, out _));
        }

        #endregion
    }
}
