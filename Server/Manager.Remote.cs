using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Server.Events;

namespace Server
{
    /// <summary>
    /// The client of the company's remote server (its address in AppSettings.Server_address):
    /// registration and the server's tables, notifications, software updates, feedback, remote
    /// access and translations. Each member answers with the event its callers wait for.
    /// </summary>
    public static partial class Manager
    {
        #region Remote server requests

        public const string SERVER_PROPERTIES_FILE_NAME = "Server properties.json";
        public const string FIRMWARE_FOLDER_NAME = "Firmware";
        public const string NO_SERVER_CONNECTION_MESSAGE = "No connection to the remote server";

        private static readonly HttpClient http_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// How long a request to the remote server may take before it counts as failed.
        /// </summary>
        private const int SERVER_TIMEOUT_MS = 10000;

        /// <summary>
        /// Sends a request (with a JSON body when one is given) and returns the answer's bytes. Throws
        /// when the server cannot be reached, does not answer in time or answers with an error.
        /// </summary>
        private static byte[] Server_request_bytes(HttpMethod method, string path, object body = null, int timeout_ms = 0)
        {
            string address = AppSettings.Instance.Server_address;
            Uri uri = new Uri(new Uri(address.EndsWith("/") ? address : address + "/"), path);
            return Task.Run(async () =>
            {
                using (var cancel = new CancellationTokenSource(timeout_ms > 0 ? timeout_ms : SERVER_TIMEOUT_MS))
                using (var request = new HttpRequestMessage(method, uri))
                {
                    if (body != null)
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    using (HttpResponseMessage response = await http_client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                    {
                        byte[] content = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                            throw new HttpRequestException(path + ": " + (int)response.StatusCode + " " + Encoding.UTF8.GetString(content));
                        return content;
                    }
                }
            }).GetAwaiter().GetResult();
        }

        private static JToken Server_request(HttpMethod method, string path, object body = null, int timeout_ms = 0)
        {
            return JToken.Parse(Encoding.UTF8.GetString(Server_request_bytes(method, path, body, timeout_ms)));
        }

        /// <summary>
        /// The reason of a failed request, for the user.
        /// </summary>
        private static string Describe_failure(Exception exception)
        {
            return exception is OperationCanceledException ? "no answer in time" : exception.GetBaseException().Message;
        }

        #endregion

        #region Registration and server properties

        private static List<GlobalVariables.SoftwareVerions> software_version_table;

        /// <summary>
        /// The id the remote server gave this program when it registered; null before that.
        /// </summary>
        public static string Client_id { get; private set; }

        /// <summary>
        /// True while the remote server cannot be reached and the tables saved from its last answer are used.
        /// </summary>
        public static bool Work_offline { get; private set; }

        // What the program registers with (client_up), kept to register again when that failed.
        private static object client_up_body;

        /// <summary>
        /// Registers the program with the remote server. The server's tables come back as a
        /// ServerPropertiesEvent; once registered, the server's notifications follow
        /// (Check_for_notifications). The saved debug options are published first, so the windows show
        /// them from the start. The translations were read at start (Load_languages_dictionary).
        /// </summary>
        public static void Client_up(GlobalVariables.ProjectType project_type, string assembly_name, string version)
        {
            Publish_debug_options();
            client_up_body = new { Project = project_type.ToString(), Assembly_name = assembly_name, Version = version };
            Task.Run(() =>
            {
                Update_server_properties(Register_client);
                if (Client_id != null)
                    Check_for_notifications();
            });
        }

        /// <summary>
        /// Registers the program (client_up) and keeps the id the server gives it; the server's answer.
        /// </summary>
        private static JToken Register_client()
        {
            JToken answer = Server_request(HttpMethod.Post, "client_up", client_up_body);
            Client_id = (string)answer["Client_id"];
            return answer;
        }

        /// <summary>
        /// The program's id, registering first when it has none (the registration at start failed).
        /// </summary>
        private static string Get_client_id()
        {
            if (Client_id == null)
                Register_client();
            return Client_id ?? "";
        }

        /// <summary>
        /// Tests the connection to the remote server and refreshes its tables; the outcome comes back
        /// as a ServerPropertiesEvent with the steps in Test_connection_messages.
        /// </summary>
        public static void Check_network_connection()
        {
            Task.Run(() => Update_server_properties(() => Server_request(HttpMethod.Get, "server_properties")));
        }

        /// <summary>
        /// The release table of the server's last answer (or of the saved copy when working offline).
        /// </summary>
        public static IEnumerable<GlobalVariables.SoftwareVerions> Get_software_version_table()
        {
            return software_version_table ?? new List<GlobalVariables.SoftwareVerions>();
        }

        /// <summary>
        /// Makes the request, keeps the tables it brings (and a copy of them in the application folder,
        /// for working offline) and publishes the outcome. A changed table is announced as a download first.
        /// </summary>
        private static void Update_server_properties(Func<JToken> request)
        {
            var messages = new StringBuilder("Remote server: " + AppSettings.Instance.Server_address + Environment.NewLine);
            string saved_path = Path.Combine(Application_local_folder_path, SERVER_PROPERTIES_FILE_NAME);
            var answer = new ServerPropertiesEvent();
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                JToken properties = request();
                messages.AppendLine("Connection: OK (" + stopwatch.ElapsedMilliseconds + " ms)");
                string tables = new JObject { ["Software_verions_table"] = properties["Software_verions_table"], ["Tests_type_table"] = properties["Tests_type_table"] }.ToString();
                if (!File.Exists(saved_path) || File.ReadAllText(saved_path) != tables)
                {
                    Publish(new ServerPropertiesEvent { Download_files = true, Is_table_update = true });
                    Directory.CreateDirectory(Application_local_folder_path);
                    File.WriteAllText(saved_path, tables);
                    answer.Download_files = false;
                }
                Work_offline = false;
                Set_tables(answer, JToken.Parse(tables), messages);
                answer.Remote_server_connection = true;
            }
            catch (Exception exception)
            {
                messages.AppendLine("Connection: failed (" + Describe_failure(exception) + ")");
                answer.Remote_server_connection = false;
                answer.Message = NO_SERVER_CONNECTION_MESSAGE;
                Work_offline = File.Exists(saved_path);
                if (Work_offline)
                {
                    messages.AppendLine("Working offline with the tables saved on " + File.GetLastWriteTime(saved_path).ToString("yyyy-MM-dd HH:mm"));
                    Set_tables(answer, JToken.Parse(File.ReadAllText(saved_path)), messages);
                }
            }
            answer.Work_offline = Work_offline;
            answer.Test_connection_messages = messages.ToString();
            Publish(answer);
        }

