/*
 * Backs a data-bound tools panel that works on a connected robot through Manager: motor tests,
 * EEPROM parameter and string reads and writes, miscellaneous and raw API messages, BIT error
 * decoding, settings save and load, and a GSM toggle. The constructor builds the commands. Each
 * command's handler checks the text fields, calls Manager and writes the results back to bound
 * properties, whose setters raise On_property_changed. Replies from the robot arrive as Publisher
 * events, which Process_event_core routes by type to handlers that update visibility, GSM state
 * and dialogs. Saving settings takes two steps: Save_robot_setting sets a shared static flag and
 * asks for the robot's settings, and the parameters-response handler writes the file once every
 * parameter has arrived. Many backing fields are static, so their values are shared by every
 * instance.
 */
namespace ZALVEFEN
{
    // Libraries
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Timers;
    using System.Threading.Tasks;
    using System.IO;
    using System.Windows;

    using GalaSoft.MvvmLight.Command;

    using ZALVEFEN.Models;

    using Server;
    using static Server.GlobalVariables;
    using static GuiVariables;
    using static ViewModelBase;
    using System.Threading;
    using System.Diagnostics;
    using System.Media;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;

    /// <summary>
    /// Holds the panel's bound state and the handlers behind its commands. Every setter stores the
    /// value and raises On_property_changed with the property's own name. That string must match
    /// the property name, or bindings will not refresh.
    /// </summary>
    public class ExtraFunctionViewModel : ViewModelBase
    {
        /// <summary>
        /// Lazily created shared object. It is volatile so that a thread which sees it non-null
        /// outside the lock also sees a fully built object.
        /// </summary>
        private static volatile ExtraFunctionViewModel instance = null;
        /// <summary>
        /// Used only to guard creation inside Instance.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Uses double-checked creation. The outer test skips the lock once the object exists, and
        /// the inner test stops a thread that waited on the lock from building a second one. The
        /// constructor is public as well, so objects made with new are separate from this one,
        /// except for the static backing fields they share.
        /// </summary>
        public static ExtraFunctionViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locking only when instance not created
                    lock (lockObj)
                    {
                        // Check instance again in lock to prevent re-creating.
                        if (instance == null)
                            instance = new ExtraFunctionViewModel();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// True only while Save_robot_setting waits for the robot's settings.
        /// Handle_eeprom_parameters_response_event writes the settings file only while it is set,
        /// and clears it first. Because it is static, all instances share it.
        /// </summary>
        private static bool Save_settings_process_enable;

        // Commands
        public RelayCommand Final_test_enable_command { get; set; }
        public RelayCommand Reset_command { get; set; }
        public RelayCommand Drive_motor_start_command { get; set; }
        public RelayCommand Drive_motor_stop_command { get; set; }
        public RelayCommand Mow_motor_start_command { get; set; }
        public RelayCommand Mow_motor_stop_command { get; set; }
        /// <summary>
        /// Commands typed with string get their parameter as text: either the search box contents
        /// or the chosen list entry. Select_next_eeprom_param_command gets the number of ids to
        /// step by.
        /// </summary>
        public RelayCommand<string> Eeprom_param_textbox_text_changed_command { get; set; }
        public RelayCommand<string> Eeprom_param_listbox_select_command { get; set; }
        public RelayCommand<string> Eeprom_param_set_command { get; set; }
        public RelayCommand Eeprom_param_get_command { get; set; }
        public RelayCommand<string> Eeprom_string_textbox_text_changed_command { get; set; }
        public RelayCommand<string> Eeprom_string_listbox_select_command { get; set; }
        public RelayCommand<string> Eeprom_string_set_command { get; set; }
        public RelayCommand Eeprom_string_get_command { get; set; }
        public RelayCommand<string> Miscellaneous_id_textbox_text_changed_command { get; set; }
        public RelayCommand<string> Miscellaneous_id_listbox_select_command { get; set; }
        public RelayCommand Miscellaneous_send_command { get; set; }
        public RelayCommand<string> Api_messages_textbox_text_changed_command { get; set; }
        public RelayCommand<string> Api_messages_listbox_select_command { get; set; }
        public RelayCommand Api_message_send_command { get; set; }
        public RelayCommand Get_bit_error_messages_command { get; set; }
        public RelayCommand Get_bit_error_messages_robot_changed_command { get; set; }
        public RelayCommand Set_robot_date_time_command { get; set; }
        public RelayCommand Save_robot_setting_command { get; set; }
        public RelayCommand Load_robot_setting_command { get; set; }
        public RelayCommand Gsm_enable_command { get; set; }
        public RelayCommand<int> Select_next_eeprom_param_command { get; set; }
        public RelayCommand Save_robot_eeprom_command { get; set; }
        public RelayCommand Get_rom_crc_command { get; set; }
        public RelayCommand Set_ble_name_command { get; set; }

        // Translated text
        private static string traslated_text;
        /// <summary>
        /// The backing field is static, so every instance reads and writes the same value. The same
        /// holds for every other property here whose backing field is declared static.
        /// </summary>
        public string Traslated_text
        {
            get { return traslated_text; }
            set { traslated_text = value; On_property_changed("Traslated_text"); }
        }

        // Text block language test string
        private static string text_block_language_test;
        public string Text_block_language_test
        {
            get { return text_block_language_test; }
            set { text_block_language_test = value; On_property_changed("Text_block_language_test"); }
        }

        // Final test
        private static Visibility final_test_functions_visibility;
        /// <summary>
        /// Shows the final test tools. Only Handle_selected_robot_change_event sets it.
        /// </summary>
        public Visibility Final_test_functions_visibility
        {
            get { return final_test_functions_visibility; }
            set { final_test_functions_visibility = value; On_property_changed("Final_test_functions_visibility"); }
        }
        private static Visibility robot_function_visibility;
        /// <summary>
        /// Shows the robot-only panels while a robot of known type is connected. The backing field
        /// is robot_function_visibility.
        /// </summary>
        public Visibility Robot_connection_visibility
        {
            get { return robot_function_visibility; }
            set { robot_function_visibility = value; On_property_changed("Robot_connection_visibility"); }
        }
        private static Visibility gsm_enable_visibility;
        /// <summary>
        /// Stays collapsed until the robot reports the GSM EEPROM parameter, which
        /// Handle_eeprom_parameter_response_event receives.
        /// </summary>
        public Visibility Gsm_enable_visibility
        {
            get { return gsm_enable_visibility; }
            set { gsm_enable_visibility = value; On_property_changed("Gsm_enable_visibility"); }
        }
        private static Visibility right_sensor_visibility;
        /// <summary>
        /// Starts Visible. After every connection change it is Visible only for RS robots.
        /// </summary>
        public Visibility Right_sensor_visibility
        {
            get { return right_sensor_visibility; }
            set { right_sensor_visibility = value; On_property_changed("Right_sensor_visibility"); }
        }
        private string mow_direction_left;
        /// <summary>
        /// The mow fields hold raw text box text. Start_mow_motor parses them as bytes and rewrites
        /// a direction above 2 as "0".
        /// </summary>
        public string Mow_direction_left
        {
            get { return mow_direction_left; }
            set { mow_direction_left = value; On_property_changed("Mow_direction_left"); }
        }
        private string mow_direction_right;
        public string Mow_direction_right
        {
            get { return mow_direction_right; }
            set { mow_direction_right = value; On_property_changed("Mow_direction_right"); }
        }
        private string mow_pwm_left;
        public string Mow_pwm_left
        {
            get { return mow_pwm_left; }
            set { mow_pwm_left = value; On_property_changed("Mow_pwm_left"); }
        }
        private string mow_pwm_right;
        public string Mow_pwm_right
        {
            get { return mow_pwm_right; }
            set { mow_pwm_right = value; On_property_changed("Mow_pwm_right"); }
        }
        private string drive_direction_left;
        /// <summary>
        /// The drive fields follow the same rules as the mow fields and are parsed by
        /// Start_drive_motor.
        /// </summary>
        public string Drive_direction_left
        {
            get { return drive_direction_left; }
            set { drive_direction_left = value; On_property_changed("Drive_direction_left"); }
        }
        private string drive_direction_right;
        public string Drive_direction_right
        {
            get { return drive_direction_right; }
            set { drive_direction_right = value; On_property_changed("Drive_direction_right"); }
        }
        private string drive_pwm_left;
        public string Drive_pwm_left
        {
            get { return drive_pwm_left; }
            set { drive_pwm_left = value; On_property_changed("Drive_pwm_left"); }
        }
        private string drive_pwm_right;
        public string Drive_pwm_right
        {
            get { return drive_pwm_right; }
            set { drive_pwm_right = value; On_property_changed("Drive_pwm_right"); }
        }
        private string selected_eeprom_param;
        /// <summary>
        /// Holds the name of the chosen parameter, or a bare number when an id above the highest
        /// known id was typed. The set and get handlers accept either form.
        /// </summary>
        public string Selected_eeprom_param
        {
            get { return selected_eeprom_param; }
            set { selected_eeprom_param = value; On_property_changed("Selected_eeprom_param"); }
        }
        private string eeprom_param_result;
        /// <summary>
        /// Current value of the selected parameter as text. It is cleared by empty search text and
        /// rewritten by a failed write with the value read back.
        /// </summary>
        public string Eeprom_param_result
        {
            get { return eeprom_param_result; }
            set { eeprom_param_result = value; On_property_changed("Eeprom_param_result"); }
        }
        private string eeprom_param_default_result;
        /// <summary>
        /// Default value of the selected parameter as text. It is filled by the read that passes
        /// true.
        /// </summary>
        public string Eeprom_param_default_result
        {
            get { return eeprom_param_default_result; }
            set { eeprom_param_default_result = value; On_property_changed("Eeprom_param_default_result"); }
        }
        private Dictionary<int, string> eeprom_param_names;
        /// <summary>
        /// Id-to-name table loaded from Manager on each connection to a known robot type, and null
        /// until then. Its keys are the ids passed to Manager.
        /// </summary>
        public Dictionary<int, string> Eeprom_param_names
        {
            get { return eeprom_param_names; }
            set { eeprom_param_names = value; On_property_changed("Eeprom_param_names"); }
        }
        private ObservableCollection<string> requsted_eeprom_param_names;
        /// <summary>
        /// Search results for the parameter box. Each search replaces it with a new collection, and
        /// choosing an entry sets it to null.
        /// </summary>
        public ObservableCollection<string> Requsted_eeprom_param_names
        {
            get { return requsted_eeprom_param_names; }
            set { requsted_eeprom_param_names = value; On_property_changed("Requsted_eeprom_param_names"); }
        }
        private string selected_eeprom_string;
        public string Selected_eeprom_string
        {
            get { return selected_eeprom_string; }
            set { selected_eeprom_string = value; On_property_changed("Selected_eeprom_string"); }
        }
        private string eeprom_string_result;
        public string Eeprom_string_result
        {
            get { return eeprom_string_result; }
            set { eeprom_string_result = value; On_property_changed("Eeprom_string_result"); }
        }
        private string eeprom_string_default_result;
        public string Eeprom_string_default_result
        {
            get { return eeprom_string_default_result; }
            set { eeprom_string_default_result = value; On_property_changed("Eeprom_string_default_result"); }
        }
        private Dictionary<int, string> eeprom_string_names;
        /// <summary>
        /// Id-to-name table for EEPROM strings, loaded on connection like the parameter table.
        /// </summary>
        public Dictionary<int, string> Eeprom_string_names
        {
            get { return eeprom_string_names; }
            set { eeprom_string_names = value; On_property_changed("Eeprom_string_names"); }
        }
        private ObservableCollection<string> requsted_eeprom_string_names;
        public ObservableCollection<string> Requsted_eeprom_string_names
        {
            get { return requsted_eeprom_string_names; }
            set { requsted_eeprom_string_names = value; On_property_changed("Requsted_eeprom_string_names"); }
        }
        private Dictionary<int, string> miscellaneous_names;
        /// <summary>
        /// Id-to-name table for miscellaneous commands. Its names are used as the command id text.
        /// </summary>
        public Dictionary<int, string> Miscellaneous_names
        {
            get { return miscellaneous_names; }
            set { miscellaneous_names = value; On_property_changed("Miscellaneous_names"); }
        }
        private string selected_miscellaneous_id;
        /// <summary>
        /// Chosen miscellaneous name, passed unchanged to Manager.Robot_miscellaneous.
        /// </summary>
        public string Selected_miscellaneous_id
        {
            get { return selected_miscellaneous_id; }
            set { selected_miscellaneous_id = value; On_property_changed("Selected_miscellaneous_id"); }
        }
        private ObservableCollection<string> requsted_miscellaneous_id_names;
        public ObservableCollection<string> Requsted_miscellaneous_id_names
        {
            get { return requsted_miscellaneous_id_names; }
            set { requsted_miscellaneous_id_names = value; On_property_changed("Requsted_miscellaneous_id_names"); }
        }
        private string miscellaneous_params;
        /// <summary>
        /// Comma-separated decimal byte list that Miscellaneous_send parses.
        /// </summary>
        public string Miscellaneous_params
        {
            get { return miscellaneous_params; }
            set { miscellaneous_params = value; On_property_changed("Miscellaneous_params"); }
        }
        private Dictionary<int, string> api_messages_names;
        /// <summary>
        /// Id-to-name table for API messages, loaded on connection.
        /// </summary>
        public Dictionary<int, string> Api_messages_names
        {
            get { return api_messages_names; }
            set { api_messages_names = value; On_property_changed("Api_messages_names"); }
        }
        private string selected_api_message_id;
        /// <summary>
        /// Chosen message name. Both the switch in Api_messages_listbox_select and
        /// Manager.Robot_api_message use it as a key.
        /// </summary>
        public string Selected_api_message_id
        {
            get { return selected_api_message_id; }
            set { selected_api_message_id = value; On_property_changed("Selected_api_message_id"); }
        }
        private string api_message_params;
        /// <summary>
        /// Comma-separated unsigned numbers that Api_message_send parses.
        /// </summary>
        public string Api_message_params
        {
            get { return api_message_params; }
            set { api_message_params = value; On_property_changed("Api_message_params"); }
        }
        private string api_message_param_id;
        /// <summary>
        /// Raw text, parsed as int only while its field is visible.
        /// </summary>
        public string Api_message_param_id
        {
            get { return api_message_param_id; }
            set { api_message_param_id = value; On_property_changed("Api_message_param_id"); }
        }
        private string api_message_bitmap;
        /// <summary>
        /// Raw text, parsed as a byte from 0 to 255 only while its field is visible.
        /// </summary>
        public string Api_message_bitmap
        {
            get { return api_message_bitmap; }
            set { api_message_bitmap = value; On_property_changed("Api_message_bitmap"); }
        }
        private string api_message_send_bytes;
        /// <summary>
        /// Bytes returned by the last send, shown as decimal numbers each followed by a space.
        /// </summary>
        public string Api_message_send_bytes
        {
            get { return api_message_send_bytes; }
            set { api_message_send_bytes = value; On_property_changed("Api_message_send_bytes"); }
        }
        private Visibility api_message_params_visibility;
        /// <summary>
        /// The three API field visibilities start Visible in the constructor. They are collapsed or
        /// opened again per message in Api_messages_listbox_select.
        /// </summary>
        public Visibility Api_message_params_visibility
        {
            get { return api_message_params_visibility; }
            set { api_message_params_visibility = value; On_property_changed("Api_message_params_visibility"); }
        }
        private Visibility api_message_bitmap_visibility;
        public Visibility Api_message_bitmap_visibility
        {
            get { return api_message_bitmap_visibility; }
            set { api_message_bitmap_visibility = value; On_property_changed("Api_message_bitmap_visibility"); }
        }
        private Visibility api_message_param_id_visibility;
        public Visibility Api_message_param_id_visibility
        {
            get { return api_message_param_id_visibility; }
            set { api_message_param_id_visibility = value; On_property_changed("Api_message_param_id_visibility"); }
        }
        private ObservableCollection<string> requsted_api_messages_names;
        public ObservableCollection<string> Requsted_api_messages_names
        {
            get { return requsted_api_messages_names; }
            set { requsted_api_messages_names = value; On_property_changed("Requsted_api_messages_names"); }
        }

        // Animation
        private static string textBox_animation_background;
        /// <summary>
        /// Set to "Transparent" in the constructor and not changed anywhere else in this class.
        /// </summary>
        public string TextBox_animation_background
        {
            get { return textBox_animation_background; }
            set { textBox_animation_background = value; On_property_changed("TextBox_animation_background"); }
        }

        private static bool animationBool;
        /// <summary>
        /// Pulsed true and then false by Start_button_animation.
        /// </summary>
        public bool AnimationBool
        {
            get { return animationBool; }
            set { animationBool = value; On_property_changed("AnimationBool"); }
        }

        private static string bit_test_type;
        private string bit_test_faliure;
        private string bit_error_messages;
        private RobotType bit_parse_robot_type;
        private static List<string> bit_parse_tests_type;
        /// <summary>
        /// Test type chosen for BIT decoding and passed to Manager.Get_bit_error_messages. Its
        /// backing field is static.
        /// </summary>
        public string Bit_test_type
        {
            get { return bit_test_type; }
            set { bit_test_type = value; On_property_changed("Bit_test_type"); }
        }
        /// <summary>
        /// Failure value as text, parsed as int when decoding. The backing field is
        /// bit_test_faliure.
        /// </summary>
        public string Bit_test_failure
        {
            get { return bit_test_faliure; }
            set { bit_test_faliure = value; On_property_changed("Bit_test_failure"); }
        }
        public string Bit_error_messages
        {
            get { return bit_error_messages; }
            set { bit_error_messages = value; On_property_changed("Bit_error_messages"); }
        }
        /// <summary>
        /// Robot type whose BIT tables are used. It is set to the connected robot's type on
        /// connection. The robot-changed command reloads Bit_parse_tests_type for the current
        /// value.
        /// </summary>
        public RobotType Bit_parse_robot_type
        {
            get { return bit_parse_robot_type; }
            set { bit_parse_robot_type = value; On_property_changed("Bit_parse_robot_type"); }
        }

        /// <summary>
        /// Test types for Bit_parse_robot_type, filled by Get_bit_error_messages_robot_changed.
        /// </summary>
        public List<string> Bit_parse_tests_type
        {
            get { return bit_parse_tests_type; }
            set { bit_parse_tests_type = value; On_property_changed("Bit_parse_tests_type"); }
        }

        private static string gsm_enable_content;
        /// <summary>
        /// Button text. set_gsm_enable_state keeps it in step with Gsm_Enable.
        /// </summary>
        public string Gsm_enable_content
        {
            get { return gsm_enable_content; }
            set { gsm_enable_content = value; On_property_changed("Gsm_enable_content"); }
        }
        /// <summary>
        /// Last known GSM flag, taken from the robot's reply or from a successful toggle.
        /// </summary>
        private static bool Gsm_Enable = false;

        /// <summary>
        /// Subscribes to the shared Publisher first, so each object built adds its own handler and
        /// receives every published event. It then creates the commands and sets the start values:
        /// robot panels collapsed, right sensor shown, motor fields "0", GSM button in its disabled
        /// state, and no save pending. Several of these fields are static, so building another
        /// object also resets them for any existing one.
        /// </summary>
        public ExtraFunctionViewModel()
        {
            Text_block_language_test = "Test";
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Final_test_enable_command = new RelayCommand(Final_test_enable);
            Reset_command = new RelayCommand(Reset_perform);
            Drive_motor_start_command = new RelayCommand(Start_drive_motor);
            Drive_motor_stop_command = new RelayCommand(Stop_drive_motor);
            Mow_motor_start_command = new RelayCommand(Start_mow_motor);
            Mow_motor_stop_command = new RelayCommand(Stop_mow_motor);
            Get_bit_error_messages_command = new RelayCommand(Get_bit_error_messages);
            Get_bit_error_messages_robot_changed_command = new RelayCommand(Get_bit_error_messages_robot_changed);
            Eeprom_param_textbox_text_changed_command = new RelayCommand<string>(Eeprom_param_textbox_text_changed);
            Eeprom_param_listbox_select_command = new RelayCommand<string>(Eeprom_param_listbox_select);
            Eeprom_param_set_command = new RelayCommand<string>(Eeprom_param_set);
            Eeprom_param_get_command = new RelayCommand(Eeprom_param_get);
            Eeprom_string_textbox_text_changed_command = new RelayCommand<string>(Eeprom_string_textbox_text_changed);
            Eeprom_string_listbox_select_command = new RelayCommand<string>(Eeprom_string_listbox_select);
            Eeprom_string_set_command = new RelayCommand<string>(Eeprom_string_set);
            Eeprom_string_get_command = new RelayCommand(Eeprom_string_get);
            Miscellaneous_id_textbox_text_changed_command = new RelayCommand<string>(Miscellaneous_id_textbox_text_changed);
            Miscellaneous_id_listbox_select_command = new RelayCommand<string>(Miscellaneous_id_listbox_select);
            Miscellaneous_send_command = new RelayCommand(Miscellaneous_send);
            Api_message_send_command = new RelayCommand(Api_message_send);
            Api_messages_textbox_text_changed_command = new RelayCommand<string>(Api_messages_textbox_text_changed);
            Api_messages_listbox_select_command = new RelayCommand<string>(Api_messages_listbox_select);
            Set_robot_date_time_command  = new RelayCommand(Robot_date_time_set);
            Save_robot_setting_command = new RelayCommand(Save_robot_setting);
            Load_robot_setting_command = new RelayCommand(Load_robot_setting);
            Gsm_enable_command = new RelayCommand(Gsm_enable);
            Select_next_eeprom_param_command = new RelayCommand<int>(Select_next_eeprom_param);
            Save_robot_eeprom_command = new RelayCommand(Save_robot_eeprom);
            Get_rom_crc_command = new RelayCommand(Get_rom_crc);
            Set_ble_name_command = new RelayCommand(Set_ble_name);

            Final_test_functions_visibility = Visibility.Collapsed;
            Robot_connection_visibility = Visibility.Collapsed;
            Gsm_enable_visibility = Visibility.Collapsed;
            Right_sensor_visibility = Visibility.Visible;
            Mow_direction_left = "0";
            Mow_direction_right = "0";
            Mow_pwm_left = "0";
            Mow_pwm_right = "0";
            Drive_direction_left = "0";
            Drive_direction_right = "0";
            Drive_pwm_left = "0";
            Drive_pwm_right = "0";
            Gsm_enable_content = "Enable GSM";
            Gsm_Enable = false;
            Save_settings_process_enable = false;
            Api_message_params_visibility = Visibility.Visible;
            Api_message_bitmap_visibility = Visibility.Visible;
            Api_message_param_id_visibility = Visibility.Visible;
            TextBox_animation_background = "Transparent";
            AnimationBool = false;
        }

        /// <summary>
        /// Routes each published event to one handler by its runtime type. The first matching test
        /// wins, and events of any other type are ignored.
        /// </summary>
        void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            if (event_to_process is Server.Events.ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent);
            }
            else if (event_to_process is Server.Events.EepromParameterResponseEvent)
            {
                Handle_eeprom_parameter_response_event(event_to_process as Server.Events.EepromParameterResponseEvent);
            }
            else if (event_to_process is Server.Events.LoadSettingsResultEvent)
            {
                Handle_load_settings_result_event(event_to_process as Server.Events.LoadSettingsResultEvent);
            }
            else if (event_to_process is Server.Events.EepromParametersResponseEvent)
            {
                Handle_eeprom_parameters_response_event(event_to_process as Server.Events.EepromParametersResponseEvent);
            }
            else if (event_to_process is Server.Events.GeneralEvent)
            {
                Handle_general_event_response_event(event_to_process as Server.Events.GeneralEvent);
            }
        }

