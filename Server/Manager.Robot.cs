using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Server.Events;
using Server.Networks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot link: finding and identifying the robot, its live streams and the motor and key commands.
    /// </summary>
    public static partial class Manager
    {
        #region Robot link state

        // Held while the link is opened, searched or closed; the getters do not take it, so that an
        // event handler may call them while a search waits for the robot's replies.
        private static readonly object robot_link_lock = new object();
        private static readonly object device_lock = new object();
        private static readonly Dictionary<DeviceType, ConnectionType> device_connection_types = new Dictionary<DeviceType, ConnectionType>();
        private static readonly Dictionary<DeviceType, RobotType> device_robot_types = new Dictionary<DeviceType, RobotType>();
        private static Robot_link robot_link;
        private static Stream robot_stream;
        private static ConnectionType robot_link_type = ConnectionType.None;
        private static volatile string robot_port = "";
        private static bool robot_api_hooked;

        private static readonly Dictionary<string, int> telemetry_data_dictionary = RobotAPI.Get_parameters_dictionary("Telemetry");
        private static readonly Dictionary<string, int> analog_data_dictionary = RobotAPI.Get_parameters_dictionary("A2d");
        private static readonly Dictionary<string, int> eeprom_string_dictionary = RobotAPI.Get_parameters_dictionary("Eeprom_string");

        /// <summary>
        /// The robot on the link, as identified by Find_robot (Robot_type Unknown when there is none).
        /// </summary>
        public static RobotConfigurationInfo Robot_info { get; private set; } = new RobotConfigurationInfo();

        #endregion

        #region Devices and settings

        /// <summary>
        /// Registers a device with its link type and the robot model assumed when working off line.
        /// </summary>
        public static void Add_new_device(DeviceType device, ConnectionType connection_type, RobotType robot_type)
        {
            lock (device_lock)
            {
                device_connection_types[device] = connection_type;
                device_robot_types[device] = robot_type;
            }
        }

        public static ConnectionType Get_connection_type(DeviceType device)
        {
            lock (device_lock)
                return device_connection_types.TryGetValue(device, out ConnectionType type) ? type : AppSettings.Instance.Connection_type;
        }

        /// <summary>
        /// Saves the link type, closes the current link and answers with ServerSettingEvent (the type
        /// and the ports on it).
        /// </summary>
        public static void Set_connection_type(ConnectionType connection_type, DeviceType device)
        {
            lock (device_lock)
                device_connection_types[device] = connection_type;
            AppSettings.Instance.Connection_type = connection_type;
            AppSettings.Instance.Save();
            Close_com_port(true);
            Publish_ports(connection_type, connection_type);
        }

        /// <summary>
        /// Answers with ServerSettingEvent: the serial ports, or the BLE devices in range.
        /// </summary>
        public static void Get_all_ports()
        {
            Publish_ports(null, Get_connection_type(DeviceType.Robot));
        }

        private static void Publish_ports(ConnectionType? changed_type, ConnectionType connection_type)
        {
            List<string> ports = Create_link(connection_type).Get_ports();
            Publish(new ServerSettingEvent
            {
                Connection_type = changed_type,
                Server_com_ports = connection_type == ConnectionType.BLE ? null : ports,
                Ble_devices = connection_type == ConnectionType.BLE ? ports : null,
            });
        }

        /// <summary>
        /// The port of the robot on the link ("" when none).
        /// </summary>
        public static string Get_com_setting()
        {
            return robot_port;
        }

        /// <summary>
        /// How long (ms) to wait for the robot's answer on a port.
        /// </summary>
        public static void Set_connect_robot_wating_time(int time)
        {
            AppSettings.Instance.Connect_robot_wating_time = time;
            AppSettings.Instance.Save();
        }

        private static Robot_link Create_link(ConnectionType connection_type)
        {
            switch (connection_type)
            {
                case ConnectionType.USB_Serial: return new USB_Serial();
                case ConnectionType.SocketTCP: return new SocketTCP();
                case ConnectionType.BLE: return new BLE();
                default: return new OffLine();
            }
        }

        #endregion

        #region Finding the robot

        /// <summary>
        /// Looks for the robot on the named port (null = the port in the settings; "Auto" = every port of
        /// the link) and publishes ConnectedRobotChangeEvent with its model, or Unknown.
        /// </summary>
        public static void Find_robot(bool run_in_background, string port, ConnectionType connection_type)
        {
            if (run_in_background)
                Task.Run(() => Search_robot(port, connection_type));
            else
                Search_robot(port, connection_type);
        }

        /// <summary>
        /// true closes the link (the robot becomes Unknown); false opens it again on the saved port.
        /// </summary>
        public static void Close_com_port(bool close)
        {
            if (!close)
            {
                Find_robot(true, null, Get_connection_type(DeviceType.Robot));
                return;
            }
            ConnectionType connection_type;
            lock (robot_link_lock)
            {
                connection_type = robot_link_type;
                Close_robot_link();
            }
            Publish(new ConnectedRobotChangeEvent { Robot_type = RobotType.Unknown, Communication_type = connection_type });
        }

        private static void Search_robot(string port, ConnectionType connection_type)
        {
            RobotConfigurationInfo found = null;
            try
            {
                lock (robot_link_lock)
                {
                    if (!robot_api_hooked)
                    {
                        RobotAPI.Message_received += Handle_robot_message;
                        RobotAPI.Link_lost += Handle_robot_link_lost;
                        robot_api_hooked = true;
                    }
                    Close_robot_link();
                    robot_link_type = connection_type;
                    RobotType offline_type;
                    lock (device_lock)
                    {
                        device_connection_types[DeviceType.Robot] = connection_type;
                        offline_type = device_robot_types.TryGetValue(DeviceType.Robot, out RobotType type) ? type : RobotType.Unknown;
                    }
                    if (port == null)
                        port = AppSettings.Instance.Com_port;
                    if (connection_type == ConnectionType.OffLine)
                    {
                        Robot_info = new RobotConfigurationInfo { Robot_type = offline_type };
                    }
                    else
                    {
                        robot_link = Create_link(connection_type);
                        bool any_port = string.IsNullOrEmpty(port) || port == "Auto" || connection_type == ConnectionType.SocketTCP && !port.Contains(":");
                        foreach (string candidate in any_port ? robot_link.Get_ports() : new List<string> { port })
                        {
                            if (Identify_robot(candidate))
                            {
                                // The port found is saved, never "Auto".
                                if (connection_type == ConnectionType.USB_Serial || connection_type == ConnectionType.BLE)
                                {
                                    AppSettings.Instance.Com_port = candidate;
                                    AppSettings.Instance.Save();
                                }
                                break;
                            }
                        }
                    }
                    found = Robot_info;
                }
                if (found.Robot_type != RobotType.Unknown)
                    Publish(new RobotConfigurationEvent { Robot_type = found.Robot_type, Robot_configuration = found.Robot_configuration });
                Publish(new ConnectedRobotChangeEvent { Robot_type = found.Robot_type, Communication_type = connection_type });
            }
            catch (Exception exception)
            {
                Catch_exception(exception, "Search_robot", 0, port);
                // A search broken off leaves no robot, as one that finds none.
                if (found == null)
                {
                    lock (robot_link_lock)
                        Close_robot_link();
                    Publish(new ConnectedRobotChangeEvent { Robot_type = RobotType.Unknown, Communication_type = connection_type });
                }
            }
        }

        /// <summary>
        /// Opens the port and asks the robot its type, information and strings; false (and the port
        /// closed) when no robot answers in the waiting time.
        /// </summary>
        private static bool Identify_robot(string port)
        {
            var stream = robot_link.Open(port);
            if (stream == null)
                return false;
            RobotAPI.Start(stream);
            int waiting_time = AppSettings.Instance.Connect_robot_wating_time;
            RobotType type = To_robot_type(RobotAPI.Request("Robot_get_type", waiting_time));
            if (type == RobotType.Unknown)
            {
                RobotAPI.Stop();
                robot_link.Close();
                return false;
            }
            ResponseInfoType info = RobotAPI.Request("Get_robot_info", waiting_time);
            ResponseInfoType strings = RobotAPI.Request("Eeprom_string", waiting_time);
            // The RK's configuration reply stays in Response_info, where the configuration panel reads it.
            if (type == RobotType.RK)
                RobotAPI.Request("Robot_configuration", waiting_time);
            robot_port = port;
            robot_stream = stream;
            Robot_info = new RobotConfigurationInfo
            {
                Robot_type = type,
                Model_id = (int)Get_reply_value(info, "model_id"),
                Robot_configuration = (int)Get_reply_value(info, "robot_configuration"),
                Software_release_id = (int)Get_reply_value(info, "software_release_id"),
                Robot_serial_number = strings?.api_parameters[eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string ?? "",
                Is_connected = true,
            };
            Read_robot_software(type);
            return true;
        }

        private static long Get_reply_value(ResponseInfoType reply, string name)
        {
            int position = reply?.api_parameters.FindIndex(parameter => parameter.name == name) ?? -1;
            return position < 0 ? 0 : reply.api_parameters[position].parameter;
        }

        private static RobotType To_robot_type(ResponseInfoType reply)
        {
            long value = Get_reply_value(reply, "robot_type");
            return Enum.IsDefined(typeof(RobotType), (int)value) ? (RobotType)(int)value : RobotType.Unknown;
        }

        private static void Close_robot_link()
        {
            RobotAPI.Stop();
            robot_link?.Close();
            robot_link = null;
            robot_stream = null;
            robot_port = "";
            Robot_info = new RobotConfigurationInfo();
            Connected_robot_software = null;
        }

        private static void Handle_robot_link_lost(Stream stream)
        {
            ConnectionType connection_type;
            lock (robot_link_lock)
            {
                if (stream != robot_stream)
                    return;
                connection_type = robot_link_type;
                Close_robot_link();
            }
            Publish(new ConnectedRobotChangeEvent { Robot_type = RobotType.Unknown, Communication_type = connection_type });
        }

        /// <summary>
        /// Publishes the streamed replies as the events that the panels wait for.
        /// </summary>
        private static void Handle_robot_message(int index)
        {
            List<ResponseInfoType> response_info = RobotAPI.Get_response_info();
            switch (RobotAPI.Messages[index].Name)
            {
                case "Telemetry":
                    Publish(new TelemetryResponseEvent { Response_info = response_info, Telemetry_data_dictionary = telemetry_data_dictionary });
                    break;
                case "A2d":
                    Publish(new AnalogDataResponseEvent { Response_info = response_info, Analog_data_dictionary = analog_data_dictionary });
                    break;
                case "Eeprom_string":
                    Publish(new EepromStringResponseEvent
                    {
                        Response_info = response_info,
                        Eeprom_string_dictionary = eeprom_string_dictionary,
                        All_strings_returned = response_info[index].api_parameters.Count == eeprom_string_dictionary.Count,
                    });
                    break;
                case "Eeprom_param_get":
                case "Eeprom_param_set":
                    Publish_eeprom_parameter(response_info[index]);
                    break;
                case "Debug_output":
                    Handle_debug_output(response_info[index]);
                    break;
            }
        }

        #endregion

        #region Robot identity

        public static RobotConfigurationInfo Get_robot_info()
        {
            return Robot_info;
        }

        /// <summary>
        /// Asks the robot its type (Unknown when it does not answer in time_out ms). publish_change,
        /// false at every call site, publishes nothing.
        /// </summary>
        public static RobotType Robot_get_type(bool publish_change = false, int time_out = ROBOT_REPLY_TIME_OUT)
        {
            return To_robot_type(RobotAPI.Request("Robot_get_type", time_out));
        }

        /// <summary>
        /// The connected robot's configuration (hardware revision) number.
        /// </summary>
        public static int Get_robot_configuration()
        {
            return Robot_info.Robot_configuration;
        }

        /// <summary>
        /// The named message's position in Response_info (-1 for no such message). Only the robot's
        /// messages are read, whatever the device.
        /// </summary>
        public static int Get_api_message_id(string api_name, DeviceType device = DeviceType.Robot)
        {
            return RobotAPI.Get_message_index(api_name);
        }

        #endregion

        #region Streams

        /// <summary>
        /// Telemetry replies pushed every interval ms (0 = the robot's own), published as TelemetryResponseEvent.
        /// </summary>
        public static void Robot_enable_telemetry(bool enable, int interval = 0)
        {
            RobotAPI.Send("Telemetry", enable ? 1 : 0, interval);
        }

        /// <summary>
        /// One telemetry reply, published as TelemetryResponseEvent.
        /// </summary>
        public static void Get_robot_telemetry()
        {
            RobotAPI.Send("Telemetry");
        }

        /// <summary>
        /// Analog replies pushed, published as AnalogDataResponseEvent.
        /// </summary>
        public static void Robot_enable_analog_data(bool enable)
        {
            RobotAPI.Send("A2d", enable ? 1 : 0, 0);
        }

        /// <summary>
        /// Pauses (false) or resumes every pushed stream of the robot, e.g. while burning.
        /// </summary>
        public static void Robot_enable_periodic_communication(bool enable, int interval = 0)
        {
            RobotAPI.Send("Periodic_communication", enable ? 1 : 0, interval);
        }

        #endregion

        #region Motor and key commands

        /// <summary>
        /// Wheel PWM (0-255) and direction (0 forward, 1 backward).
        /// </summary>
        public static void Robot_set_drive_pwm(byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            RobotAPI.Send("drive_motor", left_pwm, right_pwm, left_direction, right_direction);
        }

        /// <summary>
        /// Blade PWM (percent, 0-100) and direction (1 CW, 2 CCW, 0 with PWM 0 = stop).
        /// </summary>
        public static void Robot_set_mow_pwm(double pwm, int direction)
        {
            RobotAPI.Send("Set_mow_pwm", (byte)Math.Round(Math.Max(0, Math.Min(100, pwm))), direction);
        }

        /// <summary>
        /// The remote-control keys held down.
        /// </summary>
        public static void Robot_remote_control(bool mow, bool down, bool up, bool right, bool left)
        {
            RobotAPI.Send("remote_control", mow ? 1 : 0, down ? 1 : 0, up ? 1 : 0, right ? 1 : 0, left ? 1 : 0);
        }

        /// <summary>
        /// Presses the robot's panel button of that index as if pressed by hand.
        /// </summary>
        public static void Robot_fake_button_press(byte button_index)
        {
            RobotAPI.Send("Fake_button_press", button_index);
        }

        #endregion
    }
}
