// Stands in for the robot (a device): its state, what it does with each message it is sent, and the
// readings it computes from that state. To serve a new message, add its row to RobotAPI.Messages and
// a handler for it in the constructor.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using static Server.GlobalVariables;

namespace RobotStandIn
{
    /// <summary>
    /// The pushed streams asked for on one link.
    /// </summary>
    public partial class Link_streams
    {
        public const int DEFAULT_INTERVAL = 200;

        public bool Periodic_enabled = true;
        public bool Telemetry_enabled, Analog_enabled;
        public int Telemetry_interval = DEFAULT_INTERVAL, Analog_interval = DEFAULT_INTERVAL;
        public DateTime Telemetry_due, Analog_due;
    }

    /// <summary>
    /// The robot: model, identity, motors, buttons, battery and clock.
    /// </summary>
    public partial class Robot_state
    {
        #region Model

        // Per model: model id, configuration, battery cells, battery capacity (mAh).
        private static readonly Dictionary<RobotType, int[]> models = new Dictionary<RobotType, int[]>
        {
            { RobotType.RS, new[] { 2, 3, 7, 5000 } },
            { RobotType.RC, new[] { 3, 4, 7, 6000 } },
            { RobotType.RX, new[] { 4, 2, 5, 2500 } },
            { RobotType.RK, new[] { 1, 1, 4, 10000 } },
        };

        // One second of the stand-in is a minute of the robot's battery, so drain and charge show quickly.
        private const double BATTERY_TIME_SCALE = 60;
        private const double BUTTON_PRESS_SECONDS = 1;

        public RobotType Model { get; }
        public int Model_id { get; }
        public int Robot_configuration { get; }
        public int Software_release_id { get; private set; } = 61000;
        public string Robot_serial_number { get; private set; }
        public string Mainboard_serial_number { get; }
        public string Mainboard_version { get; } = "MB-3.1";
        public int Battery_cells { get; }
        public double Battery_capacity_max { get; }

        #endregion

        #region State

        private readonly object state_lock = new object();
        private readonly Dictionary<byte, Func<byte[], Link_streams, IEnumerable<byte[]>>> handlers = new Dictionary<byte, Func<byte[], Link_streams, IEnumerable<byte[]>>>();
        private readonly DateTime[] button_pressed_until = new DateTime[16];
        private int drive_left_pwm, drive_right_pwm, drive_left_direction, drive_right_direction;
        private int mow_pwm, mow_direction;
        private double drive_left_odometer, drive_right_odometer, mow_odometer, distance_cm, heading;
        private double battery_capacity, battery_charged;
        private DateTime last_update = DateTime.UtcNow;

        public bool On_base { get; private set; } = true;

        #endregion

