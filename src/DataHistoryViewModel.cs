/*
 * Holds the robot history shown across the data-history views and turns one operation record into
 * the display model of its timeline. Most backing fields are static, so this singleton and the
 * derived view-model singletons read one shared set of values. For that reason the setters raise
 * change notifications on each related singleton by name. The selection and tab-change commands
 * pick an operation and rebuild the schema control from Get_operation_schema_model.
 * Check_connection requires two server connections; when either fails, the history is cleared on
 * the UI thread and a one-second timer polls until the history connection answers.
 */
using GalaSoft.MvvmLight.Command;
using ZALVEFEN.Models;
using Server;
using Server.Data_History;
using static Server.Data_History.DataHistoryAPI;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using static ZALVEFEN.GuiVariables;
using FontWeights = System.Windows.FontWeights;
using UserControl = System.Windows.Controls.UserControl;
using Timer = System.Timers.Timer;

namespace ZALVEFEN
{
    public class DataHistoryViewModel : ViewModelBase
    {
        public enum DataHistoryDateRangeType
        {
            last_day,
            last_7_days,
            last_30_days,
            last_3_months,
            last_year,
            all,
        }

        #region Variables

        #region Singleton Instance

        /// <summary>
        /// This is volatile so that a thread skipping the lock still sees a fully constructed
        /// instance. The second null check inside the lock stops two first callers from each
        /// creating one.
        /// </summary>
        private static volatile DataHistoryViewModel instance;
        public static DataHistoryViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DataHistoryViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        //locker for thread safety
        private static readonly object lockObj = new object();

        #endregion Singleton Instance

        /// <summary>
        /// While enabled it polls every 1000 ms. Check_connection turns it on after a failed check,
        /// and Auto_check_connection turns it off once the history connection answers. Each
        /// instance, including each derived singleton, owns its own timer.
        /// </summary>
        private Timer Auto_check_connection_timer;

        /// <summary>
        /// These backing fields are static, so every instance of this class and of its subclasses
        /// reads and writes the same values.
        /// </summary>
        private static GlobalVariables.RobotType data_history_robot_type;
        private static List<string> robot_history_dates;
        private static string robot_history_selected_dates_range;
        private static DateTime robot_history_selected_start_date;
        private static DateTime robot_history_selected_end_date;
        /// <summary>
        /// Unlike the static fields around it, this value is kept per instance.
        /// </summary>
        private string selected_robot_serial_number;
        private static ObservableCollection<Server.Data_History.DataHistoryAPI.HistoryPatametersType> dashbord_history_data;
        private static Visibility rc_Robot_visibility, rk_Robot_visibility, robot_history_visibility,robot_history_connection_visibility;
        private static HistoryPatametersType data_history_preview;
        private static DataHistoryOperationSchemaUserControl selected_operation_schema;

        #region Commands
        public RelayCommand<string> Find_robot_history_data_command { get; set; }
        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> Selected_opertion_changed_command { get; set; }
        public RelayCommand Clear_all_data_history_command { get; set; }
        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> Tab_control_selection_change_command { get; set; }

        #endregion Commands

        #region Properties

        /// <summary>
        /// RobotType.RC selects the looser charging rule in Get_operation_schema_model; any other
        /// type uses the stricter rule.
        /// </summary>
        public GlobalVariables.RobotType Data_history_robot_type
        {
            get { return data_history_robot_type; }
            set { data_history_robot_type = value; On_property_changed("Data_history_robot_type"); }
        }

        public List<string> Robot_history_dates
        {
            get { return robot_history_dates; }
            set { robot_history_dates = value; On_property_changed("Robot_history_dates"); }
        }

        public string Robot_history_selected_dates_range
        {
            get { return robot_history_selected_dates_range; }
            set { robot_history_selected_dates_range = value; On_property_changed("Robot_history_selected_dates_range"); }
        }

        public DateTime Robot_history_selected_start_date
        {
            get { return robot_history_selected_start_date; }
            set { robot_history_selected_start_date = value; On_property_changed("Robot_history_selected_start_date"); }
        }

