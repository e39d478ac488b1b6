/*
 * Keeps the screen state for two device logs, operation events and battery run time, along with
 * their erase commands, behind one lazily created shared instance. The constructor subscribes to
 * the publisher's custom event, and Process_event_core sends settings responses and log responses
 * to their handlers. A settings response reporting that all parameters came back shows the log
 * area and requests the log data. A log response then stores each table it carries, sizes that
 * table's columns and shows it. The private flag Operation_log_data_exist links the two handlers:
 * once a log has arrived, every later settings response is acted on, not only responses to full
 * requests.
 */
using Server;
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Server.Events;

namespace ZALVEFEN
{
    public class OperationLogViewModel : ViewModelBase
    {
        public RelayCommand Erase_events_data_command
        {
            get;
            set;
        }
        public RelayCommand Erase_battery_data_command
        {
            get;
            set;
        }

        /// <summary>
        /// Volatile so that a thread reading Instance outside the lock sees a fully published
        /// reference; lockObj serializes only the first creation.
        /// </summary>
        private static volatile OperationLogViewModel instance;
        private static readonly object lockObj = new object();

        private DataTable operation_events_log_table;
        private DataTable battery_run_time_log_table;
        /// <summary>
        /// Total width shared evenly among a table's columns to give each table's per-column
        /// maximum width.
        /// </summary>
        public const int MAX_SCREEN_WIDTH = 1125;
        private Visibility operation_events_log_visibility;
        private Visibility battery_run_time_log_visibility;
        private Visibility table_visibility;
        private CultureInfo time_format;
        private int column_operations_max_width;
        private int column_battery_max_width;