        /// <summary>
        /// On connect, loads the name tables that the search boxes use. On disconnect (Unknown),
        /// hides the robot panels but leaves the old tables in place.
        /// </summary>
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            if (selected_robot_change_event.Robot_type != RobotType.Unknown)
            {
                // The four name tables are fetched again on every connection, so the search boxes
                // match the newly connected robot.
                Robot_connection_visibility = Visibility.Visible;
                Eeprom_param_names = Manager.Get_robot_eeprom_param_names();
                Eeprom_string_names = Manager.Get_robot_eeprom_string_names();
                Miscellaneous_names = Manager.Get_robot_miscellaneous_names();
                Api_messages_names = Manager.Get_robot_api_messages_names();
                // Also preselects the BIT decoder's robot type. The list of test types is reloaded
                // only by the robot-changed command.
                Bit_parse_robot_type = selected_robot_change_event.Robot_type;
                // Final test tools appear only for Dev users with robot info. They also need a
                // software release id above 60000, or an RX robot, unless the robot is an
                // RK, which qualifies at any release.
                if (Manager.Get_robot_info() != null && User_type == UserType.Dev && (!(Manager.Get_robot_info().Software_release_id <= 60000 && selected_robot_change_event.Robot_type != RobotType.RX) || selected_robot_change_event.Robot_type == RobotType.RK)) Final_test_functions_visibility = Visibility.Visible;
            }
            else
            {
                Final_test_functions_visibility = Visibility.Collapsed;
                Robot_connection_visibility = Visibility.Collapsed;
            }
            // Runs for Unknown too, so the right sensor panel is collapsed for every type except
            // RS.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Right_sensor_visibility = Visibility.Visible;
                    break;
                default:
                    Right_sensor_visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void Handle_eeprom_parameter_response_event(Server.Events.EepromParameterResponseEvent eeprom_parameter_response_event)
        {
            // Only the GSM enable parameter is handled, and other names are ignored. A value of 1
            // means enabled and any other value means disabled. The GSM button becomes visible
            // only once the robot has reported this parameter.
            switch(eeprom_parameter_response_event.Param_name)
            {
                case "API_EEPROM_PARAM_ID_ENABLE_GSM":
                    Gsm_enable_visibility = Visibility.Visible;
                    set_gsm_enable_state(eeprom_parameter_response_event.Param_value == 1);
                    break;
            }
        }

