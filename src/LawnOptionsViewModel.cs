/*
 * Holds the screen state for a robot's mowing schedule and moves it between the robot link and the
 * view. Events from the Publisher singleton arrive in one dispatcher method: a robot change picks
 * the mow time choices, a parameter response asks the Manager for schedule data, and a schedule
 * response fills the bound properties and decides which panels show. The two commands read those
 * same properties back, build either the inactive-time schedule or the per-day alternative
 * schedule, and send it through the Manager after the user confirms. Both schedule forms share the
 * seven day check boxes, so whichever one is filled or sent last decides what those boxes mean.
 * Every setter except the table's raises a change notification, even when the value is unchanged.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using System.Data;

namespace ZALVEFEN
{
    /// <summary>
    /// Instance is the usual way to reach this class, but the constructor is public, so any extra
    /// object made with new also subscribes to the Publisher and reacts to every event on its own.
    /// </summary>
    public class LawnOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Marked volatile so that a thread which sees a non-null reference in the unlocked check
        /// also sees a fully constructed object.
        /// </summary>
        private static volatile LawnOptionsViewModel instance;
        /// <summary>
        /// Lock target used only for the one-time creation inside Instance.
        /// </summary>
        private static object lockObj = new Object();
        /// <summary>
        /// Static, so the stored flag is shared by every object of this class, while the change
        /// notification goes out only from the object whose setter ran.
        /// </summary>
        private static bool animationBool = false;
        /// <summary>
        /// Double-checked creation: the outer test skips the lock once the object exists, and the
        /// inner test under the lock stops two threads that both saw null from building two
        /// objects. The first caller pays for the constructor, which also subscribes to the
        /// Publisher.
        /// </summary>
        public static LawnOptionsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new LawnOptionsViewModel();
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Set once in the constructor; as auto-properties these raise no notification, so
        /// replacing a command after the view has bound to it would go unnoticed by the view.
        /// </summary>
        public RelayCommand Send_lawn_options_to_robot_command { get; set; }
        public RelayCommand Send_alternative_lawn_options_to_robot_command { get; set; }
        /// <summary>
        /// After a successful send it is set true and then false at once, so the view gets two
        /// notifications in a row: anything bound to it sees a brief true while the stored value
        /// settles back to false.
        /// </summary>
        public bool AnimationBool
        {
            get { return animationBool; }
            set
            {
                animationBool = value;
                On_property_changed("AnimationBool");
            }
        }
        private DataTable lawn_options_table;
        /// <summary>
        /// A null assignment is ignored, so the previous table and its binding stay in place; a
        /// response without a table hides it through Table_visibility instead of clearing it.
        /// </summary>
        public DataTable Lawn_options_table
        {
            get 
            { 
                return lawn_options_table; 
            }
            set
            {
                if (value != null)
                {
                    lawn_options_table = value;
                    On_property_changed("Lawn_options_table");
                }
            }
        }
        /// <summary>
        /// Total width shared among the table's columns in Handle_lawn_options_response_event;
        /// integer division drops the remainder, for example 1125 / 7 gives 160 per column.
        /// </summary>
        public const int MAX_SCREEN_WIDTH = 1125;
        /// <summary>
        /// Starts in the waiting state, with only the waiting panel shown until a schedule response
        /// arrives. The column width starts at 80 until a table sets it, the time culture starts as
        /// en-US until the server setting is read, and the mow time choices match the list used for
        /// models 2 and 3 below configuration 3.
        /// </summary>
        public LawnOptionsViewModel() : base()
        {
            // From here on every event the Publisher raises passes through Process_event_core; the
            // handler is added once per constructed object.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Send_lawn_options_to_robot_command = new RelayCommand(Send_lawn_options_to_robot);
            Send_alternative_lawn_options_to_robot_command = new RelayCommand(Send_alternative_lawn_options_to_robot);
            Column_max_width = 80;
            Table_visibility = Visibility.Collapsed;
            Lawn_options_visibility = Visibility.Collapsed;
            // Writes the backing field directly, so unlike the neighbouring lines no notification
            // is raised; at this point the object has not been handed out, so nothing can be bound
            // to it yet.
            program_visibility = Visibility.Collapsed;
            Program_enable_visibility = Visibility.Collapsed;
            Lawn_options_alternative_visibility = Visibility.Collapsed;
            Waiting_for_settings_visibility = Visibility.Visible;
            Time_format = new CultureInfo("en-US");
            Mow_time_list = new ObservableCollection<string> { "30", "60", "90" };
            Active_zones_list = new ObservableCollection<string>{"Main zone", "Entry point 1", "Entry point 2", "Not set"};
            // Until a response carries data, parameter responses are acted on only when they
            // report that all parameters were requested.
            Lawn_option_data_exist = false;
        }
        /// <summary>
        /// Dispatches on the runtime type of the event. Types other than the three checked are
        /// ignored, and an is test is false for null, so a null event does nothing.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is LawnOptionsResponseEvent)
                Handle_lawn_options_response_event(event_to_process as LawnOptionsResponseEvent);
            else if (event_to_process is EepromParametersResponseEvent)
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
        }
        /// <summary>
        /// Only RS robots change the list. For model 1 the list becomes empty. For a model
        /// id not in the switch, the previous list is kept.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Other robot types leave the mow time choices as they were.
            if (selected_robot_change_event.Robot_type == GlobalVariables.RobotType.RS)
            {
                // Model and configuration are read from the Manager when the event is handled, not
                // taken from the event itself.
                int ardumower_model = Manager.Get_robot_info().Model_id;
                int ardumower_configuration = Manager.Get_robot_info().Robot_configuration;
                switch (ardumower_model)
                {
                    case 1:
                        // Each case assigns a new collection through the property, which raises
                        // Mow_time_list, rather than editing the bound collection in place.
                        Mow_time_list = new ObservableCollection<string>();
                        break;
                    case 2: case 3:
                        // Example: model 2 with configuration 2 gets 30, 60, 90; model 3 with
                        // configuration 3 gets 30, 60, 120.
                        if (ardumower_configuration<3)
                            Mow_time_list = new ObservableCollection<string> { "30", "60", "90" };
                        else
                            Mow_time_list = new ObservableCollection<string> { "30", "60", "120" };
                        break;
                    case 4:
                        Mow_time_list = new ObservableCollection<string> { "60", "120", "210" };
                        break;
                }
            }
        }
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            // The condition reduces to All_params_requested or data already received. Before the
            // first schedule arrives, only a response to a full request counts; afterwards every
            // parameter response does. Example: no data yet and a partial request gives no action
            // at all.
            if ((Lawn_option_data_exist == false && eeprom_parameter_response_event.All_params_requested) || Lawn_option_data_exist)
            {
                // A complete answer asks the Manager for the schedule data; anything less puts
                // every panel back to the waiting state.
                if (eeprom_parameter_response_event.All_params_returned==true)
                    Manager.Get_lawn_options_data();
                else
                {   //reset display data
                    // Only visibility is reset; Lawn_option_data_exist, the table and the bound
                    // values are left as they are.
                    Table_visibility = Visibility.Collapsed;
                    Lawn_options_visibility = Visibility.Collapsed;
                    Program_visibility = Visibility.Collapsed;
                    Program_enable_visibility = Visibility.Collapsed;
                    Lawn_options_alternative_visibility = Visibility.Collapsed;
                    Waiting_for_settings_visibility = Visibility.Visible;
                }
            }
        }
        private void Handle_lawn_options_response_event(LawnOptionsResponseEvent lawn_options_response_event)
        {
            // Cleared first and set again by whichever of the three parts is present, so a
            // response with all three parts null leaves it false, and later parameter responses
            // then need All_params_requested again.
            Lawn_option_data_exist = false;
            if (lawn_options_response_event.Lawn_options_table==null)
                Table_visibility = Visibility.Collapsed;
            else
            {
                Lawn_option_data_exist = true;
                Table_visibility = Visibility.Visible;
                Waiting_for_settings_visibility = Visibility.Collapsed;
                Lawn_options_table = lawn_options_response_event.Lawn_options_table;
                // Splits MAX_SCREEN_WIDTH evenly; with 5 columns each gets 225.
                Column_max_width = MAX_SCREEN_WIDTH / Lawn_options_table.Columns.Count;
            }
            //lawn_options data
            if (lawn_options_response_event.Lawn_options_info == null)
            {
                // The three parts are handled in order, so the last one present decides the
                // waiting panel. With a table but neither info nor alternative data, the table
                // shows while the waiting panel becomes visible again; alternative data, handled
                // below, hides it once more.
                Lawn_options_visibility = Visibility.Collapsed;
                Program_visibility = Visibility.Collapsed; ;
                Program_enable_visibility = Visibility.Collapsed;
                Waiting_for_settings_visibility = Visibility.Visible;
            }
            else
            {
                // Re-read from the server settings for each response that carries info, so a
                // changed time format shows on the next refresh.
                Time_format = Get_time_format();
                Lawn_option_data_exist = true;
                Lawn_options_visibility = Visibility.Visible;
                Waiting_for_settings_visibility = Visibility.Collapsed;
                Hours1_checked_unchecked = lawn_options_response_event.Lawn_options_info.incative_time1_enable;
                Hours2_checked_unchecked = lawn_options_response_event.Lawn_options_info.incative_time2_enable;
                Hours1_from = lawn_options_response_event.Lawn_options_info.inactive_hour_from_1;
                Hours1_to = lawn_options_response_event.Lawn_options_info.inactive_hour_to_1;
                Hours2_from = lawn_options_response_event.Lawn_options_info.inactive_hour_from_2;
                Hours2_to = lawn_options_response_event.Lawn_options_info.inactive_hour_to_2;
                // Index 0 is Sunday through 6 for Saturday, the same order the send methods use;
                // in this form a checked day means an inactive day.
                Sunday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[0];
                Monday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[1];
                Tuesday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[2];
                Wednesday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[3];
                Thursday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[4];
                Friday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[5];
                Saturday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[6];
                Program_enable_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_enable;
                // Set visible here and then overridden a few lines below, so the final state comes
                // from show_program_enable.
                Program_enable_visibility = Visibility.Visible;
                Program_visibility = Visibility.Visible;
                // Indexes 0 to 6 run main zone, zone A, zone B, then subzones 1 to 4, the same
                // order Send_lawn_options_to_robot writes them in.
                Main_zone_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[0];
                Zone_A_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[1];
                Zone_B_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[2];
                Subzone_1_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[3];
                Subzone_2_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[4];
                Subzone_3_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[5];
                Subzone_4_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[6];
                // The program enable box shows only when the robot offers it.
                if (lawn_options_response_event.Lawn_options_info.show_program_enable==true)
                    Program_enable_visibility = Visibility.Visible;
                else
                    Program_enable_visibility = Visibility.Collapsed;
            }
            //lawn_options_alternative_data
            if (lawn_options_response_event.Lawn_options_alternative_info == null)
            {
                // Missing alternative data hides only its own panel; the waiting panel keeps
                // whatever the earlier parts set.
                Lawn_options_alternative_visibility = Visibility.Collapsed;
            }
            else
            {
                // Read again even when the info part has already set it in this same response.
                Time_format = Get_time_format();
                Lawn_option_data_exist = true;
                Lawn_options_alternative_visibility = Visibility.Visible;
                Waiting_for_settings_visibility = Visibility.Collapsed;
                Schedule_on_off = lawn_options_response_event.Lawn_options_alternative_info.program_schedule_on_off;
                // Reuses the same seven day check boxes, now as active days, overwriting what the
                // info part wrote when a response carries both.
                Sunday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[0];
                Monday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[1];
                Tuesday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[2];
                Wednesday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[3];
                Thursday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[4];
                Friday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[5];
                Saturday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[6];
                // Departure times, mow times and zones all follow the same Sunday-first index
                // order as the day flags.
                Departure_sunday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[0];
                Departure_monday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[1];
                Departure_tuesday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[2];
                Departure_wednesday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[3];
                Departure_thursday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[4];
                Departure_friday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[5];
                Departure_saturday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[6];
                // Mow times are copied as strings, the same type as the entries in Mow_time_list.
                Mow_time_sunday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[0];
                Mow_time_monday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[1];
                Mow_time_tuesday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[2];
                Mow_time_wednesday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[3];
                Mow_time_thursday= lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[4];
                Mow_time_friday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[5];
                Mow_time_saturday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[6];
                // Zones are stored per day as ints, copied as they stand.
                Active_zone_sunday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[0];
                Active_zone_monday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[1];
                Active_zone_tuesday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[2];
                Active_zone_wednesday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[3];
                Active_zone_thursday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[4];
                Active_zone_friday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[5];
                Active_zone_saturday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[6];
            }
        }
        /// <summary>
        /// Builds the schedule from the current screen values after the user confirms, then sends
        /// it. The day check boxes are sent as inactive days. Only a Yes reply goes ahead.
        /// </summary>
        private async void Send_lawn_options_to_robot()
        {
            DialogsUserButton user_reply = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Program settings", "This command will change the program settings, are you sure?");
            if (user_reply != DialogsUserButton.Yes)
                return;
            //create new lawn_options_info
            GlobalVariables.LawnOptionsInfo lawn_options_info = new GlobalVariables.LawnOptionsInfo();
            lawn_options_info.inactive_days[0] = Sunday_checked_unchecked;
            lawn_options_info.inactive_days[1] = Monday_checked_unchecked;
            lawn_options_info.inactive_days[2] = Tuesday_checked_unchecked;
            lawn_options_info.inactive_days[3] = Wednesday_checked_unchecked;
            lawn_options_info.inactive_days[4] = Thursday_checked_unchecked;
            lawn_options_info.inactive_days[5] = Friday_checked_unchecked;
            lawn_options_info.inactive_days[6] = Saturday_checked_unchecked;
            lawn_options_info.incative_time1_enable = Hours1_checked_unchecked;
            lawn_options_info.incative_time2_enable = Hours2_checked_unchecked;
            lawn_options_info.inactive_hour_from_1 = Hours1_from;
            lawn_options_info.inactive_hour_to_1 = Hours1_to;
            lawn_options_info.inactive_hour_from_2 = Hours2_from;
            lawn_options_info.inactive_hour_to_2 = Hours2_to;
            lawn_options_info.program_enable= Program_enable_checked_unchecked;
            lawn_options_info.program_zones_enabled[0] = Main_zone_checked_unchecked;
            lawn_options_info.program_zones_enabled[1] = Zone_A_checked_unchecked;
            lawn_options_info.program_zones_enabled[2] = Zone_B_checked_unchecked;
            lawn_options_info.program_zones_enabled[3] = Subzone_1_checked_unchecked;
            lawn_options_info.program_zones_enabled[4] = Subzone_2_checked_unchecked;
            lawn_options_info.program_zones_enabled[5] = Subzone_3_checked_unchecked;
            lawn_options_info.program_zones_enabled[6] = Subzone_4_checked_unchecked;
            // The result is stored in a bound property, so the view can react to the outcome as
            // well as the dialog.
            Lawn_option_data_sent_success = Manager.Send_lawn_options_data(lawn_options_info);
            if (Lawn_option_data_sent_success == true)
            {
                // The success dialog is awaited first, so the animation pulse and the Manager call
                // happen only after the user closes it.
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Program settings", "Robot program set successfully");
                AnimationBool = true;
                AnimationBool = false;
                // Reached only after a successful send; a failed send leaves the screen values as
                // the user edited them.
                Manager.Robot_enable_get_settings();
            }
            else
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Program settings", "Robot program not set");
        }
        /// <summary>
        /// Follows the same confirm, build, send and report steps as Send_lawn_options_to_robot,
        /// but for the per-day schedule: the day check boxes are sent as active days, each with its
        /// own departure time, mow time and zone. The Manager's send method is called here with
        /// this other type as its argument.
        /// </summary>
        private async void Send_alternative_lawn_options_to_robot()
        {
            DialogsUserButton user_reply = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Program settings", "This command will change the program settings, Are you sure?");
            if (user_reply != DialogsUserButton.Yes)
                return;
            //create new lawn_options_alternative_info
            GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alternative_info = new GlobalVariables.LawnOptionsAlternativeInfo();
            // The on/off flag travels with the days; fields not copied keep the defaults of a new
            // LawnOptionsAlternativeInfo.
            lawn_options_alternative_info.program_schedule_on_off = Schedule_on_off;
            lawn_options_alternative_info.active_days[0] = Sunday_checked_unchecked;
            lawn_options_alternative_info.active_days[1] = Monday_checked_unchecked;
            lawn_options_alternative_info.active_days[2] = Tuesday_checked_unchecked;
            lawn_options_alternative_info.active_days[3] = Wednesday_checked_unchecked;
            lawn_options_alternative_info.active_days[4] = Thursday_checked_unchecked;
            lawn_options_alternative_info.active_days[5] = Friday_checked_unchecked;
            lawn_options_alternative_info.active_days[6] = Saturday_checked_unchecked;
            lawn_options_alternative_info.departure_time[0] = Departure_sunday;
            lawn_options_alternative_info.departure_time[1] = Departure_monday;
            lawn_options_alternative_info.departure_time[2] = Departure_tuesday;
            lawn_options_alternative_info.departure_time[3] = Departure_wednesday;
            lawn_options_alternative_info.departure_time[4] = Departure_thursday;
            lawn_options_alternative_info.departure_time[5] = Departure_friday;
            lawn_options_alternative_info.departure_time[6] = Departure_saturday;
            // Mow time text is sent as bound, with no parsing or range check here, so an entry not
            // in the current Mow_time_list is still sent as it stands.
            lawn_options_alternative_info.mow_time_required[0] = Mow_time_sunday;
            lawn_options_alternative_info.mow_time_required[1] = Mow_time_monday;
            lawn_options_alternative_info.mow_time_required[2] = Mow_time_tuesday;
            lawn_options_alternative_info.mow_time_required[3] = Mow_time_wednesday;
            lawn_options_alternative_info.mow_time_required[4] = Mow_time_thursday;
            lawn_options_alternative_info.mow_time_required[5] = Mow_time_friday;
            lawn_options_alternative_info.mow_time_required[6] = Mow_time_saturday;
            lawn_options_alternative_info.active_zones[0] = Active_zone_sunday;
            lawn_options_alternative_info.active_zones[1] = Active_zone_monday;
            lawn_options_alternative_info.active_zones[2] = Active_zone_tuesday;
            lawn_options_alternative_info.active_zones[3] = Active_zone_wednesday;
            lawn_options_alternative_info.active_zones[4] = Active_zone_thursday;
            lawn_options_alternative_info.active_zones[5] = Active_zone_friday;
            lawn_options_alternative_info.active_zones[6] = Active_zone_saturday;
            Lawn_option_data_sent_success = Manager.Send_lawn_options_data(lawn_options_alternative_info);
            if (Lawn_option_data_sent_success == true)
            {
                // As in the other send method, the pulse and the Manager call wait for the user to
                // close the success dialog.
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Program settings", "Robot program set successfully");
                AnimationBool = true;
                AnimationBool = false;
                Manager.Robot_enable_get_settings();
            }
            else
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Program settings", "Robot program not set");
        }
        /// <summary>
        /// Picks the display culture from the server setting: en-US when twelve-hour time is set,
        /// otherwise sv-SE, whose standard time pattern uses 24-hour time. Each call queries the
        /// Manager and builds a new CultureInfo.
        /// </summary>
        public CultureInfo Get_time_format()
        {
            CultureInfo time_format;
            if (Manager.Get_server_settings().time_format_twelve_hours == true)
                time_format = new CultureInfo("en-US");
            else
                time_format = new CultureInfo("sv-SE");
            return time_format;
        }

        #region binding variables
        /// <summary>
        /// Backing fields for the bound properties below; each is written through its property,
        /// apart from program_visibility, which the constructor sets directly.
        /// </summary>
        private Visibility program_visibility;
        private Visibility program_enable_visibility;
        private Visibility lawn_options_alternative_visibility;
        private Visibility lawn_options_visibility;
        private Visibility table_visibility;
        private Visibility waiting_for_settings_visibility;
        private CultureInfo time_format;
        private int column_max_width;
        private bool hours1_checked_unchecked;
        private bool hours2_checked_unchecked;
        private TimeSpan hours1_from;
        private TimeSpan hours1_to;
        private TimeSpan hours2_from;
        private TimeSpan hours2_to;
        private bool sunday_checked_unchecked;
        private bool monday_checked_unchecked;
        private bool tuesday_checked_unchecked;
        public bool wednesday_checked_unchecked;
        private bool thursday_checked_unchecked;
        private bool friday_checked_unchecked;
        private bool saturday_checked_unchecked;
        private bool program_enable_checked_unchecked;
        private bool main_zone_checked_unchecked;
        private bool zone_A_checked_unchecked;
        private bool zone_B_checked_unchecked;
        private bool subzone_1_checked_unchecked;
        private bool subzone_2_checked_unchecked;
        private bool subzone_3_checked_unchecked;
        private bool subzone_4_checked_unchecked;
        private ObservableCollection<string> mow_time_list;
        private ObservableCollection<string> active_zones_list;
        private bool schedule_on_off;
        /// <summary>
        /// Departure time per day, copied to and from departure_time by weekday index.
        /// </summary>
        private TimeSpan departure_sunday;
        private TimeSpan departure_monday;
        private TimeSpan departure_tuesday;
        private TimeSpan departure_wednesday;
        private TimeSpan departure_thursday;
        private TimeSpan departure_friday;
        private TimeSpan departure_saturday;
        /// <summary>
        /// Mow time per day, kept as text.
        /// </summary>
        private string mow_time_sunday;
        private string mow_time_monday;
        private string mow_time_tuesday;
        private string mow_time_wednesday;
        private string mow_time_thursday;
        private string mow_time_friday;
        private string mow_time_saturday;
        /// <summary>
        /// Zone per day as an int, copied to and from active_zones by weekday index.
        /// </summary>
        private int active_zone_sunday;
        private int active_zone_monday;
        private int active_zone_tuesday;
        private int active_zone_wednesday;
        private int active_zone_thursday;
        private int active_zone_friday;
        private int active_zone_saturday;
        /// <summary>
        /// A plain field with no notification; it records whether the last schedule response had
        /// any part and gates Handle_eeprom_parameters_response_event.
        /// </summary>
        private bool Lawn_option_data_exist;
        private bool lawn_option_data_sent_success;

        /// <summary>
        /// Shown only when a response carries info; hidden when info is missing or parameters come
        /// back incomplete.
        /// </summary>
        public Visibility Program_visibility
        {
            get { return this.program_visibility; }
            set
            {
                this.program_visibility = value;
                On_property_changed("Program_visibility");
            }
        }
        /// <summary>
        /// Its final value for each response comes from show_program_enable, not from the earlier
        /// line that first sets it visible.
        /// </summary>
        public Visibility Program_enable_visibility
        {
            get { return this.program_enable_visibility; }
            set
            {
                this.program_enable_visibility = value;
                On_property_changed("Program_enable_visibility");
            }
        }
        /// <summary>
        /// Visible only while the last response carried alternative data.
        /// </summary>
        public Visibility Lawn_options_alternative_visibility
        {
            get { return this.lawn_options_alternative_visibility; }
            set
            {
                this.lawn_options_alternative_visibility = value;
                On_property_changed("Lawn_options_alternative_visibility");
            }
        }
        public Visibility Lawn_options_visibility
        {
            get { return this.lawn_options_visibility; }
            set
            {
                this.lawn_options_visibility= value;
                On_property_changed("Lawn_options_visibility");
            }
        }
        /// <summary>
        /// Follows whether the last response had a table, independently of Lawn_options_table,
        /// which keeps its old value.
        /// </summary>
        public Visibility Table_visibility
        {
            get { return this.table_visibility; }
            set
            {
                this.table_visibility = value;
                On_property_changed("Table_visibility");
            }
        }
        /// <summary>
        /// Visible at start and after incomplete parameters; hidden by the table, info or
        /// alternative part, and reset in that order as traced in the response handler.
        /// </summary>
        public Visibility Waiting_for_settings_visibility
        {
            get { return this.waiting_for_settings_visibility; }
            set
            {
                this.waiting_for_settings_visibility= value;
                On_property_changed("Waiting_for_settings_visibility");
            }
        }
        /// <summary>
        /// Culture used for time display; replaced with a new object on each schedule response that
        /// has info or alternative data.
        /// </summary>
        public CultureInfo Time_format
        {
            get { return this.time_format; }
            set
            {
                this.time_format = value;
                On_property_changed("Time_format");
            }
        }
        /// <summary>
        /// Starts at 80 and becomes MAX_SCREEN_WIDTH divided by the column count when a table
        /// arrives.
        /// </summary>
        public int Column_max_width
        {
            get { return this.column_max_width; }
            set
            {
                this.column_max_width = value;
                On_property_changed("Column_max_width");
            }
        }
        /// <summary>
        /// Enables the first inactive window; sent as incative_time1_enable together with
        /// Hours1_from and Hours1_to.
        /// </summary>
        public bool Hours1_checked_unchecked
        {
            get { return this.hours1_checked_unchecked; }
            set
            {
                this.hours1_checked_unchecked = value;
                On_property_changed("Hours1_checked_unchecked");
            }
        }
        public bool Hours2_checked_unchecked
        {
            get { return this.hours2_checked_unchecked; }
            set
            {
                this.hours2_checked_unchecked = value;
                On_property_changed("Hours2_checked_unchecked");
            }
        }
        /// <summary>
        /// These TimeSpan values go to the robot unchanged; nothing in this class checks that a
        /// from time comes before its to time or stays within one day.
        /// </summary>
        public TimeSpan Hours1_from
        {
            get { return this.hours1_from; }
            set
            {
                this.hours1_from = value;
                On_property_changed("Hours1_from");
            }
        }
        public TimeSpan Hours1_to
        {
            get { return this.hours1_to; }
            set
            {
                this.hours1_to = value;
                On_property_changed("Hours1_to");
            }
        }
        public TimeSpan Hours2_from
        {
            get { return this.hours2_from; }
            set
            {
                this.hours2_from = value;
                On_property_changed("Hours2_from");
            }
        }
        public TimeSpan Hours2_to
        {
            get { return this.hours2_to; }
            set
            {
                this.hours2_to = value;
                On_property_changed("Hours2_to");
            }
        }
        /// <summary>
        /// The seven day flags mean inactive days in one schedule form and active days in the
        /// other, so their meaning depends on which command sends them.
        /// </summary>
        public bool Sunday_checked_unchecked
        {
            get { return this.sunday_checked_unchecked; }
            set
            {
                this.sunday_checked_unchecked = value;
                On_property_changed("Sunday_checked_unchecked");
            }
        }
        public bool Monday_checked_unchecked
        {
            get { return this.monday_checked_unchecked; }
            set
            {
                this.monday_checked_unchecked = value;
                On_property_changed("Monday_checked_unchecked");
            }
        }
        public bool Tuesday_checked_unchecked
        {
            get { return this.tuesday_checked_unchecked; }
            set
            {
                this.tuesday_checked_unchecked = value;
                On_property_changed("Tuesday_checked_unchecked");
            }
        }
        public bool Wednesday_checked_unchecked
        {
            get { return this.wednesday_checked_unchecked; }
            set
            {
                this.wednesday_checked_unchecked = value;
                On_property_changed("Wednesday_checked_unchecked");
            }
        }
        public bool Thursday_checked_unchecked
        {
            get { return this.thursday_checked_unchecked; }
            set
            {
                this.thursday_checked_unchecked = value;
                On_property_changed("Thursday_checked_unchecked");
            }
        }
        public bool Friday_checked_unchecked
        {
            get { return this.friday_checked_unchecked; }
            set
            {
                this.friday_checked_unchecked = value;
                On_property_changed("Friday_checked_unchecked");
            }
        }
        public bool Saturday_checked_unchecked
        {
            get { return this.saturday_checked_unchecked; }
            set
            {
                this.saturday_checked_unchecked = value;
                On_property_changed("Saturday_checked_unchecked");
            }
        }
        /// <summary>
        /// Sent as program_enable; its check box is shown only when the robot reports
        /// show_program_enable.
        /// </summary>
        public bool Program_enable_checked_unchecked
        {
            get { return this.program_enable_checked_unchecked; }
            set
            {
                this.program_enable_checked_unchecked = value;
                On_property_changed("Program_enable_checked_unchecked");
            }
        }
        /// <summary>
        /// The zone flags map to program_zones_enabled indexes 0 to 6 in the order they are
        /// declared here.
        /// </summary>
        public bool Main_zone_checked_unchecked
        {
            get { return this.main_zone_checked_unchecked; }
            set
            {
                this.main_zone_checked_unchecked = value;
                On_property_changed("Main_zone_checked_unchecked");
            }
        }
        public bool Zone_A_checked_unchecked
        {
            get { return this.zone_A_checked_unchecked; }
            set
            {
                this.zone_A_checked_unchecked = value;
                On_property_changed("Zone_A_checked_unchecked");
            }
        }
        public bool Zone_B_checked_unchecked
        {
            get { return this.zone_B_checked_unchecked; }
            set
            {
                this.zone_B_checked_unchecked = value;
                On_property_changed("Zone_B_checked_unchecked");
            }
        }
        public bool Subzone_1_checked_unchecked
        {
            get { return this.subzone_1_checked_unchecked; }
            set
            {
                this.subzone_1_checked_unchecked = value;
                On_property_changed("Subzone_1_checked_unchecked");
            }
        }
        public bool Subzone_2_checked_unchecked
        {
            get { return this.subzone_2_checked_unchecked; }
            set
            {
                this.subzone_2_checked_unchecked = value;
                On_property_changed("Subzone_2_checked_unchecked");
            }
        }
        public bool Subzone_3_checked_unchecked
        {
            get { return this.subzone_3_checked_unchecked; }
            set
            {
                this.subzone_3_checked_unchecked = value;
                On_property_changed("Subzone_3_checked_unchecked");
            }
        }
        public bool Subzone_4_checked_unchecked
        {
            get { return this.subzone_4_checked_unchecked; }
            set
            {
                this.subzone_4_checked_unchecked = value;
                On_property_changed("Subzone_4_checked_unchecked");
            }
        }
        /// <summary>
        /// Replaced as a whole by robot change events, so bound lists receive a new object rather
        /// than item changes.
        /// </summary>
        public ObservableCollection<string> Mow_time_list
        {
            get { return this.mow_time_list; }
            set
            {
                this.mow_time_list = value;
                On_property_changed("Mow_time_list");
            }
        }
        /// <summary>
        /// Assigned only in the constructor in this class.
        /// </summary>
        public ObservableCollection<string> Active_zones_list
        {
            get { return this.active_zones_list; }
            set
            {
                this.active_zones_list = value;
                On_property_changed("Active_zones_list");
            }
        }
        /// <summary>
        /// Sent and received as program_schedule_on_off of the alternative schedule.
        /// </summary>
        public bool Schedule_on_off
        {
            get { return this.schedule_on_off; }
            set
            {
                this.schedule_on_off = value;
                On_property_changed("Schedule_on_off");
            }
        }
        /// <summary>
        /// Each departure property maps to departure_time by weekday, with Sunday at index 0.
        /// </summary>
        public TimeSpan Departure_sunday
        {
            get { return this.departure_sunday; }
            set
            {
                this.departure_sunday = value;
                On_property_changed("Departure_sunday");
            }
        }
        public TimeSpan Departure_monday
        {
            get { return this.departure_monday; }
            set
            {
                this.departure_monday= value;
                On_property_changed("Departure_monday");
            }
        }
        public TimeSpan Departure_tuesday
        {
            get { return this.departure_tuesday; }
            set
            {
                this.departure_tuesday= value;
                On_property_changed("Departure_tuesday");
            }
        }
        public TimeSpan Departure_wednesday
        {
            get { return this.departure_wednesday; }
            set
            {
                this.departure_wednesday = value;
                On_property_changed("Departure_wednesday");
            }
        }
        public TimeSpan Departure_thursday
        {
            get { return this.departure_thursday; }
            set
            {
                this.departure_thursday = value;
                On_property_changed("Departure_thursday");
            }
        }
        public TimeSpan Departure_friday
        {
            get { return this.departure_friday; }
            set
            {
                this.departure_friday= value;
                On_property_changed("Departure_friday");
            }
        }
        public TimeSpan Departure_saturday
        {
            get { return this.departure_saturday; }
            set
            {
                this.departure_saturday = value;
                On_property_changed("Departure_saturday");
            }
        }
        /// <summary>
        /// Each mow time maps to mow_time_required by weekday, with Sunday at index 0.
        /// </summary>
        public string Mow_time_sunday
        {
            get { return this.mow_time_sunday; }
            set
            {
                this.mow_time_sunday = value;
                On_property_changed("Mow_time_sunday");
            }
        }
        public string Mow_time_monday
        {
            get { return this.mow_time_monday; }
            set
            {
                this.mow_time_monday = value;
                On_property_changed("Mow_time_monday");
            }
        }
        public string Mow_time_tuesday
        {
            get { return this.mow_time_tuesday; }
            set
            {
                this.mow_time_tuesday = value;
                On_property_changed("Mow_time_tuesday");
            }
        }
        public string Mow_time_wednesday
        {
            get { return this.mow_time_wednesday; }
            set
            {
                this.mow_time_wednesday = value;
                On_property_changed("Mow_time_wednesday");
            }
        }
        public string Mow_time_thursday
        {
            get { return this.mow_time_thursday; }
            set
            {
                this.mow_time_thursday = value;
                On_property_changed("Mow_time_thursday");
            }
        }
        public string Mow_time_friday
        {
            get { return this.mow_time_friday; }
            set
            {
                this.mow_time_friday = value;
                On_property_changed("Mow_time_friday");
            }
        }
        public string Mow_time_saturday
        {
            get { return this.mow_time_saturday; }
            set
            {
                this.mow_time_saturday = value;
                On_property_changed("Mow_time_saturday");
            }
        }
        /// <summary>
        /// Each zone maps to active_zones by weekday, with Sunday at index 0.
        /// </summary>
        public int Active_zone_sunday
        {
            get { return this.active_zone_sunday; }
            set
            {
                this.active_zone_sunday = value;
                On_property_changed("Active_zone_sunday");
            }
        }
        public int Active_zone_monday
        {
            get { return this.active_zone_monday; }
            set
            {
                this.active_zone_monday = value;
                On_property_changed("Active_zone_monday");
            }
        }
        public int Active_zone_tuesday
        {
            get { return this.active_zone_tuesday; }
            set
            {
                this.active_zone_tuesday = value;
                On_property_changed("Active_zone_tuesday");
            }
        }
        public int Active_zone_wednesday
        {
            get { return this.active_zone_wednesday; }
            set
            {
                this.active_zone_wednesday = value;
                On_property_changed("Active_zone_wednesday");
            }
        }
        public int Active_zone_thursday
        {
            get { return this.active_zone_thursday; }
            set
            {
                this.active_zone_thursday = value;
                On_property_changed("Active_zone_thursday");
            }
        }
        public int Active_zone_friday
        {
            get { return this.active_zone_friday; }
            set
            {
                this.active_zone_friday = value;
                On_property_changed("Active_zone_friday");
            }
        }
        public int Active_zone_saturday
        {
            get { return this.active_zone_saturday; }
            set
            {
                this.active_zone_saturday = value;
                On_property_changed("Active_zone_saturday");
            }
        }
        /// <summary>
        /// Overwritten by every send attempt of either form and keeps the last outcome until the
        /// next attempt.
        /// </summary>
        public bool Lawn_option_data_sent_success
        {
            get { return this.lawn_option_data_sent_success; }
            set
            {
                this.lawn_option_data_sent_success = value;
                On_property_changed("Lawn_option_data_sent_success");
            }
        }
        #endregion
    }
}
