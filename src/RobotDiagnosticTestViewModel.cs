/*
 * Backs the robot diagnostic test screen as a lazily created singleton that listens to Publisher
 * events. When a connected-robot change or the first test table arrives, it builds one button per
 * test that passes Manager.Check_robot_validation. Each button carries its test id into
 * Start_diagnostic, which opens a process dialog that starts the test through Manager and starts a
 * stopwatch and a one second timer. Result events then update that dialog or end the test, and
 * test tree events add or refresh rows in Bit_test_param. Stop_test and Stop_test_init_param
 * cancel the run and freeze the times shown on screen.
 */
#region

using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using ZALVEFEN.Models;
#endregion

namespace ZALVEFEN
{
    /// <summary>
    ///     This class is the view model of the robot diagnostic test view
    /// </summary>
    public class RobotDiagnosticTestViewModel : ViewModelBase
    {
        //variables to hold the singleton class instance
        private static readonly object lockObj = new object();
        /// <summary>
        /// Read outside the lock in Instance; volatile lets a thread there see a fully built object
        /// once another thread has assigned it.
        /// </summary>
        private static volatile RobotDiagnosticTestViewModel instance;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so Update_process_time
        /// runs off the UI thread.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Replaced by a new Stopwatch on every start, so the elapsed time always counts from the
        /// latest test start.
        /// </summary>
        private Stopwatch stopwatch;
        /// <summary>
        /// Static, like the three time strings below, so the values belong to the type rather than
        /// to the one instance that uses them.
        /// </summary>
        private static bool starting_test_animation;
        private ObservableCollection<DiagnosticBitsParamModel> bit_test_param;
        private List<Button> diagnostic_tests_buttons;
        private static string test_start_time;
        private static string test_stop_time;
        private static string test_Elapsed_time;
        private string last_test_name;

        /// <summary>
        ///     This is a singleton class
        /// </summary>
        public static RobotDiagnosticTestViewModel Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each building one.
                if (instance == null)
                    lock (lockObj)
                    {
                        if (instance == null) instance = new RobotDiagnosticTestViewModel();
                    }

