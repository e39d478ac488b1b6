using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RobotStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot connection check, driven as the remote-access screen sets it (R3), against the robot stand-in.
    /// </summary>
    [Collection("Robot link")]
    public class ConnectionCheckTests : IDisposable
    {
        private const int WAIT_MS = 5000;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "zalvefen-check-" + Guid.NewGuid().ToString("N"));
        private readonly List<ConnectedRobotChangeEvent> changes = new List<ConnectedRobotChangeEvent>();
        private Robot_stand_in robot;

        public ConnectionCheckTests()
        {
            Directory.CreateDirectory(folder);
            Manager.Application_local_folder_path = folder + Path.DirectorySeparatorChar;
            Publisher.Instance.Raise_custom_event += Record_event;
        }

        public void Dispose()
        {
            Manager.Robot_check_connection(false);
            Manager.Close_com_port(true);
            Publisher.Instance.Raise_custom_event -= Record_event;
            robot?.Dispose();
            Directory.Delete(folder, true);
        }

        private void Record_event(object sender, BaseEventArgs e)
        {
            if (!(e is ConnectedRobotChangeEvent change))
                return;
            lock (changes)
            {
                changes.Add(change);
                Monitor.PulseAll(changes);
            }
        }

        private RobotType Wait_for_change(int time_out = WAIT_MS)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(time_out);
            lock (changes)
            {
                while (changes.Count == 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return (RobotType)(-1);
                    Monitor.Wait(changes, left);
                }
                RobotType type = changes[0].Robot_type;
                changes.RemoveAt(0);
                return type;
            }
        }

        [Fact]
        public void Answering_robot_stays_connected_and_hung_robot_is_dropped()
        {
            robot = new Robot_stand_in(new Robot_state(RobotType.RS));
            robot.Start_tcp(0);
            AppSettings.Instance.Tcp_host = "127.0.0.1";
            AppSettings.Instance.Tcp_port = robot.Tcp_port;
            Manager.Find_robot(true, null, ConnectionType.SocketTCP);
            Assert.Equal(RobotType.RS, Wait_for_change());

            Manager.Robot_check_connection(true, 100);
            Assert.Equal((RobotType)(-1), Wait_for_change(600));
            Assert.True(Manager.Get_robot_info().Is_connected);

            robot.State.Hung = true;
            Assert.Equal(RobotType.Unknown, Wait_for_change());
            Assert.False(Manager.Get_robot_info().Is_connected);
        }
    }
}
