using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RemoteServerStandIn;
using RobotStandIn;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// What the tests against the stand-ins share: the application folder in a temporary folder, the published
    /// events recorded and waited for, the robot stand-in started on a free TCP port and found, and the remote
    /// server stand-in started on a free port. Dispose closes the robot link and undoes the rest.
    /// </summary>
    public abstract class Robot_link_test_base : IDisposable
    {
        protected const int WAIT_MS = 5000;

        protected readonly string folder = Path.Combine(Path.GetTempPath(), "zalvefen-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly List<BaseEventArgs> events = new List<BaseEventArgs>();

        /// <summary>
        /// What Dispose undoes, the last added first.
        /// </summary>
        protected readonly List<Action> to_undo = new List<Action>();

        protected Robot_link_test_base()
        {
            Manager.Application_local_folder_path = Path.Combine(folder, "App") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Manager.Application_local_folder_path);
            Publisher.Instance.Raise_custom_event += Record_event;
        }

        public virtual void Dispose()
        {
            Manager.Close_com_port(true);
            Publisher.Instance.Raise_custom_event -= Record_event;
            to_undo.Reverse();
            to_undo.ForEach(undo => undo());
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        #region Events

        private void Record_event(object sender, BaseEventArgs e)
        {
            lock (events)
            {
                events.Add(e);
                Monitor.PulseAll(events);
            }
        }

        /// <summary>
        /// Waits until count events of type T match; they are returned, and they and the earlier events of type T are used up.
        /// </summary>
        protected List<T> Wait_for<T>(int count, Func<T, bool> match = null, int time_out = WAIT_MS) where T : BaseEventArgs
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(time_out);
            lock (events)
            {
                while (true)
                {
                    List<T> found = events.OfType<T>().Where(e => match == null || match(e)).Take(count).ToList();
                    if (found.Count == count)
                    {
                        for (int i = events.IndexOf(found.Last()); i >= 0; i--)
                            if (events[i] is T)
                                events.RemoveAt(i);
                        return found;
                    }
                    TimeSpan left = end - DateTime.UtcNow;
                    Assert.True(left > TimeSpan.Zero, "no " + typeof(T).Name + " in time");
                    Monitor.Wait(events, left);
                }
            }
        }

        /// <summary>
        /// Waits for the next event of type T that matches; it and the earlier events of type T are used up.
        /// </summary>
        protected T Wait_for<T>(Func<T, bool> match = null, int time_out = WAIT_MS) where T : BaseEventArgs
        {
            return Wait_for<T>(1, match, time_out)[0];
        }

        /// <summary>
        /// Checks that no event of type T comes within time_out.
        /// </summary>
        protected void Assert_none_for<T>(int time_out) where T : BaseEventArgs
        {
            Thread.Sleep(time_out);
            lock (events)
                Assert.Empty(events.OfType<T>());
        }

        #endregion

        #region Robot

        /// <summary>
        /// The robot stand-in of the model listening on a free TCP port, which the settings point to.
        /// </summary>
        protected Robot_stand_in Start_robot(RobotType model)
        {
            var robot = new Robot_stand_in(new Robot_state(model));
            robot.Start_tcp(0);
            to_undo.Add(robot.Dispose);
            AppSettings.Instance.Tcp_host = "127.0.0.1";
            AppSettings.Instance.Tcp_port = robot.Tcp_port;
            return robot;
        }

        /// <summary>
        /// The robot stand-in started and found on TCP: the first robot change names its model.
        /// </summary>
        protected Robot_stand_in Connect_over_tcp(RobotType model)
        {
            Robot_stand_in robot = Start_robot(model);
            Manager.Find_robot(true, null, ConnectionType.SocketTCP);
            Assert.Equal(model, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            return robot;
        }

        /// <summary>
        /// The telemetry value of the key, read as the panels read it.
        /// </summary>
        protected static long Telemetry_value(TelemetryResponseEvent e, string key)
        {
            return e.Response_info[Manager.Get_api_message_id("Telemetry", DeviceType.Robot)].api_parameters[e.Telemetry_data_dictionary[key]].parameter;
        }

        #endregion

        #region Remote server

        /// <summary>
        /// The remote server stand-in serving the test data on a free port, which the settings point to;
        /// what it receives goes to the folder's Received folder.
        /// </summary>
        protected RemoteServer Start_remote_server()
        {
            var server = new RemoteServer(Path.Combine(AppContext.BaseDirectory, "RemoteServerData"), Path.Combine(folder, "Received"));
            AppSettings.Instance.Server_address = "http://127.0.0.1:" + server.Start() + "/";
            to_undo.Add(server.Stop);
            return server;
        }

        #endregion
    }
}