        public DateTime Robot_history_selected_end_date
        {
            get { return robot_history_selected_end_date; }
            set { robot_history_selected_end_date = value; On_property_changed("Robot_history_selected_end_date"); }
        }

        public string Selected_robot_serial_number
        {
            get { return selected_robot_serial_number; }
            set { selected_robot_serial_number = value; On_property_changed("Selected_robot_serial_number"); }
        }

        public ObservableCollection<Server.Data_History.DataHistoryAPI.HistoryPatametersType> Dashbord_history_data
        {
            get { return dashbord_history_data; }
            set { dashbord_history_data = value; On_property_changed("Dashbord_history_data"); }
        }


        /// <summary>
        /// Only the system-view and settings singletons are notified. Because the field is static,
        /// their bindings reread the shared value.
        /// </summary>
        public Visibility Rc_Robot_visibility
        {
            get { return rc_Robot_visibility; }
            set { rc_Robot_visibility = value; DataHistorySystemViewViewModel.Instance.On_property_changed("Rc_Robot_visibility"); DataHistorySettingsViewModel.Instance.On_property_changed("Rc_Robot_visibility"); }
        }

        public Visibility Rk_Robot_visibility
        {
            get { return rk_Robot_visibility; }
            // Six related singletons are notified by name; this instance itself raises no
            // notification.
            set { rk_Robot_visibility = value;
                DataHistoryDashboardViewModel.Instance.On_property_changed("Rk_Robot_visibility");
                DataHistoryBatteryAndChargingViewModel.Instance.On_property_changed("Rk_Robot_visibility");
                DataHistoryOperationDataViewModel.Instance.On_property_changed("Rk_Robot_visibility");
                DataHistorySystemViewViewModel.Instance.On_property_changed("Rk_Robot_visibility");
                DataHistorySettingsViewModel.Instance.On_property_changed("Rk_Robot_visibility");
                DataHistoryOperationSelectionViewModel.Instance.On_property_changed("Rk_Robot_visibility");
            }
        }
        public Visibility Robot_history_visibility
        {
            get { return robot_history_visibility; }
            set { robot_history_visibility = value; On_property_changed("Robot_history_visibility"); }
        }


        public Visibility Robot_history_connection_visibility
        {
            get { return robot_history_connection_visibility; }
            set { robot_history_connection_visibility = value; On_property_changed("Robot_history_connection_visibility"); }
        }

        public HistoryPatametersType Data_history_preview
        {
            get { return data_history_preview; }
            set
            {
                // The field is assigned before the notifications because each listed singleton
                // rereads the shared static value. This instance is also notified, last.
                data_history_preview = value;
                DataHistoryDashboardViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistoryLastTenOperationsViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistoryBatteryAndChargingViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistoryOperationDataViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistorySystemViewViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistorySettingsViewModel.Instance.On_property_changed("Data_history_preview");
                DataHistoryOperationSelectionViewModel.Instance.On_property_changed("Data_history_preview");
                On_property_changed("Data_history_preview");
            }
        }
        
        public DataHistoryOperationSchemaUserControl Selected_operation_schema
        {
            get { return selected_operation_schema; }
            set
            {
                // Unlike Data_history_preview, this instance is not notified itself; only the
                // seven listed singletons are.
                selected_operation_schema = value;
                DataHistoryDashboardViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistoryLastTenOperationsViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistoryBatteryAndChargingViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistoryOperationDataViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistorySystemViewViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistorySettingsViewModel.Instance.On_property_changed("Selected_operation_schema");
                DataHistoryOperationSelectionViewModel.Instance.On_property_changed("Selected_operation_schema");
            }
        }

        #region Robot history