        /// <summary>
        /// Finishes the load started in Load_robot_setting. It closes that process dialog, pauses
        /// 500 ms, and shows success or failure. After the user closes that message, it calls
        /// Manager.Robot_enable_get_settings.
        /// </summary>
        private async void Handle_load_settings_result_event(Server.Events.LoadSettingsResultEvent load_settings_result_event)
        {            
            Update_process_dialog(Server.GlobalVariables.ProcesState.Close);
            Close_message_dialog();
            await Task.Delay(500);
            if (!load_settings_result_event.Sucess)
            {
                await Open_message_dialog(DialogType.Ok, "Load robot setting", "Load settings failed");
            }
            else await Open_message_dialog(DialogType.Ok, "Load robot setting", "Settings loaded successfully");
            // This call runs after either outcome, because it comes after the awaited result
            // dialog.
            Manager.Robot_enable_get_settings();
        }

        /// <summary>
        /// Second half of Save_robot_setting. Responses are ignored unless a save is pending and
        /// the event says every parameter has arrived. All_params_returned is read only when the
        /// flag is true, because &amp;&amp; stops at the first false. The flag is cleared before
        /// any await, so another response arriving while dialogs are open cannot start a second
        /// save. Only a successful write by Manager.Save_robot_setting calls
        /// Robot_enable_get_settings again.
        /// </summary>
        private async void Handle_eeprom_parameters_response_event(Server.Events.EepromParametersResponseEvent eeprom_parameters_response_event)
        {
            if (Save_settings_process_enable && eeprom_parameters_response_event.All_params_returned.Value)
            {
                Save_settings_process_enable = false;
                Update_process_dialog(Server.GlobalVariables.ProcesState.Close);
                await Close_message_dialog();
                await Task.Delay(500);
                if (Manager.Save_robot_setting())
                {
                    await Open_message_dialog(DialogType.Ok, "Save robot settings", "Settings saved successfully");
                    Manager.Robot_enable_get_settings();
                }
                else await Open_message_dialog(DialogType.Ok, "Save robot settings", "Save settings process has failed");
            }
        }