        public Robot_state(RobotType model, string robot_serial_number = null)
        {
            int[] data = models[model];
            Model = model;
            Model_id = data[0];
            Robot_configuration = data[1];
            Battery_cells = data[2];
            Battery_capacity_max = data[3];
            battery_capacity = Battery_capacity_max * 0.8;
            Robot_serial_number = robot_serial_number ?? model + new Random().Next(10000000, 99999999).ToString();
            Mainboard_serial_number = "MB" + Robot_serial_number;

            On("Robot_get_type", (payload, streams) => Reply("Robot_get_type", name => (int)Model));
            On("Get_robot_info", (payload, streams) => Reply("Get_robot_info", name =>
                name == "model_id" ? Model_id : name == "robot_configuration" ? Robot_configuration : (object)Software_release_id));
            On("Eeprom_string", (payload, streams) => Reply("Eeprom_string", name =>
                strings.TryGetValue((int)Enum.Parse(typeof(EepromStringId), name), out string text) ? text : ""));
            On("Telemetry", (payload, streams) =>
            {
                if (payload.Length == 0)
                    return Reply("Telemetry", Get_telemetry_values());
                streams.Telemetry_enabled = payload[0] != 0;
                streams.Telemetry_interval = Interval(payload, streams.Telemetry_interval);
                return null;
            });
            On("A2d", (payload, streams) =>
            {
                streams.Analog_enabled = payload.Length > 0 && payload[0] != 0;
                streams.Analog_interval = Interval(payload, streams.Analog_interval);
                return null;
            });
            On("Periodic_communication", (payload, streams) =>
            {
                streams.Periodic_enabled = payload.Length > 0 && payload[0] != 0;
                return null;
            });
            On("drive_motor", (payload, streams) =>
            {
                Set_drive(payload[0], payload[1], payload[2], payload[3]);
                return null;
            });
            On("Set_mow_pwm", (payload, streams) =>
            {
                mow_pwm = Math.Min((int)payload[0], 100);
                mow_direction = payload[1];
                return null;
            });
            On("remote_control", (payload, streams) =>
            {
                // Keys: mow, down, up, right, left. Up and down drive straight, right and left turn on the spot.
                bool down = payload[1] != 0, up = payload[2] != 0, right = payload[3] != 0, left = payload[4] != 0;
                int pwm = up || down || right || left ? 50 : 0;
                Set_drive(pwm, pwm, down || left ? 1 : 0, down || right ? 1 : 0);
                mow_pwm = payload[0] != 0 ? 100 : 0;
                mow_direction = payload[0] != 0 ? 1 : 0;
                return null;
            });
            On("Robot_configuration", (payload, streams) => Reply("Robot_configuration", Get_configuration_value));
            On("Fake_button_press", (payload, streams) =>
            {
                if (payload[0] < button_pressed_until.Length)
                    button_pressed_until[payload[0]] = DateTime.UtcNow.AddSeconds(BUTTON_PRESS_SECONDS);
                return null;
            });
            On("Check_connection", Answer_check_connection);
            Add_settings_handlers();
            Add_debug_handlers();
            Register_service_handlers();
        }

        #region Messages

        private void On(string message_name, Func<byte[], Link_streams, IEnumerable<byte[]>> handler)
        {
            handlers[RobotAPI.Messages[RobotAPI.Get_message_index(message_name)].Id] = handler;
        }

        /// <summary>
        /// The frames the robot sends back for a message it was sent on a link.
        /// </summary>
        public IEnumerable<byte[]> Handle(byte id, byte[] payload, Link_streams streams)
        {
            lock (state_lock)
            {
                Update(DateTime.UtcNow);
                return handlers.TryGetValue(id, out var handler) ? (handler(payload, streams) ?? new byte[0][]).ToList() : new List<byte[]>();
            }
        }

        /// <summary>
        /// The pushed frames that are due on a link.
        /// </summary>
        public List<byte[]> Due_frames(Link_streams streams, DateTime now)
        {
            var frames = new List<byte[]>();
            lock (state_lock)
            {
                if (!streams.Periodic_enabled)
                    return frames;
                Update(now);
                if (streams.Telemetry_enabled && now >= streams.Telemetry_due)
                {
                    frames.Add(Reply("Telemetry", Get_telemetry_values()).First());
                    streams.Telemetry_due = now.AddMilliseconds(streams.Telemetry_interval);
                }
                if (streams.Analog_enabled && now >= streams.Analog_due)
                {
                    frames.Add(Reply("A2d", Get_analog_values()).First());
                    streams.Analog_due = now.AddMilliseconds(streams.Analog_interval);
                }
                frames.AddRange(Due_debug_frames(streams, now));
            }
            return frames;
        }

        private static IEnumerable<byte[]> Reply(string message_name, Func<string, object> value_of)
        {
            RobotAPI.Api_message message = RobotAPI.Messages[RobotAPI.Get_message_index(message_name)];
            return new[] { RobotAPI.Build_frame(message.Id, RobotAPI.Encode(message.Response, message.Response.Select(parameter => value_of(parameter.Name)).ToList())) };
        }

        private static IEnumerable<byte[]> Reply(string message_name, Dictionary<string, long> values)
        {
            return Reply(message_name, name => values.TryGetValue(name, out long value) ? value : 0L);
        }

        private static int Interval(byte[] payload, int current)
        {
            int interval = payload.Length >= 3 ? payload[1] | payload[2] << 8 : 0;
            return interval > 0 ? interval : current;
        }