                return instance;
            }
        }

        /// <summary>
        /// Bound to every diagnostic test button, whose CommandParameter is the test's Test_id (see
        /// Load_tests_button).
        /// </summary>
        public RelayCommand<int> Start_diagnostic_test_command { get; set; }

        public RelayCommand Stop_test_command { get; set; }

        public bool Starting_test_animation
        {
            get { return starting_test_animation; }
            set
            {
                starting_test_animation = value;
                On_property_changed("Starting_test_animation");
            }
        }

        public ObservableCollection<DiagnosticBitsParamModel> Bit_test_param
        {
            get { return bit_test_param; }
            set
            {
                bit_test_param = value;
                On_property_changed("Bit_test_param");
            }
        }

        public List<Button> Diagnostic_tests_buttons
        {
            get { return diagnostic_tests_buttons; }
            set {
                diagnostic_tests_buttons = value;
                On_property_changed("Diagnostic_tests_buttons");
            }
        }

        public string Test_start_time
        {
            get { return test_start_time; }
            set
            {
                test_start_time = value;
                On_property_changed("Test_start_time");
            }
        }

        public string Test_stop_time
        {
            get { return test_stop_time; }
            set
            {
                test_stop_time = value;
                On_property_changed("Test_stop_time");
            }
        }

        public string Test_elapsed_time
        {
            get { return test_Elapsed_time; }
            set
            {
                test_Elapsed_time = value;
                On_property_changed("Test_elapsed_time");
            }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only way to get this view model.
        /// </summary>
        private RobotDiagnosticTestViewModel()
        {
            stopwatch = new Stopwatch();
            Bit_test_param = new ObservableCollection<DiagnosticBitsParamModel>();
            // The command is created before any button exists, because Load_tests_button assigns
            // this same command object to each button it builds.
            Start_diagnostic_test_command = new RelayCommand<int>(Start_diagnostic, false);
            // From here on, every event the Publisher raises reaches Process_event_core for the
            // life of the singleton.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Diagnostic_tests_buttons = new List<Button>();
            last_test_name = String.Empty;
            Stop_test_command = new RelayCommand(Stop_test, false);
            Test_elapsed_time = string.Empty;
            Test_start_time = string.Empty;
            Test_stop_time = string.Empty;
            // Each tick rewrites Test_elapsed_time from the stopwatch. The timer stays disabled
            // until Start_test_init_param enables it.
            timer = new Timer(1000); // 1 second interval
            timer.Enabled = false;
            timer.Elapsed += Update_process_time;
        }

        /// <summary>
        /// Dispatches on the runtime type of the event, and the first matching branch wins. Event
        /// types not listed here are ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TestResultEvent)
                Handle_diagnostic_test_result_event(event_to_process as TestResultEvent);
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            else if (event_to_process is UpdateTestTreeEvent)
                Handle_update_test_tree_event(event_to_process as UpdateTestTreeEvent);
            else if (event_to_process is ServerPropertiesEvent)
                Handle_server_properties_event(event_to_process as ServerPropertiesEvent);
        }

        private void Handle_server_properties_event(ServerPropertiesEvent server_properties_event)
        {
            // A properties event without a test table changes nothing.
            if (server_properties_event.Tests_type_table != null)
            {
                // Only the first non-null table is kept. Tables in later events are ignored.
                if(Test_types == null)  Test_types = server_properties_event.Tests_type_table;
                // Buttons are built here only while the list is still empty, so a list already
                // built on a robot change is not rebuilt. Because the list can still be empty
                // after a load that matched no tests, a later table event would retry the load.
                if (Diagnostic_tests_buttons != null && Diagnostic_tests_buttons.Count == 0) Load_tests_button(Connected_robot_type);
            }
        }

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Rebuilds the whole button list for the newly connected robot type.
            Load_tests_button(selected_robot_change_event.Robot_type);
        }

        private void Handle_update_test_tree_event(UpdateTestTreeEvent update_test_tree_event)
        {
            if (update_test_tree_event.Is_test)
            {
                // The rows are bound to the view, so they are changed on the UI thread through the
                // dispatcher.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    // A row is identified by the combination of Test_id, Command_id and
                    // Result_index. Index positions in the ToList copy match the collection
                    // because the copy keeps its order.
                    int index = Bit_test_param.ToList().FindIndex(result => result.Test_id == update_test_tree_event.Test_tree.Test_id
                    && result.Command_id == update_test_tree_event.Test_tree.Command_id && result.Result_index == update_test_tree_event.Test_tree.Result_index );
                    if (index == -1)
                    {
                        // A new combination is appended with all its names and limits. For
                        // example, two events for test 3, command 1, result 0 with values 4 and
                        // then 7 leave one row holding 7.
                        Bit_test_param.Add(new DiagnosticBitsParamModel
                        {
                            Test_id = update_test_tree_event.Test_tree.Test_id,
                            Command_id = update_test_tree_event.Test_tree.Command_id,
                            Result_index = update_test_tree_event.Test_tree.Result_index,
                            Test_name = update_test_tree_event.Test_tree.Test_Name,
                            Command_name = update_test_tree_event.Test_tree.Command_Name,
                            Result_name = update_test_tree_event.Test_tree.Result_Name,
                            Result_value = update_test_tree_event.Test_tree.Result_value,
                            Result_min_value = update_test_tree_event.Test_tree.Result_min_value,
                            Result_max_value = update_test_tree_event.Test_tree.Result_max_value
                        });
                    }
                    else
                    {
                        // An existing row gets only its new value; its names and min/max limits
                        // stay as they were first received.
                        Bit_test_param[index].Result_value = update_test_tree_event.Test_tree.Result_value;
                    }
                    // Raised after either branch so that bindings to Bit_test_param read the
                    // collection again.
                    On_property_changed("Bit_test_param");
                });
            }
        }

        /// <summary>
        /// Async void because it is called as an event handler. It acts only when Start_diagnostic
        /// has made this view model the dialog owner.
        /// </summary>
        private async void Handle_diagnostic_test_result_event(TestResultEvent diagnostic_test_result_event)
        {
            // if the result is of dialog view it
            if (Dialog_View_model == this)
            {
                // The event carries only a file name, which is appended to the fixed test images
                // folder.
                string image_path = "C:\\Example_Maker\\Zalvefen\\Project\\Files\\Test Images\\" + diagnostic_test_result_event.Image_path;
                // Turns each literal backslash-n pair in the message into a real line break.
                string user_message = diagnostic_test_result_event.User_message.Replace("\\n", Environment.NewLine);
                GlobalVariables.DialogsUserButton ok_button_content = diagnostic_test_result_event.Ok_button_text;
                // When the event asks for no OK button, the cancel button is forced to Stop.
                // Otherwise, the event's own cancel text is used.
                GlobalVariables.DialogsUserButton cancel_button_content = ok_button_content == GlobalVariables.DialogsUserButton.None ? GlobalVariables.DialogsUserButton.Stop : diagnostic_test_result_event.Cancel_button_text;
                // Any state other than Running ends the test: the process dialog is closed first,
                // and only a non-cancelled test then shows a final message after a one second
                // pause.
                if (diagnostic_test_result_event.Test.Test_state != GlobalVariables.TestState.Running)
                {
                    Update_process_dialog(GlobalVariables.ProcesState.Done, null, null, null, null, null);
                    Stop_test_init_param();

                    if (diagnostic_test_result_event.Test.Test_state != GlobalVariables.TestState.Canceled)
                    {
                        await Task.Delay(1000);
                        // The closing dialog always uses Done and Stop, whatever button texts the
                        // event carried.
                        await Open_message_dialog(GuiVariables.DialogType.Ok, null, user_message, image_path, null, GlobalVariables.DialogsUserButton.Done, GlobalVariables.DialogsUserButton.Stop);
                    }
                }
                else
                {
                    // While the test is still Running, the open process dialog is refreshed with
                    // the new message, image and buttons.
                    Update_message_dialog(null, user_message, image_path, ok_button_content, cancel_button_content);
                }
            }
        }

        private async void Start_diagnostic(int diagnostic_id)
        {
            // The test does not start while the robot is charging. The check shows its own message
            // with the given title and text.
            if (await Check_robot_Charging(true, "Robot test", "Remove the robot from its docking station before starting the test", null))
                return;

            // Rows from the previous run are dropped before the new test reports any.
            Bit_test_param = new ObservableCollection<DiagnosticBitsParamModel>();
            // Result events are handled only while this view model owns the dialog (see
            // Handle_diagnostic_test_result_event).
            Dialog_View_model = this;
            // Clears the cancel state left by an earlier Stop before the new test starts.
            Manager.Cancel_diagnostic_process(false);
            Pressed_button = GlobalVariables.DialogsUserButton.None;
            GlobalVariables.TestType current_test = Test_types.Find(test => test.Test_id == diagnostic_id);
            // An empty message or image name becomes null. Otherwise, the message gets real line
            // breaks and the image gets the full folder path.
            string test_message = current_test.Test_message == String.Empty ? null : current_test.Test_message.Replace("\\n", Environment.NewLine);
            string test_image_path = current_test.Test_image_path == String.Empty ? null : "C:\\Example_Maker\\Zalvefen\\Project\\Files\\Test Images\\" + current_test.Test_image_path;
            // Timing starts before the dialog opens, so the elapsed time also covers the time
            // spent in the dialog.
            Start_test_init_param();
            // The start itself is passed as a callback so Manager.Start_test runs from inside the
            // dialog flow rather than before the dialog is opened.
            // The Stop button cancels the test on the robot.
            if (await Open_message_dialog(GuiVariables.DialogType.Process, "Robot test", test_message, test_image_path, null, GlobalVariables.DialogsUserButton.Done, GlobalVariables.DialogsUserButton.Stop, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, () => Manager.Start_test(diagnostic_id), can_cancel_process: true) == GlobalVariables.DialogsUserButton.Stop)
                Stop_test();
        }

        /// <summary>
        /// Reached from Stop_test_command or when the process dialog returns Stop. It cancels the
        /// robot test, marks the process done, closes the dialog and freezes the times.
        /// </summary>
        private void Stop_test()
        {
            Manager.Cancel_diagnostic_process(true);
            Update_process_dialog(GlobalVariables.ProcesState.Done, null, null, null, null, null);
            Close_message_dialog();
            Stop_test_init_param();
        }

        private void Start_test_init_param()
        {
            Starting_test_animation = true;
            timer.Enabled = true;
            // A fresh stopwatch resets the elapsed time to zero, because the previous one was only
            // stopped and not reset.
            stopwatch = new Stopwatch();
            stopwatch.Start();
            Test_stop_time = String.Empty;
            // "hh" is a 12-hour clock with no AM/PM, so 14:05:09 is shown as 02:05:09.
            Test_start_time = DateTime.Now.ToString("hh:mm:ss");

        }

        /// <summary>
        /// The elapsed text is not updated here, so it keeps the last tick. For example, a stop at
        /// 2.9 s leaves "0:0:2".
        /// </summary>
        private void Stop_test_init_param()
        {
            Starting_test_animation = false;
            timer.Enabled = false;
            stopwatch.Stop();
            Test_stop_time = DateTime.Now.ToString("hh:mm:ss");
        }


        public void Update_process_time(object sender, ElapsedEventArgs e)
        {
            // The parts are not zero-padded, so 1 h 5 min 9 s shows as "1:5:9". Only the Hours
            // component is used, so whole days are not shown.
            Test_elapsed_time = String.Format("{0}:{1}:{2}", stopwatch.Elapsed.Hours, stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds);
        }

        private void Load_tests_button(GlobalVariables.RobotType robot_type)
        {
            // The buttons are WPF controls, so they are created on the UI thread.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                // The list is cleared first and replaced at the end, which raises the change
                // notification twice per load.
                Diagnostic_tests_buttons = new List<Button>();
                List<Button> buttons = new List<Button>();
                Button button = new Button();
                // Set the diagnostic tests buttons
                foreach (GlobalVariables.TestType item in Get_robot_test(robot_type, true, false, false, false))
                {
                    // Only tests that pass Manager.Check_robot_validation for their configuration,
                    // software and API ids get a button.
                    if (Manager.Check_robot_validation(item.Robot_configuration, item.Software_release_id, item.Software_test_id, item.Api_version_id))
                    {
                        button = new Button();
                        // Tag holds the icon path, built from Button_icons_path and the test's
                        // image file name.
                        button.Tag = Button_icons_path + item.Button_image_path;
                        button.Content = item.Button_text;
                        button.Command = Start_diagnostic_test_command;
                        button.CommandParameter = item.Test_id;
                        button.Margin = new Thickness(5);
                        buttons.Add(button);
                    }
                }
                Diagnostic_tests_buttons = buttons;
            });
        }
    }
}
