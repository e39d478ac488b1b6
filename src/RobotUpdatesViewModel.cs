/*
 * Runs software burning and mainboard replacement for a robot through modal dialogs, as a
 * singleton view model whose properties feed the view. A user command gathers robot type, COM
 * port, ESB or file, and baud rate, then calls Manager to burn. Server results come back through
 * Publisher, and Process_event_core routes each to a handler that closes dialogs, may run a ROM
 * CRC check, and ends in Finish_burning_process. A software update check is requested and then
 * waited on through a static AutoResetEvent that Handle_software_updates_event sets, so the reset,
 * the request and the wait must stay in that order. After a burn started for a mainboard
 * replacement succeeds, Finish_burning_process runs Mainboard_replacement again.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using ZALVEFEN.Models;
using Server;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static ZALVEFEN.GuiVariables;
using static Server.GlobalFunctions;
using static Server.GlobalVariables;
using static Server.RobotAPI;

namespace ZALVEFEN
{
    /// <summary>
    /// Holds bindable state for the burning and mainboard replacement screens. Several backing
    /// fields below are static, so their values are shared by every instance rather than held per
    /// object.
    /// </summary>
    public class RobotUpdatesViewModel : ViewModelBase
    {
        #region singleton 
        /// <summary>
        /// Lock object guarding the first creation of the shared instance.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Marked volatile so a thread that skips the lock on the first check still sees a fully
        /// built instance.
        /// </summary>
        private static volatile RobotUpdatesViewModel instance;
        public static RobotUpdatesViewModel Instance
        {
            // Double-checked locking: the outer check avoids taking the lock once the instance
            // exists, and the inner check stops two threads that both saw null from each building
            // one.
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RobotUpdatesViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Runs the automatic burn path with no file, no retry and verification off.
        /// </summary>
        public RelayCommand Burnning_new_software_version_command { get; set; }

        public RelayCommand Mainboard_replacement_command { get; set; }

        /// <summary>
        /// Opens a file picker and starts a manual burn with the chosen file.
        /// </summary>
        public RelayCommand Select_manual_file_for_burning_command { get; set; }


        private string _mainboard_replacement_button_image_path;
        public string Mainboard_replacement_button_image_path
        {
            get => _mainboard_replacement_button_image_path;
            set
            {
                _mainboard_replacement_button_image_path = value;
                On_property_changed(nameof(Mainboard_replacement_button_image_path));
            }
        }

        private string _software_update_button_image_path;
        public string Software_update_button_image_path
        {
            get => _software_update_button_image_path;
            set
            {
                _software_update_button_image_path = value;
                On_property_changed(nameof(Software_update_button_image_path));
            }
        }

        private string _browse_button_image_path;
        public string Browse_button_image_path
        {
            get => _browse_button_image_path;
            set
            {
                _browse_button_image_path = value;
                On_property_changed(nameof(Browse_button_image_path));
            }
        }

        private string _burning_button_image_path;
        public string Burning_button_image_path
        {
            get => _burning_button_image_path;
            set
            {
                _burning_button_image_path = value;
                On_property_changed(nameof(Burning_button_image_path));
            }
        }
        private string _robot_serial_number;
        public string Robot_serial_number
        {
            get => _robot_serial_number;
            set
            {
                _robot_serial_number = value;
                On_property_changed(nameof(Robot_serial_number));
            }
        }

        /// <summary>
        /// Picture shown in the RS and RC key prompt. The connected robot change event sets it, and
        /// so does each burn.
        /// </summary>
        private string _burning_image_path;
        public string Burning_image_path
        {
            get => _burning_image_path;
            set
            {
                _burning_image_path = value;
                On_property_changed(nameof(Burning_image_path));
            }
        }

        /// <summary>
        /// Baud rate passed to Manager.Robot_burnning. It is 57600 by default and 38400 for RS and
        /// RC robots, and a Dev user may pick another during a burn.
        /// </summary>
        private string _selected_baud_rate;
        public string Selected_baud_rate
        {
            get => _selected_baud_rate;
            set
            {
                _selected_baud_rate = value;
                On_property_changed(nameof(Selected_baud_rate));
            }
        }

        private List<String> _baud_rates;
        public List<String> Baud_rates
        {
            get => _baud_rates;
            // A null assignment is ignored, so the list keeps its previous contents.
            set
            {
                if (value != null)
                {
                    _baud_rates = value;
                    On_property_changed(nameof(Baud_rates));
                }
            }
        }

        /// <summary>
        /// Robot type the current burn targets. It is kept after a failed burn so the retry reuses
        /// it.
        /// </summary>
        private RobotType _burning_robot_type;
        public RobotType Burning_robot_type
        {
            get => _burning_robot_type;
            set
            {
                _burning_robot_type = value;
                On_property_changed(nameof(Burning_robot_type));
            }
        }

        /// <summary>
        /// Static backing field, so the chosen port is shared by every instance and reused by a
        /// retry.
        /// </summary>
        private static string _burning_port;
        public string Burning_port
        {
            get => _burning_port;
            set
            {
                _burning_port = value;
                On_property_changed(nameof(Burning_port));
            }
        }

        /// <summary>
        /// Percent taken from the last UpdateProgressBarEvent.
        /// </summary>
        private double _progress_bar_value;
        public double Progress_bar_value
        {
            get => _progress_bar_value;
            set
            {
                _progress_bar_value = value;
                On_property_changed(nameof(Progress_bar_value));
            }
        }

        /// <summary>
        /// Starting folder for the manual file picker, used only if it exists. After a file is
        /// picked, this becomes that file's folder.
        /// </summary>
        private string defaultPath = "K:\\Engineering\\Software\\Release Versions";

        /// <summary>
        /// One entry per RobotType except Unknown, in the order Enum.GetValues gives.
        /// </summary>
        public List<RobotType> Robot_types { get; set; }

        /// <summary>
        /// One RobotEsbModel per robot type. A ServerPropertiesEvent fills these with ESBs from the
        /// software version table.
        /// </summary>
        private List<RobotEsbModel> _esb_list;
        public List<RobotEsbModel> Esb_list
        {
            get => _esb_list;
            set
            {
                _esb_list = value;
                On_property_changed(nameof(Esb_list));
            }
        }

        private string _selected_esb;
        public string Selected_esb
        {
            get => _selected_esb;
            set
            {
                _selected_esb = value;
                On_property_changed(nameof(Selected_esb));
            }
        }

        /// <summary>
        /// Signals that a requested software update check has answered. It is static and shared:
        /// each requester resets it before sending, Handle_software_updates_event sets it, and the
        /// requester waits on it.
        /// </summary>
        private static System.Threading.AutoResetEvent check_for_software_update_auto_reset_event;

        // The verify option of the last burn, reused by its retry.
        private static bool burning_verify;

        /// <summary>
        /// True while a burn started by Mainboard_replacement runs. While it is set, no factory
        /// default is sent after the burn, and Finish_burning_process reruns the replacement.
        /// </summary>
        private static bool _is_mainboard_replacament_process { get; set; }
        public bool Is_mainboard_replacament_process
        {
            get => _is_mainboard_replacament_process;
            set
            {
                _is_mainboard_replacament_process = value;
                On_property_changed("Is_mainboard_replacament_process");
            }
        }

        /// <summary>
        /// Result fields of the last software update check. They are copied from
        /// SoftwareUpdatesEvent before the waiting thread is released.
        /// </summary>
        private static bool _software_update_fail { get; set; }
        public bool Software_update_fail
        {
            get => _software_update_fail;
            set
            {
                _software_update_fail = value;
                On_property_changed("Software_update_fail");
            }
        }

        private static bool _software_update_have_update { get; set; }
        public bool Software_update_have_update
        {
            get => _software_update_have_update;
            set
            {
                _software_update_have_update = value;
                On_property_changed("Software_update_have_update");
            }
        }

        /// <summary>
        /// Version text from the update check. Start_burnning_process splits it at the first dot
        /// into two numbers.
        /// </summary>
        private static string _software_update_version { get; set; }
        public string Software_update_version
        {
            get => _software_update_version;
            set
            {
                _software_update_version = value;
                On_property_changed("Software_update_version");
            }
        }

        private static string _software_update_failures { get; set; }
        public string Software_update_failures
        {
            get => _software_update_failures;
            set
            {
                _software_update_failures = value;
                On_property_changed("Software_update_failures");
            }
        }

        /// <summary>
        /// Label shown in the burn dialog. For a manual burn it is the file name minus its last
        /// four characters; otherwise it is a release and test pair built from the update check.
        /// </summary>
        private static string _burning_software_version { get; set; }
        public string Burning_software_version
        {
            get => _burning_software_version;
            set
            {
                _burning_software_version = value;
                On_property_changed("Burning_software_version");
            }
        }

        /// <summary>
        /// True when the current burn uses a user-picked file. Such burns skip the ROM CRC check
        /// after success.
        /// </summary>
        private static bool _is_manual_burning_path { get; set; } = false;
        public bool Is_manual_burning_path
        {
            get => _is_manual_burning_path;
            set
            {
                _is_manual_burning_path = value;
                On_property_changed(nameof(Is_manual_burning_path));
            }
        }


        /// <summary>
        /// Public field, so writing it raises no property change. It is null for an automatic burn,
        /// holds the picked file path for a manual one, and is kept for a retry.
        /// </summary>
        public string Burning_path;

        #endregion

        /// <summary>
        /// Subscribes to server events, builds the commands, icon paths, baud rate list and
        /// per-type ESB list, and picks a default burning robot type.
        /// </summary>
        public RobotUpdatesViewModel() : base()
        {
            // Each constructed instance adds its own handler, so each one receives every published
            // event.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // Created signaled, so each requester calls Reset before its request. Because the
            // field is static, every new instance replaces it.
            check_for_software_update_auto_reset_event = new System.Threading.AutoResetEvent(true);

            Burnning_new_software_version_command = new RelayCommand(Burnning_new_software_version);
            Mainboard_replacement_command = new RelayCommand(Mainboard_replacement);
            Select_manual_file_for_burning_command = new RelayCommand(Select_manual_file_for_burning);

            Mainboard_replacement_button_image_path = Button_icons_path + "Mainboard replacament.gif";
            Software_update_button_image_path = Button_icons_path + "Check for software update.gif";
            Browse_button_image_path = Button_icons_path + "Browse Icon.gif";
            Burning_button_image_path = Button_icons_path + "Burn Software Icon.gif";

            Baud_rates = new List<String>();
            Baud_rates.AddRange(Manager.Get_Baud_rate_List());
            // Default used until a connected robot change event or a Dev user's choice replaces
            // it.
            Selected_baud_rate = "57600";
            Burning_path = null;
            Robot_serial_number = "Robot Serial Number";

            Robot_types = new List<RobotType>();
            Esb_list = new List<RobotEsbModel>();
            Is_mainboard_replacament_process = false;
            // Unknown is left out of both lists, so neither the ESB lookups nor the default type
            // can be Unknown.
            foreach (RobotType robot_type in Enum.GetValues(typeof(RobotType)))
            {
                if (robot_type != RobotType.Unknown)
                {
                    Esb_list.Add(new RobotEsbModel(robot_type.ToString()));
                    Robot_types.Add(robot_type);
                }
            }
            // This assumes the enum has at least one value besides Unknown; otherwise indexing the
            // empty list throws.
            Burning_robot_type = Robot_types[0];
        }

        /// <summary>
        /// This function handle the event process that received from server
        /// </summary>
        /// <param name="event_to_process"> the event to process</param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Dispatches by runtime type, and the first matching branch wins. An event of any
            // unlisted type is ignored.
            if (event_to_process is SoftwareUpdatesEvent)
            {
                Handle_software_updates_event(event_to_process as SoftwareUpdatesEvent);
            }
            else if (event_to_process is MainboardReplecementEvent)
            {
                Handle_mainboard_replacement_event(event_to_process as MainboardReplecementEvent);
            }
            else if (event_to_process is EepromStringResponseEvent)
            {
                Handle_eeprom_string_response_event(event_to_process as EepromStringResponseEvent);
            }
            else if (event_to_process is BurningResponseEvent)
            {
                Handle_burning_response_event(event_to_process as BurningResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            else if (event_to_process is UpdateProgressBarEvent)
            {
                Handle_update_progress_bar_event(event_to_process as UpdateProgressBarEvent);
            }
            else if (event_to_process is UserMessageEvent)
            {
                Handle_user_message_event(event_to_process as UserMessageEvent);
            }
            else if (event_to_process is RobotResponseEvent)
            {
                Handle_robot_response_event(event_to_process as RobotResponseEvent);
            }
            else if (event_to_process is ServerPropertiesEvent)
            {
                Handle_server_properties_event(event_to_process as ServerPropertiesEvent);
            }
            else if (event_to_process is RomCrcTestEvent)
            {
                Handle_rom_crc_test_event(event_to_process as RomCrcTestEvent);
            }
        }

        /// <summary>
        /// Handles the result of the ROM CRC check started after an automatic RS, RC or RX burn. It
        /// closes the progress and message dialogs and shows a success message on a pass. It then
        /// calls Finish_burning_process with the pass flag and the event message; on a failed check
        /// that message appears in the failure dialog.
        /// </summary>
        private async void Handle_rom_crc_test_event(RomCrcTestEvent rom_crc_test_event)
        {
            Update_process_dialog(ProcesState.Close, double.NaN);
            await Close_message_dialog();
            // Short pause between closing one dialog and opening the next.
            await Task.Delay(500);
            if (rom_crc_test_event.Pass == true)
            {
                await Open_message_dialog(DialogType.Ok, "Burning new software version", "Burn process finished success.");
            }
            Finish_burning_process(rom_crc_test_event.Pass, rom_crc_test_event.Message);
        }

        /// <summary>
        /// Stores every result field before calling Set, so the waiting thread reads complete
        /// values once released.
        /// </summary>
        private async void Handle_software_updates_event(SoftwareUpdatesEvent software_updates_event)
        {
            Software_update_fail = software_updates_event.Check_Fail;
            Software_update_have_update = software_updates_event.Have_update;
            Software_update_version = software_updates_event.Version_name;
            Software_update_failures = software_updates_event.Error_message;
            //set the reset event to release the wating function, now the check for sonftware update load the software version and the esb
            check_for_software_update_auto_reset_event.Set();
        }

        /// <summary>
        /// Closes the process dialog and shows at most one message. Conditions are checked in this
        /// order: update check failure, need for a software update, then any non-empty message.
        /// </summary>
        private async void Handle_mainboard_replacement_event(MainboardReplecementEvent mainboard_replacement)
        {
            Update_process_dialog(ProcesState.Close);
            // Thread.Sleep blocks the thread that raised the event for 1.5 seconds before any
            // message appears.
            System.Threading.Thread.Sleep(1500);
            if (mainboard_replacement.Software_update_fail == true)
            {
                await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "An error occurred while check for updated software version" + Environment.NewLine + "Error: " + mainboard_replacement.Message);
            }


            else if (mainboard_replacement.Need_software_update == true)
            {
                await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "Please upgrade robot's software prior updating robot's serial number");
            }

            else if (mainboard_replacement.Message != string.Empty)
                await Open_message_dialog(DialogType.Ok, "Mainboard replacement", mainboard_replacement.Message);
        }

        /// <summary>
        /// this function is responsible to get the robot serial number from the eeprom_string event
        /// </summary>
        private void Handle_eeprom_string_response_event(EepromStringResponseEvent eeprom_string_response_event)
        {
            // Index into Response_info of the block read here. The dictionary entry for the serial
            // number key then gives the parameter index within that block.
            int robot_settings_index = 9;
            Dictionary<string, int> eeprom_string_dictionary = eeprom_string_response_event.Eeprom_string_dictionary;
            ObservableCollection<ResponseInfoType> eeprom_string_model = new ObservableCollection<ResponseInfoType>(eeprom_string_response_event.Response_info);
            // Throws if Response_info has fewer than ten entries or the dictionary lacks the key.
            Robot_serial_number = eeprom_string_model[robot_settings_index].api_parameters[eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string.ToString();
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Awaiting the Task that Invoke returns
        /// keeps this method waiting until the async lambda finishes. On success the steps depend
        /// on Burning_robot_type and the manual flag; on failure control goes straight to the
        /// failure path of Finish_burning_process.
        /// </summary>
        private async void Handle_burning_response_event(BurningResponseEvent burning_response_event)
        {
            await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                if (burning_response_event.Success == true)
                {
                    // RS robots label the confirm key GO and other types label it OK. The prompt
                    // asks the user to hold that key for five seconds.
                    string go_button_content = Burning_robot_type == RobotType.RS ? "GO" : "OK";
                    switch (Burning_robot_type)
                    {
                        case RobotType.RS:
                        case RobotType.RC:
                            Update_process_dialog(ProcesState.Close);
                            await Close_message_dialog();
                            await System.Threading.Tasks.Task.Delay(500);
                            // Automatic burn: waits for the robot's answer after the key press,
                            // then runs the ROM CRC check, whose RomCrcTestEvent ends the process
                            // in Handle_rom_crc_test_event.
                            if (Is_manual_burning_path == false)
                            {
                                await Open_message_dialog(DialogType.Process, "Burning new software version", "Press the " + go_button_content + " button for 5 second",
                                    Task_to_execute_after: new Action(() => Manager.Wait_for_robot_response()), can_cancel_process: true);
                                Update_process_dialog(ProcesState.Close);
                                await Close_message_dialog();
                                await System.Threading.Tasks.Task.Delay(2000);
                                await Open_message_dialog(DialogType.Process, "Burning new software version", "Validate burning...", Task_to_execute_after: new Action(() => Manager.Robot_check_rom_crc()), can_cancel_process: true);
                            }
                            else
                            {
                                // Manual burn: no CRC check. Once the key prompt closes and a
                                // short pause passes, the burn is finished as a success.
                                await Open_message_dialog(DialogType.Process, "Burning new software version", "Burn process finished success." + Environment.NewLine +
                                    "Press the " + go_button_content + " button for 5 second", Task_to_execute_after: new Action(() => Manager.Wait_for_robot_response()), can_cancel_process: true);
                                await System.Threading.Tasks.Task.Delay(1500);
                                Finish_burning_process(burning_response_event.Success);
                            }

                            break;
                        case RobotType.RX:
                            Update_process_dialog(ProcesState.Close);
                            await Close_message_dialog();
                            await System.Threading.Tasks.Task.Delay(500);
                            // RX needs no key press, but an automatic burn still goes through the
                            // CRC check.
                            if (Is_manual_burning_path == false)
                            {
                                await Open_message_dialog(DialogType.Process, "Burning new software version", "Validate burning...", Task_to_execute_after: new Action(() => Manager.Robot_check_rom_crc()), can_cancel_process: true);
                            }
                            else
                            {
                                await Open_message_dialog(DialogType.Ok, "Burning new software version", "Burn process finished success");
                                await System.Threading.Tasks.Task.Delay(500);
                                Finish_burning_process(burning_response_event.Success);
                            }

                            break;
                        // RK waits four seconds, reports success with the event message appended,
                        // and finishes with the Rk_robot factory default. No CRC check runs on
                        // either path.
                        case RobotType.RK:
                            await System.Threading.Tasks.Task.Delay(4000);
                            await Close_message_dialog();
                            await System.Threading.Tasks.Task.Delay(500);
                            await Open_message_dialog(DialogType.Ok, "Burning new software version", "Burn process finished success" + burning_response_event.Message);
                            await System.Threading.Tasks.Task.Delay(500);
                            await Close_message_dialog();
                            Finish_burning_process(burning_response_event.Success, "", "", FactoryDefaultType.Rk_robot);
                            break;
                    }


                }
                else
                {
                    // On failure the event message is passed as burning_fail_message, which is
                    // shown only to Dev users.
                    Finish_burning_process(false, "", burning_response_event.Message);
                }
            });


        }

        /// <summary>
        /// Keeps burn settings in step with the connected robot. RS and RC get their burning
        /// picture and 38400 baud, RX and RK get 57600 baud and keep the last picture, and Unknown
        /// changes nothing.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Burning_image_path = "/Pictures/RS burning mode.gif";
                    Selected_baud_rate = "38400";
                    break;
                case RobotType.RC:
                    Burning_image_path = "/Pictures/RC burning mode.gif";
                    Selected_baud_rate = "38400";
                    break;
                case RobotType.RX:
                case RobotType.RK:
                    Selected_baud_rate = "57600";
                    break;
                case RobotType.Unknown:
                default:
                    break;

            }
        }

        /// <summary>
        /// Stores the percent for binding and passes the state, percent and message to the process
        /// dialog, with raw values hidden.
        /// </summary>
        private void Handle_update_progress_bar_event(UpdateProgressBarEvent update_progress_bar_event)
        {
            Progress_bar_value = update_progress_bar_event.Status_bar_percent;
            Update_process_dialog(update_progress_bar_event.Proces_state, Progress_bar_value, update_progress_bar_event.Message, show_prosses_values: false);
        }

        /// <summary>
        /// Shows a server message on the UI thread: a plain Ok dialog when the event has no image,
        /// otherwise a Yes/No dialog with the image. The button pressed is not used.
        /// </summary>
        private async void Handle_user_message_event(UserMessageEvent user_message_event)
        {
            if (user_message_event.Image_path == null)
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    var result = await Open_message_dialog(DialogType.Ok, user_message_event.Header, user_message_event.Message);
                });

            else
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    var result = await Open_message_dialog(
                    DialogType: DialogType.Yes_no,
                    Title_text: user_message_event.Header,
                    Message_text: user_message_event.Message,
                    image_path: user_message_event.Image_path);
                });

        }

        /// <summary>
        /// Any robot response closes the process dialog.
        /// </summary>
        private void Handle_robot_response_event(RobotResponseEvent robot_response_event)
        {
            Update_process_dialog(ProcesState.Close);
        }

        /// <summary>
        /// Rebuilds the per-type ESB lists only when the event carries a software version table.
        /// The ESBs themselves are read from Manager.Get_software_version_table, not from the
        /// event.
        /// </summary>
        private void Handle_server_properties_event(ServerPropertiesEvent server_properties_event)
        {
            // The lists are rebuilt from scratch so that ESBs and robot types from an earlier
            // table are not kept.
            if (server_properties_event.Software_verions_table != null)
            {
                Esb_list = new List<RobotEsbModel>();
                Robot_types = new List<RobotType>();
                foreach (RobotType robot_type in Enum.GetValues(typeof(RobotType)))
                {
                    if (robot_type != RobotType.Unknown)
                    {
                        Esb_list.Add(new RobotEsbModel(robot_type.ToString()));
                        Robot_types.Add(robot_type);
                    }
                }
                foreach (SoftwareVerions software_version in Manager.Get_software_version_table())
                {

                    foreach (string esb in software_version.esb)
                    {
                        // Adds each ESB string to both the model list and the plain string list of
                        // the entry whose Robot_name equals the version's robot type. For a type
                        // missing from Esb_list, such as Unknown, FindIndex gives -1 and the
                        // indexer throws.
                        Esb_list[Esb_list.FindIndex((RobotEsbModel x) => (x.Robot_name == software_version.Robot_type.ToString()))].Esb_list_model.Add(new EsbModel(esb));
                        Esb_list[Esb_list.FindIndex((RobotEsbModel x) => (x.Robot_name == software_version.Robot_type.ToString()))].Esb_list.Add(esb);
                    }
                }
            }
        }

        /// <summary>
        /// Manual burn entry. It needs a serial connection, lets the user pick a file filtered by
        /// the connected robot type, asks about verification except for RK robots, and starts a
        /// manual burn with that file.
        /// </summary>
        private async void Select_manual_file_for_burning()
        {
            if (Manager.Get_connection_type(DeviceType.Robot) != ConnectionType.USB_Serial)
            {
                await Open_message_dialog(DialogType.Ok, "Burning new software version", "Please switch to serial port connection");
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();

            DirectoryInfo default_directory = new DirectoryInfo(defaultPath);
            // If the default folder is missing, the dialog opens at its own starting folder.
            if (default_directory.Exists)
            {
                dialog.InitialDirectory = defaultPath;
            }

            // Extension filter per type: .mot for RS and RC, .hex for RX, .rks for RK, and all
            // three when the type is not known.
            switch (Connected_robot_type)
            {
                case RobotType.RS:
                case RobotType.RC:
                    dialog.Filter = "burning files (*.mot)|*.mot|All files (*.*)|*.*";
                    break;
                case RobotType.RX:
                    dialog.Filter = "burning files (*.hex)|*.hex|All files (*.*)|*.*";
                    break;
                case RobotType.RK:
                    dialog.Filter = "burning files (*.rks)|*.rks|All files (*.*)|*.*";
                    break;
                case RobotType.Unknown:
                default:
                    dialog.Filter = "burning files (*.mot,*.hex,*.rks)|*.mot;*.hex;*.rks|All files (*.*)|*.*";
                    break;
            }


            dialog.ShowDialog();
            // Cancelling the dialog leaves FileName empty, so nothing else happens.
            if (dialog.FileName != null && dialog.FileName != string.Empty)
            {
                // Remembered so the next browse opens in this file's folder.
                defaultPath = Path.GetDirectoryName(dialog.FileName);
                bool verify = false;
                // RK burns never ask about verification, so verify stays false for them.
                if (Manager.Robot_get_type(false, 500) != RobotType.RK)
                    if (await Open_message_dialog(DialogType.Yes_no, "Burning new software version", "Do you want to add verification to burning process?") == DialogsUserButton.Yes)
                        verify = true;
                await Start_burnning_process(true, false, dialog.FileName, verify);
            }
        }
        /// <summary>
        /// Automatic burn with no file, no retry and verification off.
        /// </summary>
        private async void Burnning_new_software_version()
        {
            await Start_burnning_process(false, false, "");
        }


        /// <summary>
        /// Works in two stages. If the update check finds newer software, a burn starts with the
        /// replacement flag set, and Finish_burning_process calls this method again after success.
        /// Otherwise the user types the serial number, which is checked against the remote server
        /// and then sent to the robot.
        /// </summary>
        private async void Mainboard_replacement()
        {
            if (await Check_robot_connected(false, "Mainboard replacement") == false)
            {
                await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "No robot is connected. Please connect a robot and try again.");
                return;
            }
            //Start the check software update
            check_for_software_update_auto_reset_event.Reset();
            Manager.Check_for_software_update();
            //Wait for the software update check to finish
            check_for_software_update_auto_reset_event.WaitOne();
            // Only Dev users may choose Ignore, which skips the burn and goes on
            // to the serial number step. Cancel aborts the replacement.
            if (Software_update_have_update && User_type == UserType.Dev)
            {
                // Dev users get a Custom dialog. Any button other than Ignore or Cancel keeps the
                // update flag set, so the burn below starts.
                var result = await Open_message_dialog(
                    DialogType: DialogType.Custom,
                    Title_text: "Mainboard replacement",
                    Message_text: "Before replacing the mainboard, please update the software version.",
                    skip_button: DialogsUserButton.Ignore,
                    custom_buttons_visibility: Visibility.Visible);

                if (result == DialogsUserButton.Ignore)
                {
                    Software_update_have_update = false;
                }
                else if (result == DialogsUserButton.Cancel)
                    return;
            }

            if (Software_update_have_update)
            {
                // Dev users were asked above, so only other users see this Ok/Cancel prompt.
                if (User_type != UserType.Dev
                    && await Open_message_dialog(DialogType.Ok_cancel, "Mainboard replacement", "Before replacing the mainboard, please update the software version.") == DialogsUserButton.Cancel)
                    return;

                // Set before the burn so Finish_burning_process skips the factory default and runs
                // this method again afterwards.
                Is_mainboard_replacament_process = true;
                await Start_burnning_process(false, false, "");
            }
            else
            {
                // The serial number check below needs the remote server, so the flow stops when
                // the server cannot be reached.
                if (Manager.Check_priority_connection() == false)
                {
                    await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "No connection to the remote server, please check the network connection");
                    return;
                }
                string user_input = await Open_input_dialog("Mainboard replacement", "Please type the robot serial number.");
                // The entry is upper-cased, e.g. ab12 becomes AB12. A null result from a cancelled
                // input ends the flow.
                Robot_serial_number = (user_input != null) ? user_input.ToString().ToUpper() : null;
                if (Robot_serial_number == null)
                    return;

                // || evaluates left to right, so an empty entry reaches the server check before it
                // is rejected.
                if (Manager.Check_robot_serial_vs_priority(Robot_serial_number) == false || Robot_serial_number == string.Empty)
                {
                    await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "The typed robot serial number is incorrect. Please type a valid serial number.");
                    return;
                }

                if (Vlidate_robot_serial_number(Robot_serial_number))
                {
                    // The process dialog runs Manager.Robot_mainboard_replacement with a
                    // proccess_time of 90 and can be cancelled. The outcome is shown in
                    // Handle_mainboard_replacement_event.
                    await Open_message_dialog(
                        DialogType: DialogType.Process,
                        Title_text: "Mainboard replacement",
                        Message_text: "Please wait:",
                        Task_to_execute_after: new Action(() => Manager.Robot_mainboard_replacement(Robot_serial_number.ToUpper())),
                        can_cancel_process: true,
                        proccess_time: 90);
                }
                else
                    await Open_message_dialog(DialogType.Ok, "Mainboard replacement", "Wrong serial number");

            }

        }


        private void Selected_esb_change(object esb)
        {
            if (esb is EsbModel)
                Selected_esb = (esb as EsbModel).Esb;
        }

        /// <summary>
        /// This function start the burning process of the robot
        /// </summary>
        /// <param name="is_manual_path"> bool that represent if the user select manual path </param> 
        public async Task Start_burnning_process(bool is_manual_path, bool is_burning_retry, string selected_burning_path, bool verify = false)
        {
            // These checks run before periodic communication is turned off, and a retry passes
            // through them too. A non-serial connection stops the burn with a message.
            if (Manager.Get_connection_type(DeviceType.Robot) != ConnectionType.USB_Serial)
            {
                await Open_message_dialog(DialogType.Ok, "Burning new software version", "Please switch to serial port connection");
                return;
            }
            // A port list with a single entry counts as no available port.
            // Get_burning_selected_port likewise drops the Auto entry before counting.
            if (Ports_name.Count == 1)
            {
                await Open_message_dialog(DialogType.Ok, "Burning new software version", "There is no available COM port");
                return;
            }
            // Periodic communication is turned off for the burn. Every early return after this
            // line turns it back on, and so does a cancel at the final confirm dialog.
            Manager.Robot_enable_periodic_communication(false);

            // Kept so a retry started from Finish_burning_process reuses the manual flag and
            // verify option.
            Is_manual_burning_path = is_manual_path;
            burning_verify = verify;

            //Check if the robot is in the base
            if (await Check_robot_Charging(true, "Burning new software version", "Remove the robot from its base station before start burning process") == true)
            {
                Manager.Robot_enable_periodic_communication(true);
                return;
            }

            // A first attempt gathers the type, port, file or ESB, baud rate and save prompt. A
            // retry skips all of that and reuses the stored values.
            if (!is_burning_retry)
            {

                // Cleared so a selection cancelled part way does not leave the label or path of an
                // earlier burn.
                Burning_software_version = string.Empty;
                string selected_esb = null;

                Burning_path = null;

                // Execute the burning procces
                Burning_robot_type = await Get_burning_robot_type();

                // Unknown means the user cancelled the robot type choice.
                if (Burning_robot_type == RobotType.Unknown)
                {
                    Manager.Robot_enable_periodic_communication(true);
                    return;
                }


                // An empty port means the user cancelled. A connected robot's own port is returned
                // without asking.
                Burning_port = await Get_burning_selected_port();
                if (Burning_port == string.Empty)
                {
                    Manager.Robot_enable_periodic_communication(true);
                    return;
                }

                if (is_manual_path)
                {
                    // Manual path: the label is the file name without its last four characters,
                    // e.g. robot_v5.mot gives robot_v5. A name shorter than four characters
                    // throws.
                    Burning_path = selected_burning_path;
                    Burning_software_version = Path.GetFileName(selected_burning_path).Remove(Path.GetFileName(selected_burning_path).Length - 4);
                }

                else
                {
                    // Returns null for a connected robot. Null passes the empty check, and the
                    // update check is then requested with a null ESB.
                    selected_esb = await Get_burning_selected_esb();
                    if (selected_esb == string.Empty)
                    {
                        Manager.Robot_enable_periodic_communication(true);
                        return;
                    }

                    check_for_software_update_auto_reset_event.Reset();
                    Manager.Check_for_software_update(selected_esb);
                    // Blocks the calling thread until Handle_software_updates_event calls Set; the
                    // check publishes that event within the server time-out, a failure included. Reset must run before the
                    // request is sent so that a leftover signal does not release the wait early.
                    check_for_software_update_auto_reset_event.WaitOne();
                    // A failed check ends the burn and shows the failure text from the event.
                    if (Software_update_fail == true)
                    {
                        await Open_message_dialog(DialogType.Ok, "Burning new software version", "Burring process failed: " + Software_update_failures);
                        Manager.Robot_enable_periodic_communication(true);

                        return;
                    }

                    // Nothing newer to burn, so the flow stops, adding any failure text the check
                    // reported.
                    if (Software_update_have_update == false)
                    {
                        string user_message = "The robot's current software is up to date." + Environment.NewLine + "No need to update robot's software";
                        if (Software_update_failures != string.Empty)
                        {
                            user_message = user_message + Environment.NewLine + "Pay attention: " + Software_update_failures;
                        }
                        await Open_message_dialog(DialogType.Ok, "Burning new software version", user_message);
                        Manager.Robot_enable_periodic_communication(true);

                        return;
                    }

                    // Splits the version at its first dot, e.g. 12.3 gives 12 and 3. TryParse
                    // leaves 0 for a part that is not a number, and a version without a dot throws
                    // in Remove.
                    long.TryParse(Software_update_version.Remove(Software_update_version.IndexOf('.')), out long version_long);
                    long.TryParse(Software_update_version.Remove(0, Software_update_version.IndexOf('.') + 1), out long test_version_long);

                    // Both numbers go through the same converter with the prefix v. Every v in the
                    // second result is then replaced by t.
                    Burning_software_version = Convert_robot_software_release_id_to_string(version_long, "v") + " , " + Convert_robot_software_release_id_to_string(test_version_long, "v").Replace('v', 't');

                }


                // Only Dev users may override the baud rate, and never for an Rk
                // robot. Everyone else uses the rate set by the robot change event or the
                // constructor.
                if (User_type == UserType.Dev && Manager.Robot_get_type(false, 500) != RobotType.RK)
                {
                    // Cancel re-enables periodic communication and stops. Otherwise the item the
                    // selection dialog recorded becomes the burn baud rate.
                    if (await Open_message_dialog(DialogType.Selection, "Burning new software version", "Select baud rate", null, null, DialogsUserButton.None,
                        content_listbox_collection: Baud_rates) == DialogsUserButton.Cancel)
                    {
                        Manager.Robot_enable_periodic_communication(true);
                        return;
                    }

                    // Read right after the dialog closes, from the shared dialog view model.
                    Selected_baud_rate = CustomDialogViewModel.Instance.Custom_content_selected_item;
                }

                // Only non-Dev users with a connected robot are offered to save settings. Ignore
                // moves on without saving.
                if (User_type != UserType.Dev && await Check_robot_connected(false) == true)
                    if (await Open_message_dialog(DialogType.Custom, "Burning new software version",
                        "Before we continue, it is recommended to save the robot settings",
                        null, null,
                        DialogsUserButton.Ok, DialogsUserButton.Ignore) == DialogsUserButton.Ok)
                    {
                        if (User_type != UserType.Dev && !Manager.Save_robot_setting())
                        {
                            if (await Open_message_dialog(DialogType.Yes_no, "Burning new software version", "Saving process falied, do you want to continue?") == DialogsUserButton.No)
                            {
                                Manager.Robot_enable_periodic_communication(true);
                                return;
                            }
                        }
                        //send robot factory default after the burn  
                        // A failed save that the user continued past leaves the flag as it was.
                        else
                            User_saved_settings = true;
                    }
            }

            // RS robots name their keys GO and Return; every other type uses OK and Stop.
            string go_button_content = Burning_robot_type == RobotType.RS ? "GO" : "OK";
            string return_button_content = Burning_robot_type == RobotType.RS ? "Return" : "Stop";
            // Every type other than RS gets the RC picture, though only the RS and RC prompts show
            // it.
            Burning_image_path = Burning_robot_type == RobotType.RS ? "/Pictures/RS burning mode.gif" : "/Pictures/RC burning mode.gif";

            // RS and RC first need the key combination. RS, RC and RK run the burn inside a
            // process dialog that cannot be cancelled, while RX calls Manager.Robot_burnning
            // directly after the confirm.
            switch (Burning_robot_type)
            {
                case RobotType.RS:
                case RobotType.RC:
                    if (await Open_message_dialog(DialogType.Ok_cancel, "Burning new software version",
                        "Press " + go_button_content + " and " + return_button_content + " for 5 seconds, until the LCD turns blank", image_path: Burning_image_path) == DialogsUserButton.Ok)
                    {
                        // Resets the progress dialog to zero before it opens for the burn.
                        Update_process_dialog(ProcesState.Initialize, 0, null);
                        // The lambda captures the verify parameter, which on a retry is the stored
                        // burning_verify.
                        await Open_message_dialog(DialogType.Process, "Burning new software version", "burn a new version: " + _burning_software_version,
                        Task_to_execute_after: new Action(() => Manager.Robot_burnning(Burning_robot_type, Selected_baud_rate, Burning_path, Burning_port, verify)),
                        can_cancel_process: false);
                    }
                    else
                        Manager.Robot_enable_periodic_communication(true);
                    break;
                case RobotType.RX:
                    if (await Open_message_dialog(DialogType.Ok_cancel, "Burning new software version", "Do you want to start programming?") == DialogsUserButton.Ok)
                        Manager.Robot_burnning(Burning_robot_type, Selected_baud_rate, Burning_path, Burning_port, verify);
                    else
                        Manager.Robot_enable_periodic_communication(true);

                    break;
                case RobotType.RK:
                    if (await Open_message_dialog(DialogType.Ok_cancel, "Burning new software version", "Do you want to start programming?") == DialogsUserButton.Ok)
                    {
                        Update_process_dialog(ProcesState.Initialize, 0, null);
                        await Open_message_dialog(DialogType.Process, "Burning new software version", "burn a new version: " + _burning_software_version,
                       Task_to_execute_after: new Action(() => Manager.Robot_burnning(Burning_robot_type, Selected_baud_rate, Burning_path, Burning_port, verify)),
                       can_cancel_process: false);
                    }
                    else
                        Manager.Robot_enable_periodic_communication(true);
                    break;

                default:
                    break;
            }


        }


        /// <summary>
        /// Ends a burn. On success it reads telemetry, waits a second, sends a factory default of
        /// the given type unless a mainboard replacement is running, refreshes notifications and
        /// settings, and reruns Mainboard_replacement in that case. On failure it offers Retry,
        /// which restarts with the stored settings, or Cancel, which clears the replacement flag
        /// and closes the dialog.
        /// </summary>
        public async void Finish_burning_process(bool success, string message = "", string burning_fail_message = "", FactoryDefaultType factory_default_type = FactoryDefaultType.EngineeringYield)
        {
            if (success == true)
            {
                Manager.Get_robot_telemetry();
                await Task.Delay(1000);
                // Reads the static backing field directly, which holds the same value as
                // Is_mainboard_replacament_process.
                if (_is_mainboard_replacament_process == false)
                    Manager.Robot_factory_default(factory_default_type);

                // Old notifications are cleared before the robot is checked for new ones.
                Manager.Clear_notification();
                Manager.Check_for_notifications();
                Manager.Robot_enable_get_settings();
                // The flag is cleared first so the rerun starts with it false. The rerun repeats
                // the update check and asks for the serial number if no newer software is found.
                if (Is_mainboard_replacament_process)
                {
                    Is_mainboard_replacament_process = false;
                    Mainboard_replacement();
                }
            }
            else
            {
                // The message argument, such as the CRC event text, is shown to every user.
                // burning_fail_message is added to the details only for Dev users and only when it
                // is non-empty.
                string user_message = "Burning process failed." + Environment.NewLine + message + Environment.NewLine;
                string error_message = string.Empty;

                if (User_type == UserType.Dev && burning_fail_message != string.Empty)
                    error_message = error_message + "Error message: " + burning_fail_message;

                if (await Open_message_dialog(
                    DialogType.Custom,
                    "Burning new software version",
                    user_message,
                    null,
                    error_message,
                    DialogsUserButton.Retry,
                    DialogsUserButton.Cancel,
                    GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE,
                    12) == DialogsUserButton.Retry)
                {

                    // The retry passes is_burning_retry = true, which skips the selection block
                    // and reuses Burning_robot_type, Burning_port, Burning_path, the manual flag,
                    // the verify option and Selected_baud_rate.
                    await Start_burnning_process(Is_manual_burning_path, true, "", burning_verify);
                }
                else
                {
                    if (Is_mainboard_replacament_process)
                        Is_mainboard_replacament_process = false;
                    // Not awaited, so the method ends without waiting for the dialog to close.
                    Close_message_dialog();
                }
            }

        }


        //////////////////////////////////////////////////////////////////////////////   
        /// from here all open message functions
        //////////////////////////////////////////////////////////////////////////////

        /// This function open selection custom dialog and return the selected robot type
        private async Task<RobotType> Get_burning_robot_type()
        {
            // A connected robot's own type is used without asking.
            if (await Check_robot_connected(false) == true)
                return Connected_robot_type;

            RobotType selected_robot = RobotType.Unknown;

            // Four picture buttons, one per robot type, sharing the dialog's content command. Tag
            // holds each button's icon path.
            Button RS_Button = new Button() { Content = "Rs robot", Command = CustomDialogViewModel.Instance.Custom_content_handler_command, CommandParameter = "Rs Robot", Style = (Style)Application.Current.Resources["Dialog_button"], Tag = Button_icons_path + @"RS icon top view.png" };
            Button RC_Button = new Button() { Content = "Rc robot", Command = CustomDialogViewModel.Instance.Custom_content_handler_command, CommandParameter = "Rc Robot", Style = (Style)Application.Current.Resources["Dialog_button"], Tag = Button_icons_path + @"RC icon top view.png" };
            Button RX_Button = new Button() { Content = "Rx robot", Command = CustomDialogViewModel.Instance.Custom_content_handler_command, CommandParameter = "Rx Robot", Style = (Style)Application.Current.Resources["Dialog_button"], Tag = Button_icons_path + @"RX icon top view.png" };
            Button RK_Button = new Button() { Content = "Rk robot", Command = CustomDialogViewModel.Instance.Custom_content_handler_command, CommandParameter = "Rk Robot", Style = (Style)Application.Current.Resources["Dialog_button"], Tag = Button_icons_path + @"Rk icon top view.png" };

            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Children.Add(RS_Button);
            wrapPanel.Children.Add(RC_Button);
            wrapPanel.Children.Add(RX_Button);
            wrapPanel.Children.Add(RK_Button);

            // Cancel returns Unknown, which the caller treats as cancelling the burn.
            if (await Open_message_dialog(DialogType.Custom, "Burning new software version", "Select a robot", null, null, DialogsUserButton.None, custom_content: wrapPanel) == DialogsUserButton.Cancel)
            {
               return selected_robot;
            }

            // The selected item is the button's CommandParameter, so these strings must match the
            // ones set on the buttons above. Any other value leaves the type as Unknown, which the
            // caller treats as a cancel.
            switch (CustomDialogViewModel.Instance.Custom_content_selected_item)
            {
                case "Rs Robot":
                    selected_robot = RobotType.RS;
                    break;
                case "Rc Robot":
                    selected_robot = RobotType.RC;
                    break;
                case "Rx Robot":
                    selected_robot = RobotType.RX;
                    break;
                case "Rk Robot":
                    selected_robot = RobotType.RK;
                    break;
            }
            return selected_robot;
        }

        /// /// This function open selection custom dialog and return the selected port
        private async Task<string> Get_burning_selected_port()
        {
            // With a robot connected, its current port is used without asking, and
            // Set_robot_params is not called.
            if (await Check_robot_connected(false) == true)
                return Selected_port;

            // A copy, so removing Auto leaves the shared Ports_name list unchanged.
            List<string> ports = new List<string>(Ports_name);
            ports.Remove("Auto");

            // if the PC have only one COM port then connect
            if (ports.Count == 1)
                return ports[0];

            // Otherwise the user picks from a list. E.g. Auto, COM3, COM5 leaves COM3 and COM5 to
            // choose from, while Auto, COM3 returns COM3 without a dialog.
            if (await Open_message_dialog(DialogType.Selection, "Burning new software version", "Select COM port", null, null, DialogsUserButton.None, content_listbox_collection: ports) == DialogsUserButton.Cancel)
            {
                return string.Empty;
            }

            // Passes the chosen port to Manager together with the burning type before returning
            // it.
            Manager.Set_robot_params(Burning_robot_type, CustomDialogViewModel.Instance.Custom_content_selected_item);
            return CustomDialogViewModel.Instance.Custom_content_selected_item;
        }

        /// /// This function open selection custom dialog and return the selected esb
        private async Task<string> Get_burning_selected_esb()
        {
            // Returns null rather than an empty string for a connected robot, so the caller
            // carries on without a chosen ESB.
            if (await Check_robot_connected(false) == true)
                return null;


            // Esb_list has an entry for each type except Unknown, and the caller has already
            // returned on Unknown, so Find matches the chosen type.
            List<string> esbs = Esb_list.Find(esb => esb.Robot_name == (Burning_robot_type.ToString())).Esb_list;

            // Cancel gives an empty string, which the caller treats as a cancel.
            if (await Open_message_dialog(DialogType.Selection, "Burning new software version", "Select robot ESB", null, null, DialogsUserButton.None, content_listbox_collection: esbs) == DialogsUserButton.Cancel)
                return string.Empty;

            return CustomDialogViewModel.Instance.Custom_content_selected_item;
        }

        /// /// This function open selection custom dialog and return the selected baud rate
        private async Task<string> Get_burning_selected_baud_rate()
        {
            if (await Open_message_dialog(DialogType.Selection, "Burning new software version", "Select baud rate", null, null, DialogsUserButton.None, content_listbox_collection: Baud_rates) == DialogsUserButton.Cancel)
            {
                Manager.Robot_enable_periodic_communication(true);
                return string.Empty;
            }

            return CustomDialogViewModel.Instance.Custom_content_selected_item;
        }

        private bool Vlidate_robot_serial_number(string serial_number)
        {
            return true;


        }

    }
}