        private void Set_drive(int left_pwm, int right_pwm, int left_direction, int right_direction)
        {
            drive_left_pwm = left_pwm;
            drive_right_pwm = right_pwm;
            drive_left_direction = left_direction;
            drive_right_direction = right_direction;
            if (left_pwm > 0 || right_pwm > 0)
                On_base = false;
        }

        #endregion

        #region Readings

        private bool Battery_full => battery_capacity >= Battery_capacity_max;
        private int Drive_speed(int pwm, int direction) => pwm * 10 * (direction == 0 ? 1 : -1);
        private int Mow_current => mow_pwm * 20;
        private int Drive_current(int pwm) => pwm * 15;

        /// <summary>
        /// Battery current in mA: charging on the base, else the motors and the board draining it.
        /// </summary>
        private int Battery_current => On_base ? (Battery_full ? 0 : 2000) : -(200 + Mow_current + Drive_current(drive_left_pwm) + Drive_current(drive_right_pwm));

        private int Cell_voltage => (int)(3300 + 900 * battery_capacity / Battery_capacity_max);

        /// <summary>
        /// Moves the clock on: battery, odometers, distance and heading.
        /// </summary>
        private void Update(DateTime now)
        {
            double seconds = (now - last_update).TotalSeconds;
            last_update = now;
            if (seconds <= 0)
                return;
            double charge = Battery_current * seconds * BATTERY_TIME_SCALE / 3600;
            battery_capacity = Math.Max(0, Math.Min(Battery_capacity_max, battery_capacity + charge));
            if (On_base && charge > 0)
                battery_charged += charge;
            double left = Drive_speed(drive_left_pwm, drive_left_direction), right = Drive_speed(drive_right_pwm, drive_right_direction);
            drive_left_odometer += Math.Abs(left) * seconds;
            drive_right_odometer += Math.Abs(right) * seconds;
            distance_cm += Math.Abs(left + right) / 2 * seconds / 10;
            heading = ((heading + (left - right) * seconds) % 360 + 360) % 360;
            mow_odometer += mow_pwm * 35 * seconds / 60;
        }

        private Dictionary<string, long> Get_telemetry_values()
        {
            DateTime now = Robot_time;
            int cell = Cell_voltage, current = Battery_current;
            var values = new Dictionary<string, long>
            {
                ["model_id"] = Model_id,
                ["software_version_id"] = Software_release_id / 1000,
                ["software_version_test_id"] = 255,
                ["hardware_version_id"] = Robot_configuration,
                ["get_robot_current_date"] = (long)(now.Date - robot_epoch).TotalDays,
                ["get_robot_current_rtc_time"] = (long)now.TimeOfDay.TotalSeconds,
                ["accelerometer_z_reading"] = 1000,
                ["battery_voltage"] = cell * Battery_cells,
                ["battery_state"] = battery_capacity > Battery_capacity_max * 0.1 ? 3 : 1,
                ["battery_capacity_max"] = (long)(Battery_capacity_max / 100),
                ["battery_capacity"] = (long)battery_capacity,
                ["battery_current"] = current,
                ["battery_percent"] = (long)(100 * battery_capacity / Battery_capacity_max),
                ["battery_temperature"] = 25 + Math.Abs(current) / 500,
                ["robot_buttons"] = Enumerable.Range(0, button_pressed_until.Length).Where(i => button_pressed_until[i] > DateTime.UtcNow).Sum(i => 1L << Button_bit(i)),
                ["charge_stage"] = On_base ? (Battery_full ? 5 : 4) : 0,
                ["charge_voltage"] = On_base ? 29000 : 0,
                ["charge_pwm"] = On_base && !Battery_full ? 204 : 0,
                ["charge_source"] = On_base ? 1 : 0,
                ["charge_current"] = Math.Max(0, current),
                ["battery_capacity_charge"] = (long)(battery_charged / 100),
                ["robot_heading_direction"] = (long)heading,
                ["robot_drive_distance"] = (long)distance_cm,
                ["front_wheel_odometer_ticks"] = (long)(distance_cm * 2),
                ["mainboard_temperature"] = 35,
                ["humidity_reading"] = 40,
                ["system_switch_on_off"] = 1,
                ["system_switch_voltage"] = cell * Battery_cells,
                ["Wire_state"] = 1,
            };
            foreach (string side in new[] { "left", "right" })
            {
                int pwm = side == "left" ? drive_left_pwm : drive_right_pwm, direction = side == "left" ? drive_left_direction : drive_right_direction;
                values["drive_" + side + "_pwm"] = pwm;
                values["drive_" + side + "_direction"] = direction;
                values["drive_" + side + "_speed"] = Drive_speed(pwm, direction);
                values["drive_" + side + "_current"] = Drive_current(pwm);
                values["drive_" + side + "_odometer_ticks"] = (long)(side == "left" ? drive_left_odometer : drive_right_odometer);
                values["wire_" + side + "_amplitude"] = 500;
            }
            foreach (string prefix in new[] { "mow_", "mow_left_", "mow_right_" })
            {
                values[prefix + "pwm"] = mow_pwm * 255 / 100;
                values[prefix + "direction"] = mow_direction;
                values[prefix + "speed"] = mow_pwm * 35;
                values[prefix + "current"] = Mow_current;
                values[prefix + "odometer_ticks"] = (long)mow_odometer;
            }
            values["mow_right_measured_rpm"] = mow_pwm * 35;
            foreach (string name in new[] { "mow_temperature", "mow_left_temperature", "mow_right_temperature", "mow_temperature_right" })
                values[name] = 25 + mow_pwm / 10;
            for (int i = 1; i <= Battery_cells; i++)
            {
                values["battery_cell_" + i + "_voltage"] = cell;
                values["battery_cell_" + i + "_absolute_voltage"] = cell * i;
            }
            return values;
        }