        private async void Handle_general_event_response_event(Server.Events.GeneralEvent general_event)
        {
            // Only general events that carry Send_rom_crc are treated as ROM CRC results. Among
            // those, a missing Rom_crc is reported as no response. All other general events are
            // ignored.
            if(general_event.Send_rom_crc.HasValue)
            {
                if (general_event.Rom_crc.HasValue)
                {
                    await Open_message_dialog(DialogType.Ok, "Rom crc result", "Rom crc result = " + general_event.Rom_crc.ToString());
                }
                else
                {
                    await Open_message_dialog(DialogType.Ok, "Connection error", "No response");
                }
            }
        }

        private void Final_test_enable()
        {
            Manager.Final_test_enable();
        }

        private void Reset_perform()
        {
            Manager.Robot_reset();
        }

        /// <summary>
        /// Parses the four drive fields as bytes from 0 to 255. A field that fails leaves valid
        /// false and its out value at 0. A direction above 2 is reset to 0 and its box rewritten as
        /// "0", even when another field is invalid. Example: left direction "5", right "1" and PWMs
        /// "100" and "120" send (0, 1, 100, 120) and show "0" in the left box. A PWM of "300" fails
        /// the byte parse, so only the dialog appears.
        /// </summary>
        private async void Start_drive_motor()
        {
            bool valid = true;
            if (!byte.TryParse(Drive_direction_left, out byte direction_left)) valid = false;
            if (!byte.TryParse(Drive_direction_right, out byte direction_right)) valid = false;
            if (!byte.TryParse(Drive_pwm_left, out byte pwm_left)) valid = false;
            if (!byte.TryParse(Drive_pwm_right, out byte pwm_right)) valid = false;
            if(direction_left > 2)
            {
                direction_left = 0;
                Drive_direction_left = "0";
            }
            if(direction_right > 2)
            {
                direction_right = 0;
                Drive_direction_right = "0";
            }
            // This call takes the directions first and then the PWMs. The mow call takes the PWMs
            // before the directions.
            if (valid) Manager.Robot_drive_motors_enable(direction_left, direction_right, pwm_left, pwm_right);
            else await Open_message_dialog(DialogType.Ok, "Drive motors", "Enter a valid value");
        }

