/*
 * Backs the robot factory-default and calibration screens. The constructor subscribes to the
 * publisher's custom event, and each incoming event is routed by its runtime type to a handler.
 * Factory_default asks for confirmation, may save the settings first, and then asks Manager to
 * reset the robot; a later FactoryDefaultEvent drives the offer to reload settings. Calibration
 * buttons are built from the robot's test list, and each one calls Robot_calibration with its test
 * id, which runs the test inside a process dialog that test result events then update or close.
 * The handlers share Load_user_settings_state, Calibration_fail_reason and Dialog_View_model, and
 * each of these is read only after some other event has written it.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static ZALVEFEN.GuiVariables;
using static Server.GlobalVariables;
using static Server.RobotAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace ZALVEFEN
{
    public class RobotDefaultsViewModel : ViewModelBase
    {
        /// <summary>
        /// Volatile, so the unlocked first check in Instance sees a reference written by another
        /// thread inside the lock.
        /// </summary>
        private static volatile RobotDefaultsViewModel instance;
        private string factory_default_software_comments;
        private string factory_default_hardware_comments;
        private string factory_default_setting_comments;
        private string factory_default_software_content;
        private string factory_default_hardware_content;
        private string factory_default_setting_content;
        /// <summary>
        /// Static, like the next field, so the value is shared by every instance, while the
        /// property setter raises the change only on the instance it is called on.
        /// </summary>
        private static Visibility bumper_calibration_visibility;
        private static Visibility front_wheel_calibration_visibility;
        private ObservableCollection<Button> diagnostic_calibrations_buttons;
        /// <summary>
        /// Static and shared: written by the test-tree update handler and read when a failed test's
        /// dialog is built.
        /// </summary>
        private static string calibration_fail_reason;
        /// <summary>
        /// Result of the last settings load, set by the load result event. Code that awaits a load
        /// process dialog reads it afterwards; it starts false, so a load that never reports counts
        /// as a failure.
        /// </summary>
        private static bool Load_user_settings_state;

        // Singelton pattern
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the object exists, and
        /// the inner test stops two racing threads from each creating one. The constructor is
        /// public, and every instance it builds adds another event subscription.
        /// </summary>
        public static RobotDefaultsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RobotDefaultsViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        // Commands
        public RelayCommand<string> Factory_default_command { get; set; }
        /// <summary>
        /// Its int parameter is the Test_id that Load_tests_button stores as each calibration
        /// button's CommandParameter.
        /// </summary>
        public RelayCommand<int> Robot_calibration_command { get; set; }


        // Bindings
        public string Factory_default_software_comments
        {
            get { return factory_default_software_comments; }
            set
            {
                factory_default_software_comments = value;
                On_property_changed("Factory_default_software_comments");
            }
        }
        public string Factory_default_hardware_comments
        {
            get { return factory_default_hardware_comments; }
            set
            {
                factory_default_hardware_comments = value;
                On_property_changed("Factory_default_hardware_comments");
            }
        }
        public string Factory_default_setting_comments
        {
            get { return factory_default_setting_comments; }
            set
            {
                factory_default_setting_comments = value;
                On_property_changed("Factory_default_setting_comments");
            }
        }
        /// <summary>
        /// Exposes the field named _content; the constructor fills it with Button_icons_path plus a
        /// gif file name.
        /// </summary>
        public string Factory_default_software_image_path
        {
            get { return factory_default_software_content; }
            set
            {
                factory_default_software_content = value;
                On_property_changed("Factory_default_software_image_path");
            }
        }
        public string Factory_default_hardware_image_path
        {
            get { return factory_default_hardware_content; }
            set
            {
                factory_default_hardware_content = value;
                On_property_changed("Factory_default_hardware_image_path");
            }
        }
        public string Factory_default_setting_image_path
        {
            get { return factory_default_setting_content; }
            set
            {
                factory_default_setting_content = value;
                On_property_changed("Factory_default_setting_image_path");
            }
        }
        /// <summary>
        /// Set per robot type by the connected-robot change handler; robot types with no case there
        /// keep their previous value.
        /// </summary>
        public Visibility Bumper_calibration_visibility        {
            get { return bumper_calibration_visibility; }
            set
            {
                bumper_calibration_visibility = value;
                On_property_changed("Bumper_calibration_visibility");
            }
        }
        public Visibility Front_wheel_calibration_visibility
        {
            get { return front_wheel_calibration_visibility; }
            set
            {
                front_wheel_calibration_visibility = value;
                On_property_changed("Front_wheel_calibration_visibility");
            }
        }
        /// <summary>
        /// The collection is always replaced, never changed in place. Before the first robot change
        /// event it is null. The server properties handler rebuilds it only when it is non-null and
        /// empty, meaning an earlier build produced no buttons.
        /// </summary>
        public ObservableCollection<Button> Diagnostic_calibrations_buttons
        {
            get { return diagnostic_calibrations_buttons; }
            set
            {
                diagnostic_calibrations_buttons = value;
                On_property_changed("Diagnostic_calibrations_buttons");
            }
        }
        /// <summary>
        /// Shown as the detail text of a failed calibration's dialog; an empty value also drops the
        /// "Fail reasons: " label.
        /// </summary>
        public string Calibration_fail_reason
        {
            get { return calibration_fail_reason; }
            set
            {
                calibration_fail_reason = value;
                On_property_changed("Calibration_fail_reason");
            }
        }

        // Constructor
        public RobotDefaultsViewModel()
        {
            // Events
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            // Commands
            Factory_default_command = new RelayCommand<string>(Factory_default);
            // The command is built before the buttons that bind to it, because Load_tests_button
            // assigns this property to each button.
            Robot_calibration_command = new RelayCommand<int>(Robot_calibration);

            // Each help text is one string whose lines are joined with Environment.NewLine, so a
            // bound text block shows them as separate lines.
            Factory_default_software_comments = "Activate when new software is used." + Environment.NewLine +
                                                 "All service setting will set to initial settings including the following parameters:" + Environment.NewLine +
                                                 "1. Langugae type." + Environment.NewLine +
                                                 "2. Time.";
            Factory_default_hardware_comments = "Activate when a new Main Board, Front Board, or Wire sensors were replaced." + Environment.NewLine +
                                                "All service setting will set to initial settings including the following parameters" + Environment.NewLine +
                                                "1. Langugae type" + Environment.NewLine +
                                                "2. Time" + Environment.NewLine +
                                                "3. Calibrations";
            Factory_default_setting_comments = "Out Of The Box - Activate when out of the box settings is required." + Environment.NewLine +
                                               "All service setting will set to initial settings including the following parameters:" + Environment.NewLine +
                                               "1. Langugae type" + Environment.NewLine +
                                               "2. Time" + Environment.NewLine +
                                               "3. One time setup";
            // Starts empty, so a first failed test shows no fail reason label.
            Calibration_fail_reason = string.Empty;
            // No separator is added between Button_icons_path and the file name, so the prefix
            // must supply it.
            Factory_default_software_image_path = Button_icons_path + @"Factory default software.gif";
            Factory_default_hardware_image_path = Button_icons_path + @"Factory default hardware.gif";
            Factory_default_setting_image_path = Button_icons_path + @"Factory default out of the box.gif";
            // Cleared so a failed load is assumed until a LoadSettingsResultEvent reports success.
            Load_user_settings_state = false;
        }

        // Process events

        // Main event function
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Type tests run in order and the first match wins; an event of any other type is
            // ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
            { Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent); }
            else if (event_to_process is UpdateTestTreeEvent)
            { Handle_update_test_tree_event(event_to_process as UpdateTestTreeEvent); }
            else if (event_to_process is TestResultEvent)
            { Handle_diagnostic_test_result_event(event_to_process as TestResultEvent); }
            else if (event_to_process is FactoryDefaultEvent)
            { Handle_factory_default_event(event_to_process as FactoryDefaultEvent); }
            else if (event_to_process is ServerPropertiesEvent)
            { Handle_server_properties_event(event_to_process as ServerPropertiesEvent); }
            else if (event_to_process is LoadSettingsResultEvent)
            { Handle_load_settings_result_event(event_to_process as LoadSettingsResultEvent); }
        }

        // Handle load settings result event
        private void Handle_load_settings_result_event(LoadSettingsResultEvent load_settings_result_event)
        {
            // The flag is written before the process dialog is updated, so code that resumes after
            // that dialog reads this result.
            Load_user_settings_state = load_settings_result_event.Sucess;
            Update_process_dialog(ProcesState.Update);
        }

        // Handle server properties event
        private void Handle_server_properties_event(ServerPropertiesEvent server_properties_event)
        {
            // Only the first non-null test table is kept, and later tables leave Test_types
            // unchanged. The buttons are rebuilt for the connected robot only when an earlier
            // build left the list empty.
            if (server_properties_event.Tests_type_table != null)
            {
                if (Test_types == null) Test_types = server_properties_event.Tests_type_table;
                if (Diagnostic_calibrations_buttons != null && Diagnostic_calibrations_buttons.Count == 0)
                    Load_tests_button(Connected_robot_type);
            }
        }

        // Handle factory default event
        private async void Handle_factory_default_event(FactoryDefaultEvent factory_default_event)
        {
            // The process dialog that ran the reset is updated and closed. The pause before any
            // new dialog opens gives the closed one time to go away.
            Update_process_dialog(ProcesState.Update);
            await Close_message_dialog();
            await Task.Delay(1500);
            if(factory_default_event.Success)
            {
                // Acts as a map from settings name to file path, as the later Keys and TryGetValue
                // calls show.
                var settings_files = Manager.Get_robot_settings_List(true);
                // Prod users are never offered a settings reload here, just as Factory_default
                // never offers them a save.
                if(User_type == UserType.Prod)
                {
                    await Open_message_dialog(DialogType.Ok, "Factory default", factory_default_event.Message);
                }
                else if(settings_files.Count == 0)
                {
                    await Open_message_dialog(DialogType.Ok, "Factory default", factory_default_event.Message + Environment.NewLine + "There is no saved settings to load.");
                }
                else
                {
                    // User_saved_settings is set by Factory_default only after a save succeeds. It
                    // leads to reloading those last settings through the parameterless
                    // Load_robot_settings instead of a file picker.
                    if (User_saved_settings)
                    {
                        // First time after saving settings
                        if (await Open_message_dialog(DialogType.Custom, "Factory default", factory_default_event.Message + Environment.NewLine + "Do you want to load the last robot settings?", null, null, DialogsUserButton.Ok, DialogsUserButton.Skip) == DialogsUserButton.Ok)
                        {
                            // Cleared only when the user accepts, so after Skip the same offer
                            // comes back on the next reset.
                            User_saved_settings = false;
                            await Open_message_dialog(DialogType.Process, "Factory default", "Load settings...", Task_to_execute_after: () => Manager.Load_robot_settings(), can_cancel_process: false);
                            // Read after the awaited process dialog, which a
                            // LoadSettingsResultEvent will have updated if the load reported back.
                            if (Load_user_settings_state == false)
                            {
                                Update_process_dialog(ProcesState.Update);
                                Close_message_dialog();
                                await Task.Delay(500);
                                await Open_message_dialog(DialogType.Ok, "Factory default", "Load settings failed");
                            }
                        }
                    }
                    else if (await Open_message_dialog(DialogType.Custom, "Factory default", factory_default_event.Message + Environment.NewLine + "Do you want to load robot settings?", null, null, DialogsUserButton.Ok, DialogsUserButton.Skip) == DialogsUserButton.Ok)
                    {
                        // The dialog's list shows the map's keys, so the selected item can be
                        // looked up directly with TryGetValue.
                        List<string> settings_names = new List<string>(settings_files.Keys);
                        CustomDialogViewModel.Instance.Custom_content_selected_item = string.Empty;
                        await Open_message_dialog(DialogType.Selection, "Load robot settings", "Select settings file", null, null, DialogsUserButton.Ok, DialogsUserButton.Skip, content_listbox_collection: settings_names);
                        Update_process_dialog(ProcesState.Update);
                        Close_message_dialog();
                        await Task.Delay(500);
                        // The key is whatever the selection dialog left in
                        // Custom_content_selected_item. It was cleared to empty on the line above,
                        // so a file picked in an earlier dialog is never reused here. Picking a file
                        // closes the dialog (as None); Skip or Ok with nothing picked loads nothing.
                        string path = null;
                        if (settings_files.TryGetValue(CustomDialogViewModel.Instance.Custom_content_selected_item ?? string.Empty, out path))
                            await Open_message_dialog(DialogType.Process, "Factory default", "Load settings...", Task_to_execute_after: () => Manager.Load_robot_settings(path), can_cancel_process: false);
                        // Path is non-null only when TryGetValue matched, so "Load settings
                        // failed" appears only when a load was attempted.
                        if (path != null && Load_user_settings_state == false)
                        {
                            Update_process_dialog(ProcesState.Update);
                            Close_message_dialog();
                            await Task.Delay(500);
                            await Open_message_dialog(DialogType.Ok, "Factory default", "Load settings failed");
                        }
                    }
                }

                // After a successful reset, the calibration state is checked again and settings
                // reads are enabled again; a failed reset only checks calibration.
                Manager.Robot_check_calibration_state();
                Manager.Robot_enable_get_settings();
            }
            else
            {
                await Open_message_dialog(DialogType.Ok, "Factory default", factory_default_event.Message);
                Manager.Robot_check_calibration_state();
            }
        }

        // Handle diagnostic test result event
        private async void Handle_diagnostic_test_result_event(TestResultEvent diagnostic_test_result_event)
        {
            // Results are handled only when Robot_calibration made this view model the dialog
            // owner, so results from tests started elsewhere are ignored.
            if (Dialog_View_model == this)
            {
                string image_path = @"C:\Example_Vendor\Zalvefen\Project\Files\Test Images\" + diagnostic_test_result_event.Image_path;
                // The server sends literal backslash-n pairs, and these become real line breaks.
                string user_message = diagnostic_test_result_event.User_message.Replace(@"\n", Environment.NewLine);
                DialogsUserButton ok_button_content = diagnostic_test_result_event.Ok_button_text;
                // When the event names no Ok button, Cancel replaces the event's cancel text, so
                // the dialog still has a button to close it.
                DialogsUserButton cancel_button_content = ok_button_content == DialogsUserButton.None ? DialogsUserButton.Cancel : diagnostic_test_result_event.Cancel_button_text;
                
                // Any state other than Running means the test has finished. The process dialog is
                // updated, and for any end other than Completed a one-second pause comes before an
                // Ok dialog with the image and the fail reason. The calibration state is checked
                // again in every finished case.
                if (diagnostic_test_result_event.Test.Test_state != TestState.Running)
                {
                    Update_process_dialog(ProcesState.Update);
                    if (diagnostic_test_result_event.Test.Test_state != TestState.Completed)
                    {
                        await Task.Delay(1000);
                        await Open_message_dialog(DialogType.Ok, null, user_message, image_path, Calibration_fail_reason, DialogsUserButton.Ok, DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, 12, null, false, null, null, "", DialogsUserButton.Skip, Visibility.Collapsed, -1, Calibration_fail_reason != "" ? "Fail reasons: " : "");
                    }
                    Server.Manager.Robot_check_calibration_state();
                }
                else
                {
                    // send result for update code
                    Update_message_dialog(null, user_message ,image_path, ok_button_content, cancel_button_content);
                }
            }
        }

        // Handle connected robot change
        private async void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Runs on the UI thread, because it creates WPF Buttons and sets bound properties;
            // awaiting the returned task keeps the handler alive until the async lambda has
            // finished.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                Load_tests_button(selected_robot_change_event.Robot_type);

                // RS shows both calibrations, RC shows only the front wheel, and RX shows neither.
                switch (selected_robot_change_event.Robot_type)
                {
                    case RobotType.RS:
                        Front_wheel_calibration_visibility = Visibility.Visible;
                        Bumper_calibration_visibility = Visibility.Visible;
                        break;
                    case RobotType.RC:
                        Front_wheel_calibration_visibility = Visibility.Visible;
                        Bumper_calibration_visibility = Visibility.Collapsed;
                        break;
                    case RobotType.RX:
                        Front_wheel_calibration_visibility = Visibility.Collapsed;
                        Bumper_calibration_visibility = Visibility.Collapsed;
                        break;
                }
            });
        }

        // Handle test tree update event
        private void Handle_update_test_tree_event(UpdateTestTreeEvent update_test_tree_event)
        {
            // Cleared on every tree update. It is then set only for a calibration whose result is
            // neither "Test Pass" nor empty: "Test Pass" leaves "", while any other text becomes
            // the reason.
            Calibration_fail_reason = "";
            // Find fail reason in results
            if (update_test_tree_event.Is_calibration == true && update_test_tree_event.Test_tree.Result_value != "Test Pass" && update_test_tree_event.Test_tree.Result_value != string.Empty)
            {
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    Calibration_fail_reason = update_test_tree_event.Test_tree.Result_value;
                });
            }
        }

        // Robot calibration
        private async void Robot_calibration(int calibration_id)
        {
            // A true result from the charging check stops the calibration before any dialog owner
            // or test state changes.
            if (await Check_robot_Charging(true, "Robot calibration", "Remove the robot from its base station before starting a calibration process")) return;
            // Making this view model the owner lets Handle_diagnostic_test_result_event accept
            // this test's results.
            Dialog_View_model = this;
            // Any running diagnostic is cancelled first. The pressed button and the fail reason
            // are reset so that answers or reasons from an earlier test do not carry over.
            Manager.Cancel_diagnostic_process();
            Pressed_button = DialogsUserButton.None;
            Calibration_fail_reason = string.Empty;

            // The id is the CommandParameter of the pressed button, which Load_tests_button took
            // from a test's Test_id.
            var current_test = Test_types.Find(diagnostic_test_message => diagnostic_test_message.Test_id == calibration_id);
            // An empty message or image becomes null so the dialog shows nothing for it. Otherwise
            // literal backslash-n pairs become line breaks, and the image name goes under the
            // fixed test-image folder.
            string test_message = current_test.Test_message == string.Empty ? null : current_test.Test_message.Replace(@"\n", Environment.NewLine);
            string test_image_path = current_test.Test_image_path == string.Empty ? null : @"C:\Example_Vendor\Zalvefen\Project\Files\Test Images\" + current_test.Test_image_path;
            // The process dialog starts the test after it opens and cannot be cancelled. Progress
            // and the final result arrive as TestResultEvent messages.
            await Open_message_dialog(DialogType.Process, "Robot calibration", test_message, test_image_path, Task_to_execute_after: () => Manager.Start_test(calibration_id), can_cancel_process: false);
        }

        // Factory default
        private async void Factory_default(string type)
        {
            // Nothing happens unless the connection check reports true.
            if (await Check_robot_connected(true, "Factory default"))
            {
                // The type string comes from the command parameter. A string that matches no case
                // skips confirmation and carries on with None.
                FactoryDefaultType factory_default_type = FactoryDefaultType.None;
                switch (type)
                {
                    case "Software":
                        // Answering No returns before any save or reset is attempted; any other
                        // answer goes on to the reset.
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "All initial settings will be lost, Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.Software;
                        break;
                    case "Hardware":
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "All service settings will be lost, Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.Hardware;
                        break;
                    case "Out of the box":
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "All service and initial settings will be lost, Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.Out_of_box;
                        break;
                    case "Erase":
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.Erase;
                        break;
                    case "Release":
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.Release;
                        break;
                    case "Software Upgrade":
                        if (await Open_message_dialog(DialogType.Yes_no, type + " Factory default", "Are you sure?") == DialogsUserButton.No) return;
                        factory_default_type = FactoryDefaultType.SW_Upgrade;
                        break;
                }

                // A pause between the confirmation closing and the save prompt opening.
                await Task.Delay(500);

                // Non-Prod users are offered a save first. The Skip button goes straight to
                // the reset.
                if (User_type != UserType.Prod && await Open_message_dialog(DialogType.Custom, "Factory default", "Before we continue, it is recommended to save the robot settings", null, null, DialogsUserButton.Ok, DialogsUserButton.Skip) == DialogsUserButton.Ok)
                {
                    // The save reports success as a bool. On failure the user chooses whether to
                    // reset anyway.
                    bool settings_saved = Manager.Save_robot_setting();
                    if (!settings_saved && await Open_message_dialog(DialogType.Yes_no, "Factory default", "Saving process falied, do you want to continue?") == DialogsUserButton.No) return;
                    // The flag is set only when the save succeeded, so a failed save that the
                    // user chose to continue past is not offered back as the last settings.
                    if (settings_saved)
                        User_saved_settings = true;
                    // A pause after the save before the reset request is sent.
                    await Task.Delay(1000);
                }

                // The reset's result is not read here. Handle_factory_default_event deals with the
                // FactoryDefaultEvent messages, including the reload offer that uses
                // User_saved_settings.
                Manager.Robot_factory_default(factory_default_type, true ,Manager.ROBOT_REPLY_TIME_OUT, true, sender: this);
            }
        }

        // Load tests button
        private void Load_tests_button(RobotType robot_type)
        {
            // Dispatched to the UI thread because WPF Button objects are created and a bound
            // property is replaced.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                // Setting an empty collection first makes bindings show an empty list while the
                // new one is built. It also keeps the list non-null, so the server properties
                // handler can tell that a build happened.
                Diagnostic_calibrations_buttons = new System.Collections.ObjectModel.ObservableCollection<Button>();

                // The boolean flags are passed through to Get_robot_test unchanged.
                var test_list = Get_robot_test(robot_type, false, true, false, false);

                List<Button> buttons = new List<Button>();

                Button button = new Button();
                foreach (var test in test_list)
                {
                    // Only tests that pass Check_robot_validation for the robot configuration,
                    // software release and test ids, and API version get a button.
                    if (Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id, test.Software_test_id, test.Api_version_id))
                    {
                        button = new Button();
                        List<object> parameters = new List<object>();
                        // The Tag list holds, in this order, the icon path, the button text, the
                        // indication id and a zero, for whatever reads the button's Tag.
                        parameters.Add(Button_icons_path + test.Button_image_path);
                        parameters.Add(test.Button_text);
                        parameters.Add(test.Indication_id);
                        parameters.Add(0);
                        button.Tag = parameters;
                        button.Command = Robot_calibration_command;
                        // Pressing the button runs Robot_calibration with this Test_id, which then
                        // looks the test up in Test_types.
                        button.CommandParameter = test.Test_id;
                        button.Margin = new Thickness(5);
                        buttons.Add(button);
                    }
                }

                // Wrapping the finished list at once replaces the collection with a single
                // property change instead of one change per button.
                Diagnostic_calibrations_buttons = new ObservableCollection<Button>(buttons);
            });
        }
    }
}