        /// <summary>
        /// This is static like the fields above. Assigning a new collection notifies the seven
        /// listed singletons and then this instance.
        /// </summary>
        private static ObservableCollection<HistoryPatametersType> data_history;
        public ObservableCollection<HistoryPatametersType> Data_history
        {
            get { return data_history; }
            set
            {
                data_history = value;
                DataHistoryDashboardViewModel.Instance.On_property_changed("Data_history");
                DataHistoryLastTenOperationsViewModel.Instance.On_property_changed("Data_history");
                DataHistoryBatteryAndChargingViewModel.Instance.On_property_changed("Data_history");
                DataHistoryOperationDataViewModel.Instance.On_property_changed("Data_history");
                DataHistorySystemViewViewModel.Instance.On_property_changed("Data_history");
                DataHistorySettingsViewModel.Instance.On_property_changed("Data_history");
                DataHistoryOperationSelectionViewModel.Instance.On_property_changed("Data_history");
                On_property_changed("Data_history");
            }
        }

        /// <summary>
        /// These are public static lists shared process-wide;
        /// Clear_all_data_history_without_request replaces both with empty lists.
        /// </summary>
        public static List<HistoryDataDepartureDisableReasonsType> Departure_disable_reasons;

        public static List<HistoryDataNearWireEndReasonsType> Near_wire_end_reasons;

        #endregion Robot history
        #endregion Properties
        #endregion Variables

        #region Constructor

        public DataHistoryViewModel()
        {
            // The commands are created per instance, so each derived singleton gets its own
            // command objects bound to these same handlers.
            Selected_opertion_changed_command = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(Selected_opertion_changed, false);
            Clear_all_data_history_command = new RelayCommand(Clear_all_data_history, false);
            Tab_control_selection_change_command = new RelayCommand<SelectionChangedEventArgs>(tab_control_selection_change, false);

            // These fields are static, so constructing any instance, including a derived singleton
            // on its first access, resets the shared state: the history is hidden and the
            // connection panel is shown.
            Robot_history_visibility = System.Windows.Visibility.Collapsed;
            Robot_history_connection_visibility = System.Windows.Visibility.Visible;
            Selected_robot_serial_number = "RS1908072020";

            // The timer is created disabled. Its Elapsed event is raised on a thread-pool thread,
            // not on the UI thread.
            Auto_check_connection_timer = new Timer(1000);
            Auto_check_connection_timer.Enabled = false;
            Auto_check_connection_timer.Elapsed += Auto_check_connection;
        }
        #endregion Constructor

        #region Methods

        #region private

        /// <summary>
        /// Makes the first newly selected item the preview, then looks up the operation with the
        /// same Operation_id in Data_history. It builds a new schema control for it, with the top
        /// icon shown and the operation id hidden. A change that only removed items does nothing.
        /// </summary>
        private void Selected_opertion_changed(System.Windows.Controls.SelectionChangedEventArgs obj)
        {
            if (obj.AddedItems.Count > 0)
            {
                Data_history_preview = obj.AddedItems[0] as HistoryPatametersType;
                Selected_operation_schema = new DataHistoryOperationSchemaUserControl() { DataContext = Get_operation_schema_model(Data_history.ToList().Find(operation => operation.Operation_id == Data_history_preview.Operation_id), Visibility.Visible, Visibility.Collapsed) };
            }
        }

        /// <summary>
        /// Rebuilds the schema control when the tab selection changes, so the newly shown tab gets
        /// a fresh control instance.
        /// </summary>
        public void tab_control_selection_change(SelectionChangedEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling on to parent handlers.
            e.Handled = true;
            // SelectionChanged also bubbles up from selectors inside the tabs. Only events whose
            // original source is a TabControl, with Source equal to OriginalSource, are acted on.
            if (e.OriginalSource is System.Windows.Controls.TabControl)
            {
                if (e.OriginalSource == e.Source && Data_history != null && Data_history.Count > 0)
                {
                    // With no schema yet, the operation with the lowest Sort_id is shown;
                    // otherwise the control is rebuilt from the current preview. Nothing is built
                    // while Data_history is null or empty.
                    if (Selected_operation_schema == null)
                    {
                        Selected_operation_schema = new DataHistoryOperationSchemaUserControl() { DataContext = Get_operation_schema_model(Data_history.ToList().OrderBy(operation => operation.Sort_id).First(), Visibility.Visible, Visibility.Collapsed) };
                    }
                    else
                    {
                        Selected_operation_schema = new DataHistoryOperationSchemaUserControl() { DataContext = Get_operation_schema_model(Data_history_preview, Visibility.Visible, Visibility.Collapsed) };
                    }
                }
            }
        }


