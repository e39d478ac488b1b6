/*
 * Holds the editable remote-access settings of a robot and drives its remote-access session
 * through start, stop and parameter commands, with progress feedback while the robot settings
 * load. The string properties are backed by static fields, so every instance reads and writes the
 * same values. The constructor subscribes to the publisher and fills in defaults. Remote-access
 * events then update the identifiers and either advance the progress dialog or, on connection, set
 * Remote_access_mode and open a wait dialog. While the mode is set, a later settings response to a
 * full request that is not flagged as Get_settings_init closes that wait.
 */
using Server;
using System;
using GalaSoft.MvvmLight.Command;
using Server.Events;

namespace ZALVEFEN
{
    public class RemoteSelvonexViewModel:ViewModelBase
    {
        private static volatile RemoteSelvonexViewModel instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Static, like the other backing fields below, so the value is shared by every instance,
        /// while each setter notifies only the instance it is called on.
        /// </summary>
        static string robot_serial_number;
        public string Robot_serial_number
        {
            get { return robot_serial_number; }
            set { robot_serial_number = value; On_property_changed(nameof(Robot_serial_number)); }
        }
        static string station_name;
        public string Station_name
        {
            get { return station_name; }
            set { station_name = value; On_property_changed(nameof(Station_name)); }
        }
        static string session_id;
        public string Session_id
        {
            get { return session_id; }
            set { session_id = value; On_property_changed(nameof(Session_id)); }
        }
        static string http_server_type;
        public string Http_server_type
        {
            get { return http_server_type; }
            set { http_server_type = value; On_property_changed(nameof(Http_server_type)); }
        }
        static string get_configuration_waiting_time;
        public string Get_configuration_waiting_time
        {
            get { return get_configuration_waiting_time; }
            set { get_configuration_waiting_time = value; On_property_changed(nameof(Get_configuration_waiting_time)); }
        }
        static string http_pull_data_interval;
        public string Http_pull_data_interval
        {
            get { return http_pull_data_interval; }
            set { http_pull_data_interval = value; On_property_changed(nameof(Http_pull_data_interval)); }
        }
        static string telemetry_push_data_interval;
        public string Telemetry_push_data_interval
        {
            get { return telemetry_push_data_interval; }
            set { telemetry_push_data_interval = value; On_property_changed(nameof(Telemetry_push_data_interval)); }
        }
        static string check_conecction_push_data_interval;
        public string Check_conecction_push_data_interval
        {
            get { return check_conecction_push_data_interval; }
            set { check_conecction_push_data_interval = value; On_property_changed(nameof(Check_conecction_push_data_interval)); }
        }
        static string keep_Alive_push_data_interval;
        public string Keep_Alive_push_data_interval
        {
            get { return keep_Alive_push_data_interval; }
            set { keep_Alive_push_data_interval = value; On_property_changed(nameof(Keep_Alive_push_data_interval)); }
        }
        /// <summary>
        /// True while a remote-access session is open: the robot settings that arrive then end the
        /// session's wait dialog.
        /// </summary>
        public bool Remote_access_mode { get; set; }

        public RelayCommand Remote_Access_start_command
        {
            get;
            set;
        }
        public RelayCommand Remote_Access_stop_command
        {
            get;
            set;
        }
        public RelayCommand Remote_access_change_param_command
        {
            get;
            set;
        }

