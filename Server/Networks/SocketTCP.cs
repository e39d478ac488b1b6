/*
 * Connects to the robot over TCP. Get_ports offers the settings' "host:port" as the only port.
 * Open drops any earlier connection, splits the port at its last colon, waits up to the configured
 * time, and returns the network stream, or logs the failure and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Server.Networks
{
    /// <summary>
    /// The robot on a TCP connection to the host and port in the settings ("host:port").
    /// </summary>
    public class SocketTCP : Robot_link
    {
        private TcpClient tcp_client;

        public override List<string> Get_ports()
        {
            return new List<string> { AppSettings.Instance.Tcp_host + ":" + AppSettings.Instance.Tcp_port };
        }

        public override Stream Open(string port)
        {
            Close();
            // The last colon lets the host hold colons: "a:b:5000" gives host "a:b" and port 5000.
            // With no colon, Substring(0, -1) throws an ArgumentException, which is caught below.
            int separator = port.LastIndexOf(':');
            try
            {
                tcp_client = new TcpClient();
                // Wait returns false on a timeout, and a failed connect surfaces as an
                // AggregateException.
                if (!tcp_client.ConnectAsync(port.Substring(0, separator), int.Parse(port.Substring(separator + 1))).Wait(AppSettings.Instance.Connect_robot_wating_time))
                    throw new IOException("No answer from " + port);
                tcp_client.NoDelay = true;
                return tcp_client.GetStream();
            }
            catch (Exception exception) when (exception is IOException || exception is SocketException || exception is AggregateException || exception is FormatException || exception is ArgumentException)
            {
                Manager.Catch_exception(exception, "SocketTCP.Open", 0, port);
                Close();
                return null;
            }
        }

        public override void Close()
        {
            tcp_client?.Close();
            tcp_client = null;
        }
    }
}
