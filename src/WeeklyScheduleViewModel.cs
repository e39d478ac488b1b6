/*
 * Holds a connected robot's weekly mowing schedule, zone areas, sub-zone entry distances and some
 * EEPROM flags as bindable properties, and moves them to and from the robot through Manager calls.
 * Commands bound to the view write the values as EEPROM parameters or miscellaneous messages, with
 * short sleeps between writes. Process_event_core receives Publisher events and fills the same
 * properties from a complete EEPROM parameters response. Alfa_default chains a factory default, a
 * fixed rewrite, a settings request and a check of the returned values. It coordinates through the
 * static factory default AutoResetEvent and the static settings_recived flag, which the event
 * handlers set.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Server;
using Server.Events;

namespace ZALVEFEN
{
    /// <summary>
    /// On_property_changed, Robot_connected, Manager and the message dialog helpers are used here
    /// without qualification and come from the base class. Each property setter passes its own name
    /// as a string, so renaming a property means changing that string as well.
    /// </summary>
    public class WeeklyScheduleViewModel : ViewModelBase
    {



        #region Fields  

        //Singlton
        private static volatile WeeklyScheduleViewModel instance;
        /// <summary>
        /// The only lock object in the class. Instance takes it just for the first creation and not
        /// for any later reads.
        /// </summary>
        private static readonly object lockObj = new object();


        /// <summary>
        /// Send_parameters refills this array on every call with the seven inactive-day flags,
        /// Monday first and Sunday last, just before turning it into a bitmap. It carries no state
        /// from one send to the next.
        /// </summary>
        private bool[] inactive_array;

        /// <summary>
        /// Handle_factory_default_event signals this event when a GeneralEvent reports a finished
        /// factory default, and Alfa_defaults waits on it. Because it is static, one Set is seen by
        /// whichever waiter comes first, and an AutoResetEvent lets one waiter through per Set.
        /// </summary>
        public static AutoResetEvent Incoming_factory_deafult_software_auto_reset_event;

        /// <summary>
        /// The member values are the numbers written to, and read back from, the three mow cycle
        /// interval parameters. Low 168 is 7 × 24 and Med 84 is 3.5 × 24. A value read from the
        /// robot is cast straight to this enum, so a number other than 24, 84 or 168 is kept but
        /// matches no member.
        /// </summary>
        public enum MowingFerquecy
        {
            Low = 168,
            Med = 84,
            High = 24//evevy day
        }
        /// <summary>
        /// Chooses which sub-zone entry distance Get_zone_distance requests. The members keep the
        /// default values 0 to 3 and are only compared in that switch; they are never sent.
        /// </summary>
        public enum SubZoneType
        {
            Zone_subzone_1,
            Zone_subzone_2,
            Zone_subzone_3,
            Zone_subzone_4
        }
        /// <summary>
        /// Send_automatic_operation_mode sends these values 1 to 7 as the first byte of its
        /// message, so renumbering them changes what is sent.
        /// </summary>
        public enum AutomaticOperationMode
        {
            edge = 1,
            scan = 2,
            go_to_base = 3,
            learn_subzone_entry_point = 4,
            learn_zone_edge_distance = 5,
            edge_terminate_test = 6,
            follow_wire_near_wire_test = 7
        }
        /// <summary>
        /// The response handler fills this by casting the number of the active wire signal type
        /// parameter, so 0 gives A, 1 gives B and 2 gives C.
        /// </summary>
        public enum SignalType
        {
            A,B,C
        }
        /// <summary>
        /// Sent as the second byte of the automatic operation message. Zone_main is 0 and the
        /// sub-zones continue from 3 by implicit numbering, so Zone_subzone_2 is 4 and
        /// Zone_subzone_4 is 6.
        /// </summary>
        public enum SubZoneAutomaticOperationType
        {
            Zone_main = 0,
            Zone_subzone_1=3,
            Zone_subzone_2,
            Zone_subzone_3,
            Zone_subzone_4
        }
        /// <summary>
        /// Alfa_defaults clears this flag before it requests settings, and the response handler
        /// sets it only at the end of a complete response. The wait loop therefore ends early only
        /// on a response that arrives after the reset.
        /// </summary>
        private static bool settings_recived;

        /// <summary>
        /// The inactive-day, program-enable, inactive-hour switch and sub-zone distance fields are
        /// static, unlike the time windows and selections. Every instance of the class therefore
        /// shares them.
        /// </summary>
        private static bool inactive_days_sunday;
        private static bool inactive_days_monday;
        private static bool inactive_days_tuesday;
        private static bool inactive_days_wednesday;
        private static bool inactive_days_thursday;
        private static bool inactive_days_friday;
        private static bool inactive_days_saturday;

        private static bool program_enable_main;
        private static bool program_enable_sperate_A;
        private static bool program_enable_sperate_B;
        private static bool program_enable_subzone_1;
        private static bool program_enable_subzone_2;
        private static bool program_enable_subzone_3;
        private static bool program_enable_subzone_4;

        /// <summary>
        /// These two switches turn the daily inactive windows on or off. Each is sent as a 0x01 or
        /// 0x00 byte ahead of its window's start and end.
        /// </summary>
        private static bool inactive_hours_1;
        private static bool inactive_hours_2;
        /// <summary>
        /// Each window bound is a time of day. Only Hours and Minutes are sent, as minutes since
        /// midnight, so seconds and any whole days are dropped.
        /// </summary>
        private TimeSpan inactive_hours_1_selected_start;
        private TimeSpan inactive_hours_1_selected_end;
        private TimeSpan inactive_hours_2_selected_start;
        private TimeSpan inactive_hours_2_selected_end;
        /// <summary>
        /// The constructor sets this to en-US and exposes it for binding; nothing else in the class
        /// reads it.
        /// </summary>
        private CultureInfo time_format;

        private MowingFerquecy mowing_ferquecy_main_selected;
        private SubZoneType sub_zone_type_selected;
        private AutomaticOperationMode automatic_operation_mode_selected;
        private SignalType signal_type_selected;
        private SubZoneAutomaticOperationType sub_zone_automatic_operation_mode_selected;
        private MowingFerquecy mowing_ferquecy_a_selected;
        private MowingFerquecy mowing_ferquecy_b_selected;


        /// <summary>
        /// The choices for every zone area selection, keys 0 to 37, built by
        /// Init_area_zone_parameters_list. The response handler looks labels up here by key.
        /// </summary>
        private List<KeyValuePair<int, string>> area_zone_parameters_list;
        /// <summary>
        /// Only the Key of each selection is written to the robot, and the Value is a display
        /// label. Check_alfa_default compares both the Key and the Value.
        /// </summary>
        private KeyValuePair<int, string> zone_area_main_parameter_selected;
        private KeyValuePair<int, string> zone_area_a_parameter_selected;
        private KeyValuePair<int, string> zone_area_b_parameter_selected;
        private KeyValuePair<int, string> zone_area_subzone_1_parameter_selected;
        private KeyValuePair<int, string> zone_area_subzone_2_parameter_selected;
        private KeyValuePair<int, string> zone_area_subzone_3_parameter_selected;
        private KeyValuePair<int, string> zone_area_subzone_4_parameter_selected;

        /// <summary>
        /// The time of day and the date the user picks. Send_date_time joins them into one
        /// DateTime.
        /// </summary>
        private TimeSpan time_to_robot;
        private DateTime date_to_robot;

        /// <summary>
        /// Read from the GSM enable parameter. Check_alfa_default expects 1, which is what
        /// Alfa_defaults writes with Convert.ToByte(true).
        /// </summary>
        private int eeprom_gsm_enable;
        /// <summary>
        /// 2048 is bit 11 on its own (1 &lt;&lt; 11). Alfa_defaults writes it as the debug bitmap,
        /// and Check_alfa_default needs Eeprom_debug_enable to equal it exactly, so any other bit
        /// set makes the check fail.
        /// </summary>
        public int DEBUG_BITMAP_ROBOT_NAVGTION = 2048;
        private int eeprom_debug_enable;

        /// <summary>
        /// Send_subzone_entery_point_distance sends these in the order 1 to 4, with index bytes 0
        /// to 3.
        /// </summary>
        private static int sub_zone_1_distance;
        private static int sub_zone_2_distance;
        private static int sub_zone_3_distance;
        private static int sub_zone_4_distance;

        /// <summary>
        /// True only while Alfa_defaults runs. The send and get methods check it, and on a
        /// disconnected robot they update the open process dialog with Update_message_dialog
        /// instead of opening a second dialog.
        /// </summary>
        private static bool alpha_defualt;
        #endregion Fields



        #region Public_Properties

        /// <summary>
        /// Creates the shared instance lazily with double-checked locking. The outer check skips
        /// the lock once the instance exists, and the inner check stops two threads that both
        /// passed the outer check from building two instances. The constructor is public, so new
        /// can still create other instances; these share only the static fields.
        /// </summary>
        public static WeeklyScheduleViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new WeeklyScheduleViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// The bool parameter of Send_parameters_command is passed on as the get_settings argument.
        /// The other commands take no parameter.
        /// </summary>
        public RelayCommand<bool> Send_parameters_command { get; set; }
        public RelayCommand Get_parameters_command { get; set; }
        public RelayCommand Send_area_zone_parameters_command { get; set; }
        public RelayCommand Get_area_zone_parameters_command { get; set; }
        public RelayCommand Alfa_default_command { get; set; }
        public RelayCommand Send_zone_parameters_command { get; set; }
        public RelayCommand Send_automatic_operation_mode_command { get; set; }
        public RelayCommand Get_zone_distance_command { get; set; }
        public RelayCommand Send_time_command { get; set; }
        /// <summary>
        /// Each property below stores its value and raises On_property_changed under its own name,
        /// with no validation. Setting the same value again still raises the notification.
        /// </summary>
        public bool Inactive_days_sunday
        {
            get
            {
                return inactive_days_sunday;
            }
            set
            {
                inactive_days_sunday = value;
                On_property_changed("Inactive_days_sunday");
            }
        }
        public bool Inactive_days_monday
        {
            get
            {
                return inactive_days_monday;
            }
            set
            {
                inactive_days_monday = value;
                On_property_changed("Inactive_days_monday");
            }
        }
        public bool Inactive_days_tuesday
        {
            get
            {
                return inactive_days_tuesday;
            }
            set
            {
                inactive_days_tuesday = value;
                On_property_changed("Inactive_days_tuesday");
            }
        }
        public bool Inactive_days_wednesday
        {
            get
            {
                return inactive_days_wednesday;
            }
            set
            {
                inactive_days_wednesday = value;
                On_property_changed("Inactive_days_wednesday");
            }
        }

        public bool Inactive_days_thursday
        {
            get
            {
                return inactive_days_thursday;
            }
            set
            {
                inactive_days_thursday = value;
                On_property_changed("Inactive_days_thursday");
            }
        }
        public bool Inactive_days_friday
        {
            get
            {
                return inactive_days_friday;
            }
            set
            {
                inactive_days_friday = value;
                On_property_changed("Inactive_days_friday");
            }
        }
        public bool Inactive_days_saturday
        {
            get
            {
                return inactive_days_saturday;
            }
            set
            {
                inactive_days_saturday = value;
                On_property_changed("Inactive_days_saturday");
            }
        }
        /// <summary>
        /// Alfa_defaults treats main as the only enabled program. Check_alfa_default fails if main
        /// is off or if either separate zone or any sub-zone is on.
        /// </summary>
        public bool Program_enable_main
        {
            get
            {
                return program_enable_main;
            }
            set
            {
                program_enable_main = value;
                On_property_changed("Program_enable_main");
            }
        }
        public bool Program_enable_sperate_A
        {
            get
            {
                return program_enable_sperate_A;
            }
            set
            {
                program_enable_sperate_A = value;
                On_property_changed("Program_enable_sperate_A");
            }
        }
        public bool Program_enable_sperate_B
        {
            get
            {
                return program_enable_sperate_B;
            }
            set
            {
                program_enable_sperate_B = value;
                On_property_changed("Program_enable_sperate_B");
            }
        }
        public bool Program_enable_subzone_1
        {
            get
            {
                return program_enable_subzone_1;
            }
            set
            {
                program_enable_subzone_1 = value;
                On_property_changed("Program_enable_subzone_1");
            }
        }
        public bool Program_enable_subzone_2
        {
            get
            {
                return program_enable_subzone_2;
            }
            set
            {
                program_enable_subzone_2 = value;
                On_property_changed("Program_enable_subzone_2");
            }
        }
        public bool Program_enable_subzone_3
        {
            get
            {
                return program_enable_subzone_3;
            }
            set
            {
                program_enable_subzone_3 = value;
                On_property_changed("Program_enable_subzone_3");
            }
        }
        public bool Program_enable_subzone_4
        {
            get
            {
                return program_enable_subzone_4;
            }
            set
            {
                program_enable_subzone_4 = value;
                On_property_changed("Program_enable_subzone_4");
            }
        }
        public bool Inactive_hours_1
        {
            get
            {
                return inactive_hours_1;
            }
            set
            {
                inactive_hours_1 = value;
                On_property_changed("Inactive_hours_1");
            }
        }
        public bool Inactive_hours_2
        {
            get
            {
                return inactive_hours_2;
            }
            set
            {
                inactive_hours_2 = value;
                On_property_changed("Inactive_hours_2");
            }
        }
        /// <summary>
        /// The constructor starts this at zero. The response handler rebuilds it from a minute
        /// count, so 1380 becomes 23:00.
        /// </summary>
        public TimeSpan Inactive_hours_1_selected_start
        {
            get
            {
                return inactive_hours_1_selected_start;
            }
            set
            {
                inactive_hours_1_selected_start = value;
                On_property_changed("Inactive_hours_1_selected_start");
            }
        }

        public TimeSpan Inactive_hours_1_selected_end
        {
            get
            {
                return inactive_hours_1_selected_end;
            }
            set
            {
                inactive_hours_1_selected_end = value;
                On_property_changed("Inactive_hours_1_selected_end");
            }
        }
        public TimeSpan Inactive_hours_2_selected_start
        {
            get
            {
                return inactive_hours_2_selected_start;
            }
            set
            {
                inactive_hours_2_selected_start = value;
                On_property_changed("Inactive_hours_2_selected_start");
            }
        }

        public TimeSpan Inactive_hours_2_selected_end
        {
            get
            {
                return inactive_hours_2_selected_end;
            }
            set
            {
                inactive_hours_2_selected_end = value;
                On_property_changed("Inactive_hours_2_selected_end");
            }
        }
        public CultureInfo Time_format
        {
            get
            {
                return time_format;
            }
            set
            {
                time_format = value;
                On_property_changed("Time_format");
            }
        }
        /// <summary>
        /// Enum.GetValues returns the members sorted by value, so the list shows High (24), Med
        /// (84), Low (168) rather than the declaration order. A new enumerable is built on each
        /// get.
        /// </summary>
        public IEnumerable<MowingFerquecy> Mowing_Ferquecy_Type
        {
            get
            {
                return Enum.GetValues(typeof(MowingFerquecy)).Cast<MowingFerquecy>();
            }
        }

        /// <summary>
        /// Bound to the main zone interval. Send_parameters writes its number unless get_settings
        /// is true.
        /// </summary>
        public MowingFerquecy Mowing_Ferquecy_Main
        {
            get
            {
                return mowing_ferquecy_main_selected;
            }
            set
            {
                mowing_ferquecy_main_selected = value;
                On_property_changed("Mowing_Ferquecy_Main");
            }
        }

        /// <summary>
        /// Lists Zone_subzone_1 to Zone_subzone_4, values 0 to 3, in that order.
        /// </summary>
        public IEnumerable<SubZoneType> Sub_zone_type
        {
            get
            {
                return Enum.GetValues(typeof(SubZoneType)).Cast<SubZoneType>();
            }
        }
        /// <summary>
        /// Read through its backing field by the switch in Get_zone_distance.
        /// </summary>
        public SubZoneType Sub_zone_type_selected
        {
            get
            {
                return sub_zone_type_selected;
            }
            set
            {
                sub_zone_type_selected = value;
                On_property_changed("Sub_zone_type_selected");
            }
        }


        /// <summary>
        /// Lists the modes in value order, edge (1) through follow_wire_near_wire_test (7).
        /// </summary>
        public IEnumerable<AutomaticOperationMode> Automatic_operation_mode
        {
            get
            {
                return Enum.GetValues(typeof(AutomaticOperationMode)).Cast<AutomaticOperationMode>();
            }
        }
        public AutomaticOperationMode Automatic_operation_mode_selected
        {
            get
            {
                return automatic_operation_mode_selected;
            }
            set
            {
                automatic_operation_mode_selected = value;
                On_property_changed("Automatic_operation_mode_selected");
            }
        }
        public IEnumerable<SignalType> Signal_types
        {
            get
            {
                return Enum.GetValues(typeof(SignalType)).Cast<SignalType>();
            }
        }
        /// <summary>
        /// Only the response handler sets this from the robot. No method here sends it.
        /// </summary>
        public SignalType Signal_type_selected
        {
            get
            {
                return signal_type_selected;
            }
            set
            {
                signal_type_selected = value;
                On_property_changed("Signal_type_selected");
            }
        }
        /// <summary>
        /// Lists Zone_main (0) and then Zone_subzone_1 to 4 (3 to 6).
        /// </summary>
        public IEnumerable<SubZoneAutomaticOperationType> Sub_zone_automatic_operation_mode
        {
            get
            {
                return Enum.GetValues(typeof(SubZoneAutomaticOperationType)).Cast<SubZoneAutomaticOperationType>();
            }
        }
        public SubZoneAutomaticOperationType Sub_zone_Automatic_operation_mode_selected
        {
            get
            {
                return sub_zone_automatic_operation_mode_selected;
            }
            set
            {
                sub_zone_automatic_operation_mode_selected = value;
                On_property_changed("Sub_zone_Automatic_operation_mode_selected");
            }
        }
        public MowingFerquecy Mowing_Ferquecy_A
        {
            get
            {
                return mowing_ferquecy_a_selected;
            }
            set
            {
                mowing_ferquecy_a_selected = value;
                On_property_changed("Mowing_Ferquecy_A");
            }
        }

        public MowingFerquecy Mowing_Ferquecy_B
        {
            get
            {
                return mowing_ferquecy_b_selected;
            }
            set
            {
                mowing_ferquecy_b_selected = value;
                On_property_changed("Mowing_Ferquecy_B");
            }
        }

        /// <summary>
        /// Replacing the whole list raises a change notification. Adding items to it does not,
        /// because it is a plain List.
        /// </summary>
        public List<KeyValuePair<int, string>> Area_zone_parameters_list
        {
            get { return area_zone_parameters_list; }
            set
            {
                area_zone_parameters_list = value;
                On_property_changed("Area_zone_parameters_list");
            }
        }
        /// <summary>
        /// Both the user and the response handler set this property. The handler builds a new pair
        /// from the robot's key and the matching label in Area_zone_parameters_list.
        /// </summary>
        public KeyValuePair<int, string> Zone_area_main_parameter_selected
        {
            get
            {
                return zone_area_main_parameter_selected;
            }
            set
            {

                zone_area_main_parameter_selected = value;
                On_property_changed("Zone_area_main_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_a_parameter_selected
        {
            get
            {
                return zone_area_a_parameter_selected;
            }
            set
            {

                zone_area_a_parameter_selected = value;
                On_property_changed("Zone_area_a_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_b_parameter_selected
        {
            get
            {
                return zone_area_b_parameter_selected;
            }
            set
            {

                zone_area_b_parameter_selected = value;
                On_property_changed("Zone_area_b_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_subzone_1_parameter_selected
        {
            get
            {
                return zone_area_subzone_1_parameter_selected;
            }
            set
            {

                zone_area_subzone_1_parameter_selected = value;
                On_property_changed("Zone_area_subzone_1_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_subzone_2_parameter_selected
        {
            get
            {
                return zone_area_subzone_2_parameter_selected;
            }
            set
            {

                zone_area_subzone_2_parameter_selected = value;
                On_property_changed("Zone_area_subzone_2_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_subzone_3_parameter_selected
        {
            get
            {
                return zone_area_subzone_3_parameter_selected;
            }
            set
            {

                zone_area_subzone_3_parameter_selected = value;
                On_property_changed("Zone_area_subzone_3_parameter_selected");
            }
        }
        public KeyValuePair<int, string> Zone_area_subzone_4_parameter_selected
        {
            get
            {
                return zone_area_subzone_4_parameter_selected;
            }
            set
            {

                zone_area_subzone_4_parameter_selected = value;
                On_property_changed("Zone_area_subzone_4_parameter_selected");
            }
        }

        /// <summary>
        /// The constructor initialises this to the current time of day.
        /// </summary>
        public TimeSpan Time_to_robot
        {
            get
            {
                return time_to_robot;
            }
            set
            {
                time_to_robot = value;
                On_property_changed("Time_to_robot");
            }
        }
        /// <summary>
        /// The constructor initialises this to the current date and time, but Send_date_time uses
        /// only its Date part.
        /// </summary>
        public DateTime Date_to_robot
        {
            get
            {
                return date_to_robot;
            }
            set
            {
                date_to_robot = value;
                On_property_changed("Date_to_robot");
            }
        }

        public int Eeprom_gsm_enable
        {
            get
            {
                return eeprom_gsm_enable;
            }
            set
            {
                eeprom_gsm_enable = value;
                On_property_changed("Eeprom_gsm_enable");
            }
        }
        /// <summary>
        /// Holds the whole debug bitmap read from the robot, not a single flag.
        /// </summary>
        public int Eeprom_debug_enable
        {
            get
            {
                return eeprom_debug_enable;
            }
            set
            {
                eeprom_debug_enable = value;
                On_property_changed("Eeprom_debug_enable");
            }
        }

        /// <summary>
        /// The response handler writes this from the sub-zone 1 entry point distance parameter.
        /// Send_subzone_entery_point_distance sends it as a 32-bit value.
        /// </summary>
        public int Sub_zone_1_distance
        {
            get
            {
                return sub_zone_1_distance;
            }
            set
            {
                sub_zone_1_distance = value;
                On_property_changed("Sub_zone_1_distance");
            }
        }
        public int Sub_zone_2_distance
        {
            get
            {
                return sub_zone_2_distance;
            }
            set
            {
                sub_zone_2_distance = value;
                On_property_changed("Sub_zone_2_distance");
            }
        }
        public int Sub_zone_3_distance
        {
            get
            {
                return sub_zone_3_distance;
            }
            set
            {
                sub_zone_3_distance = value;
                On_property_changed("Sub_zone_3_distance");
            }
        }
        public int Sub_zone_4_distance
        {
            get
            {
                return sub_zone_4_distance;
            }
            set
            {
                sub_zone_4_distance = value;
                On_property_changed("Sub_zone_4_distance");
            }
        }

        /// <summary>
        /// Besides Alfa_defaults, the send and get methods read this to decide between
        /// Update_message_dialog and Open_message_dialog.
        /// </summary>
        public bool Alpha_defualt
        {
            get
            {
                return alpha_defualt;
            }
            set
            {
                alpha_defualt = value;
                On_property_changed("Alpha_defualt");
            }
        }

        #endregion Public_Properties

        #region Constructor

        /// <summary>
        /// Subscribes to Publisher.Instance first and then binds each command to its method. It
        /// then seeds the defaults: en-US format, zero inactive windows, the area list, a fresh
        /// factory default event, and the current date and time. Each instance that is created adds
        /// its own handler to Publisher.Instance.
        /// </summary>
        public WeeklyScheduleViewModel()
        {
            // Every published event reaches Process_event_core, which filters by type.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Send_parameters_command = new RelayCommand<bool>(Send_parameters);
            Get_parameters_command = new RelayCommand(Get_parameters);
            Send_area_zone_parameters_command = new RelayCommand(Send_area_zone_parameters);
            Get_area_zone_parameters_command = new RelayCommand(Get_area_zone_parameters);
            Alfa_default_command = new RelayCommand(Alfa_default);
            Send_zone_parameters_command = new RelayCommand(Send_subzone_entery_point_distance);
            Send_automatic_operation_mode_command = new RelayCommand(Send_automatic_operation_mode);
            Send_time_command = new RelayCommand(Send_date_time);
            Get_zone_distance_command = new RelayCommand(Get_zone_distance);
            // Time pickers bound to Time_format use US conventions.
            Time_format = new CultureInfo("en-US");
            Inactive_hours_1_selected_start = new TimeSpan(0, 0, 0);
            Inactive_hours_1_selected_end = new TimeSpan(0, 0, 0);
            Inactive_hours_2_selected_start = new TimeSpan(0, 0, 0);
            Inactive_hours_2_selected_end = new TimeSpan(0, 0, 0);
            // The response handler looks up labels in this list, so the list has to exist before
            // an EEPROM response is handled.
            Init_area_zone_parameters_list();
            // The event starts unsignalled, so the WaitOne in Alfa_defaults passes only after a
            // factory default event arrives.
            Incoming_factory_deafult_software_auto_reset_event = new AutoResetEvent(false);
            Date_to_robot = DateTime.Now;
            Time_to_robot = DateTime.Now.TimeOfDay;
            Alpha_defualt = false;

        }
        #endregion Constructor

        #region Private_Methods

        #region Process_json    

        /// <summary>
        /// Dispatches on the runtime type through an if/else chain: robot change first, then EEPROM
        /// response, then general event. An event matching more than one type goes only to the
        /// first match, and other event types are ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            else if (event_to_process is EepromParametersResponseEvent)
            {
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            }
            else if (event_to_process is GeneralEvent)
            {
                Handle_factory_default_event(event_to_process as GeneralEvent);
            }
        }


        /// <summary>
        /// Handle selection event
        /// </summary>
        /// <param name="selected_robot_change_event">The event to handle</param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {

            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                    break;
                case GlobalVariables.RobotType.RC:
                    break;
                case GlobalVariables.RobotType.RX:
                    break;
                case GlobalVariables.RobotType.RK:
                    break;

            }
        }
        /// <summary>
        /// Handle event that been raised when factory default is done
        /// </summary>
        /// <param name="general_event">The event to handle</param>
        public void Handle_factory_default_event(GeneralEvent general_event)
        {
            // The null test comes first, so both a missing value and false leave the event
            // unsignalled. Only an explicit true releases the WaitOne in Alfa_defaults.
            if (general_event.Factory_default != null && general_event.Factory_default == true)
            {
                Incoming_factory_deafult_software_auto_reset_event.Set();
            }
        }
        /// <summary>
        /// Handle event to set button is clicked
        /// </summary>
        /// <param name="eeprom_parameter_response_event">The event to handle</param>
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            // Acts only on complete responses, where both flags are true. A partial or unrequested
            // response changes nothing and leaves settings_recived as it was.
            if (eeprom_parameter_response_event.All_params_requested == true)
            {
                if (eeprom_parameter_response_event.All_params_returned != null && eeprom_parameter_response_event.All_params_returned == true)
                {
                    // Each value is found by parameter name in Eeprom_param_values, so every name
                    // used below is expected in the response. The number is cast to int and then
                    // to the enum, so 84 gives Med.
                    Mowing_Ferquecy_Main = (MowingFerquecy)((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN").Parameter_value);
                    Mowing_Ferquecy_A = (MowingFerquecy)((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A").Parameter_value);
                    Mowing_Ferquecy_B = (MowingFerquecy)((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B").Parameter_value);
                    // Only the low byte of the inactive-day value is kept. Index 0 of the BitArray
                    // is that byte's least significant bit.
                    BitArray inactive_days_bits = new BitArray(new[] { (byte)(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY").Parameter_value) });

                    // Bits 0 to 5 are Monday to Saturday and bit 6 is Sunday, the order in which
                    // Send_parameters builds inactive_array. For 0x41, bits 0 and 6 are set, so
                    // Monday and Sunday become inactive and the other days active. Bit 7 is not
                    // read.
                    Inactive_days_sunday = inactive_days_bits[6];
                    Inactive_days_monday = inactive_days_bits[0];
                    Inactive_days_tuesday = inactive_days_bits[1];
                    Inactive_days_wednesday = inactive_days_bits[2];
                    Inactive_days_thursday = inactive_days_bits[3];
                    Inactive_days_friday = inactive_days_bits[4];
                    Inactive_days_saturday = inactive_days_bits[5];
                    // Convert.ToBoolean maps zero to false and any other number to true, so a
                    // stored 2 still counts as enabled.
                    Program_enable_main = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN").Parameter_value);
                    Program_enable_sperate_A = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A").Parameter_value);
                    Program_enable_sperate_B = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B").Parameter_value);
                    Program_enable_subzone_1 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1").Parameter_value);
                    Program_enable_subzone_2 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2").Parameter_value);
                    Program_enable_subzone_3 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3").Parameter_value);
                    Program_enable_subzone_4 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4").Parameter_value);

                    // The robot stores each bound as minutes since midnight. The count goes in the
                    // minutes argument, and TimeSpan carries it into hours, so 1380 becomes 23:00
                    // and 360 becomes 06:00.
                    Inactive_hours_1_selected_start = new TimeSpan(0, (int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM").Parameter_value, 0);
                    Inactive_hours_1_selected_end = new TimeSpan(0, (int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO").Parameter_value, 0);
                    Inactive_hours_2_selected_start = new TimeSpan(0, (int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM").Parameter_value, 0);
                    Inactive_hours_2_selected_end = new TimeSpan(0, (int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO").Parameter_value, 0);
                    Inactive_hours_1 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1").Parameter_value);
                    Inactive_hours_2 = Convert.ToBoolean(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2").Parameter_value);

                    // The key comes from the parameter and the label from the list entry with that
                    // key, so 37 gives (37, "4800-5000"). A key outside 0 to 37 leaves the
                    // filtered array empty, and indexing [0] then throws IndexOutOfRangeException.
                    // The properties after it and settings_recived are then left unset.
                    Zone_area_main_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_a_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_A").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_A").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_b_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_B").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_B").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_subzone_1_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_subzone_2_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_subzone_3_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    Zone_area_subzone_4_parameter_selected = new KeyValuePair<int, string>((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4").Parameter_value,
                                                                                          Area_zone_parameters_list.Where(kvp => kvp.Key == eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4").Parameter_value)
                                                                                          .Select(kvp => kvp.Value).ToArray()[0].ToString());

                    // Convert.ToInt32 keeps the full value, so every bit of the debug bitmap
                    // survives.
                    Eeprom_gsm_enable = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_GSM").Parameter_value);
                    Eeprom_debug_enable = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP").Parameter_value);

                    Sub_zone_1_distance = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1").Parameter_value);
                    Sub_zone_2_distance = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_2").Parameter_value);
                    Sub_zone_3_distance = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3").Parameter_value);
                    Sub_zone_4_distance = Convert.ToInt32(eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_4").Parameter_value);

                    // Cast the same way as the frequencies, so 0, 1 and 2 give A, B and C.
                    Signal_type_selected = (SignalType)((int)eeprom_parameter_response_event.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID").Parameter_value);
                    // Set only after every property above has been assigned. An exception part way
                    // through leaves it false, so Alfa_defaults keeps waiting and then reports
                    // that getting settings failed.
                    settings_recived = true;
                }
            }

        }
        #endregion Process_json

        #region Others
        /// <summary>
        /// With get_settings true, the closing settings request is skipped so the caller can issue
        /// it at a time of its choosing, and the mow cycle intervals are not written.
        /// </summary>
        private async void Send_parameters(bool get_settings = false)
        {

            // The connected branch contains no await, so when Alfa_defaults calls this async void
            // method, every write has been issued before the call returns. The sleeps here block
            // the calling thread for 350 ms, or 500 ms when the intervals are written.
            // Send_area_zone_parameters then adds its own 300 ms.
            if (Robot_connected)
            {//eeprom
                // Monday comes first and Sunday last, matching the order in which the response
                // handler reads bits 0 to 6.
                inactive_array = new[] { Inactive_days_monday, Inactive_days_tuesday, Inactive_days_wednesday, Inactive_days_thursday, Inactive_days_friday, Inactive_days_saturday, Inactive_days_sunday };
                //API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY
                Byte inactive_bitmap = (Byte)GlobalFunctions.Convert_bool_array_to_bitmap(inactive_array);
                // Converts each bound to minutes since midnight: 23:00 gives 60 × 23 + 0 = 1380,
                // and 06:30 gives 390. The largest time of day, 23:59, gives 1439, which fits in
                // Int16. Any Days part is ignored.
                Int16 inactive_hours_1_start_value = (Int16)(Inactive_hours_1_selected_start.Minutes + 60 * Inactive_hours_1_selected_start.Hours);
                Int16 inactive_hours_1_end_value = (Int16)(Inactive_hours_1_selected_end.Minutes + 60 * Inactive_hours_1_selected_end.Hours);
                Int16 inactive_hours_2_start_value = (Int16)(Inactive_hours_2_selected_start.Minutes + 60 * Inactive_hours_2_selected_start.Hours);
                Int16 inactive_hours_2_end_value = (Int16)(Inactive_hours_2_selected_end.Minutes + 60 * Inactive_hours_2_selected_end.Hours);
                // The payload for inactive_time_set is the day bitmap byte, then window 1 as an
                // enable byte, start and end, then window 2 in the same way. The fields carry no
                // tags, only position, so reordering the Add calls changes what each byte means.
                List<byte> parameters = new List<byte>();
                parameters.Add(inactive_bitmap);
                parameters.Add(Inactive_hours_1 ? (byte)0x01 : (byte)0x00);
                parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(inactive_hours_1_start_value));
                parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(inactive_hours_1_end_value));
                parameters.Add(Inactive_hours_2 ? (byte)0x01 : (byte)0x00);
                parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(inactive_hours_2_start_value));
                parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(inactive_hours_2_end_value));
                Manager.Robot_miscellaneous("inactive_time_set", parameters, none_block_flag: false);
                Thread.Sleep(50);

                ////Program enable
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN", ""), Convert.ToByte(Program_enable_main));
                // Each program enable is written as its own EEPROM parameter, found by index from
                // its name. It is one byte, 1 for true and 0 for false, with 50 ms between writes.
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A", ""), Convert.ToByte(Program_enable_sperate_A));
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B", ""), Convert.ToByte(Program_enable_sperate_B));
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1", ""), Convert.ToByte(Program_enable_subzone_1));
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2", ""), Convert.ToByte(Program_enable_subzone_2));
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3", ""), Convert.ToByte(Program_enable_subzone_3));
                Thread.Sleep(50);
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4", ""), Convert.ToByte(Program_enable_subzone_4));

                ////Mow cycle interval
                // Alfa_defaults (get_settings true) sets no frequency, so the factory intervals stay.
                if (!get_settings)
                {
                    Thread.Sleep(50);
                    // The enum's number is written unchanged, so High is written as 24 and Low as
                    // 168.
                    Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN", ""), (uint)Mowing_Ferquecy_Main);
                    Thread.Sleep(50);
                    Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A", ""), (uint)Mowing_Ferquecy_A);
                    Thread.Sleep(50);
                    Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B", ""), (uint)Mowing_Ferquecy_B);
                }

                ////Zones area
                Send_area_zone_parameters();
                // The area zones and sub-zone distances are re-sent on every weekly send. Each of
                // these methods checks the connection again and shows its own failure message.
                Send_subzone_entery_point_distance();
                // Without get_settings, a settings request follows, and the complete response
                // refreshes every property through the response handler.
                if (!get_settings)
                    Get_parameters();
            }
            else
            {
                // During Alfa_defaults the process dialog is already open, so its title is updated
                // instead of opening a second dialog.
                if (Alpha_defualt == true)
                    Update_message_dialog(Message_dialog_title: "Send weekly setting failed. Robot disconnected");
                else
                    await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send weekly setting failed. Robot disconnected");
            }
        }

        /// <summary>
        /// Returns true only when the current properties equal every value that Alfa_defaults sets
        /// or writes. It runs after a fresh response has overwritten the properties, so it compares
        /// what the robot returned against those defaults.
        /// </summary>
        private bool Check_alfa_default()
        {
            // Passes only when all seven days are active, meaning false. The bracket covers Monday
            // to Saturday, and Sunday is tested on its own.
            if (!(!Inactive_days_monday && !Inactive_days_tuesday && !Inactive_days_wednesday && !Inactive_days_thursday && !Inactive_days_friday && !Inactive_days_saturday) || Inactive_days_sunday)
                return false;
            // Passes only when main alone is enabled: main true, both separate zones false and all
            // four sub-zones false.
            if (!(Program_enable_main && !Program_enable_sperate_A && !Program_enable_sperate_B && !Program_enable_subzone_1 && !Program_enable_subzone_2 && !Program_enable_subzone_3) || Program_enable_subzone_4)
                return false;
            // Window 1 must be on and window 2 off. The next check then requires 23:00 to 06:00
            // for window 1 and 00:00 to 00:00 for window 2.
            if (!Inactive_hours_1 || Inactive_hours_2)
                return false;
            if (Inactive_hours_1_selected_start != new TimeSpan(23, 0, 0) || Inactive_hours_1_selected_end != new TimeSpan(6, 0, 0) || Inactive_hours_2_selected_start != new TimeSpan(0, 0, 0) || Inactive_hours_2_selected_end != new TimeSpan(0, 0, 0))
                return false;
            // Both the key and the label are compared. The response handler takes the label from
            // Area_zone_parameters_list, so a key of 37 read back becomes "4800-5000" and passes.
            // A key of 0 read back for a sub-zone becomes "Deafult 0-50" and fails, because 1 is
            // expected.
            if (Zone_area_main_parameter_selected.Key != 37 || Zone_area_main_parameter_selected.Value != "4800-5000")
                return false;
            if (Zone_area_a_parameter_selected.Key != 1 || Zone_area_a_parameter_selected.Value != "0-50")
                return false;
            if (Zone_area_b_parameter_selected.Key != 1 || Zone_area_b_parameter_selected.Value != "0-50")
                return false;
            if (Zone_area_subzone_1_parameter_selected.Key != 1 || Zone_area_subzone_1_parameter_selected.Value != "0-50")
                return false;
            if (Zone_area_subzone_2_parameter_selected.Key != 1 || Zone_area_subzone_2_parameter_selected.Value != "0-50")
                return false;
            if (Zone_area_subzone_3_parameter_selected.Key != 1 || Zone_area_subzone_3_parameter_selected.Value != "0-50")
                return false;
            if (Zone_area_subzone_4_parameter_selected.Key != 1 || Zone_area_subzone_4_parameter_selected.Value != "0-50")
                return false;
            // GSM must be 1, as written by Convert.ToByte(true), and the debug bitmap must equal
            // 2048 exactly.
            if (Eeprom_gsm_enable != 1 || Eeprom_debug_enable != DEBUG_BITMAP_ROBOT_NAVGTION)
                return false;
            return true;
        }

        //get zone distance
        private async void Get_zone_distance()
        {

            // Sends a request for one entry point distance, chosen by Sub_zone_type_selected,
            // using its EepromParameterId index. Nothing in this method reads the reply.
            if (Robot_connected)
            {
                // Every SubZoneType member has a case, so only a value cast from outside 0 to 3
                // sends nothing.
                switch (sub_zone_type_selected)
                {
                    case SubZoneType.Zone_subzone_1:
                        Manager.Get_robot_eeprom_parameter_by_index((int)GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1, 2);//get
                        break;
                    case SubZoneType.Zone_subzone_2:
                        Manager.Get_robot_eeprom_parameter_by_index((int)GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_2, 2);//get
                        break;
                    case SubZoneType.Zone_subzone_3:
                        Manager.Get_robot_eeprom_parameter_by_index((int)GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3, 2);//get
                        break;
                    case SubZoneType.Zone_subzone_4:
                        Manager.Get_robot_eeprom_parameter_by_index((int)GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_4, 2);//get
                        break;


                }

            }
            else
            {
                if (Alpha_defualt == true)
                    Update_message_dialog(Message_dialog_title: "Send distance zone failed. Robot disconnected");
                else
                    await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send distance zone failed. Robot disconnected");
            }
        }
        /// <summary>
        /// Sends the settings request without checking the connection. Alfa_defaults uses the same
        /// Manager call and then waits for settings_recived, which only the EEPROM response handler
        /// sets.
        /// </summary>
        private void Get_parameters()
        {
            Manager.Robot_enable_get_settings();
        }
        private async void Send_area_zone_parameters()
        {
            // Writes the Key of each of the seven area selections as a 32-bit EEPROM value, main
            // first and sub-zone 4 last, with six 50 ms sleeps between them, 300 ms in all. No
            // labels are sent. For the Alfa defaults, the keys are 37 for main and 1 for the
            // others. There is no await on this path, so callers continue only after all seven
            // writes.
            if (Robot_connected)
            {

                //main
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN", ""), (UInt32)Zone_area_main_parameter_selected.Key);
                Thread.Sleep(50);
                //separate A
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_A", ""), (UInt32)Zone_area_a_parameter_selected.Key);
                Thread.Sleep(50);
                //separate B
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_B", ""), (UInt32)Zone_area_b_parameter_selected.Key);
                Thread.Sleep(50);
                //subzone 1
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1", ""), (UInt32)Zone_area_subzone_1_parameter_selected.Key);
                Thread.Sleep(50);
                //subzone 2
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2", ""), (UInt32)Zone_area_subzone_2_parameter_selected.Key);
                Thread.Sleep(50);
                //subzone 3
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3", ""), (UInt32)Zone_area_subzone_3_parameter_selected.Key);
                Thread.Sleep(50);
                //subzone 4
                Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4", ""), (UInt32)Zone_area_subzone_4_parameter_selected.Key);

            }
            else
            {
                if (Alpha_defualt == true)
                    Update_message_dialog(Message_dialog_title: "Send area zone settings failed. Robot disconnected");
                else
                    await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send area zone settings failed. Robot disconnected");
            }

        }
        private async void Get_area_zone_parameters()
        {
            // Uses the same full settings request as Get_parameters, so a complete response
            // refreshes every property, not just the area selections.
            if (Robot_connected)
                Manager.Robot_enable_get_settings();
            else
            {
                if (Alpha_defualt == true)
                    Update_message_dialog(Message_dialog_title: "Get area zone parameters failed. Robot disconnected");
                else
                    await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Get area zone parameters failed. Robot disconnected");
            }
        }
        /// <summary>
        /// Opens a process dialog titled Alpha Default and passes Alfa_defaults as
        /// Task_to_execute_after. Alfa_defaults closes this dialog on each path that finishes
        /// before it shows its result.
        /// </summary>
        private async void Alfa_default()
        {
            await Open_message_dialog(GuiVariables.DialogType.Process, "Alpha Default", "Please wait...", Task_to_execute_after: () => Alfa_defaults());
        }
        private async void Alfa_defaults()
        {
            // Stays true for the whole run, so the send methods called below report a disconnect
            // by updating this dialog. It is cleared on the last line.
            Alpha_defualt = true;
            // Reads the connection state through the shared Instance.
            if (Instance.Robot_connected)
            {//eeprom
                // Cleared before anything is requested, so only a response after this point can
                // end the wait loop below. The property assignments that follow are what the later
                // sends write and what Check_alfa_default expects back.
                settings_recived = false;
                //01
                Inactive_days_monday = false;//eeprom
                Inactive_days_tuesday = false;//eeprom
                Inactive_days_wednesday = false;//eeprom
                Inactive_days_thursday = false;//eeprom
                Inactive_days_friday = false;//eeprom
                Inactive_days_saturday = false;//eeprom
                Inactive_days_sunday = false;//eeprom
                //01
                Program_enable_main = true;//eeprom
                Program_enable_sperate_A = false;//eeprom
                Program_enable_sperate_B = false;//eeprom
                Program_enable_subzone_1 = false;//eeprom
                Program_enable_subzone_2 = false;//eeprom
                Program_enable_subzone_3 = false;//eeprom
                Program_enable_subzone_4 = false;//eeprom
                //01
                Inactive_hours_1 = true;
                Inactive_hours_2 = false;
                // The window 23:00 to 06:00 crosses midnight. Send_parameters sends it as start
                // 1380 and end 360 minutes.
                Inactive_hours_1_selected_start = new TimeSpan(23, 0, 0);
                Inactive_hours_1_selected_end = new TimeSpan(6, 0, 0);
                Inactive_hours_2_selected_start = new TimeSpan(0, 0, 0);
                Inactive_hours_2_selected_end = new TimeSpan(0, 0, 0);

                //01 eeprom
                Zone_area_main_parameter_selected = new KeyValuePair<int, string>(37, "4800-5000");
                // Key 37 with its label is the last entry of Area_zone_parameters_list, and key 1
                // is paired with "0-50". These labels therefore agree with the ones the response
                // handler rebuilds for Check_alfa_default.
                Zone_area_a_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                Zone_area_b_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                Zone_area_subzone_1_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                Zone_area_subzone_2_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                Zone_area_subzone_3_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                Zone_area_subzone_4_parameter_selected = new KeyValuePair<int, string>(1, "0-50");
                // The full reset, rewrite and verification run only for RK robots. For other
                // types, only the view properties above change, nothing is sent and a failure is shown.
                if(((DeviceTypeAPI)Manager.Robot_api).Robot_type == GlobalVariables.RobotType.RK)
                {
                    ////01
                    Manager.Robot_factory_default(RobotAPI.FactoryDefaultType.apply_factory_default, flag_wait_for_factory_default: true, time_out_factory_default: 5000);
                    ////02
                    if (Incoming_factory_deafult_software_auto_reset_event.WaitOne(100))
                    {
                        // The WaitOne above allows only 100 ms after Robot_factory_default
                        // returns, which is called with its wait flag and a 5000 ms timeout. A
                        // successful WaitOne already clears an AutoResetEvent, so Reset only drops
                        // a further Set that arrived in the meantime.
                        Incoming_factory_deafult_software_auto_reset_event.Reset();
                        // 8.5 s covers the robot reboot after a factory
                        // default. Writes sent sooner would be sent before it restarts.
                        Thread.Sleep(8500);//wait for reboot
                        // Enables GSM with the value 1, which Check_alfa_default later expects.
                        Manager.Set_robot_eeprom_param(Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_GSM", ""), Convert.ToByte(true));
                        Thread.Sleep(100);
                        // Called here with null, whereas Send_date_time passes the joined date and
                        // time.
                        Manager.Set_robot_date_time(null);
                        ////03
                        Thread.Sleep(700);
                        // With the 8.5 s reboot wait, the fixed sleeps before the settings request
                        // add up to 8.5 + 0.1 + 4 × 0.7 = 11.4 s. The sleeps inside the send
                        // methods come on top of that.
                        Send_area_zone_parameters();
                        // Send_parameters is then called with get_settings true, so it neither
                        // makes its own settings request nor writes the mow intervals. It writes
                        // the inactive times, the enables, the area zones a second time and the
                        // sub-zone distances.
                        Thread.Sleep(700);
                        //weekly setting
                        Send_parameters(get_settings: true);
                        Thread.Sleep(700);
                        // Writes 2048 as the debug bitmap, the exact value Check_alfa_default
                        // requires.
                        Manager.Set_robot_debug_misc_bitmap((uint)DEBUG_BITMAP_ROBOT_NAVGTION);

                        ////04
                        Thread.Sleep(700);
                        // This request's complete response sets settings_recived and ends the wait
                        // loop.
                        Manager.Robot_enable_get_settings();

                        //get the settings
                        Stopwatch timer = new Stopwatch();
                        timer.Start();
                        // Spins on this thread for up to 30 s until the response handler sets
                        // settings_recived. Inside the loop, the request is repeated when
                        // ElapsedMilliseconds reads an exact multiple of 10000, such as 10000 or
                        // 20000.
                        while (timer.ElapsedMilliseconds < 30000 && settings_recived == false)
                        {
                            if (timer.ElapsedMilliseconds % 10000 == 0)
                                Manager.Robot_enable_get_settings();
                        }
                        // This delay runs after the loop whether the flag or the 30 s limit ended
                        // it.
                        await System.Threading.Tasks.Task.Delay(500);
                        if (settings_recived == true)
                        {
                            // The process dialog is closed before the result dialog opens, with a
                            // 500 ms gap between them.
                            await Close_message_dialog("Alfa_defaults", DebugTools.Get_current_line());
                            await System.Threading.Tasks.Task.Delay(500);
                            // By this point the response handler has replaced the defaults
                            // assigned above with the robot's values, so this compares what the
                            // robot stored.
                            if (Check_alfa_default())
                                await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "Send Alfa default successed after checked");
                            else
                                await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "Send Alfa default failed after checked");

                        }
                        else
                        {
                            // Reached when no complete response arrived within 30 s, so the
                            // properties may still hold the defaults assigned above.
                            await Close_message_dialog("Alfa_defaults", DebugTools.Get_current_line());
                            await System.Threading.Tasks.Task.Delay(500);
                            await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "Get settings failed");

                        }
                    }
                    else
                    {
                        // Reached when no factory default GeneralEvent set the event in time.
                        // Nothing after the factory default call is written.
                        await Close_message_dialog("Alfa_defaults", DebugTools.Get_current_line());
                        await System.Threading.Tasks.Task.Delay(500);
                        await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "factory deafult fail");
                    }
                }
                else
                {
                    // Reached for any robot type other than RK. The view properties already hold
                    // the defaults, but nothing is sent.
                    await Close_message_dialog("Alfa_defaults", DebugTools.Get_current_line());
                    await System.Threading.Tasks.Task.Delay(500);
                    await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "Send Alfa default failed. Robot type not supported");
                }
             }
            else
            {
                // Reached when the robot is disconnected at the start. No properties are changed.
                await Close_message_dialog("Alfa_defaults", DebugTools.Get_current_line());
                await System.Threading.Tasks.Task.Delay(500);
                await Open_message_dialog(GuiVariables.DialogType.Ok, Message_text: "Send Alfa default failed. Robot disconnected");

            }
            // Reached on every path that does not throw, so afterwards the send methods open their
            // own dialogs again.
            Alpha_defualt = false;
        }

        //subzone
        private async void Send_subzone_entery_point_distance()
        {
            // Any exception from building or sending goes to Manager.Catch_exception instead of
            // escaping this async void method.
            try
            {
                if (Instance.Robot_connected)
                {
                    // The index byte counts 0 to 3 for sub-zones 1 to 4.
                    Int32 sub_zone_index = 0;
                    List<Int32> sub_zone_distance = new List<Int32>();
                    sub_zone_distance.Add(Sub_zone_1_distance);
                    sub_zone_distance.Add(Sub_zone_2_distance);
                    sub_zone_distance.Add(Sub_zone_3_distance);
                    sub_zone_distance.Add(Sub_zone_4_distance);
                    foreach (Int32 sub_zone in sub_zone_distance)
                    {
                        List<Int32> parameters = new List<Int32>();
                        parameters.Add(sub_zone);
                        // BitConverter.GetBytes on one Int32 returns four bytes in the machine's
                        // byte order. On a little-endian machine, 300 gives 2C 01 00 00.
                        var bytes = parameters.SelectMany(BitConverter.GetBytes).ToList();//BitConverter.GetBytes(array_value): Convert Int32 to bytes[] in little endian type)
                        List<byte> bytes_to_send = new List<byte>();
                        // The index comes first, then the four value bytes in reverse order. For
                        // sub-zone 2 with a distance of 300, the message is 01 00 00 01 2C.
                        bytes_to_send.Add((byte)sub_zone_index);
                        for (int i = bytes.Count - 1; i >= 0; i--)//reverse values to send as big endian to the API
                        {
                            bytes_to_send.Add(bytes[i]);
                        }
                        // Sends one miscellaneous message per sub-zone, four in all, with no pause
                        // between them, unlike the EEPROM writes.
                        Manager.Robot_api.Robot_send_miscellaneous((int)GlobalVariables.MiscellaneousType.subzone_entry_point_distance_set, bytes_to_send, none_block_flag: false);
                        sub_zone_index++;

                    }
                }
                else
                {
                    if (Alpha_defualt == true)
                        Update_message_dialog(Message_dialog_title: "Send subzone entery point distance failed. Robot disconnected");
                    else
                        await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send subzone entery point distance failed. Robot disconnected");
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, DebugTools.Get_current_function(), DebugTools.Get_current_line());
            }

        }

        /// <summary>
        /// Sends without a connection check or dialog. The two bytes are the mode number and then
        /// the sub-zone operation value, so edge with Zone_subzone_2 sends 01 04. The message id 21
        /// is passed as given.
        /// </summary>
        private void Send_automatic_operation_mode()
        {
            List<Byte> parameters = new List<Byte>();
            parameters.Add((Byte)Automatic_operation_mode_selected);//first mode
            parameters.Add(Convert.ToByte(Sub_zone_Automatic_operation_mode_selected));//second sub zone
            Manager.Robot_api.Robot_send_api_message(21, parameters);
        }

        private async void Send_date_time()
        {
            if (Robot_connected)
            {
                // Keeps only the date part of Date_to_robot and adds Time_to_robot to it, so any
                // time on the picked date plus 14:30 gives that date at 14:30. A TimeSpan of 24 h
                // or more would carry into a later day.
                DateTime date_time = date_to_robot.Date;
                date_time = date_time.Date + Time_to_robot;
                Manager.Set_robot_date_time(date_time);//update time
                // The success dialog opens straight after the call, without waiting for any reply
                // from the robot.
                await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send date time successed");
            }
            else
                await Open_message_dialog(GuiVariables.DialogType.Custom, Message_text: "Send date time failed. Robot disconnected");
        }
        #endregion Other

        #endregion Private_Methods

        private void Init_area_zone_parameters_list()
        {
            // Builds 38 entries whose keys 0 to 37 equal their list positions. Keys 0 and 1 both
            // cover 0 to 50 but have different labels, and Check_alfa_default expects key 1. The
            // ranges step by 50 up to 500, by 100 up to 1400 and by 200 up to 5000.
            Area_zone_parameters_list = new List<KeyValuePair<int, string>>();
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(0, "Deafult 0-50"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(1, "0-50"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(2, "50-100"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(3, "100-150"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(4, "150-200"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(5, "200-250"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(6, "250-300"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(7, "300-350"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(8, "350-400"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(9, "400-450"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(10, "450-500"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(11, "500-600"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(12, "600-700"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(13, "700-800"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(14, "800-900"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(15, "900-1000"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(16, "1000-1100"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(17, "1100-1200"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(18, "1200-1300"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(19, "1300-1400"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(20, "1400-1600"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(21, "1600-1800"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(22, "1800-2000"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(23, "2000-2200"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(24, "2200-2400"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(25, "2400-2600"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(26, "2600-2800"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(27, "2800-3000"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(28, "3000-3200"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(29, "3200-3400"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(30, "3400-3600"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(31, "3600-3800"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(32, "3800-4000"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(33, "4000-4200"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(34, "4200-4400"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(35, "4400-4600"));
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(36, "4600-4800"));
            // Key 37, the largest, is the main zone value that Alfa_defaults sets and
            // Check_alfa_default expects.
            Area_zone_parameters_list.Add(new KeyValuePair<int, string>(37, "4800-5000"));
        }
    }
}