        private Dictionary<string, long> Get_analog_values()
        {
            Dictionary<string, long> telemetry = Get_telemetry_values();
            int cell = Cell_voltage, current = Battery_current;
            var values = new Dictionary<string, long>
            {
                ["mainboard_version"] = 31,
                ["battery_cell_1_voltage"] = cell,
                ["battery_volt"] = telemetry["battery_voltage"],
                ["battery_current"] = current,
                ["battery_high_current"] = Math.Max(0, -current),
                ["battery_low_current"] = 200,
                ["system_current_low"] = 200,
                ["system_current"] = Math.Abs(current),
                ["battery_temperature"] = telemetry["battery_temperature"],
                ["mainboard_temperature"] = telemetry["mainboard_temperature"],
                ["temperature_ambient"] = 22,
                ["charge_voltage"] = telemetry["charge_voltage"],
                ["charge_volt"] = telemetry["charge_voltage"],
                ["charge_current"] = telemetry["charge_current"],
                ["system_switch_voltage"] = telemetry["system_switch_voltage"],
                ["humidity"] = telemetry["humidity_reading"],
                ["front_wheel_odometer"] = telemetry["front_wheel_odometer_ticks"],
                ["wire_amplitude"] = 500,
                ["wire_gain"] = 10,
            };
            for (int i = 2; i <= Battery_cells; i++)
                values["battery_cell_1_" + i + "_voltage"] = cell * i;
            foreach (string name in new[] { "mow_current", "mow_left_current", "mow_right_current", "mow_motor_current", "mow_motor_l_current", "mow_motor_r_current" })
                values[name] = Mow_current;
            foreach (string name in new[] { "mow_temperature", "mow_left_temperature", "mow_right_temperature", "mow_motor_temperature_l", "mow_motor_temperature_r" })
                values[name] = telemetry["mow_temperature"];
            foreach (string name in new[] { "drive_left_current", "drive_motor_1_current", "drive_motor_l_current" })
                values[name] = telemetry["drive_left_current"];
            foreach (string name in new[] { "drive_right_current", "drive_motor_2_current", "drive_motor_r_current" })
                values[name] = telemetry["drive_right_current"];
            return values;
        }

        #endregion
    }
}
