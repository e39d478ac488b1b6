using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Server;

namespace ZALVEFEN
{
    /// <summary>
    ///     Base of every view model: property change notification and the state that the view models share.
    ///     Shared properties keep their values in static fields, so a change made through one view model is
    ///     seen by all of them.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Property changed

        public event PropertyChangedEventHandler PropertyChanged;

        public void On_property_changed(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Shared state

        private static GlobalVariables.RobotType connected_robot_type = GlobalVariables.RobotType.Unknown;
        public GlobalVariables.RobotType Connected_robot_type
        {
            get { return connected_robot_type; }
            set { connected_robot_type = value; On_property_changed(nameof(Connected_robot_type)); }
        }

        private static bool robot_connected;
        public bool Robot_connected
        {
            get { return robot_connected; }
            set { robot_connected = value; On_property_changed(nameof(Robot_connected)); }
        }

        public static GlobalVariables.UserType User_type { get; set; } = GlobalVariables.UserType.Prod;

        public static bool Robot_in_charge { get; set; }

        public void Set_user_type(GlobalVariables.UserType user_type)
        {
            User_type = user_type;
        }

        #endregion

        #region Message dialog

        /// <summary>
        /// The one dialog of the program (a CustomDialog holding CustomDialogUserControl, built by
        /// MainWindowViewModel), shown on the main window by Open_message_dialog.
        /// </summary>
        public static CustomDialog CustomDialog { get; set; }

        /// <summary>
        /// The last button pressed in the dialog. A field, because CustomDialogViewModel parses the
        /// button caption into it with out; Open_message_dialog resets it to None.
        /// </summary>
        public static GlobalVariables.DialogsUserButton Pressed_button;

        /// <summary>
        /// The view model whose test runs in the open dialog; test results are shown by it only.
        /// </summary>
        public static ViewModelBase Dialog_View_model { get; set; }

        /// <summary>
        /// Set when the user saved the robot settings before a factory default or a burn, so the
        /// reset can offer to load them back.
        /// </summary>
        public static bool User_saved_settings { get; set; }

        public static string Button_icons_path { get; set; } = GuiVariables.BUTTON_ICONS_PATH;

        private static double main_window_actual_height;
        public double Main_window_actual_height
        {
            get { return main_window_actual_height; }
            set { main_window_actual_height = value; On_property_changed(nameof(Main_window_actual_height)); }
        }

        // The caller waiting for the open dialog (null when none waits), the kind of that dialog and
        // whether it is on the window. Only read and written on the UI thread.
        private static TaskCompletionSource<GlobalVariables.DialogsUserButton> dialog_result;
        private static GuiVariables.DialogType open_dialog_type;
        private static bool dialog_shown;

        /// <summary>
        /// Fills CustomDialogViewModel and shows the dialog, then waits for its end and returns:
        /// the pressed button; None when it is closed by Close_message_dialog (a Selection or a
        /// Custom dialog after a pick, the pick is in CustomDialogViewModel.Instance.Custom_content_selected_item)
        /// or replaced by the next dialog; Done when Update_process_dialog ends a Process dialog;
        /// Timeout once proccess_time ms have passed (the dialog then stays open for the caller to close).
        /// A Process dialog runs Task_to_execute_after off the UI thread once it shows.
        /// A null ok_button/cancel_button takes the dialog type's button; None hides it.
        /// </summary>
        public async Task<GlobalVariables.DialogsUserButton> Open_message_dialog(GuiVariables.DialogType DialogType,
            string Title_text = null,
            string Message_text = null,
            string image_path = null,
            string sub_text = null,
            GlobalVariables.DialogsUserButton? ok_button = null,
            GlobalVariables.DialogsUserButton? cancel_button = null,
            int main_text_font_size = GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE,
            int sub_text_font_size = GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE,
            Action Task_to_execute_after = null,
            bool can_cancel_process = false,
            object custom_content = null,
            List<string> content_listbox_collection = null,
            string properties_text = "",
            GlobalVariables.DialogsUserButton skip_button = GlobalVariables.DialogsUserButton.Skip,
            Visibility custom_buttons_visibility = Visibility.Collapsed,
            int proccess_time = -1,
            string sub_text_const = "")
        {
            TaskCompletionSource<GlobalVariables.DialogsUserButton> result =
                new TaskCompletionSource<GlobalVariables.DialogsUserButton>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The buttons of each dialog type; the captions are the enum names, so a press parses back.
            GlobalVariables.DialogsUserButton ok = ok_button ?? (DialogType == GuiVariables.DialogType.Yes_no ? GlobalVariables.DialogsUserButton.Yes
                : DialogType == GuiVariables.DialogType.Selection ? GlobalVariables.DialogsUserButton.None : GlobalVariables.DialogsUserButton.Ok);
            GlobalVariables.DialogsUserButton cancel = cancel_button ?? (DialogType == GuiVariables.DialogType.Yes_no ? GlobalVariables.DialogsUserButton.No : GlobalVariables.DialogsUserButton.Cancel);
            bool show_ok = ok != GlobalVariables.DialogsUserButton.None && DialogType != GuiVariables.DialogType.Process;
            bool show_cancel = cancel != GlobalVariables.DialogsUserButton.None && DialogType != GuiVariables.DialogType.Ok
                && (DialogType != GuiVariables.DialogType.Process || can_cancel_process);
            bool gif = image_path != null && image_path.EndsWith(".gif", StringComparison.OrdinalIgnoreCase);

            // The dialog state changes only on the UI thread, so opening, pressing and closing keep their order.
            await Application.Current.Dispatcher.Invoke(() =>
            {
                // One dialog at a time: a caller still waiting on the dialog this one replaces gets None.
                dialog_result?.TrySetResult(GlobalVariables.DialogsUserButton.None);
                dialog_result = result;
                open_dialog_type = DialogType;
                Pressed_button = GlobalVariables.DialogsUserButton.None;

                CustomDialogViewModel dialog = CustomDialogViewModel.Instance;
                dialog.Title = Title_text;
                dialog.Main_Text = Message_text;
                dialog.Image_path = gif ? null : image_path;
                dialog.Gif_image_path = gif ? image_path : null;
                dialog.Sub_text_const = sub_text_const;
                dialog.Sub_Text = sub_text;
                dialog.Properties_text = properties_text;
                dialog.Main_text_Font_Size = main_text_font_size;
                dialog.Sub_text_Font_Size = sub_text_font_size;
                dialog.Ok_button_content = ok.ToString();
                dialog.Cancel_button_content = cancel.ToString();
                dialog.Skip_button_content = skip_button.ToString();
                dialog.Ok_button_visibility = show_ok ? Visibility.Visible : Visibility.Collapsed;
                dialog.Cancel_button_visibility = show_cancel ? Visibility.Visible : Visibility.Collapsed;
                dialog.Skip_button_visibility = skip_button != GlobalVariables.DialogsUserButton.None ? custom_buttons_visibility : Visibility.Collapsed;
                dialog.Progressbar_Visiblity = DialogType == GuiVariables.DialogType.Process ? Visibility.Visible : Visibility.Collapsed;
                dialog.Progressbar_indeterminate = true;
                dialog.Progress_bar_value = 0;
                dialog.Progress_values_visibility = Visibility.Collapsed;
                dialog.Input_Visiblity = DialogType == GuiVariables.DialogType.Input ? Visibility.Visible : Visibility.Collapsed;
                dialog.Input_text_box_content = string.Empty;
                dialog.Combobox_Visiblity = DialogType == GuiVariables.DialogType.Selection ? Visibility.Visible : Visibility.Collapsed;
                dialog.Selection_combobox_items_source = content_listbox_collection ?? new List<string>();
                dialog.Dialog_custom_content = custom_content;
                dialog.Content_control_visibility = custom_content != null ? Visibility.Visible : Visibility.Collapsed;

                if (dialog_shown) return Task.CompletedTask;
                dialog_shown = true;
                MetroWindow window = (MetroWindow)Application.Current.MainWindow;
                // At most a third of the window, for example 300 when the window is 900 high.
                dialog.Message_dialog_max_height = window.ActualHeight / 3;
                return window.ShowMetroDialogAsync(CustomDialog);
            });

            if (DialogType == GuiVariables.DialogType.Process && Task_to_execute_after != null)
                _ = Task.Run(() =>
                {
                    try
                    {
                        Task_to_execute_after();
                    }
                    catch (Exception exception)
                    {
                        // A failed action sends no end event, so its dialog is ended here.
                        Manager.Catch_exception(exception, nameof(Open_message_dialog));
                        Update_process_dialog(GlobalVariables.ProcesState.Close);
                    }
                });

            if (proccess_time > 0)
                _ = Task.Delay(proccess_time).ContinueWith(delay => result.TrySetResult(GlobalVariables.DialogsUserButton.Timeout));

            return await result.Task;
        }

        /// <summary>
        /// Hides the dialog; the caller waiting on it gets Pressed_button (None unless a button was
        /// pressed). The arguments name the caller in the exception log.
        /// </summary>
        public async Task Close_message_dialog(string caller = "", int lineNumber = 0)
        {
            try
            {
                await End_message_dialog(Pressed_button);
            }
            catch (Exception exception)
            {
                Manager.Catch_exception(exception, caller, lineNumber);
            }
        }

        /// <summary>
        /// A dialog button was pressed: the dialog closes and its caller gets the button.
        /// </summary>
        public void Bounce_dialog_button_press(GlobalVariables.DialogsUserButton button)
        {
            Pressed_button = button;
            _ = End_message_dialog(button);
        }

        /// <summary>
        /// Moves the open Process dialog on. Ready, Update, Succeeded, Done and Close end it (its
        /// caller gets Done); the other states set the progress (a NaN or null progress keeps the
        /// bar as it is) and, when given, the main and sub text.
        /// </summary>
        public void Update_process_dialog(GlobalVariables.ProcesState state, double? progress = null, string Message_text = null, string sub_text = null,
            bool? show_prosses_values = null, bool? is_indeterminate = null)
        {
            switch (state)
            {
                case GlobalVariables.ProcesState.Ready:
                case GlobalVariables.ProcesState.Update:
                case GlobalVariables.ProcesState.Succeeded:
                case GlobalVariables.ProcesState.Done:
                case GlobalVariables.ProcesState.Close:
                    _ = End_message_dialog(GlobalVariables.DialogsUserButton.Done, true);
                    return;
            }

            CustomDialogViewModel dialog = CustomDialogViewModel.Instance;
            bool has_progress = progress.HasValue && !double.IsNaN(progress.Value);
            if (has_progress)
            {
                dialog.Progress_bar_value = progress.Value;
                dialog.Progressbar_indeterminate = is_indeterminate ?? false;
            }
            else if (is_indeterminate.HasValue)
                dialog.Progressbar_indeterminate = is_indeterminate.Value;
            if (has_progress || show_prosses_values.HasValue)
                dialog.Progress_values_visibility = show_prosses_values != false && !dialog.Progressbar_indeterminate ? Visibility.Visible : Visibility.Collapsed;
            if (Message_text != null) dialog.Main_Text = Message_text;
            if (sub_text != null) dialog.Sub_Text = sub_text;
        }

        /// <summary>
        /// Changes the open dialog (the next step of a test): what is given replaces what is shown;
        /// a None button is hidden.
        /// </summary>
        public void Update_message_dialog(string Message_dialog_title = null, string Message_text = null, string image_path = null,
            GlobalVariables.DialogsUserButton? ok_button = null, GlobalVariables.DialogsUserButton? cancel_button = null)
        {
            CustomDialogViewModel dialog = CustomDialogViewModel.Instance;
            if (Message_dialog_title != null) dialog.Title = Message_dialog_title;
            if (Message_text != null) dialog.Main_Text = Message_text;
            if (image_path != null)
            {
                bool gif = image_path.EndsWith(".gif", StringComparison.OrdinalIgnoreCase);
                dialog.Image_path = gif ? null : image_path;
                dialog.Gif_image_path = gif ? image_path : null;
            }
            if (ok_button.HasValue)
            {
                dialog.Ok_button_content = ok_button.Value.ToString();
                dialog.Ok_button_visibility = ok_button.Value != GlobalVariables.DialogsUserButton.None ? Visibility.Visible : Visibility.Collapsed;
            }
            if (cancel_button.HasValue)
            {
                dialog.Cancel_button_content = cancel_button.Value.ToString();
                dialog.Cancel_button_visibility = cancel_button.Value != GlobalVariables.DialogsUserButton.None ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Asks the user for a line of text: the typed text after Ok, null after Cancel.
        /// </summary>
        public async Task<string> Open_input_dialog(string Title_text, string Message_text)
        {
            GlobalVariables.DialogsUserButton button = await Open_message_dialog(GuiVariables.DialogType.Input, Title_text, Message_text);
            return button == GlobalVariables.DialogsUserButton.Ok ? CustomDialogViewModel.Instance.Input_text_box_content : null;
        }

        /// <summary>
        /// Whether a robot is connected (as the last ConnectedRobotChangeEvent told); with
        /// show_message an Ok dialog tells the user when none is.
        /// </summary>
        public async Task<bool> Check_robot_connected(bool show_message, string Title_text = "")
        {
            bool connected = Robot_connected;
            if (!connected && show_message)
                await Open_message_dialog(GuiVariables.DialogType.Ok, Title_text, "No robot is connected. Please connect a robot and try again.");
            return connected;
        }

        /// <summary>
        /// Hides the dialog, then hands the button to the caller waiting on it.
        /// </summary>
        private static async Task End_message_dialog(GlobalVariables.DialogsUserButton button, bool only_process = false)
        {
            TaskCompletionSource<GlobalVariables.DialogsUserButton> ended = null;
            await Application.Current.Dispatcher.Invoke(() =>
            {
                // A process state ends a Process dialog only, never the dialog that replaced it.
                if (only_process && (dialog_result == null || open_dialog_type != GuiVariables.DialogType.Process)) return Task.CompletedTask;
                ended = dialog_result;
                dialog_result = null;
                if (!dialog_shown) return Task.CompletedTask;
                dialog_shown = false;
                return ((MetroWindow)Application.Current.MainWindow).HideMetroDialogAsync(CustomDialog);
            });
            ended?.TrySetResult(button);
        }

        #endregion

        #region Data history images

        /// <summary>
        /// The icon sets of the operation timeline (data history); Get_image picks an icon of a set.
        /// </summary>
        public enum ImageType { Ok_priorities_icons, Start_from_base_icons, Scan_mode_icons, Zone_icon, Wire_distance_icons }

        public const string DATA_HISTORY_ICONS_PATH = "/Icons/Data History/";

        /// <summary>
        /// The icon path of a set by index: Ok_priorities_icons 0 ok, 1 not ok; Start_from_base_icons
        /// 0 departed, 1 not departed; Scan_mode_icons 0 edge mow, 1 normal, 2 straight to the base;
        /// Zone_icon the active zone id; Wire_distance_icons the near-wire following distance.
        /// </summary>
        public static string Get_image(ImageType image_type, int index)
        {
            switch (image_type)
            {
                case ImageType.Ok_priorities_icons:
                    return DATA_HISTORY_ICONS_PATH + (index == 0 ? "Ok.png" : "Not ok.png");
                case ImageType.Start_from_base_icons:
                    return DATA_HISTORY_ICONS_PATH + (index == 0 ? "Departed.png" : "Not departed.png");
                case ImageType.Scan_mode_icons:
                    return DATA_HISTORY_ICONS_PATH + (index == 0 ? "Edge mow.png" : index == 1 ? "Normal scan.png" : "Go to base.png");
                case ImageType.Zone_icon:
                    return DATA_HISTORY_ICONS_PATH + "Zone " + index + ".png";
                default:
                    return DATA_HISTORY_ICONS_PATH + "Wire distance " + index + ".png";
            }
        }

        #endregion

        #region Shell state

        // The state of the main window and the tabs that several view models read. The values are kept in
        // static fields, so each view model sees the same port, flyout and sizes.

        /// <summary>
        /// Raised with the name of a shell property changed through any view model; MainWindowViewModel
        /// announces it again, so the main window (bound to it) shows a change made by another view model.
        /// </summary>
        protected static event Action<string> Shell_property_changed;

        private void Announce_shell_change(string name)
        {
            On_property_changed(name);
            Shell_property_changed?.Invoke(name);
        }

        private static string selected_port;
        public string Selected_port
        {
            get { return selected_port; }
            set { selected_port = value; Announce_shell_change(nameof(Selected_port)); }
        }

        private static ObservableCollection<string> ports_name;
        public ObservableCollection<string> Ports_name
        {
            get { return ports_name; }
            set { ports_name = value; Announce_shell_change(nameof(Ports_name)); }
        }

        private static string ftp_connection_background;
        public string Ftp_Connection_background
        {
            get { return ftp_connection_background; }
            set { ftp_connection_background = value; Announce_shell_change(nameof(Ftp_Connection_background)); }
        }

        private static GuiVariables.SystemViewParts selected_system_view;
        public GuiVariables.SystemViewParts Selected_system_view
        {
            get { return selected_system_view; }
            set { selected_system_view = value; Announce_shell_change(nameof(Selected_system_view)); }
        }

        private static bool system_view_flyout_is_open;
        public bool System_view_flyout_is_open
        {
            get { return system_view_flyout_is_open; }
            set { system_view_flyout_is_open = value; Announce_shell_change(nameof(System_view_flyout_is_open)); }
        }

        private static UserControl droped_system_view;
        public UserControl Droped_system_view
        {
            get { return droped_system_view; }
            set { droped_system_view = value; Announce_shell_change(nameof(Droped_system_view)); }
        }

        /// <summary>
        /// The type of the system-view part being dragged (set when its drag starts), read on the drop.
        /// </summary>
        private static Type drag_and_drop_type;
        public Type Drag_and_drop_type { get { return drag_and_drop_type; } set { drag_and_drop_type = value; } }

        /// <summary>
        /// The TextBlock being dragged when Drag_and_drop_type is TextBlock.
        /// </summary>
        private static TextBlock drag_and_drop_text_block_instance;
        public TextBlock Drag_and_drop_text_block_instance { get { return drag_and_drop_text_block_instance; } set { drag_and_drop_text_block_instance = value; } }

        private static bool is_debug_window_popup_enable;
        public bool Is_debug_window_popup_enable
        {
            get { return is_debug_window_popup_enable; }
            set { is_debug_window_popup_enable = value; Announce_shell_change(nameof(Is_debug_window_popup_enable)); }
        }

        private static double main_window_actual_width;
        public double Main_window_actual_width
        {
            get { return main_window_actual_width; }
            set { main_window_actual_width = value; Announce_shell_change(nameof(Main_window_actual_width)); }
        }

        private static int slider_size_added_value;
        public int Slider_size_added_value
        {
            get { return slider_size_added_value; }
            set { slider_size_added_value = value; Announce_shell_change(nameof(Slider_size_added_value)); }
        }

        // The measured sizes of the tabs (TabControlViewModel.Tab_information_size_changed).
        private static double system_view_actual_width;
        public double System_view_actual_width { get { return system_view_actual_width; } set { system_view_actual_width = value; Announce_shell_change(nameof(System_view_actual_width)); } }
        private static double tab_information_actual_height;
        public double Tab_information_actual_height { get { return tab_information_actual_height; } set { tab_information_actual_height = value; Announce_shell_change(nameof(Tab_information_actual_height)); } }
        private static double tab_settings_actual_height;
        public double Tab_settings_actual_height { get { return tab_settings_actual_height; } set { tab_settings_actual_height = value; Announce_shell_change(nameof(Tab_settings_actual_height)); } }
        private static double tab_service_procedure_actual_height;
        public double Tab_service_procedure_actual_height { get { return tab_service_procedure_actual_height; } set { tab_service_procedure_actual_height = value; Announce_shell_change(nameof(Tab_service_procedure_actual_height)); } }
        private static double tab_test_actual_height;
        public double Tab_test_actual_height { get { return tab_test_actual_height; } set { tab_test_actual_height = value; Announce_shell_change(nameof(Tab_test_actual_height)); } }
        private static double debug_window_actual_height;
        public double Debug_window_actual_height { get { return debug_window_actual_height; } set { debug_window_actual_height = value; Announce_shell_change(nameof(Debug_window_actual_height)); } }
        private static double debug_window_max_width;
        public double Debug_window_max_width { get { return debug_window_max_width; } set { debug_window_max_width = value; Announce_shell_change(nameof(Debug_window_max_width)); } }
        private static double data_history_actual_height;
        public double Data_history_actual_height { get { return data_history_actual_height; } set { data_history_actual_height = value; Announce_shell_change(nameof(Data_history_actual_height)); } }
        private static double data_history_max_width;
        public double Data_history_max_width { get { return data_history_max_width; } set { data_history_max_width = value; Announce_shell_change(nameof(Data_history_max_width)); } }

        // The fonts and borders of the program (set by MainWindowViewModel.Handle_application_design).
        private static FontFamily text_boxes_font_family;
        public FontFamily Text_boxes_font_family { get { return text_boxes_font_family; } set { text_boxes_font_family = value; Announce_shell_change(nameof(Text_boxes_font_family)); } }
        private static FontFamily label_font_family;
        public FontFamily Label_font_family { get { return label_font_family; } set { label_font_family = value; Announce_shell_change(nameof(Label_font_family)); } }
        private static FontFamily button_font_family;
        public FontFamily Button_font_family { get { return button_font_family; } set { button_font_family = value; Announce_shell_change(nameof(Button_font_family)); } }
        private static FontFamily text_block_font_family;
        public FontFamily Text_block_font_family { get { return text_block_font_family; } set { text_block_font_family = value; Announce_shell_change(nameof(Text_block_font_family)); } }
        private static double text_boxes_font_size;
        public double Text_boxes_font_size { get { return text_boxes_font_size; } set { text_boxes_font_size = value; Announce_shell_change(nameof(Text_boxes_font_size)); } }
        private static double text_block_font_size;
        public double Text_block_font_size { get { return text_block_font_size; } set { text_block_font_size = value; Announce_shell_change(nameof(Text_block_font_size)); } }
        private static double label_font_size;
        public double Label_font_size { get { return label_font_size; } set { label_font_size = value; Announce_shell_change(nameof(Label_font_size)); } }
        private static double botton_font_size;
        public double Botton_font_size { get { return botton_font_size; } set { botton_font_size = value; Announce_shell_change(nameof(Botton_font_size)); } }
        private static int border_corner_radios;
        public int Border_corner_radios { get { return border_corner_radios; } set { border_corner_radios = value; Announce_shell_change(nameof(Border_corner_radios)); } }
        private static int border_thickness;
        public int Border_thickness { get { return border_thickness; } set { border_thickness = value; Announce_shell_change(nameof(Border_thickness)); } }
        private static Brush border_brush;
        public Brush Border_brush { get { return border_brush; } set { border_brush = value; Announce_shell_change(nameof(Border_brush)); } }

        #endregion

        #region Tests and charging

        /// <summary>
        /// The test tables of the remote server (every group, every model), set from the first ServerPropertiesEvent.
        /// </summary>
        public static List<GlobalVariables.TestType> Test_types { get; set; }

        /// <summary>
        /// Whether the robot is on its charging base (false when no robot is connected). The telemetry is
        /// asked for again and its event (which sets Robot_in_charge) is waited for, at most 2 s; with
        /// show_message an Ok dialog tells the user when it is.
        /// </summary>
        public async Task<bool> Check_robot_Charging(bool show_message, string Title_text, string Message_text, object unused = null)
        {
            if (!Robot_connected)
                return false;
            var telemetry_received = new TaskCompletionSource<bool>();
            EventHandler<Server.Events.BaseEventArgs> handler = (sender, e) => { if (e is Server.Events.TelemetryResponseEvent) telemetry_received.TrySetResult(true); };
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                Manager.Get_robot_telemetry();
                await Task.WhenAny(telemetry_received.Task, Task.Delay(2000));
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
            }
            if (Robot_in_charge && show_message)
                await Open_message_dialog(GuiVariables.DialogType.Ok, Title_text, Message_text);
            return Robot_in_charge;
        }

        /// <summary>
        /// The tests of Test_types for the robot model that belong to the flagged groups.
        /// </summary>
        public IEnumerable<GlobalVariables.TestType> Get_robot_test(GlobalVariables.RobotType robot_type, bool diagnostic, bool calibration, bool bit_test, bool bit_calibration)
        {
            var groups = new List<GlobalVariables.TestGroupType>();
            if (diagnostic) groups.Add(GlobalVariables.TestGroupType.Diagnostic);
            if (calibration) groups.Add(GlobalVariables.TestGroupType.Calibration);
            if (bit_test) groups.Add(GlobalVariables.TestGroupType.Bit_test);
            if (bit_calibration) groups.Add(GlobalVariables.TestGroupType.Bit_calibration);
            return (Test_types ?? new List<GlobalVariables.TestType>()).FindAll(test => test.Robot_type == robot_type && groups.Contains(test.Test_group));
        }

        #endregion
    }
}
