// Stands in for the robot (a device): serves the robot side of the protocol over TCP on 127.0.0.1 and over a
// serial port path (here one end of a socat pty pair).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Server;
using static Server.GlobalVariables;

namespace RobotStandIn
{
    /// <summary>
    /// The robot's links: each connection or port is a session that answers the messages it is sent
    /// and pushes the streams asked for on it.
    /// </summary>
    public class Robot_stand_in : IDisposable
    {
        private const int PUSH_TICK_MS = 10;

        private readonly List<Stream> open_streams = new List<Stream>();
        private TcpListener listener;
        private volatile bool stopped;

        public Robot_state State { get; }
        public int Tcp_port { get; private set; }

        public Robot_stand_in(Robot_state state)
        {
            State = state;
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 = a free port, see Tcp_port).
        /// </summary>
        public void Start_tcp(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Tcp_port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Start_thread(() =>
            {
                while (!stopped)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception exception) when (exception is SocketException || exception is ObjectDisposedException || exception is InvalidOperationException)
                    {
                        return;
                    }
                    client.NoDelay = true;
                    NetworkStream stream = client.GetStream();
                    Start_thread(() => Serve(stream, stream));
                }
            });
        }

        /// <summary>
        /// Serves the serial port at the path (a tty or pty device).
        /// </summary>
        public void Start_serial(string path)
        {
            var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0);
            var output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 0);
            Start_thread(() => Serve(input, output));
        }

        private void Start_thread(ThreadStart run)
        {
            new Thread(run) { IsBackground = true, Name = "Robot stand-in" }.Start();
        }

        /// <summary>
        /// One session: reads messages and writes the replies, while a second thread pushes the streams.
        /// </summary>
        private void Serve(Stream input, Stream output)
        {
            lock (open_streams)
                open_streams.AddRange(new[] { input, output });
            var streams = new Link_streams();
            bool running = true;
            void Write(IEnumerable<byte[]> frames)
            {
                lock (output)
                    foreach (byte[] frame in frames)
                        output.Write(frame, 0, frame.Length);
            }
            Start_thread(() =>
            {
                try
                {
                    while (running && !stopped)
                    {
                        Write(State.Due_frames(streams, DateTime.UtcNow));
                        Thread.Sleep(PUSH_TICK_MS);
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
                {
                    // The link closed.
                }
            });
            try
            {
                while (!stopped)
                {
                    ApiMessageReceiverResults result = RobotAPI.Read_frame(input, out byte id, out byte[] payload);
                    if (result == ApiMessageReceiverResults.Link_closed)
                        break;
                    if (result == ApiMessageReceiverResults.Ok)
                        Write(State.Handle(id, payload, streams));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
            {
                // The link closed.
            }
            running = false;
            input.Dispose();
            output.Dispose();
        }

        /// <summary>
        /// Stops listening and closes every link, as if the robot were switched off.
        /// </summary>
        public void Dispose()
        {
            stopped = true;
            listener?.Stop();
            lock (open_streams)
                foreach (Stream stream in open_streams)
                    stream.Dispose();
        }
    }
}
