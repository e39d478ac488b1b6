// Stands in for the company's remote server: an HTTP server on 127.0.0.1 that answers the program's
// registration, connection tests, notifications, firmware downloads, history and priority look-ups,
// feedback, remote-access sessions and translations from its data folder (RemoteServerData/), stores received
// feedback and language keys as files, and keeps the clients and the remote-access sessions in memory.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RemoteServerStandIn
{
    public class RemoteServer
    {
        #region State

        private static readonly string[] FEEDBACK_TYPES = { "Comments", "Bug_report", "Questions" };
        private static readonly JsonSerializerOptions INDENTED = new JsonSerializerOptions { WriteIndented = true };

        private readonly string data_folder;
        private readonly string received_folder;
        private readonly object state_lock = new object();
        /// <summary> The notifications each registered client has cleared. </summary>
        private readonly Dictionary<string, HashSet<int>> clients = new Dictionary<string, HashSet<int>>();
        private readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        private int received_count;
        private HttpListener listener;

        private class Session
        {
            public string Robot_serial_number, Station_name;
            public int Http_server_type, Waiting_time_s;
            public DateTime Last_poll;
            public bool Open;
        }

        public int Port { get; private set; }

        public RemoteServer(string data_folder, string received_folder)
        {
            this.data_folder = data_folder;
            this.received_folder = received_folder;
        }

        #endregion

        #region Listening

        /// <summary>
        /// Starts answering on 127.0.0.1 at the port (a free one for 0) and returns the port.
        /// </summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            Task.Run(Serve);
            return port;
        }

        public void Stop()
        {
            listener?.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status;
            byte[] content;
            try
            {
                string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                JsonNode body = null;
                if (context.Request.HasEntityBody)
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = JsonNode.Parse(reader.ReadToEnd());
                (status, content) = Route(context.Request.HttpMethod, path, context.Request.QueryString, body);
            }
            catch (Exception exception)
            {
                (status, content) = Error(500, exception.Message);
            }
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }

        private (int, byte[]) Route(string method, string[] path, System.Collections.Specialized.NameValueCollection query, JsonNode body)
        {
            string request = method + " " + path[0] + (path.Length > 2 ? " " + path[2] : "");
            string item = path.Length > 1 ? path[1] : null;
            switch (request)
            {
                case "POST client_up": return Client_up(body);
                case "GET server_properties": return Ok(Server_properties());
                case "GET notifications": return Notifications(query["client"], false);
                case "POST notifications" when item == "clear": return Notifications(query["client"], true);
                case "GET firmware" when item != null: return Firmware(item);
                case "GET priority": return item == null ? Ok(new JsonObject { ["Service"] = "priority", ["Robots"] = Read("Priority.json").AsArray().Count }) : Priority(item);
                case "GET history": return item == null ? Ok(new JsonObject { ["Service"] = "history" }) : History(item, query["robot_type"]);
                case "POST feedback": return Feedback(body);
                case "POST remote_access" when item == "open": return Open_session(body);
                case "GET remote_access" when int.TryParse(item, out int id): return Poll_session(id, query["wait"]);
                case "POST remote_access close" when int.TryParse(item, out int id): return Close_session(id);
                case "GET translations" when item != null: return Translations(item);
                case "POST language_keys": return Ok(new JsonObject { ["Stored"] = Store("Language_keys", "key", body) });
                default: return Error(404, "No such request: " + method + " /" + string.Join("/", path));
            }
        }

        #endregion

        #region Answers

        private (int, byte[]) Client_up(JsonNode body)
        {
            JsonObject properties = Server_properties();
            lock (state_lock)
            {
                string client_id = (clients.Count + 1) + "-" + body?["Assembly_name"] + "-" + body?["Version"];
                clients[client_id] = new HashSet<int>();
                properties["Client_id"] = client_id;
            }
            return Ok(properties);
        }

        private JsonObject Server_properties()
        {
            return new JsonObject { ["Software_verions_table"] = Read("Releases.json"), ["Tests_type_table"] = Read("Tests.json") };
        }

        /// <summary>
        /// The notifications the client has not cleared; with clear, marks them all cleared.
        /// </summary>
        private (int, byte[]) Notifications(string client_id, bool clear)
        {
            lock (state_lock)
            {
                if (client_id == null || !clients.TryGetValue(client_id, out HashSet<int> cleared))
                    return Error(404, "Unknown client '" + client_id + "'");
                var unread = new JsonArray();
                foreach (JsonNode notification in Read("Notifications.json").AsArray())
                    if (!cleared.Contains((int)notification["Id"]))
                        unread.Add(notification.DeepClone());
                if (clear)
                {
                    foreach (JsonNode notification in unread)
                        cleared.Add((int)notification["Id"]);
                    return Ok(new JsonObject { ["Cleared"] = unread.Count });
                }
                return Ok(unread);
            }
        }

        private (int, byte[]) Firmware(string file_name)
        {
            string path = Path.Combine(data_folder, "Firmware", Path.GetFileName(file_name));
            return File.Exists(path) ? (200, File.ReadAllBytes(path)) : Error(404, "No firmware file " + file_name);
        }

        private (int, byte[]) Priority(string serial_number)
        {
            JsonNode robot = Read("Priority.json").AsArray().FirstOrDefault(r => (string)r["Robot_serial_number"] == serial_number);
            return Ok(new JsonObject { ["Registered"] = robot != null, ["Robot_type"] = (string)robot?["Robot_type"] ?? "Unknown" });
        }

        /// <summary>
        /// The robot's records, none when the server holds no history of it or of it as the model asked for.
        /// </summary>
        private (int, byte[]) History(string serial_number, string robot_type)
        {
            string path = Path.Combine(data_folder, "History", Path.GetFileName(serial_number) + ".json");
            JsonObject answer = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject { ["Robot_type"] = "Unknown", ["History_parameters"] = new JsonArray() };
            if (robot_type != null && robot_type != "Unknown" && robot_type != (string)answer["Robot_type"])
                answer["History_parameters"] = new JsonArray();
            JsonNode reasons = Read("Reasons.json");
            answer["Departure_disable_reasons"] = reasons["Departure_disable_reasons"].DeepClone();
            answer["Near_wire_end_reasons"] = reasons["Near_wire_end_reasons"].DeepClone();
            return Ok(answer);
        }

        /// <summary>
        /// Stores a feedback with a text and a known type, and its log files beside it.
        /// </summary>
        private (int, byte[]) Feedback(JsonNode body)
        {
            string type = (string)body?["Feedback_type"];
            string refusal = string.IsNullOrWhiteSpace((string)body?["Message"]) ? "The feedback has no text." :
                !FEEDBACK_TYPES.Contains(type) ? "Unknown feedback type '" + type + "'." : null;
            if (refusal != null)
                return Ok(new JsonObject { ["Success"] = false, ["Message"] = refusal });
            JsonObject logs = body["Logs"]?.AsObject() ?? new JsonObject();
            body.AsObject().Remove("Logs");
            body["Log_files"] = new JsonArray(logs.Select(log => (JsonNode)log.Key).ToArray());
            string name = Store("Feedback", "feedback", body);
            foreach (KeyValuePair<string, JsonNode> log in logs)
                File.WriteAllBytes(Path.Combine(received_folder, "Feedback", Path.GetFileNameWithoutExtension(name) + "_" + Path.GetFileName(log.Key)), Convert.FromBase64String((string)log.Value));
            return Ok(new JsonObject { ["Success"] = true, ["Message"] = "Thank you for your feedback. It was received as " + Path.GetFileNameWithoutExtension(name) + "." });
        }

        private (int, byte[]) Open_session(JsonNode body)
        {
            lock (state_lock)
            {
                int id = sessions.Count + 1;
                sessions[id] = new Session
                {
                    Robot_serial_number = (string)body?["Robot_serial_number"], Station_name = (string)body?["Station_name"],
                    Http_server_type = (int?)body?["Http_server_type"] ?? 0, Waiting_time_s = (int?)body?["Waiting_time"] ?? 60, Last_poll = DateTime.UtcNow, Open = true
                };
                return Ok(new JsonObject { ["Session_id"] = id });
            }
        }

        /// <summary>
        /// A session not polled within its waiting time has been closed; a poll keeps it open and may set a new waiting time.
        /// </summary>
        private (int, byte[]) Poll_session(int id, string wait)
        {
            lock (state_lock)
            {
                if (!sessions.TryGetValue(id, out Session session))
                    return Error(404, "No session " + id);
                if (session.Open && DateTime.UtcNow - session.Last_poll > TimeSpan.FromSeconds(session.Waiting_time_s))
                    session.Open = false;
                if (session.Open)
                {
                    session.Last_poll = DateTime.UtcNow;
                    if (int.TryParse(wait, out int waiting_time_s))
                        session.Waiting_time_s = waiting_time_s;
                }
                return Ok(new JsonObject { ["Open"] = session.Open });
            }
        }

        private (int, byte[]) Close_session(int id)
        {
            lock (state_lock)
            {
                if (!sessions.TryGetValue(id, out Session session))
                    return Error(404, "No session " + id);
                session.Open = false;
                return Ok(new JsonObject { ["Open"] = false });
            }
        }

        public bool Is_session_open(int id)
        {
            lock (state_lock)
                return sessions.TryGetValue(id, out Session session) && session.Open;
        }

        /// <summary>
        /// The translation rows, each with its text in the language (empty when it has none).
        /// </summary>
        private (int, byte[]) Translations(string language)
        {
            var rows = new JsonArray();
            foreach (JsonNode row in Read("Translations.json").AsArray())
            {
                JsonObject answer = row.DeepClone().AsObject();
                answer.Remove("Translations");
                answer["Translation"] = (string)row["Translations"]?[language] ?? "";
                rows.Add(answer);
            }
            return Ok(rows);
        }

        #endregion

        #region Files

        private JsonNode Read(string file_name)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(data_folder, file_name)));
        }

        /// <summary>
        /// Writes a received item as a numbered JSON file in a folder of the received folder and returns its name.
        /// </summary>
        private string Store(string folder, string prefix, JsonNode item)
        {
            string directory = Path.Combine(received_folder, folder);
            Directory.CreateDirectory(directory);
            string name = prefix + "_" + Interlocked.Increment(ref received_count) + "_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".json";
            File.WriteAllText(Path.Combine(directory, name), item?.ToJsonString(INDENTED) ?? "null");
            return name;
        }

        private static (int, byte[]) Ok(JsonNode answer)
        {
            return (200, Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }

        private static (int, byte[]) Error(int status, string message)
        {
            return (status, Encoding.UTF8.GetBytes(new JsonObject { ["Error"] = message }.ToJsonString()));
        }

        #endregion
    }
}
