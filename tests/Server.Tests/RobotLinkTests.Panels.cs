using System;
using System.Collections.Generic;
using System.Linq;
using RobotStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The system-view panels' reads of the robot link, as their view models make them.
    /// </summary>
    public partial class RobotLinkTests
    {
        #region Panels

        [Fact]
        public void Rk_configuration_panel_reads_the_robot_configuration_reply_from_the_telemetry_event()
        {
            Robot_stand_in robot = Start_robot(RobotType.RK);
            robot.State.Ui_software_id = 21;
            robot.State.Wire_signal_type = 2;
            Manager.Find_robot(true, null, ConnectionType.SocketTCP);
            // Telemetry is enabled only after identification has reported an RK robot.
            Assert.Equal(RobotType.RK, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Manager.Robot_enable_telemetry(true);

            // As ConfigurationViewViewModel: the parameter's position is its place in the enum's name list.
            TelemetryResponseEvent e = Wait_for<TelemetryResponseEvent>();
            List<string> names = Manager.Get_enum_as_list("RobotConfigurationParameters", false);
            // The Robot_configuration reply is taken from the event's Response_info by its API
            // message id for the robot device.
            List<ApiParameterType> reply = e.Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters;
            // The reply's parameter names must match the enum list in order, so IndexOf on that
            // list gives each parameter's index in the reply.
            Assert.Equal(names, reply.Select(parameter => parameter.name));
            Assert.Equal(("21", robot.State.Ble_software_id.ToString(), "C"), (reply[names.IndexOf("UI_software_id")].parameter.ToString(),
                reply[names.IndexOf("BLE_software_id")].parameter.ToString(), GlobalFunctions.Convert_robot_wire_signal_type_to_string(reply[names.IndexOf("Wire_signal_type")].parameter)));
        }

        [Fact]
        public void Robot_clock_set_as_the_weekly_schedule_sets_it_comes_back_in_the_telemetry()
        {
            Connect_over_tcp(RobotType.RX);
            // Worked numbers: 2031-03-14 is 11395 days after 2000-01-01, and 16:42 is 60120
            // seconds into that day.
            Manager.Set_robot_date_time(new DateTime(2031, 3, 14) + new TimeSpan(16, 42, 0));
            Manager.Robot_enable_telemetry(true, 50);

            // As ConfigurationViewViewModel: days after 2000-01-01 and seconds of that day.
            TelemetryResponseEvent e = Wait_for<TelemetryResponseEvent>(t => Telemetry_value(t, "get_robot_current_date") > 10000);
            // Rebuilds the date the way the panel does: the base date, plus the day count, plus
            // the seconds of the day.
            DateTime robot_time = new DateTime(2000, 1, 1).AddDays(Telemetry_value(e, "get_robot_current_date")).AddSeconds(Telemetry_value(e, "get_robot_current_rtc_time"));
            // InvariantCulture keeps the "/" and ":" separators whatever the host culture is. The
            // day name is cut to its first three letters.
            Assert.Equal("14/03/31 16:42 Fri", robot_time.ToString("dd/MM/yy HH:mm", System.Globalization.CultureInfo.InvariantCulture) + " " + robot_time.DayOfWeek.ToString().Remove(3));
        }

        [Fact]
        public void Rs_fake_buttons_light_the_bits_that_the_rs_buttons_panel_reads()
        {
            Connect_over_tcp(RobotType.RS);
            Manager.Robot_enable_telemetry(true, 50);

            // ButtonsViewViewModel.RS_robot_buttons_index: go 1, down 2, up 4, cancel 8.
            foreach (var (button, bit) in new[] { (FakeButtons.Cancel, 8L), (FakeButtons.Down, 2L) })
            {
                // Sends the button's code as a byte.
                Manager.Robot_fake_button_press((byte)button.GetHashCode());
                // The expected bit appears in a reading and then clears, so the press acts as a
                // momentary press.
                Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "robot_buttons") == bit);
                Wait_for<TelemetryResponseEvent>(e => Telemetry_value(e, "robot_buttons") == 0);
            }
        }

        [Fact]
        public void Panel_readings_come_in_the_units_that_the_panels_convert()
        {
            Connect_over_tcp(RobotType.RS);
            Manager.Robot_enable_telemetry(true, 50);

            // On the base and charging (the RS battery holds 5000 mAh): battery and charging panels.
            TelemetryResponseEvent e = Wait_for<TelemetryResponseEvent>();
            Assert.Equal("5.00 Ah", GlobalFunctions.Convert_robot_capacity_to_string(Telemetry_value(e, "battery_capacity_max"), 10));
            Assert.Equal("80%", GlobalFunctions.Convert_robot_pwm_to_string(Telemetry_value(e, "charge_pwm")));

            // Full drive and blade power: drive and mow panels.
            Manager.Robot_set_drive_pwm(255, 255, 0, 0);
            Manager.Robot_set_mow_pwm(100, 1);
            // Commands take effect asynchronously, so this waits for a reading in which both drive
            // and blade have started.
            e = Wait_for<TelemetryResponseEvent>(t => Telemetry_value(t, "drive_left_pwm") != 0 && Telemetry_value(t, "mow_left_pwm") != 0);
            Assert.Equal(("100%", "100%"), (GlobalFunctions.Convert_robot_pwm_to_string(Telemetry_value(e, "drive_left_pwm")),
                GlobalFunctions.Convert_robot_pwm_to_string(Telemetry_value(e, "mow_left_pwm"))));
        }

        #endregion
    }
}