        private static void Set_tables(ServerPropertiesEvent answer, JToken tables, StringBuilder messages)
        {
            answer.Software_verions_table = tables["Software_verions_table"].ToObject<List<GlobalVariables.SoftwareVerions>>() ?? new List<GlobalVariables.SoftwareVerions>();
            answer.Tests_type_table = tables["Tests_type_table"].ToObject<List<GlobalVariables.TestType>>() ?? new List<GlobalVariables.TestType>();
            software_version_table = answer.Software_verions_table;
            messages.AppendLine("Software release table: " + answer.Software_verions_table.Count + " releases");
            messages.AppendLine("Test tables: " + answer.Tests_type_table.Count + " tests");
        }

        #endregion

        #region Notifications

        private static readonly object notification_lock = new object();
        private static Task notification_task = Task.CompletedTask;

        /// <summary>
        /// Notification requests run one after the other, in the order they were made, so that a check
        /// made right after a clear sees the cleared state.
        /// </summary>
        private static void Queue_notification_request(Action request)
        {
            lock (notification_lock)
                notification_task = notification_task.ContinueWith(previous => request(), TaskScheduler.Default);
        }

        /// <summary>
        /// Publishes a UserNotificationEvent for each notification the server holds that this program
        /// has not cleared yet.
        /// </summary>
        public static void Check_for_notifications()
        {
            Queue_notification_request(() =>
            {
                try
                {
                    foreach (JToken notification in Server_request(HttpMethod.Get, "notifications?client=" + Uri.EscapeDataString(Get_client_id())))
                        Publish(notification.ToObject<UserNotificationEvent>());
                }
                catch (Exception exception)
                {
                    Catch_exception(exception, nameof(Check_for_notifications));
                }
            });
        }

