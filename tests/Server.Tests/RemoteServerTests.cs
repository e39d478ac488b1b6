/*
 * Covers Manager's remote-server features: registration, connection test, history, notifications,
 * software update, feedback, remote access, languages and local settings. Each call runs inside
 * Collect, which subscribes to the publisher first and then polls the received events every 20 ms
 * until a condition holds. Wait_for narrows that to the first matching event of one type. Files
 * the server stores are read under the test folder's Received subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RemoteServerStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Drives Manager's remote-server members as the view models do, against the remote server
    /// stand-in started on a free port, with the application folder in a temporary folder.
    /// </summary>
    [Collection("Manager state")]
    public class RemoteServerTests : Robot_link_test_base
    {
        private readonly string data_folder = Path.Combine(AppContext.BaseDirectory, "RemoteServerData");
        private readonly RemoteServer server;

        public RemoteServerTests()
        {
            // The server is kept so tests can stop it or ask about its sessions.
            server = Start_remote_server();
        }

        #region Helpers

        /// <summary>
        /// Runs the action and returns the events published until the list satisfies done (at most WAIT_MS).
        /// </summary>
        private static List<BaseEventArgs> Collect(Action action, Func<List<BaseEventArgs>, bool> done)
        {
            var received = new List<BaseEventArgs>();
            // Events can be published from other threads, so the handler and the polling loop both
            // lock the list. The copy is returned so no reads overlap later adds.
            EventHandler<BaseEventArgs> handler = (sender, e) => { lock (received) received.Add(e); };
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                // The handler is attached before the action runs, so events raised during the
                // action itself are caught.
                action();
                // Only sleep time is counted, so the real wait can run a little past WAIT_MS.
                for (int waited = 0; waited < WAIT_MS; waited += 20)
                {
                    lock (received)
                        if (done(received))
                            return received.ToList();
                    Thread.Sleep(20);
                }
                throw new TimeoutException("The expected events did not come within " + WAIT_MS + " ms");
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
            }
        }

        private static T Wait_for<T>(Action action, Func<T, bool> match = null) where T : BaseEventArgs
        {
            Func<BaseEventArgs, bool> matches = e => e is T t && (match == null || match(t));
            // Collect stops at the first moment any event matches. First then returns the earliest
            // match, and later events are not seen.
            return (T)Collect(action, events => events.Any(matches)).First(matches);
        }

        private static ServerPropertiesEvent Connection_answer(Action action)
        {
            // The final answer of a connection step is the ServerPropertiesEvent that has
            // Remote_server_connection set. Progress events of the same type leave it null.
            return Wait_for<ServerPropertiesEvent>(action, e => e.Remote_server_connection != null);
        }

        private string[] Received_files(string kind)
        {
            string path = Path.Combine(folder, "Received", kind);
            // A missing folder counts as no files, so a refused request can be asserted empty.
            return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
        }

        #endregion

        #region Registration and connection

        [Fact]
        public void Registration_brings_the_tables_and_the_translations()
        {
            ServerPropertiesEvent answer = Connection_answer(() => Manager.Client_up(ProjectType.ZalvefenApp, "ZALVEFEN", "Zalvefen VDebug"));

            Assert.True(answer.Remote_server_connection);
            Assert.False(answer.Work_offline);
            Assert.Contains(answer.Software_verions_table, release => release.Robot_type == RobotType.RS && release.esb.Contains("ESB-RS-02"));
            Assert.Contains(answer.Tests_type_table, test => test.Test_group == TestGroupType.Calibration && test.Indication_id == 1);
            // Manager keeps the received release table, so its count matches the event's table.
            Assert.Equal(answer.Software_verions_table.Count, Manager.Get_software_version_table().Count());
            Assert.NotNull(Manager.Client_id);
        }

        [Fact]
        public void Connection_test_reports_its_steps_and_a_new_table_once()
        {
            // The first test collects every event so the download step is visible. By the second
            // test the table is already there, so Download_files stays null and the message is
            // empty.
            List<BaseEventArgs> first = Collect(Manager.Check_network_connection, events => events.OfType<ServerPropertiesEvent>().Any(e => e.Remote_server_connection != null));
            ServerPropertiesEvent second = Connection_answer(Manager.Check_network_connection);

            Assert.Contains(first.OfType<ServerPropertiesEvent>(), e => e.Download_files == true && e.Is_table_update);
            Assert.Contains("Connection: OK", second.Test_connection_messages);
            Assert.Contains("Software release table: 5 releases", second.Test_connection_messages);
            Assert.Null(second.Download_files);
            Assert.Equal(string.Empty, second.Message);
        }

        [Fact]
        public void Stopped_server_gives_no_connection_offline_tables_and_a_history_timeout()
        {
            // A successful check first leaves a saved server-properties file in the application
            // folder, which the stopped server's check falls back on.
            Connection_answer(Manager.Check_network_connection);
            server.Stop();

            ServerPropertiesEvent offline = Connection_answer(Manager.Check_network_connection);
            Assert.False(offline.Remote_server_connection);
            Assert.True(offline.Work_offline);
            Assert.True(Manager.Work_offline);
            Assert.NotEmpty(offline.Software_verions_table);
            Assert.Contains("Connection: failed", offline.Test_connection_messages);

            // Once the saved file is deleted there is nothing to fall back on: no offline mode, no
            // table, and the no-connection message.
            File.Delete(Path.Combine(Manager.Application_local_folder_path, Manager.SERVER_PROPERTIES_FILE_NAME));
            ServerPropertiesEvent unreachable = Connection_answer(Manager.Check_network_connection);
            Assert.False(unreachable.Work_offline);
            Assert.Null(unreachable.Software_verions_table);
            Assert.Equal(Manager.NO_SERVER_CONNECTION_MESSAGE, unreachable.Message);

            Assert.False(Manager.Check_history_data_connection());
            Assert.False(Manager.Check_priority_connection());
            // Even without a server, Get_history_data publishes an answer, flagged
            // Timeout_expired.
            RobotHistoryEvent history = Wait_for<RobotHistoryEvent>(() => Manager.Get_history_data("RS1908072020", RobotType.RS));
            Assert.True(history.Data_history_api.Timeout_expired);
        }

        #endregion

        #region History and priority

        [Fact]
        public void History_arrives_for_a_known_serial_and_not_for_an_unknown_one()
        {
            Assert.True(Manager.Check_history_data_connection());
            Assert.True(Manager.Check_priority_connection());
            Assert.Equal(RobotType.RS, Manager.Check_robot_type_vs_priority("RS1908072020"));
            Assert.True(Manager.Check_robot_serial_vs_priority("RS1908072020"));

            RobotHistoryEvent known = Wait_for<RobotHistoryEvent>(() => Manager.Get_history_data("RS1908072020", RobotType.RS));
            Assert.True(known.Valid_robot);
            Assert.False(known.Data_history_api.Timeout_expired);
            Assert.True(known.Data_history_api.Robot_data_exist);
            Assert.Equal(RobotType.RS, known.Data_history_api.Robot_type);
            Assert.Equal(3, known.Data_history_api.History_parameters.Count);
            Assert.NotEmpty(known.Data_history_api.Departure_disable_reasons);
            // The test treats the lowest Sort_id as the newest operation.
            var newest = known.Data_history_api.History_parameters.OrderBy(operation => operation.Sort_id).First();
            Assert.Equal("1043", newest.Operation_id_number);
            Assert.Equal(new DateTime(2026, 12, 10, 9, 30, 0), newest.Operation_start_time_date_time);
            Assert.Equal("02:15", newest.Mowing_duration);

            // An unknown serial still gets an answer from the server, so there is no timeout, only
            // no data.
            Assert.Equal(RobotType.Unknown, Manager.Check_robot_type_vs_priority("RS0000000000"));
            Assert.False(Manager.Check_robot_serial_vs_priority("RS0000000000"));
            RobotHistoryEvent unknown = Wait_for<RobotHistoryEvent>(() => Manager.Get_history_data("RS0000000000", RobotType.Unknown));
            Assert.False(unknown.Data_history_api.Timeout_expired);
            Assert.False(unknown.Data_history_api.Robot_data_exist);
        }

        [Fact]
        public void History_asked_for_another_model_has_no_data()
        {
            // A serial of another model asked for as RS finds no data, though the server answers.
            RobotHistoryEvent answer = Wait_for<RobotHistoryEvent>(() => Manager.Get_history_data("RC2001150001", RobotType.RS));

            Assert.False(answer.Data_history_api.Robot_data_exist);
            Assert.False(answer.Data_history_api.Timeout_expired);
        }

        #endregion

        #region Notifications

        [Fact]
        public void Notifications_arrive_at_registration_until_they_are_cleared()
        {
            // As the main window at start: registering alone brings the server's notifications.
            List<BaseEventArgs> first = Collect(() => Manager.Client_up(ProjectType.ZalvefenApp, "ZALVEFEN", "1"), events => events.OfType<UserNotificationEvent>().Count() == 3);
            // Three notifications come at registration. One of them is a system failure whose
            // other messages are empty.
            var notifications = first.OfType<UserNotificationEvent>().ToList();
            Assert.Contains(notifications, n => n.Notification_command_message == "Burn.");
            Assert.Contains(notifications, n => n.Robot_system_failure != string.Empty && n.Notification_message == string.Empty && n.Robot_message == string.Empty);

            // The requests run in order, so whatever the second check publishes comes before the last clear.
            List<BaseEventArgs> after = Collect(() => { Manager.Clear_notification(); Manager.Check_for_notifications(); Manager.Clear_notification(); },
                events => events.OfType<UserNotificationEvent>().Count(e => e.Clear) == 2);
            // Every event here is a clear, so the check between the clears sends no notification
            // again.
            Assert.All(after.OfType<UserNotificationEvent>(), e => Assert.True(e.Clear));
        }

        #endregion

        #region Software update

        [Fact]
        public void Update_is_offered_when_the_release_table_holds_a_newer_version()
        {
            // The robot runs 61000.2 on ESB-RS-02. The table's 61200.1 is newer, so an update is
            // offered and its file is downloaded.
            Manager.Connected_robot_software = new RobotSoftwareType { Robot_type = RobotType.RS, Esb = "ESB-RS-02", Software_release_id = 61000, Software_test_id = 2 };

            SoftwareUpdatesEvent answer = Wait_for<SoftwareUpdatesEvent>(() => Manager.Check_for_software_update());

            Assert.False(answer.Check_Fail);
            Assert.True(answer.Have_update);
            Assert.Equal("61200.1", answer.Version_name);
            Assert.Equal(File.ReadAllBytes(Path.Combine(data_folder, "Firmware", "RS_61200_1.mot")), File.ReadAllBytes(Manager.Software_update_file_path));
        }

        [Fact]
        public void Update_check_compares_versions_and_finds_the_esb()
        {
            // Already at 61200.1, no update is offered and no file path is set.
            Manager.Connected_robot_software = new RobotSoftwareType { Robot_type = RobotType.RS, Esb = "ESB-RS-02", Software_release_id = 61200, Software_test_id = 1 };
            SoftwareUpdatesEvent up_to_date = Wait_for<SoftwareUpdatesEvent>(() => Manager.Check_for_software_update());
            Assert.False(up_to_date.Check_Fail);
            Assert.False(up_to_date.Have_update);
            Assert.Null(Manager.Software_update_file_path);

            // An ESB chosen by the user (no robot connected) gets the newest release that runs on it.
            SoftwareUpdatesEvent chosen = Wait_for<SoftwareUpdatesEvent>(() => Manager.Check_for_software_update("ESB-RS-01"));
            Assert.True(chosen.Have_update);
            Assert.Equal("61000.2", chosen.Version_name);
            Assert.EndsWith("RS_61000_2.mot", Manager.Software_update_file_path);

            // An ESB that is not in the table fails the check, and the message names that ESB.
            SoftwareUpdatesEvent unknown = Wait_for<SoftwareUpdatesEvent>(() => Manager.Check_for_software_update("ESB-XX-99"));
            Assert.True(unknown.Check_Fail);
            Assert.Contains("ESB-XX-99", unknown.Error_message);
        }

        #endregion

        #region Feedback

        [Fact]
        public void Feedback_is_stored_by_the_server_with_the_logs()
        {
            // With the third argument true, this Exceptions.log goes with the feedback. The server
            // stores it under a name ending _Exceptions.log, with the text unchanged.
            File.WriteAllText(Path.Combine(Manager.Application_local_folder_path, "Exceptions.log"), "an exception");

            SendFeedbackResponseEvent answer = Wait_for<SendFeedbackResponseEvent>(() =>
                Manager.Send_Feedback("ZalveFen Automatic Bug_report", "First name: Ann</br>Feedback: the left wheel squeaks", true, "Bug_report"));

            Assert.True(answer.Success);
            string[] stored = Received_files("Feedback");
            Assert.Contains(stored, path => path.EndsWith(".json") && File.ReadAllText(path).Contains("the left wheel squeaks"));
            Assert.Contains(stored, path => path.EndsWith("_Exceptions.log") && File.ReadAllText(path) == "an exception");
        }

        [Fact]
        public void Feedback_without_a_type_is_refused()
        {
            // An empty type is refused with a message about the type, and nothing is stored.
            SendFeedbackResponseEvent answer = Wait_for<SendFeedbackResponseEvent>(() => Manager.Send_Feedback("ZalveFen Automatic ", "Feedback: hello", false, ""));

            Assert.False(answer.Success);
            Assert.Contains("type", answer.Message);
            Assert.Empty(Received_files("Feedback"));
        }

        [Fact]
        public void Email_address_is_validated()
        {
            // The address needs an @ and a dotted domain. The display-name form and an empty
            // string are refused.
            Assert.True(Manager.Validate_Email_address("ann.lee@example.com"));
            Assert.False(Manager.Validate_Email_address("ann.lee@example"));
            Assert.False(Manager.Validate_Email_address("Ann <ann.lee@example.com>"));
            Assert.False(Manager.Validate_Email_address("ann.lee.example.com"));
            Assert.False(Manager.Validate_Email_address(""));
        }

        #endregion

        #region Remote access

        [Fact]
        public void Remote_access_session_opens_and_closes()
        {
            // The same interval settings are used by the other tests whose sessions stay open
            // until closed.
            Manager.Set_incoming_timer_interval(2, 150, 50);

            RemoteAccessEvent opened = Wait_for<RemoteAccessEvent>(() => Manager.Remote_access(true, "RS1908072020", "Station 1"));
            Assert.True(opened.Is_connected);
            Assert.Equal("RS1908072020", opened.Robot_serial_number);
            // The server's own session list confirms the session is open, and later closed under
            // the same id.
            Assert.True(server.Is_session_open(opened.Session_id));

            RemoteAccessEvent closed = Wait_for<RemoteAccessEvent>(() => Manager.Remote_access(false, "RS1908072020", "Station 1"));
            Assert.False(closed.Is_connected);
            Assert.Equal(opened.Session_id, closed.Session_id);
            Assert.False(server.Is_session_open(opened.Session_id));
        }

        [Fact]
        public void Remote_access_session_with_a_robot_reads_its_settings()
        {
            Connect_over_tcp(RobotType.RS);
            Manager.Set_incoming_timer_interval(2, 150, 50);

            // With a robot connected, opening the session reads the robot's settings. Progress
            // events count up to the number of EEPROM parameter names.
            List<BaseEventArgs> received = Collect(() => Manager.Remote_access(true, "RS1908072020", "Station 1"),
                events => events.OfType<EepromParametersResponseEvent>().Any(e => e.All_params_requested));
            List<RemoteAccessEvent> progress = received.OfType<RemoteAccessEvent>().Where(e => e.Is_update_setting_process).ToList();
            Assert.Equal(Manager.Get_robot_eeprom_param_names().Count, progress.Last().Recived_eeprom_index);
            Assert.Equal(progress.Last().Eeprom_count, progress.Last().Recived_eeprom_index);
            Assert.True(received.OfType<EepromParametersResponseEvent>().Single(e => e.All_params_requested).All_params_returned);
            // The session is closed so it does not outlive the test.
            Wait_for<RemoteAccessEvent>(() => Manager.Remote_access(false, "RS1908072020", "Station 1"), e => !e.Is_connected);
        }

        [Fact]
        public void Remote_access_session_ends_when_the_server_closes_it_or_goes_away()
        {
            // Polled less often than its waiting time allows, the session is closed by the server.
            Manager.Set_incoming_timer_interval(2, 1, 1500);
            RemoteAccessEvent expiring = Wait_for<RemoteAccessEvent>(() => Manager.Remote_access(true, "RC2001150001", "Station 2"));
            // The empty action only waits: the server itself closes the session, and the closing
            // event keeps the same id.
            RemoteAccessEvent expired = Wait_for<RemoteAccessEvent>(() => { }, e => !e.Is_connected);
            Assert.Equal(expiring.Session_id, expired.Session_id);
            Assert.Contains("closed the session", expired.User_message);

            Manager.Set_incoming_timer_interval(2, 150, 50);
            Wait_for<RemoteAccessEvent>(() => Manager.Remote_access(true, "RC2001150001", "Station 2"), e => e.Is_connected);
            // Stopping the server is the action here. Losing it ends the session with the
            // no-connection message.
            RemoteAccessEvent lost = Wait_for<RemoteAccessEvent>(server.Stop, e => !e.Is_connected);
            Assert.Contains(Manager.NO_SERVER_CONNECTION_MESSAGE, lost.User_message);
        }

        #endregion

        #region Languages and local settings

        [Fact]
        public void Start_reads_the_saved_language_s_translations_before_the_window_is_built()
        {
            Selected_language = LanguagesType.German;
            // The dictionary is cleared first, so the lookup proves Load_languages_dictionary
            // filled it.
            Languages_dictionary = null;

            Manager.Load_languages_dictionary(Selected_language);

            TranslationRowType row = Languages_dictionary.Keys.First(key => key.Source_string == "Robot history");
            Assert.Equal("Roboterverlauf", Languages_dictionary[row]);
        }

        [Fact]
        public void Selected_language_is_saved_with_its_translations()
        {
            // Selecting a language writes it to the settings file as "German" and loads its
            // translations.
            Wait_for<SelectedLanguageChangedEvent>(() => Manager.Select_language(LanguagesType.German));

            Assert.Equal(LanguagesType.German, Selected_language);
            Assert.Contains("\"German\"", File.ReadAllText(Path.Combine(Manager.Application_local_folder_path, AppSettings.SETTINGS_FILE_NAME)));
            TranslationRowType row = Languages_dictionary.Keys.First(key => key.Source_string == "Robot history");
            Assert.Equal("Roboterverlauf", Languages_dictionary[row]);
        }

        [Fact]
        public void New_language_key_reaches_the_server()
        {
            Wait_for<SelectedLanguageChangedEvent>(() => Manager.Select_language(LanguagesType.German));

            Manager.Add_language_key(new TranslationRowType("Robot tests", "Robot_tests_title", 0, "Bold", "DIN", "Normal", "Normal", 15, -1, false));

            // No event marks the upload, so the test polls the server's Language_keys folder until
            // a file appears or WAIT_MS passes.
            for (int waited = 0; waited < WAIT_MS && Received_files("Language_keys").Length == 0; waited += 20)
                Thread.Sleep(20);
            Assert.Contains("Robot_tests_title", File.ReadAllText(Assert.Single(Received_files("Language_keys"))));
            Assert.Contains(Languages_dictionary.Keys, key => key.Source_string == "Robot tests");
        }

        [Fact]
        public void Known_language_key_with_a_new_layout_keeps_its_row_and_translation()
        {
            Wait_for<SelectedLanguageChangedEvent>(() => Manager.Select_language(LanguagesType.German));

            // A source string that already exists keeps a single row with its row id and
            // translation. Only the layout changes, with the font size now 16.
            Manager.Add_language_key(new TranslationRowType("Robot history", "Robot_history_title", 0, "Bold", "DIN", "Normal", "Normal", 16, -1, true));

            TranslationRowType row = Assert.Single(Languages_dictionary.Keys, key => key.Source_string == "Robot history");
            Assert.Equal(16, row.Font_size);
            Assert.Equal(1, row.Row_id);
            Assert.Equal("Roboterverlauf", Languages_dictionary[row]);
        }

        [Fact]
        public void Dealer_and_server_settings_come_from_the_local_settings()
        {
            Manager.Set_dealer_info(DealerDetails.Logo_image_path, @"C:\Dealer\logo.png");
            // Dealer info is saved to the settings file, and the AppSettings flag comes back
            // through Get_server_settings.
            AppSettings.Instance.Time_format_twelve_hours = true;

            Assert.Equal(@"C:\Dealer\logo.png", Manager.Get_dealer_info().Logo_image_path);
            Assert.Contains("logo.png", File.ReadAllText(Path.Combine(Manager.Application_local_folder_path, AppSettings.SETTINGS_FILE_NAME)));
            Assert.True(Manager.Get_server_settings().time_format_twelve_hours);
        }

        #endregion
    }
}