        private Visibility waiting_for_settings_visibility;
        private Visibility operation_log_visibility;
        /// <summary>
        /// Written by Handle_operation_log_response_event when at least one log table arrived, and
        /// read by Handle_eeprom_parameters_response_event to decide whether responses to partial
        /// requests still matter.
        /// </summary>
        private bool Operation_log_data_exist;

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static OperationLogViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new OperationLogViewModel();
                        }
                    }
                }

                return OperationLogViewModel.instance;
            }
        }

        public DataTable Operation_events_log_table
        {
            get { return operation_events_log_table; }
            // A null assignment is ignored without notification, so the previously bound table
            // stays in place; the same rule holds for the battery table below.
            set { if (value != null) { operation_events_log_table = value; On_property_changed(nameof(Operation_events_log_table)); } }
        }
        public DataTable Battery_run_time_log_table
        {
            get { return battery_run_time_log_table; }
            set { if (value != null) { battery_run_time_log_table = value; On_property_changed(nameof(Battery_run_time_log_table)); } }

        }
        public Visibility Operation_events_log_visibility
        {
            get { return operation_events_log_visibility; }
            set { operation_events_log_visibility = value; On_property_changed(nameof(Operation_events_log_visibility)); }
        }
        public Visibility Battery_run_time_log_visibility
        {
            get { return battery_run_time_log_visibility; }
            set { battery_run_time_log_visibility = value; On_property_changed(nameof(Battery_run_time_log_visibility)); }
        }
        public Visibility Table_visibility
        {
            get { return table_visibility; }
            set { table_visibility = value; On_property_changed(nameof(Table_visibility)); }
        }
        public CultureInfo Time_format
        {
            get { return time_format; }
            set { time_format = value; On_property_changed(nameof(Time_format)); }
        }
        public int Column_operations_max_width
        {
            get { return column_operations_max_width; }
            set { column_operations_max_width = value; On_property_changed(nameof(Column_operations_max_width)); }
        }
        public int Column_battery_max_width
        {
            get { return column_battery_max_width; }
            set { column_battery_max_width = value; On_property_changed(nameof(Column_battery_max_width)); }
        }
        public Visibility Waiting_for_settings_visibility
        {
            get { return waiting_for_settings_visibility; }
            set { waiting_for_settings_visibility = value; On_property_changed(nameof(Waiting_for_settings_visibility)); }
        }
        public Visibility Operation_log_visibility
        {
            get { return operation_log_visibility; }
            set { operation_log_visibility = value; On_property_changed(nameof(Operation_log_visibility)); }
        }
        /// <summary>
        /// Each constructed instance adds its own handler to the publisher, so the publisher keeps
        /// that instance referenced while the handler stays attached.
        /// </summary>
        public OperationLogViewModel()
        {
            Server.Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            Battery_run_time_log_visibility = Visibility.Collapsed;
            Operation_events_log_visibility = Visibility.Collapsed;

            // Starting state: the waiting indicator shows and the log area stays hidden until a
            // settings response reports that all parameters were returned.
            Waiting_for_settings_visibility = Visibility.Visible;
            Operation_log_visibility = Visibility.Collapsed;
            Operation_log_data_exist = false;

            // The false argument is MvvmLight's keepTargetAlive flag, so each command refers to
            // its handler weakly.
            Erase_events_data_command = new RelayCommand(Erase_events_data, false);
            Erase_battery_data_command = new RelayCommand(Erase_battery_data, false);
        }

        /// <summary>
        /// Dispatches on the runtime type of the published event; events of any other type are
        /// ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is OperationLogResponseEvent)
            {
                Handle_operation_log_response_event(event_to_process as OperationLogResponseEvent);
            }
            else if (event_to_process is EepromParametersResponseEvent)
            {
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            }

        }
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            // Acts on a response to a request for all parameters, or on any response once a log
            // has arrived; the condition reduces to Operation_log_data_exist ||
            // All_params_requested.
            if (!Operation_log_data_exist && eeprom_parameter_response_event.All_params_requested || Operation_log_data_exist==true ) 
            {
                // A null All_params_returned counts as not returned, so the screen goes back to
                // the waiting state.
                if (eeprom_parameter_response_event.All_params_returned.HasValue && eeprom_parameter_response_event.All_params_returned.Value)
                {
                    Operation_log_visibility = Visibility.Visible;
                    Waiting_for_settings_visibility = Visibility.Collapsed;
                    // The log area is made visible before the request goes out, and every full
                    // settings response that passes these checks triggers a fresh request.
                    Manager.Get_operation_log_data();
                }
                else
                {
                    Waiting_for_settings_visibility = Visibility.Visible;
                    Operation_log_visibility = Visibility.Collapsed;
                }

            } 

        }
        private void Handle_operation_log_response_event(OperationLogResponseEvent operation_log_response_event)
        {
            // Cleared first so that, after this handler, the flag is true only if this response
            // carried at least one table; a response with neither table leaves it false.
            Operation_log_data_exist = false;
            if (operation_log_response_event.Operation_events_log_table != null)
            {
                Operation_events_log_table = operation_log_response_event.Operation_events_log_table;
                // Integer division of the fixed width: 5 columns give 1125 / 5 = 225, and 7
                // columns give 160 with the remainder dropped.
                Column_operations_max_width = MAX_SCREEN_WIDTH / Operation_events_log_table.Columns.Count;
                Operation_events_log_visibility = Visibility.Visible;
                Operation_log_data_exist = true;
            }
            else
            {
                // The earlier table stays assigned because the setter ignores null; only its
                // visibility changes.
                Operation_events_log_visibility = Visibility.Collapsed;
            }
            if (operation_log_response_event.Battery_run_time_log_table != null)
            {
                Operation_log_data_exist = true;
                Battery_run_time_log_visibility = Visibility.Visible;
                Battery_run_time_log_table = operation_log_response_event.Battery_run_time_log_table;
                // Same width split as the events table, computed from the battery table's own
                // column count.
                Column_battery_max_width = MAX_SCREEN_WIDTH / Battery_run_time_log_table.Columns.Count;
            }
            else
            {
                Battery_run_time_log_visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// async void because it is a command handler. The log is erased only when the dialog
        /// returns Yes, and any other button leaves it untouched.
        /// </summary>
        async void Erase_events_data()
        {
            // Awaiting the dialog keeps the UI running while the user decides; the erase request
            // is sent only after the dialog returns.
            GlobalVariables.DialogsUserButton erase_message_result = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Erase operations events data", "Are you sure you want to erase operations events log?");

            if (erase_message_result == GlobalVariables.DialogsUserButton.Yes)
            {
                Manager.Erase_operation_log_data();
            }
        
        }

        /// <summary>
        /// async void because it is a command handler. The battery log is erased only when the
        /// dialog returns Yes.
        /// </summary>
        async void Erase_battery_data()
        {
            // Same confirmation flow as Erase_events_data, with its own title and text, ending in
            // the battery run-time erase request.
            GlobalVariables.DialogsUserButton erase_message_result = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Erase battery run time data", "Are you sure you want to erase battery run time log?");

            if (erase_message_result == GlobalVariables.DialogsUserButton.Yes)
            {
                Manager.Erase_battery_run_time_log_data();
            }
        }
    }

}