        /// <summary>
        /// Marks the server's notifications as read for this program and empties the list.
        /// </summary>
        public static void Clear_notification()
        {
            Queue_notification_request(() =>
            {
                try
                {
                    Server_request(HttpMethod.Post, "notifications/clear?client=" + Uri.EscapeDataString(Get_client_id()));
                }
                catch (Exception exception)
                {
                    Catch_exception(exception, nameof(Clear_notification));
                }
                Publish(new UserNotificationEvent { Clear = true });
            });
        }

        #endregion

        #region Software update

        /// <summary>
        /// The software of the connected robot, set by the robot link when it has read the robot's
        /// info; null while no robot has been read.
        /// </summary>
        public static GlobalVariables.RobotSoftwareType Connected_robot_software { get; set; }

        /// <summary>
        /// The firmware file of the update that the last check offered, downloaded into the
        /// application folder; null when the check offered none. A burn without a path burns it.
        /// </summary>
        public static string Software_update_file_path { get; private set; }

        /// <summary>
        /// Looks in the server's release table for the newest release for the ESB (or, without one, for
        /// the connected robot's model and ESB) and fetches its firmware file when it is newer than the
        /// robot's software. The answer comes back as a SoftwareUpdatesEvent.
        /// </summary>
        public static void Check_for_software_update(string esb = null)
        {
            Task.Run(() => Publish(Software_update_check(esb)));
        }