        private void Get_rom_crc()
        {
            Manager.Robot_get_rom_crc();
        }

        private void Set_ble_name()
        {
            Manager.Robot_set_ble_name();
        }

        /// <summary>
        /// Sends zero for both directions and both PWM values.
        /// </summary>
        private void Stop_drive_motor()
        {
            Manager.Robot_drive_motors_enable(0, 0, 0, 0);
        }

        /// <summary>
        /// Reloads the test type list for the robot type currently chosen in the BIT decoder.
        /// </summary>
        private void Get_bit_error_messages_robot_changed()
        {
            Bit_parse_tests_type = Manager.Get_robot_bits(Bit_parse_robot_type);
        }

        /// <summary>
        /// Clears the output first, so a value that does not parse leaves it empty. Each message
        /// from Manager is translated in the "BIT error messages" group and ends with
        /// Environment.NewLine. Two messages therefore give two lines with a trailing line break.
        /// </summary>
        private async void Get_bit_error_messages()
        {
            Bit_error_messages = string.Empty;
            if (int.TryParse(Bit_test_failure, out int test_failure))
            {
                foreach(string error in Manager.Get_bit_error_messages(Bit_test_type, Bit_parse_robot_type, test_failure))
                {
                    string trans_error = MultiLanguageConveter.Get_translation(error, "BIT error messages", 0);
                    Bit_error_messages += trans_error + Environment.NewLine;
                }
            }
            else await Open_message_dialog(DialogType.Ok, "Bit error parser", "Enter a valid value");
        }

        /// <summary>
        /// Uses the same parsing and direction reset as Start_drive_motor.
        /// </summary>
        private async void Start_mow_motor()
        {
            bool valid = true;
            if (!byte.TryParse(Mow_direction_left, out byte direction_left)) valid = false;
            if (!byte.TryParse(Mow_direction_right, out byte direction_right)) valid = false;
            if (!byte.TryParse(Mow_pwm_left, out byte pwm_left)) valid = false;
            if (!byte.TryParse(Mow_pwm_right, out byte pwm_right)) valid = false;
            if(direction_left > 2)
            {
                direction_left = 0;
                Mow_direction_left = "0";
            }
            if(direction_right > 2)
            {
                direction_right = 0;
                Mow_direction_right = "0";
            }
            // The constant 32000 is passed as the first argument, where Stop_mow_motor passes 0.
            // In this call the PWMs come before the directions.
            if (valid) Manager.Robot_mow_motors_enable(32000, pwm_left, pwm_right, direction_left, direction_right);
            else await Open_message_dialog(DialogType.Ok, "Mow motors", "Enter a valid value");
        }

