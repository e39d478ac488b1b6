using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Send and receive on the open robot link: a reader thread decodes each reply into its message's
    /// slot of Response_info and tells Message_received; Request waits for a message's next reply.
    /// </summary>
    public static partial class RobotAPI
    {
        #region Link state

        private static readonly object link_lock = new object();
        private static Stream link_stream;
        private static readonly int[] received_count = new int[256];

        /// <summary>
        /// The last reply of every message, at the message's position in Messages.
        /// </summary>
        public static List<ResponseInfoType> Response_info { get; } =
            Messages.Select(message => new ResponseInfoType { api_name = message.Name }).ToList();

        /// <summary>
        /// Told the position of each message received.
        /// </summary>
        public static event Action<int> Message_received;

        /// <summary>
        /// Told the stream of a link that ended without Stop being called (the robot went away).
        /// </summary>
        public static event Action<Stream> Link_lost;

        #endregion

        #region Start and stop

        /// <summary>
        /// Starts reading replies from the stream of a newly opened link.
        /// </summary>
        public static void Start(Stream stream)
        {
            lock (link_lock)
                link_stream = stream;
            var reader = new Thread(() => Read_replies(stream)) { IsBackground = true, Name = "RobotAPI reader" };
            reader.Start();
        }

        /// <summary>
        /// Forgets the stream; the link closes it, which ends the reader.
        /// </summary>
        public static void Stop()
        {
            lock (link_lock)
                link_stream = null;
        }

        /// <summary>
        /// A copy of Response_info as it is now, for an event to carry.
        /// </summary>
        public static List<ResponseInfoType> Get_response_info()
        {
            lock (link_lock)
                return new List<ResponseInfoType>(Response_info);
        }

        private static void Read_replies(Stream stream)
        {
            try
            {
                while (true)
                {
                    ApiMessageReceiverResults result = Read_frame(stream, out byte id, out byte[] payload);
                    if (result == ApiMessageReceiverResults.Link_closed)
                        break;
                    if (result != ApiMessageReceiverResults.Ok)
                        continue;
                    int index = Get_message_index(id);
                    lock (link_lock)
                    {
                        if (link_stream != stream)
                            return;
                        Response_info[index] = Decode(Messages[index], payload);
                        received_count[index]++;
                        Monitor.PulseAll(link_lock);
                    }
                    Message_received?.Invoke(index);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException || exception is UnauthorizedAccessException)
            {
                // A closed port or socket ends the reader the same way as the end of the stream.
            }
            bool lost;
            lock (link_lock)
            {
                lost = link_stream == stream;
                if (lost)
                    link_stream = null;
            }
            if (lost)
                Link_lost?.Invoke(stream);
        }

        #endregion

        #region Send

        /// <summary>
        /// Sends the message's request with its parameter values in table order (no values = an empty
        /// payload). Returns false when no link is open.
        /// </summary>
        public static bool Send(string name, params object[] values)
        {
            Api_message message = Messages[Get_message_index(name)];
            byte[] frame = Build_frame(message.Id, values.Length == 0 ? new byte[0] : Encode(message.Request, values));
            lock (link_lock)
            {
                if (link_stream == null)
                    return false;
                try
                {
                    link_stream.Write(frame, 0, frame.Length);
                    link_stream.Flush();
                    return true;
                }
                catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException || exception is TimeoutException)
                {
                    Manager.Catch_exception(exception, "RobotAPI.Send", 0, name);
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends the request and waits up to time_out ms for the message's next reply; null if none came.
        /// </summary>
        public static ResponseInfoType Request(string name, int time_out, params object[] values)
        {
            int index = Get_message_index(name);
            int count;
            lock (link_lock)
                count = received_count[index];
            if (!Send(name, values))
                return null;
            DateTime end = DateTime.UtcNow.AddMilliseconds(time_out);
            lock (link_lock)
            {
                while (received_count[index] == count)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return null;
                    Monitor.Wait(link_lock, left);
                }
                return Response_info[index];
            }
        }

        #endregion
    }
}