        private static SoftwareUpdatesEvent Software_update_check(string esb)
        {
            Software_update_file_path = null;
            GlobalVariables.RobotSoftwareType robot = esb == null ? Connected_robot_software : null;
            if (esb == null && robot == null)
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = "The robot's software version is not known." };
            List<GlobalVariables.SoftwareVerions> table;
            try
            {
                table = Server_request(HttpMethod.Get, "server_properties")["Software_verions_table"].ToObject<List<GlobalVariables.SoftwareVerions>>();
            }
            catch (Exception exception)
            {
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = NO_SERVER_CONNECTION_MESSAGE + ": " + Describe_failure(exception) };
            }
            GlobalVariables.SoftwareVerions newest = table
                .Where(release => robot == null ? release.esb.Contains(esb) : release.Robot_type == robot.Robot_type && release.esb.Contains(robot.Esb))
                .OrderByDescending(release => release.Software_release_id).ThenByDescending(release => release.Software_test_id).FirstOrDefault();
            if (newest == null)
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = "The release table has no software for ESB " + (esb ?? robot.Esb) + "." };

            var answer = new SoftwareUpdatesEvent { Version_name = newest.Software_release_id + "." + newest.Software_test_id };
            // Without a robot to compare with, the newest release is offered.
            answer.Have_update = robot == null || newest.Software_release_id > robot.Software_release_id
                || (newest.Software_release_id == robot.Software_release_id && newest.Software_test_id > robot.Software_test_id);
            if (answer.Have_update)
            {
                try
                {
                    Software_update_file_path = Download_firmware(newest.File_name);
                }
                catch (Exception exception)
                {
                    answer.Check_Fail = true;
                    answer.Have_update = false;
                    answer.Error_message = "The firmware file " + newest.File_name + " could not be downloaded: " + Describe_failure(exception);
                }
            }
            return answer;
        }

        /// <summary>
        /// Downloads a firmware file into the application's firmware folder and returns its path. The
        /// download shows on the remote-server indicator; those notices are published in order from a
        /// background task, as a screen may wait for the check on the thread that shows them.
        /// </summary>
        private static string Download_firmware(string file_name)
        {
            Publish_download_notice(new ServerPropertiesEvent { Download_files = true, Download_files_count = 1 });
            bool success = false;
            try
            {
                byte[] content = Server_request_bytes(HttpMethod.Get, "firmware/" + Uri.EscapeDataString(file_name));
                string folder = Path.Combine(Application_local_folder_path, FIRMWARE_FOLDER_NAME);
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, Path.GetFileName(file_name));
                File.WriteAllBytes(path, content);
                success = true;
                return path;
            }
            finally
            {
                Publish_download_notice(new ServerPropertiesEvent { Download_files = false, Remote_server_connection = success, Work_offline = Work_offline,
                    Message = success ? string.Empty : "The firmware file could not be downloaded" });
            }
        }

        private static readonly object download_notice_lock = new object();
        private static Task download_notice_task = Task.CompletedTask;

        private static void Publish_download_notice(ServerPropertiesEvent notice)
        {
            lock (download_notice_lock)
                download_notice_task = download_notice_task.ContinueWith(previous => Publish(notice), TaskScheduler.Default);
        }

        #endregion

        #region Feedback

        /// <summary>
        /// Sends the feedback (with the application's log files when send_logs is set) to the remote
        /// server, which stores it. The answer comes back as a SendFeedbackResponseEvent.
        /// </summary>
        public static void Send_Feedback(string subject, string html_message, bool send_logs, string feedback_type)
        {
            Task.Run(() =>
            {
                SendFeedbackResponseEvent answer;
                try
                {
                    var logs = new Dictionary<string, string>();
                    if (send_logs && Directory.Exists(Application_local_folder_path))
                        foreach (string path in Directory.GetFiles(Application_local_folder_path, "*.log"))
                            logs[Path.GetFileName(path)] = Convert.ToBase64String(File.ReadAllBytes(path));
                    answer = Server_request(HttpMethod.Post, "feedback", new { Client_id, Subject = subject, Message = html_message, Feedback_type = feedback_type, Logs = logs })
                        .ToObject<SendFeedbackResponseEvent>();
                }
                catch (Exception exception)
                {
                    answer = new SendFeedbackResponseEvent { Success = false, Message = NO_SERVER_CONNECTION_MESSAGE + ": " + Describe_failure(exception) };
                }
                Publish(answer);
            });
        }

        /// <summary>
        /// True for a plain address "name@domain.tld" (no display name, a dot in the domain).
        /// </summary>
        public static bool Validate_Email_address(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                var address = new MailAddress(email);
                return address.Address == email.Trim() && address.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        #region Remote access

        private static readonly object remote_access_lock = new object();
        private static Timer remote_access_timer;
        private static RemoteAccessEvent remote_access_session;
        private static int remote_access_polling;

        /// <summary> The kind of HTTP server the session is held on, sent when a session opens. </summary>
        public static int Http_server_type { get; private set; } = 2;
        /// <summary> The seconds without a poll after which the server closes the session. </summary>
        public static int Get_configuration_waiting_time { get; private set; } = 150;
        /// <summary> The milliseconds between two polls of the open session. </summary>
        public static int Http_pull_data_interval { get; private set; } = 100;

        /// <summary>
        /// Opens (start) or closes a remote-access session for the robot on the remote server. While it
        /// is open the session is polled; the state comes back as a RemoteAccessEvent, also when the
        /// server closes the session or cannot be reached.
        /// </summary>
        public static void Remote_access(bool start, string robot_serial_number, string station_name)
        {
            Task.Run(() =>
            {
                lock (remote_access_lock)
                {
                    if (remote_access_session != null)
                        Close_remote_access_session();
                    if (!start)
                        return;
                    try
                    {
                        JToken answer = Server_request(HttpMethod.Post, "remote_access/open", new
                        {
                            Robot_serial_number = robot_serial_number, Station_name = station_name, Http_server_type, Waiting_time = Get_configuration_waiting_time
                        });
                        remote_access_session = new RemoteAccessEvent
                        {
                            Is_connected = true, Session_id = (int)answer["Session_id"], Robot_serial_number = robot_serial_number, Station_name = station_name
                        };
                        remote_access_timer = new Timer(Poll_remote_access, null, Http_pull_data_interval, Http_pull_data_interval);
                        Publish(remote_access_session);
                        if (Robot_info.Robot_type != GlobalVariables.RobotType.Unknown)
                            Read_settings_for_remote_access(remote_access_session);
                    }
                    catch (Exception exception)
                    {
                        Publish(new RemoteAccessEvent
                        {
                            Robot_serial_number = robot_serial_number, Station_name = station_name, User_message = NO_SERVER_CONNECTION_MESSAGE + ": " + Describe_failure(exception)
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Reads the connected robot's settings for the session, publishing the progress as
        /// RemoteAccessEvent (Is_update_setting_process) and the values as EepromParametersResponseEvent.
        /// </summary>
        private static void Read_settings_for_remote_access(RemoteAccessEvent session)
        {
            int count = eeprom_parameters_count;
            Robot_enable_get_settings(asked => Publish(new RemoteAccessEvent
            {
                Is_update_setting_process = true, Is_connected = true, Recived_eeprom_index = asked, Eeprom_count = count, Session_id = session.Session_id,
                Robot_serial_number = session.Robot_serial_number, Station_name = session.Station_name, User_message = asked + " of " + count + " settings read"
            }));
        }

        /// <summary>
        /// Sets the server type and waiting time of the next session and the poll interval, which
        /// applies at once to an open session.
        /// </summary>
        public static void Set_incoming_timer_interval(int http_server_type, int get_configuration_waiting_time, int http_pull_data_interval)
        {
            lock (remote_access_lock)
            {
                Http_server_type = http_server_type;
                Get_configuration_waiting_time = get_configuration_waiting_time;
                Http_pull_data_interval = Math.Max(10, http_pull_data_interval);
                remote_access_timer?.Change(Http_pull_data_interval, Http_pull_data_interval);
            }
        }

        /// <summary>
        /// Ends the open session (called under remote_access_lock): stops the polls, tells the server
        /// unless it closed the session itself, and publishes the closed state.
        /// </summary>
        private static void Close_remote_access_session(string reason = null)
        {
            RemoteAccessEvent session = remote_access_session;
            remote_access_session = null;
            remote_access_timer?.Dispose();
            remote_access_timer = null;
            if (reason == null)
            {
                try
                {
                    Server_request(HttpMethod.Post, "remote_access/" + session.Session_id + "/close");
                    reason = "The remote-access session was closed.";
                }
                catch (Exception exception)
                {
                    reason = NO_SERVER_CONNECTION_MESSAGE + ": " + Describe_failure(exception);
                }
            }
            Publish(new RemoteAccessEvent
            {
                Session_id = session.Session_id, Robot_serial_number = session.Robot_serial_number, Station_name = session.Station_name, User_message = reason
            });
        }

        private static void Poll_remote_access(object state)
        {
            if (Interlocked.Exchange(ref remote_access_polling, 1) == 1)
                return;
            try
            {
                RemoteAccessEvent session = remote_access_session;
                if (session == null)
                    return;
                string reason = null;
                try
                {
                    if (!(bool)Server_request(HttpMethod.Get, "remote_access/" + session.Session_id + "?wait=" + Get_configuration_waiting_time)["Open"])
                        reason = "The remote server closed the session.";
                }
                catch (Exception exception)
                {
                    reason = NO_SERVER_CONNECTION_MESSAGE + ": " + Describe_failure(exception);
                }
                if (reason != null)
                    lock (remote_access_lock)
                        if (remote_access_session == session)
                            Close_remote_access_session(reason);
            }
            finally
            {
                remote_access_polling = 0;
            }
        }

        #endregion

        #region Languages

        /// <summary>
        /// Reads the translations of the language, saves it as the selected language and publishes a
        /// SelectedLanguageChangedEvent.
        /// </summary>
        public static void Select_language(GlobalVariables.LanguagesType language)
        {
            Task.Run(() =>
            {
                Load_languages_dictionary(language);
                GlobalVariables.Selected_language = language;
                AppSettings.Instance.Language = language.ToString();
                AppSettings.Instance.Save();
                Publish(new SelectedLanguageChangedEvent());
            });
        }

        /// <summary>
        /// Replaces Languages_dictionary with the server's translation rows and their texts in the
        /// language; leaves it as it is when the server cannot be reached. The program calls it at start,
        /// before the main window converts its texts.
        /// </summary>
        public static void Load_languages_dictionary(GlobalVariables.LanguagesType language)
        {
            try
            {
                var dictionary = new Dictionary<GlobalVariables.TranslationRowType, string>();
                foreach (JToken row in Server_request(HttpMethod.Get, "translations/" + language))
                    dictionary[row.ToObject<GlobalVariables.TranslationRowType>()] = (string)row["Translation"] ?? string.Empty;
                GlobalVariables.Languages_dictionary = dictionary;
            }
            catch (Exception exception)
            {
                Catch_exception(exception, nameof(Load_languages_dictionary), 0, language.ToString());
            }
        }

        /// <summary>
        /// Sends a new text (or a known one shown with a new layout) to the server for translation. The
        /// row also takes the place of the known row in Languages_dictionary, so it is sent only once.
        /// </summary>
        public static void Add_language_key(GlobalVariables.TranslationRowType row)
        {
            Dictionary<GlobalVariables.TranslationRowType, string> dictionary = GlobalVariables.Languages_dictionary;
            if (dictionary != null)
            {
                GlobalVariables.TranslationRowType known = dictionary.Keys.FirstOrDefault(key => key.Source_string == row.Source_string && key.Controller_name == row.Controller_name);
                string translation = string.Empty;
                if (known != null)
                {
                    translation = dictionary[known];
                    if (row.Row_id < 0)
                        row.Row_id = known.Row_id;
                    dictionary.Remove(known);
                }
                dictionary[row] = translation;
            }
            Task.Run(() =>
            {
                try
                {
                    Server_request(HttpMethod.Post, "language_keys", row);
                }
                catch (Exception exception)
                {
                    Catch_exception(exception, nameof(Add_language_key), 0, row.Source_string);
                }
            });
        }

        #endregion

        #region Local settings

        public static GlobalVariables.DealerInfoType Get_dealer_info()
        {
            AppSettings settings = AppSettings.Instance;
            return new GlobalVariables.DealerInfoType
            {
                Logo_image_path = settings.Dealer_logo_image_path, Company_name = settings.Dealer_company_name, State = settings.Dealer_state
            };
        }

        public static void Set_dealer_info(GlobalVariables.DealerDetails detail, string value)
        {
            AppSettings settings = AppSettings.Instance;
            switch (detail)
            {
                case GlobalVariables.DealerDetails.Logo_image_path: settings.Dealer_logo_image_path = value; break;
                case GlobalVariables.DealerDetails.Company_name: settings.Dealer_company_name = value; break;
                case GlobalVariables.DealerDetails.State: settings.Dealer_state = value; break;
            }
            settings.Save();
        }

        public static GlobalVariables.ServerSettingsType Get_server_settings()
        {
            AppSettings settings = AppSettings.Instance;
            return new GlobalVariables.ServerSettingsType { Server_address = settings.Server_address, time_format_twelve_hours = settings.Time_format_twelve_hours };
        }

        #endregion
    }
}