        private void Stop_mow_motor()
        {
            Manager.Robot_mow_motors_enable(0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Search box handler for parameters. The list is recreated empty on every call. The text
        /// is upper-cased with spaces turned into underscores, so "enable gsm" becomes
        /// "ENABLE_GSM". With no robot connected, the list stays empty and the result fields keep
        /// their values.
        /// </summary>
        private async void Eeprom_param_textbox_text_changed(string req_eeprom)
        {
            try
            {
                Requsted_eeprom_param_names = new ObservableCollection<string>();
                req_eeprom = req_eeprom.ToUpper().Replace(" ", "_");
                if (Robot_connected)
                {
                    if (req_eeprom == string.Empty)
                    {
                        Eeprom_param_result = string.Empty;
                        Eeprom_param_default_result = string.Empty;
                    }
                    else if (req_eeprom.ToUpper() == "ALL")
                    {
                        // Any case of "all" lists every name, because the text was upper-cased
                        // above.
                        Requsted_eeprom_param_names = new ObservableCollection<string>(Eeprom_param_names.Values.ToList());
                    }
                    else
                    {
                        // A number searches by id. Above the highest known id, the bare number
                        // itself is offered so that unnamed ids can still be read or written. For
                        // example, with a highest key of 120, typing 150 lists "150". At or below
                        // the highest id, First needs an exact key; an id with no entry throws,
                        // and the catch shows the exception message.
                        if (int.TryParse(req_eeprom, out int numeric_req_eeprom))
                        {
                            if (numeric_req_eeprom > Eeprom_param_names.Keys.Max())
                            {
                                Requsted_eeprom_param_names.Add(numeric_req_eeprom.ToString());
                            }
                            else Requsted_eeprom_param_names.Add(Eeprom_param_names.First(eeprom_id => eeprom_id.Key == numeric_req_eeprom).Value);
                        }
                        else
                        {
                            // Matches substrings of the upper-cased text against the names exactly
                            // as stored, so the match is case-sensitive.
                            Requsted_eeprom_param_names = new ObservableCollection<string>(Eeprom_param_names.Values.ToList().Where(eeprom_names => eeprom_names.Contains(req_eeprom)).ToList());
                        }
                    }
                }
            }
            catch (Exception error)
            {
                await Open_message_dialog(DialogType.Ok, "Eeprom strings", error.Message);
            }
        }
        /// <summary>
        /// Receives the chosen list entry and ignores null. Setting the results to null empties the
        /// list once a choice is stored. The id comes from the name table, or from the entry itself
        /// when it is a bare number offered by the search. Anything else returns without reading.
        /// Both the current value (false) and the default value (true) are then read.
        /// </summary>
        private void Eeprom_param_listbox_select(string req_eeprom)
        {
            if (req_eeprom != null)
            {
                Selected_eeprom_param = req_eeprom;
                Requsted_eeprom_param_names = null;
                int key;
                if (Eeprom_param_names.ContainsValue(Selected_eeprom_param)) key = Eeprom_param_names.First(x => x.Value == Selected_eeprom_param).Key;
                else if (int.TryParse(req_eeprom, out key)) { }
                else return;
                Eeprom_param_result = Manager.Get_robot_eeprom_parameter_value_by_index((Int16)key, false).ToString();
                Eeprom_param_default_result = Manager.Get_robot_eeprom_parameter_value_by_index((Int16)key, true).ToString();
            }
        }

        /// <summary>
        /// Moves the selection by added_value ids; for example, from id 7 with added_value 1 it
        /// moves to id 8. A name missing from the table gives key 0 from FirstOrDefault, so the
        /// step starts at 0. A target id missing from the table throws KeyNotFoundException, which
        /// goes to Manager.Catch_exception and leaves the selection unchanged.
        /// </summary>
        private void Select_next_eeprom_param(int added_value)
        {
            try
            {
                int index = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
                Eeprom_param_listbox_select(Eeprom_param_names[index + added_value]);
            }
            catch (Exception error)
            {
                Manager.Catch_exception(error);
            }
        }

        /// <summary>
        /// Parameterless overload that rereads only the current value of the selected name and
        /// leaves the default field as it is. A name missing from the table gives key 0 from
        /// FirstOrDefault.
        /// </summary>
        public async void Eeprom_param_set()
        {
            if (Selected_eeprom_param != string.Empty && Selected_eeprom_param != null)
            {
                var Eeprom_index = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
                // Get read value inorder to avoid Eeprom_index = 0 equals defaults
                Eeprom_param_result = Manager.Get_robot_eeprom_parameter_value_by_index((Int16)Eeprom_index, false).ToString();
            }
        }

        /// <summary>
        /// Writes the typed value to the selected parameter. The id comes from the name table
        /// first, then from a bare numeric selection. With neither, or with no table, it returns
        /// without any message. The value is parsed as long, sent cast to UInt32, and then read
        /// back. A match runs the button animation and leaves the result field unchanged; a
        /// mismatch shows the read value. Example: typing 30 and reading 30 back pulses the
        /// animation only.
        /// </summary>
        private async void Eeprom_param_set(string new_eeprom_val)
        {
            int eeprom_index;
            // Using ?. with == true treats a null table as no match, so the numeric path is tried
            // next.
            if(Eeprom_param_names?.ContainsValue(Selected_eeprom_param) == true) eeprom_index = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
            else if(Int32.TryParse(Selected_eeprom_param, out eeprom_index)){ }
            else return;

            if (long.TryParse(new_eeprom_val, out long eeprom_val))
            {
                Manager.Set_robot_eeprom_param(eeprom_index, (UInt32)eeprom_val);
                long read_value = Manager.Get_robot_eeprom_parameter_value_by_index((Int16)eeprom_index, false);
                if (read_value == eeprom_val)
                {
                    Start_button_animation(true);
                }
                else
                {
                    Eeprom_param_result = read_value.ToString();
                }
            }  
            else
            {
                await Open_message_dialog(DialogType.Ok, "Set eeprom param", "Enter a valid value");
            }
        }


        /// <summary>
        /// Tries numeric text before the name, the reverse of Eeprom_param_set. An unknown name
        /// gives key 0 from FirstOrDefault, and a null table gives 0 through ??, so id 0 is read in
        /// both cases. Results are shown as UInt32, so in the default unchecked context a read of
        /// -1 shows 4294967295.
        /// </summary>
        private void Eeprom_param_get()
        {
            if(!Int32.TryParse(Selected_eeprom_param, out int eeprom_id))
            {
                eeprom_id = Eeprom_param_names?.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key ?? 0;
            }
            Eeprom_param_result = ((UInt32)Manager.Get_robot_eeprom_parameter_value_by_index((Int16)eeprom_id, false)).ToString();
            Eeprom_param_default_result = ((UInt32)Manager.Get_robot_eeprom_parameter_value_by_index((Int16)eeprom_id, true)).ToString();
        }

        /// <summary>
        /// Filters string names. Matching tries the text as typed, then in upper case. Empty input
        /// clears the result and resets the list to empty.
        /// </summary>
        private async void Eeprom_string_textbox_text_changed(string req_eeprom)
        {
            try
            {
                // Unlike the parameter search, this has no Robot_connected check, and the text is
                // used as typed.
                if (req_eeprom == string.Empty)
                {
                    Eeprom_string_result = string.Empty;
                    Requsted_eeprom_string_names = new ObservableCollection<string>();
                    return;
                }
                else if (req_eeprom == "all" || req_eeprom.ToUpper() == "ALL")
                {
                    Requsted_eeprom_string_names = new ObservableCollection<string>(Eeprom_string_names.Values.ToList());
                    return;
                }
                Requsted_eeprom_string_names = new ObservableCollection<string>();
                // A number lists only the name with exactly that key. An unknown number leaves the
                // list empty.
                if (int.TryParse(req_eeprom, out int numeric_req_eeprom))
                {
                    foreach (var eeprom_number in Eeprom_string_names)
                    {
                        if (eeprom_number.Key == numeric_req_eeprom) Requsted_eeprom_string_names.Add(eeprom_number.Value);
                    }
                }
                else
                {
                    foreach (var eeprom_name in Eeprom_string_names)
                    {
                        // A name is added at most once, because the upper-case test runs only when
                        // the text as typed did not match.
                        if (eeprom_name.Value.Contains(req_eeprom)) Requsted_eeprom_string_names.Add(eeprom_name.Value);
                        else if(eeprom_name.Value.Contains(req_eeprom.ToUpper())) Requsted_eeprom_string_names.Add(eeprom_name.Value);
                    }
                }
            }
            catch (Exception error)
            {
                await Open_message_dialog(DialogType.Ok, "Eeprom string", error.Message);
            }
        }
        /// <summary>
        /// Stores the chosen name, empties the results and reads the string whose key has that
        /// name. A name missing from the table would give key 0 from FirstOrDefault.
        /// </summary>
        private void Eeprom_string_listbox_select(string req_eeprom)
        {
            if (req_eeprom != null)
            {
                Selected_eeprom_string = req_eeprom;
                Requsted_eeprom_string_names = null;
                var key = Eeprom_string_names.FirstOrDefault(x => x.Value == Selected_eeprom_string).Key;
                Eeprom_string_result = Manager.Get_robot_eeprom_string_value_by_id(key);
            }
        }

        /// <summary>
        /// Writes to the string id of the selected name. An unknown name writes nothing and is
        /// reported as a failed change.
        /// </summary>
        private async void Eeprom_string_set(string new_eeprom_val)
        {
            // With no table, ?? gives 0. The ContainsValue test below then fails and stops the ||
            // before Set_robot_eeprom_string, so that 0 is never written.
            var Eeprom_index = Eeprom_string_names?.FirstOrDefault(x => x.Value == Selected_eeprom_string).Key ?? 0;
            if (Eeprom_string_names?.ContainsValue(Selected_eeprom_string) != true || !Manager.Set_robot_eeprom_string(Eeprom_index, new_eeprom_val))
            {
                // Only failures are reported. A successful write shows nothing.
                await Open_message_dialog(DialogType.Ok, "Eeprom string", "Change Eeprom string fail");
            }
        }
        private void Eeprom_string_get()
        {
            // Only a known name is read, so typed search text does not show string id 0; before a
            // robot is connected there are no names and nothing is read.
            if (Selected_eeprom_string != "" && Eeprom_string_names?.ContainsValue(Selected_eeprom_string) == true)
            {
                var eeprom_index = Eeprom_string_names.FirstOrDefault(x => x.Value == Selected_eeprom_string).Key;
                Eeprom_string_result = Manager.Get_robot_eeprom_string_value_by_id(eeprom_index);
            }
        }

        /// <summary>
        /// Follows the same search rules as the string search. Empty text returns with an empty
        /// list and clears nothing else.
        /// </summary>
        private async void Miscellaneous_id_textbox_text_changed(string miscellaneous_id)
        {
            try
            {
                Requsted_miscellaneous_id_names = new ObservableCollection<string>();
                if (miscellaneous_id == string.Empty)
                    return;
                if (miscellaneous_id == "all" || miscellaneous_id.ToUpper() == "ALL")
                {
                    Requsted_miscellaneous_id_names = new ObservableCollection<string>(Miscellaneous_names.Values.ToList());
                }
                else
                {
                    if (int.TryParse(miscellaneous_id, out int numeric_miscellaneous_id))
                    {
                        foreach (var miscellaneous_number in Miscellaneous_names)
                        {
                            if (miscellaneous_number.Key == numeric_miscellaneous_id) Requsted_miscellaneous_id_names.Add(miscellaneous_number.Value);
                        }
                    }
                    else
                    {
                        foreach (var miscellaneous_name in Miscellaneous_names)
                        {
                            if (miscellaneous_name.Value.Contains(miscellaneous_id)) Requsted_miscellaneous_id_names.Add(miscellaneous_name.Value);
                            else if(miscellaneous_name.Value.Contains(miscellaneous_id.ToUpper())) Requsted_miscellaneous_id_names.Add(miscellaneous_name.Value);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                await Open_message_dialog(DialogType.Ok, "Miscellaneous", error.Message);
            }
        }
        /// <summary>
        /// The chosen name becomes the id text that Miscellaneous_send hands to Manager. Clearing
        /// the list to null closes the results.
        /// </summary>
        private void Miscellaneous_id_listbox_select(string req_miscellaneous_id)
        {
            if (req_miscellaneous_id != null)
            {
                Selected_miscellaneous_id = req_miscellaneous_id;
                Requsted_miscellaneous_id_names = null;
            }
        }

        /// <summary>
        /// Parameters are comma-separated decimal bytes, for example "1,2,255" or "1, 2, 255". An
        /// empty field sends an empty list.
        /// </summary>
        private async void Miscellaneous_send()
        {
            List<byte> miscellaneous_params = new List<byte>();
            // Non-numeric text, an empty item or a value above 255 is reported and nothing is sent.
            if (Miscellaneous_params != null && Miscellaneous_params != string.Empty)
            {
                // byte.TryParse accepts spaces around each number, which is why "1, 2, 255"
                // passes. The text is split a second time for the real parse, after every item has
                // been checked.
                if (!Miscellaneous_params.Split(',').All(param => byte.TryParse(param, out _)))
                {
                    await Open_message_dialog(DialogType.Ok, "Miscellaneous", "Enter a valid value");
                    return;
                }
                miscellaneous_params = Miscellaneous_params.Split(',').Select(byte.Parse).ToList();
            }
            // Selected_miscellaneous_id is passed as stored, with no check here.
            Manager.Robot_miscellaneous(Selected_miscellaneous_id, miscellaneous_params);
        }

        /// <summary>
        /// Empty text clears the list and every API field, including the last sent bytes. Other
        /// text is upper-cased. A number matches a key exactly. Any other text is compared against
        /// the upper-cased names, but names are added as stored, so "tele" finds "Telemetry".
        /// </summary>
        private async void Api_messages_textbox_text_changed(string api_message_id)
        {
            try
            {
                if (api_message_id == string.Empty)
                {
                    Requsted_api_messages_names = null;
                    Api_message_param_id = string.Empty;
                    Api_message_bitmap = string.Empty;
                    Api_message_params = string.Empty;
                    Api_message_send_bytes = string.Empty;
                }
                else
                {
                    Requsted_api_messages_names = new ObservableCollection<string>();
                    api_message_id = api_message_id.ToUpper();
                    if (api_message_id == "ALL")
                    {
                        Requsted_api_messages_names = new ObservableCollection<string>(Api_messages_names.Values.ToList());
                    }
                    else
                    {
                        if (int.TryParse(api_message_id, out int numeric_api_message))
                        {
                            foreach (var api_message_number in Api_messages_names)
                            {
                                if (api_message_number.Key == numeric_api_message) Requsted_api_messages_names.Add(api_message_number.Value);
                            }
                        }
                        else
                        {
                            foreach (var api_message_name in Api_messages_names)
                            {
                                if (api_message_name.Value.ToUpper().Contains(api_message_id)) Requsted_api_messages_names.Add(api_message_name.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                await Open_message_dialog(DialogType.Ok, "Api messages", error.Message);
            }
        }
        /// <summary>
        /// Clears the three input fields and collapses them. The switch then reopens only the
        /// fields the chosen message uses. Names are matched case-sensitively, and a name not
        /// listed leaves all three collapsed.
        /// </summary>
        private void Api_messages_listbox_select(string req_api_message)
        {
            if (req_api_message != null)
            {
                Selected_api_message_id = req_api_message;
                Requsted_api_messages_names = null;
                Api_message_param_id = string.Empty;
                Api_message_bitmap = string.Empty;
                Api_message_params = string.Empty;
                Api_message_params_visibility = Visibility.Collapsed;
                Api_message_param_id_visibility = Visibility.Collapsed;
                Api_message_bitmap_visibility = Visibility.Collapsed;

                // Visibility also decides validation. Api_message_send parses the param id and
                // bitmap only while their fields are visible, and sends 0 for a hidden one.
                switch (Selected_api_message_id)
                {
                    // No params
                    case "A2d":
                    case "Telemetry":
                    case "Robot_configuration":
                    case "Reset":
                    case "Final_test_enable":
                    case "rom_memory_test":
                    case "Dummy":
                    case "Charge_prepare":
                    case "user_message":
                        break;


                    // Message values
                    case "Bit":
                    case "Factory_default":
                    case "Eeprom_param_get_default":
                    case "eeprom_params_get":
                    case "Fake_button_press":
                    case "Mow_motor":
                    case "drive_motor":
                    case "remote_control":
                    case "Automatic_operation":
                    case "eeprom_params_get_1":
                    case "Sleep":
                    case "Charge_exit":
                    case "Drive_navigation":
                    case "robot_operation_information_get":
                        Api_message_params_visibility = Visibility.Visible;
                        break;


                    // Param id values
                    case "special_information":

                        Api_message_param_id_visibility = Visibility.Visible;
                        break;


                    // Param id & bitmap values
                    case "Eeprom_string_get":
                    case "Eeprom_param_get":
                    case "Menu_place_set":
                        Api_message_param_id_visibility = Visibility.Visible;
                        Api_message_bitmap_visibility = Visibility.Visible;
                        break;


                    // Param id & bitmap & message values
                    case "Eeprom_param_set":
                    case "eeprom_string_set":
                        Api_message_params_visibility = Visibility.Visible;
                        Api_message_param_id_visibility = Visibility.Visible;
                        Api_message_bitmap_visibility = Visibility.Visible;
                        break;


                    // Message values & Param id
                    case "external_data":
                    case "eeprom_params_set":
                    case "Miscellaneous":
                        Api_message_params_visibility = Visibility.Visible;
                        Api_message_param_id_visibility = Visibility.Visible;
                        break;
                    default:

                        break;
                }
            }
        }

        /// <summary>
        /// Checks the fields, builds the message through Manager and shows the bytes it returns.
        /// Params are a comma list of unsigned 32-bit numbers such as "1,200,70000", and they are
        /// parsed whenever the text is not empty, whatever their field's visibility. Any bad field
        /// shows one dialog and sends nothing.
        /// </summary>
        private async void Api_message_send()
        {
            if (Selected_api_message_id == string.Empty)
            {
                await Open_message_dialog(DialogType.Ok, "Api messages", "Enter a valid value");
                return;
            }
            var message_params = new List<uint>();
            int param_id = 0;
            byte bitmap = 0;
            if (Api_message_params != null && Api_message_params != string.Empty)
            {
                if (!Api_message_params.Split(',').All(param => uint.TryParse(param, out _)))
                {
                    await Open_message_dialog(DialogType.Ok, "Api messages", "Enter a valid value");
                    return;
                }
                message_params = Api_message_params.Split(',').Select(uint.Parse).ToList();
            }
            if (Api_message_param_id_visibility == Visibility.Visible && !int.TryParse(Api_message_param_id, out param_id))
            {
                await Open_message_dialog(DialogType.Ok, "Api messages", "Enter a valid value");
                return;
            }
            if (Api_message_bitmap_visibility == Visibility.Visible && !byte.TryParse(Api_message_bitmap, out bitmap))
            {
                await Open_message_dialog(DialogType.Ok, "Api messages", "Enter a valid value");
                return;
            }

            // Cleared just before sending, so it shows only this message. For example, returned
            // bytes {2, 16, 255} display as "2 16 255 " with a trailing space.
            Api_message_send_bytes = string.Empty;
            byte[] send_bytes = Manager.Robot_api_message(Selected_api_message_id, message_params, param_id, bitmap);
            foreach (byte send_byte in send_bytes)
            {
                Api_message_send_bytes += send_byte.ToString() + " ";
            }
        }

        private void Robot_date_time_set()
        {
            Manager.Set_robot_date_time();
        }

        /// <summary>
        /// First half of a two-step save. The flag is set before the process dialog opens because
        /// the lambda passed to the dialog calls Robot_enable_get_settings, and the robot's replies
        /// may arrive while the dialog is still awaited. Handle_eeprom_parameters_response_event
        /// writes the file from those replies. When the dialog returns, it is closed here too.
        /// Cancel or Timeout clears the flag so that late replies do not save, and Timeout also
        /// shows a message. Any other response leaves the flag as the handler left it.
        /// </summary>
        private async void Save_robot_setting()
        {
            Save_settings_process_enable = true;
            var response = await Open_message_dialog(DialogType.Process, "Save robot settings", "Please wait:", null, null, DialogsUserButton.Ok, DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, () => Manager.Robot_enable_get_settings(), true, null, null, "", DialogsUserButton.None, Visibility.Collapsed, 15000);
            Update_process_dialog(Server.GlobalVariables.ProcesState.Close);
            await Close_message_dialog();
            await Task.Delay(500);
            if (response == DialogsUserButton.Cancel)
            {
                Save_settings_process_enable = false;
            }
            else if (response == DialogsUserButton.Timeout)
            {
                Save_settings_process_enable = false;
                await Open_message_dialog(DialogType.Ok, "Save robot settings", "Get robot settings timeout reached.");
            }
        }

        /// <summary>
        /// Writes the robot EEPROM to a file through Manager and reports the boolean result. Unlike
        /// Save_robot_setting, it waits for no reply from the robot.
        /// </summary>
        private async void Save_robot_eeprom()
        {
            if (Manager.Save_robot_eeprom_to_file())
            {
                await Open_message_dialog(DialogType.Ok, "Save robot settings", "Settings saved successfully");
            }
            else await Open_message_dialog(DialogType.Ok, "Save robot settings", "Save settings process has failed");
        }

        /// <summary>
        /// Lists the stored settings and lets the user pick one in a selection dialog. It then
        /// opens a process dialog whose lambda calls Manager.Load_robot_settings with the chosen
        /// entry. The outcome arrives as a LoadSettingsResultEvent, and
        /// Handle_load_settings_result_event closes this dialog and reports it. The selected item
        /// is cleared before the dialog so that an earlier choice is not reused.
        /// </summary>
        private async void Load_robot_setting()
        {
            var settings_files = Manager.Get_robot_settings_List(true);
            // The dialog shows the map's keys. The value stored under the chosen key is what
            // Load_robot_settings receives.
            var settings_names = new List<string>(settings_files.Keys);
            CustomDialogViewModel.Instance.Custom_content_selected_item = string.Empty;
            // Selection dialog
            if (await Open_message_dialog(DialogType.Selection, "Load robot settings", "Select settings File", null, null, DialogsUserButton.Select, DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, null, false, null, settings_names) == DialogsUserButton.Cancel) return;
            // Looked up by the chosen display name. With nothing chosen, nothing is loaded.
            if (!settings_files.TryGetValue(CustomDialogViewModel.Instance.Custom_content_selected_item ?? string.Empty, out string selected_settings)) return;
            await Open_message_dialog(DialogType.Process, "Factory default", "Load settings...", null, null, DialogsUserButton.Ok, DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, () => Manager.Load_robot_settings(selected_settings));
        }

        /// <summary>
        /// Asks the robot to flip the GSM flag. The button changes only if the call reports
        /// success, and otherwise it shows the unchanged state. The flag asked for is taken before
        /// the call, since the robot's reply event may already have set Gsm_Enable to it.
        /// </summary>
        private void Gsm_enable()
        {
            bool enable = !Gsm_Enable;
            if (Manager.Robot_set_gsm_enable_flag(enable, 3)) set_gsm_enable_state(enable);
            else set_gsm_enable_state(Gsm_Enable);
        }


        /// <summary>
        /// Setting true and then false raises two change notifications. A binding that reacts to
        /// the value becoming true therefore fires once per call, and the stored value ends false,
        /// ready for the next pulse. A false argument does nothing.
        /// </summary>
        private void Start_button_animation(bool success)
        {
            if (success)
            {
                AnimationBool = true;
                AnimationBool = false;
            }
        }

        /// <summary>
        /// Keeps the GSM flag and the button text together: enabled shows "Disable GSM" and
        /// disabled shows "Enable GSM". It is called from the parameter reply handler and from
        /// Gsm_enable.
        /// </summary>
        private void set_gsm_enable_state(bool is_enable)
        {
            if (!is_enable)
            {
                Gsm_Enable = false;
                Gsm_enable_content = "Enable GSM";
            }
            else
            {
                Gsm_Enable = true;
                Gsm_enable_content = "Disable GSM";
            }
        }
    }
}