        /// <summary>
        /// Runs on each timer tick. When the history-data check succeeds, it sets the main window's
        /// FTP indicator to the connected color and stops polling; otherwise the timer keeps
        /// running for the next tick.
        /// </summary>
        public void Auto_check_connection(object sender, ElapsedEventArgs e)
        {
            if (Manager.Check_history_data_connection())
            {
                MainWindowViewModel.Instance.Ftp_Connection_background = GuiVariables.DEFAULT_CONNECTED_COLOR;
                Auto_check_connection_timer.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the timeline model of one operation in four sections: charging, departure, mowing
        /// and return to base. Each section is filled only when its conditions hold, so the
        /// properties of a skipped section keep whatever the new model starts with.
        /// </summary>
        public Models.DataHistoryOperationSchemaModel Get_operation_schema_model(HistoryPatametersType operation, Visibility top_icon_visibility, Visibility operation_id_visibility)
        {
            var model = new Models.DataHistoryOperationSchemaModel();
            model.Top_icon_visibility = top_icon_visibility;
            model.Operation_id = operation.Operation_id_number;
            model.Operation_status_icon = operation.Alert_image_path;
            model.Operation_id_visibility = operation_id_visibility;

            // Both flags are set together. charger_start fills the charging section and
            // charger_end fills the departure section.
            bool charger_end = false;
            bool charger_start = false;

            // RC robots show charging for any mode id up to No_start or for the first charge sort;
            // other robot types also need that first charge to start from the base. For example, a
            // non-RC record with Charge_time_sort_id 1, a mode above No_start and
            // Operation_start_from_base "No" gets no charging section.
            if (Data_history_robot_type == RobotType.RC)
            {
                if (operation.Operation_mode_id <= (int)OperationMode.No_start || operation.Charge_time_sort_id == 1)
                {
                    charger_start = true;
                    charger_end = true;
                }
                
            }
            else
            {
                if (operation.Operation_mode_id <= (int)OperationMode.No_start || (operation.Charge_time_sort_id == 1 && operation.Operation_start_from_base == "Yes"))
                {
                    charger_start = true;
                    charger_end = true;
                }
            }

            // A run started neither automatically nor from the base never shows charging or
            // departure, whatever the checks above decided.
            if (operation.Operation_start_automatic != "Yes" && operation.Operation_start_from_base != "Yes")
            {
                charger_start = false;
                charger_end = false;
            }


            if (charger_start == true)
            {
                // Times use 24-hour HH:mm and dates use dd/MM/yyyy. The day name is cut to its
                // first three letters, so Wednesday becomes Wed.
                model.Charging_start_time = operation.Charge_stage1_start_time_date_time.ToString("HH:mm");
                model.Charging_start_date = operation.Charge_stage1_start_time_date_time.ToString("dd/MM/yyyy");
                model.Charging_start_day = operation.Charge_stage1_start_time_date_time.DayOfWeek.ToString().Remove(3);
                model.Charging_start_battery_capacity = operation.Charge_stage1_capacity_start + " Ah";
                model.Charging_start_battery_capacity_image_path = "/Icons/Data History/battery empty.png";
                model.Charging_arrow_image_path = "/Icons/Data History/arrow.png";
                model.Charging_end_battery_capacity_image_path = "/Icons/Data History/battery full.png";
                model.Charging_end_battery_capacity = operation.Charge_stage2_capacity_start + " Ah";
                model.Charging_duration = operation.Charging_duration_without_conditions + " hrs";
                model.Charging_duration_image_path = "/Icons/Data History/clock.png";
                model.Charging_current = operation.Charging_current + " A";
                model.Charging_current_image_path = "/Icons/Data History/electricity.png";
                model.Charging_end_time = operation.Charge_ready_for_operation_date_time.ToString("HH:mm");
                model.Charging_end_date = operation.Charge_ready_for_operation_date_time.ToString("dd/MM/yyyy");
                // With an end time, the charge is shown as completed, with OK icon index 0.
                // Otherwise icon index 1 is shown, and the end time and date slots carry the
                // timeline stop time and the stop reason text instead.
                if (model.Charging_end_time != null && model.Charging_end_time != string.Empty)
                {
                    model.Charging_end_image_path = Get_image(ImageType.Ok_priorities_icons, 0);
                    model.Charging_end_state_tooltip = "Ready - charging completed";
                }
                else
                {
                    model.Charging_end_image_path = Get_image(ImageType.Ok_priorities_icons, 1);
                    model.Charging_end_state_tooltip = "";
                    model.Charging_end_time = operation.Operation_timeline_stop_time;
                    model.Charging_end_date = operation.Stop_information_stop_reason;
                }

            }

            if (charger_end == true)
            {
                // No departure is shown for No_start runs or when the continue stage comes before
                // Operation_start; this relies on the numeric order of ContinueStage.
                if (operation.Operation_mode_id == (int)OperationMode.No_start || operation.Continue_stage < (int)ContinueStage.Operation_start)
                {
                    model.Depate_icon_tooltip = "Robot doesn’t depart from the Base although battery is fully charged +\u000B" +
                                    "reason of ‘No Depart’";
                    model.Depate_image_path = Get_image(ImageType.Start_from_base_icons, 1);
                }
                else
                {
                    model.Depate_icon_tooltip = "Start mowing immediately as charging is completed";
                    model.Depate_image_path = Get_image(ImageType.Start_from_base_icons, 0);
                }
                // The stop slots are cleared first so that a departure shown as normal carries no
                // stop icon or reason; only No_start runs fill them.
                model.No_depate_stop_image_path = "";
                model.No_depate_stop_reason = "";
                if (operation.Operation_mode_id == (int)OperationMode.No_start)
                {
                    model.No_depate_stop_image_path = Get_image(ImageType.Ok_priorities_icons, 1);
                    model.No_depate_stop_reason = operation.Stop_information_stop_reason.ToString();
                }
                // The short departure-disable reason is shown only for runs that stopped before
                // operation start and were not stopped manually.
                if (operation.Continue_stage < (int)ContinueStage.Operation_start && operation.Operation_start_time_date_time != null && operation.Operation_stop_reason_id != (int)OperationStopReason.Manual_stop)
                {
                    model.No_depate_reason = operation.Base_depart_disable_short_reason;
                }
            }

            // Mowing details are skipped for Base_to_lawn_start and No_start runs.
            if (operation.Operation_mode_id != (int)OperationMode.Base_to_lawn_start && 
                operation.Operation_mode_id != (int)OperationMode.No_start)
            {
                model.Mowing_start_time = operation.Operation_start_time_date_time.ToString("HH:mm");

                model.Mowing_start_day = operation.Operation_start_time_date_time.DayOfWeek.ToString().Remove(3);
                model.Mowing_start_date = operation.Operation_start_time_date_time.ToString("dd/MM/yyyy");
                model.Operation_start_mode_tooltip_image_path = @"\Icons\Data History\Operation Starting Mode.png";
                // The start mode icon comes from the two Yes/No flags: automatic from base,
                // automatic from lawn, manual from base, or manual.
                if (operation.Operation_start_automatic == "Yes")
                {
                    if (operation.Operation_start_from_base == "Yes")
                        model.Operation_start_mode_image_path = @"\Icons\Data History\BS Automatic.png";
                    else
                        model.Operation_start_mode_image_path = @"\Icons\Data History\Automatic from lawn.png";
                }
                else
                {
                    if (operation.Operation_start_from_base == "Yes")
                        model.Operation_start_mode_image_path = @"\Icons\Data History\BS Manual.png";
                    else
                        model.Operation_start_mode_image_path = @"\Icons\Data History\Manual.png";
                }
                model.Operation_scan_mode_tooltip_image_path = @"\Icons\Data History\Operation mode.png";
                // The scan mode icon is index 2 when the return to base began at the operation
                // start time on a run not started from the base. It is index 0 when any edge
                // mowing time was logged, and index 1 otherwise.
                if (operation.Go_to_base_start_time == operation.Operation_start_time && operation.Operation_start_from_base == "No")
                    model.Operation_scan_mode_image_path = Get_image(ImageType.Scan_mode_icons, 2);
                else if (operation.Edge_mow_time > 0)
                    model.Operation_scan_mode_image_path = Get_image(ImageType.Scan_mode_icons, 0);
                else
                    model.Operation_scan_mode_image_path = Get_image(ImageType.Scan_mode_icons, 1);
                // Active_zone_id is passed straight through as the zone icon index.
                model.Operation_start_zone_image_path = Get_image(ImageType.Zone_icon, operation.Active_zone_id);
                model.Operation_start_zone_tooltip_image_path = @"\Icons\Data History\Active Zone.png";
                model.Operation_time_image_path = "/Icons/Data History/clock.png";
                // The minutes are added to DateTime's zero value and printed as a time of day, so
                // 135 minutes gives 02:15 hrs. 1500 minutes gives 01:00 hrs because the day part
                // is dropped.
                model.Operation_duration = new DateTime().AddMinutes(operation.Mowing_duration_without_conditions).ToString("HH:mm") + " hrs";
                model.Operation_current_image_path = "/Icons/Data History/electricity.png";
                // A zero average is shown as -A. Otherwise the value is rounded to two places, so
                // 1.236 shows as 1.24 A.
                if (operation.Average_operation_current == 0)
                    model.Operation_current = "-A";
                else
                    model.Operation_current = Math.Round(operation.Average_operation_current, 2) + " A";
                // For a manual stop, the stop icon is index 1. The reason comes from the stop
                // information when a stop reason id is recorded, and falls back to the go-to-base
                // reason otherwise.
                if (operation.Operation_mode_id == (int)OperationMode.Manual_stop)
                {
                    model.Operation_stop_durring_mowing_image_path = Get_image(ImageType.Ok_priorities_icons, 1);
                    if (operation.Operation_stop_reason_id > 0)
                        model.Go_to_base_reason = operation.Stop_information_stop_reason.ToString();
                    else
                        model.Go_to_base_reason = operation.Go_to_base_reason;
                }
                else
                {
                    model.Go_to_base_reason = operation.Go_to_base_reason;
                    model.Operation_stop_durring_mowing_image_path = Get_image(ImageType.Ok_priorities_icons, 0);
                }
                model.Operation_end_time = operation.Mow_stop_time.ToString("HH:mm");
            }

            // The return-to-base section also skips Manual_stop runs, besides the two modes
            // skipped above.
            if (operation.Operation_mode_id != (int)OperationMode.Base_to_lawn_start && 
                operation.Operation_mode_id != (int)OperationMode.No_start && 
                operation.Operation_mode_id != (int)OperationMode.Manual_stop)
            {
                model.Go_to_base_start_time = operation.Go_to_base_start_time_date_time.ToString("HH:mm");
                model.Go_to_base_start_day = operation.Go_to_base_start_time_date_time.DayOfWeek.ToString().Remove(3);
                model.Go_to_base_start_date = operation.Go_to_base_start_time_date_time.ToString("dd/MM/yyyy");
                // Near_wire_following_distance is passed straight through as the wire distance
                // icon index.
                model.Go_to_base_wire_distance_image_path = Get_image(ImageType.Wire_distance_icons, operation.Near_wire_following_distance);
                model.Perimeter_islands_on_off_image_path = @"/Icons/Data History/island.png";
                model.Perimeter_islands_on_off = operation.Settings_zones_islands_main;
                model.Go_to_base_duration_image_path = "/Icons/Data History/clock.png";
                model.Go_to_base_duration = operation.Go_to_base_duration + " hrs";
                model.Go_to_base_laps_image_path = @"/Icons/Data History/Arrow (1).png";
                model.Go_to_base_laps = operation.Searching_base_laps.ToString();
                // Runs ending in alarms or warnings get end icon index 1; all others get index 0.
                if (operation.Operation_mode_id == (int)OperationMode.Alarms_or_warnings)
                    model.End_operation_image_path = Get_image(ImageType.Ok_priorities_icons, 1);
                else
                    model.End_operation_image_path = Get_image(ImageType.Ok_priorities_icons, 0);
                model.Go_to_base_end_time = operation.Operation_timeline_stop_time;
                // The stop reason is shown only when the stop happened at or after the return to
                // base began and the reason text is not "N/A (0)".
                if (operation.Operation_stop_time >= operation.Go_to_base_start_time_date_time && operation.Stop_information_stop_reason != "N/A (0)")
                    model.Go_to_base_stop_reason = operation.Stop_information_stop_reason;
            }

            return model;
        }


        /// <summary>
        /// Both the history-data and the priority connections must answer. On failure the user is
        /// told, the shown history is cleared, one-second polling starts, the FTP indicator is
        /// greyed, and the method returns false. On success any running poll is stopped.
        /// </summary>
        public async Task<bool> Check_connection(string robot_serial)
        {
            if (Manager.Check_history_data_connection() == false || Manager.Check_priority_connection() == false)
            {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Robot history", "Please check network connection.");
                await Clear_all_data_history_without_request();
                Auto_check_connection_timer.Enabled = true;
                MainWindowViewModel.Instance.Ftp_Connection_background = "#FF878787";
                return false;
            }
            else
            {
                Auto_check_connection_timer.Enabled = false;
                return true;
            }
        }

        /// <summary>
        /// This is async void so it can back the clear command directly. It clears only after the
        /// user answers Yes.
        /// </summary>
        public async void Clear_all_data_history()
        {
            if (await Open_message_dialog(DialogType.Yes_no, "Robot history", "Are you sure you want to clear all information?") == DialogsUserButton.Yes)
            {
                await Clear_all_data_history_without_request();
            }
        }
        /// <summary>
        /// Replaces every shown collection, the preview, the last-ten list, and the dashboard
        /// charts and counters with empty values.
        /// </summary>
        public async Task Clear_all_data_history_without_request()
        {

            // The work runs on the UI dispatcher because bound collections and properties are
            // replaced here. Invoke returns the async delegate's Task, and that Task is awaited,
            // so callers resume only after the reset finishes.
            await Application.Current.Dispatcher.Invoke(async delegate {
                Data_history = new ObservableCollection<HistoryPatametersType>();
                Departure_disable_reasons = new List<HistoryDataDepartureDisableReasonsType>();
                Near_wire_end_reasons = new List<HistoryDataNearWireEndReasonsType>();
                Data_history = new ObservableCollection<HistoryPatametersType>();
                Dashbord_history_data = new ObservableCollection<HistoryPatametersType>();
                Data_history_preview = new HistoryPatametersType();
                DataHistoryLastTenOperationsViewModel.Instance.Set_Last_ten_operation(new List<DataHistoryOperationSchemaUserControl>());
                // The chart series become new empty collections while their label sets become
                // null.
                DataHistoryDashboardViewModel.Instance.Opertaion_columns_graph = new LiveCharts.SeriesCollection();
                DataHistoryDashboardViewModel.Instance.Opertaion_columns_graph_labels = null;
                DataHistoryDashboardViewModel.Instance.Opertaion_status_pie_graph = new LiveCharts.SeriesCollection();
                DataHistoryDashboardViewModel.Instance.Opertaion_status_pie_graph_labels = null;
                // The dashboard operation counters are emptied to blank text rather than set to
                // zero.
                DataHistoryDashboardViewModel.Instance.All_opertaions = string.Empty;
                DataHistoryDashboardViewModel.Instance.Good_opertaions = string.Empty;
                DataHistoryDashboardViewModel.Instance.Foloow_up_opertaions = string.Empty;
                DataHistoryDashboardViewModel.Instance.Analysis_opertaions = string.Empty;
                DataHistoryDashboardViewModel.Instance.Red_flag_opertaions = string.Empty;
            });
        }


        #endregion private
        #endregion Methods
    }
}
