using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Server.Data_History;
using Server.Events;

namespace Server
{
    /// <summary>
    /// The remote server's history service (a robot's operations by serial number) and its priority
    /// service (the registered robots, with their model, by serial number).
    /// </summary>
    public static partial class Manager
    {
        #region Connection checks

        /// <summary>
        /// How long a connection check may take; the checks run on timers and on the UI thread.
        /// </summary>
        public const int CONNECTION_CHECK_TIMEOUT_MS = 2000;

        public static bool Check_history_data_connection()
        {
            return Service_reachable("history");
        }

        public static bool Check_priority_connection()
        {
            return Service_reachable("priority");
        }

        private static bool Service_reachable(string service)
        {
            try
            {
                Server_request(HttpMethod.Get, service, null, CONNECTION_CHECK_TIMEOUT_MS);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Priority

        /// <summary>
        /// The model the priority service registered for the serial number; Unknown for a serial it
        /// does not know.
        /// </summary>
        public static GlobalVariables.RobotType Check_robot_type_vs_priority(string serial_number)
        {
            JToken robot = Priority_robot(serial_number);
            return robot != null && Enum.TryParse((string)robot["Robot_type"], out GlobalVariables.RobotType robot_type) ? robot_type : GlobalVariables.RobotType.Unknown;
        }

        /// <summary>
        /// True when the priority service knows the serial number.
        /// </summary>
        public static bool Check_robot_serial_vs_priority(string serial_number)
        {
            return Priority_robot(serial_number) != null;
        }

        /// <summary>
        /// The priority service's record of the robot; null when the serial is not registered or the
        /// service cannot be reached.
        /// </summary>
        private static JToken Priority_robot(string serial_number)
        {
            if (string.IsNullOrEmpty(serial_number))
                return null;
            try
            {
                JToken answer = Server_request(HttpMethod.Get, "priority/" + Uri.EscapeDataString(serial_number));
                return (bool)answer["Registered"] ? answer : null;
            }
            catch (Exception exception)
            {
                Catch_exception(exception, nameof(Priority_robot), 0, serial_number);
                return null;
            }
        }

        #endregion

        #region History

        /// <summary>
        /// How long the history service may take to send a robot's history.
        /// </summary>
        private const int HISTORY_TIMEOUT_MS = 15000;

        private static volatile string last_history_serial_number;

        /// <summary>
        /// Asks the history service for the robot's operations. The answer always comes back as a
        /// RobotHistoryEvent: with Timeout_expired when the service did not answer, with
        /// Robot_data_exist false when it holds no record of the robot.
        /// </summary>
        public static void Get_history_data(string serial_number, GlobalVariables.RobotType robot_type)
        {
            last_history_serial_number = serial_number;
            Task.Run(() =>
            {
                DataHistoryAPI history;
                try
                {
                    history = Server_request(HttpMethod.Get, "history/" + Uri.EscapeDataString(serial_number) + "?robot_type=" + robot_type, null, HISTORY_TIMEOUT_MS)
                        .ToObject<DataHistoryAPI>();
                    history.Robot_data_exist = history.History_parameters?.Count > 0;
                }
                catch (Exception exception)
                {
                    Catch_exception(exception, nameof(Get_history_data), 0, serial_number);
                    history = new DataHistoryAPI { Timeout_expired = true };
                }
                Publish(new RobotHistoryEvent { Valid_robot = serial_number == last_history_serial_number, Data_history_api = history });
            });
        }

        #endregion
    }
}
