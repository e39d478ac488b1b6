using System.IO;
using System.Threading;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The check that the robot still answers on its link (asked for with the remote-access timing).
    /// </summary>
    public static partial class Manager
    {
        #region Robot connection check

        public const int DEFAULT_CHECK_CONNECTION_INTERVAL = 3000;

        private static readonly object check_connection_lock = new object();
        private static Timer check_connection_timer;
        private static int check_connection_interval = DEFAULT_CHECK_CONNECTION_INTERVAL;
        private static int check_connection_sequence;
        private static int check_connection_running;

        /// <summary>
        /// Checks (enable) every interval ms (0 = the default) that the robot echoes a check on its
        /// link within the interval. A robot that does not is taken as lost: its link closes and a
        /// ConnectedRobotChangeEvent reports no robot. False stops the checks.
        /// </summary>
        public static void Robot_check_connection(bool enable, int interval = 0)
        {
            lock (check_connection_lock)
            {
                check_connection_timer?.Dispose();
                check_connection_timer = null;
                if (!enable)
                    return;
                check_connection_interval = interval > 0 ? interval : DEFAULT_CHECK_CONNECTION_INTERVAL;
                check_connection_timer = new Timer(Check_robot_answers, null, check_connection_interval, check_connection_interval);
            }
        }

        private static void Check_robot_answers(object state)
        {
            // A check still waiting for its echo is not overlapped by the next one.
            if (Interlocked.Exchange(ref check_connection_running, 1) == 1)
                return;
            try
            {
                Stream stream = robot_stream;
                if (stream == null)
                    return;
                byte sequence = (byte)Interlocked.Increment(ref check_connection_sequence);
                ResponseInfoType reply = RobotAPI.Request("Check_connection", check_connection_interval, sequence);
                if (reply == null || Get_reply_value(reply, "sequence") != sequence)
                    Handle_robot_link_lost(stream);
            }
            finally
            {
                check_connection_running = 0;
            }
        }

        #endregion
    }
}