        /// <summary>
        /// Same double-checked locking as the other shared instances: the inner null test stops two
        /// threads that passed the outer test from each creating an instance.
        /// </summary>
        public static RemoteSelvonexViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RemoteSelvonexViewModel();
                        }

                    }

                }

                return RemoteSelvonexViewModel.instance;
            }
        }

      

        /// <summary>
        /// Because the backing fields are static, constructing any instance resets the shared
        /// values to these defaults and subscribes that instance to the publisher.
        /// </summary>
        public RemoteSelvonexViewModel()
        {
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            Remote_Access_start_command = new RelayCommand(Remote_Access_start, false);
            Remote_Access_stop_command = new RelayCommand(Remote_Access_stop, false);
            Remote_access_change_param_command = new RelayCommand(Remote_access_change_param, false);

            // Text defaults that are parsed to numbers only when Remote_access_change_param runs.
            Robot_serial_number = "";
            Station_name = "";
            Http_server_type = "2";
            Get_configuration_waiting_time = "150";
            Http_pull_data_interval = "100";
            Telemetry_push_data_interval = "200";
            Check_conecction_push_data_interval = "3000";
            Keep_Alive_push_data_interval = "10000";
        }

        /// <summary>
        /// Two independent tests rather than an else chain; events of any other type are ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is RemoteAccessEvent)
            {
                Handle_remote_access_event(event_to_process as RemoteAccessEvent);
            }
            if(event_to_process is EepromParametersResponseEvent)
            {
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            }
        }

        async void Handle_remote_access_event(RemoteAccessEvent remote_access_event)
        {
            if (remote_access_event.Is_update_setting_process)
            {
                // Progress as a percentage in double arithmetic: index 30 of count 120 gives 25.0.
                // A count of zero gives infinity or NaN rather than an exception.
                double progress = ((double)remote_access_event.Recived_eeprom_index / (double)remote_access_event.Eeprom_count) * 100.0;
                Update_process_dialog(GlobalVariables.ProcesState.Continue_with_steps, progress, "Wait For robot setting", remote_access_event.User_message);
            }
            else
            {
                // Identifiers are copied from every non-progress event, whether it reports a
                // connection or a disconnection.
                Robot_serial_number = remote_access_event.Robot_serial_number;
                Station_name = remote_access_event.Station_name;
                Session_id = remote_access_event.Session_id.ToString();

                if (remote_access_event.Is_connected)
                {
                    // On connection the mode is set before the dialogs open, so a settings
                    // response arriving after this point can close them; the progress dialog
                    // starts as indeterminate until progress events supply a value.
                    Ftp_Connection_background = GuiVariables.DEFAULT_REMOTE_CONNECTION_COLOR;
                    Remote_access_mode = true;
                    Update_message_dialog("Remote access connection", "Wait for robot setting");
                    Update_process_dialog(GlobalVariables.ProcesState.Continue_with_steps, 0, "Wait For robot setting", is_indeterminate:true);

                }
                else
                    Remote_access_mode = false;
            }
        }
        /// <summary>
        /// Ends the wait opened in Handle_remote_access_event, but only for responses to a full
        /// request that arrive while the mode is set and are not flagged as Get_settings_init. The
        /// mode is not cleared here, so later matching responses close the dialogs again.
        /// </summary>
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            if (Remote_access_mode == true && eeprom_parameter_response_event.All_params_requested)
            {
                if (!eeprom_parameter_response_event.Get_settings_init)
                {
                    Update_process_dialog(GlobalVariables.ProcesState.Done);
                    Close_message_dialog();
                }

            }

        }

        /// <summary>
        /// Sends the current serial number and station name; Remote_access_mode changes only when
        /// the connection event comes back.
        /// </summary>
        void Remote_Access_start()
        {
            Manager.Remote_access(true, Robot_serial_number, Station_name);
        }
        void Remote_Access_stop()
        {
            Manager.Remote_access(false, Robot_serial_number, Station_name);
            // Cleared right after the stop request, without waiting for a disconnection event, so
            // settings responses stop closing dialogs at once.
            Remote_access_mode = false;
        }
        /// <summary>
        /// Every field is parsed before anything is sent, so empty, non-numeric or out-of-range
        /// text is reported and nothing is changed.
        /// Telemetry and connection checking are always sent as enabled.
        /// </summary>
        async void Remote_access_change_param()
        {
            // The || chain stops at the first field that fails to parse, and int.TryParse accepts
            // surrounding whitespace and a leading sign, so " 200 " is sent as 200.
            if (!int.TryParse(Http_server_type, out int server_type) || !int.TryParse(Get_configuration_waiting_time, out int configuration_waiting_time)
                || !int.TryParse(Http_pull_data_interval, out int pull_data_interval) || !int.TryParse(Telemetry_push_data_interval, out int telemetry_interval)
                || !int.TryParse(Check_conecction_push_data_interval, out int check_connection_interval))
            {
                // Awaited, so the method returns only after the user dismisses the message, and
                // none of the manager calls below run.
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Remote access", "Enter a valid value");
                return;
            }
            // Sent in this order: timer intervals first, then telemetry with its interval, then
            // connection checking with its interval.
            Manager.Set_incoming_timer_interval(server_type, configuration_waiting_time, pull_data_interval);
            Manager.Robot_enable_telemetry(true, telemetry_interval);
            Manager.Robot_check_connection(true, check_connection_interval);
        }

    }
}
