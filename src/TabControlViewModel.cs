/*
 * Keeps the selected tab indices of the main window and its sub tab controls, and turns robot data
 * streams on or off to match the visible tab. A tab change reaches Tab_control_selection_change
 * through the selection command; it reads the stored indices, picks which of telemetry, analog
 * data, debug and BLE debug to enable, and sends all four choices to Server.Manager on every run.
 * Dropping a system part onto the drop target opens the system view flyout and builds the matching
 * user control. Layout size updates are copied into height and width properties that other views
 * bind to.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZALVEFEN
{
    /// <summary>
    /// Shared view model for the tab controls, normally reached through Instance, with commands
    /// created in the constructor and indices set by bindings.
    /// </summary>
    public class TabControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees either null or the
        /// fully built object.
        /// </summary>
        private static volatile TabControlViewModel instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Each index field holds the selection of one tab control, and the sub tab indices keep
        /// their value while another main tab is shown.
        /// </summary>
        private int main_tab_control_index;

        private int information_tab_control_index;

        private int service_procedure_tab_control_index;

        private int settings_tab_control_index;

        private int tests_tab_control_index;

        /// <summary>
        /// These three backing fields are static, so every instance of the class reads and writes
        /// the same drag icon state, though the properties over them are instance members.
        /// </summary>
        private static bool drag_drop_icon_animation;

        private static Visibility drag_drop_icon_visibility;

        private static string drag_menu_image_path;

        /// <summary>
        /// singelton instanc of this class
        /// </summary>
        public static TabControlViewModel Instance
        {
            get
            {
                // The first null check skips the lock once the object exists, so the common read
                // is lock free.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again inside the lock because another thread may have built the
                        // instance while this one waited; without it two objects could be created.
                        if (instance == null)
                        {                            
                            instance = new TabControlViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        

        /// <summary>
        /// Bound to the tab control's SelectionChanged event and forwarded to
        /// tab_control_selection_change.
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> Tab_control_selection_change_command { get; set; }

        /// <summary>
        /// Receives measured sizes of the tab pages and passes them to
        /// Tab_information_size_changed.
        /// </summary>
        public RelayCommand<LayoutUpdatedCommandParameters> Tab_information_size_changed_command { get; set; }

        /// <summary>
        /// Runs DropTarget_Drop with the drop target as its parameter.
        /// </summary>
        public RelayCommand<object> Drop_command { get; set; }

        public int Main_tab_control_index
        {
            get { return main_tab_control_index; }
            // Each setter here raises the change notification on every assignment, even when the
            // new value equals the old one, so bound views refresh each time.
            set
            {
                main_tab_control_index = value;
                On_property_changed(nameof(Main_tab_control_index));
            }
        }

        public int Information_tab_control_index
        {
            get { return information_tab_control_index; }
            set
            {
                information_tab_control_index = value;
                On_property_changed(nameof(Information_tab_control_index));
            }
        }

        public int Service_procedure_tab_control_index
        {
            get { return service_procedure_tab_control_index; }
            set
            {
                service_procedure_tab_control_index = value;
                On_property_changed(nameof(Service_procedure_tab_control_index));
            }
        }

        public int Settings_tab_control_index
        {
            get { return settings_tab_control_index; }
            set
            {
                settings_tab_control_index = value;
                On_property_changed(nameof(Settings_tab_control_index));
            }
        }

        public int Tests_tab_control_index
        {
            get { return tests_tab_control_index; }
            set
            {
                tests_tab_control_index = value;
                On_property_changed(nameof(Tests_tab_control_index));
            }
        }

        public bool Drag_drop_icon_animation
        {
            get { return drag_drop_icon_animation; }
            set
            {
                drag_drop_icon_animation = value;
                On_property_changed(nameof(Drag_drop_icon_animation));
            }
        }

        public Visibility Drag_drop_icon_visibility
        {
            get { return drag_drop_icon_visibility; }
            set
            {
                drag_drop_icon_visibility = value;
                On_property_changed(nameof(Drag_drop_icon_visibility));
            }
        }

        public string Drag_menu_image_path
        {
            get { return drag_menu_image_path; }
            set
            {
                drag_menu_image_path = value;
                On_property_changed(nameof(Drag_menu_image_path));
            }
        }

        /// <summary>
        /// The commands must exist before the view binds to them, so they are created first; the
        /// drag icon then starts visible, not animated, with the drag menu image.
        /// </summary>
        public TabControlViewModel()
        {
            // The second argument false is passed to each RelayCommand along with the handler
            // method.
            Tab_control_selection_change_command = new RelayCommand<
                System.Windows.Controls.SelectionChangedEventArgs>(
                tab_control_selection_change, false);

            Tab_information_size_changed_command = new RelayCommand<
                LayoutUpdatedCommandParameters>(
                Tab_information_size_changed, false);


            Drop_command = new RelayCommand<object>(
                DropTarget_Drop, false);

            // Because the backing fields are static, building a second instance resets these three
            // values for every instance.
            Drag_drop_icon_animation = false;

            Drag_drop_icon_visibility = Visibility.Visible;

            Drag_menu_image_path = "/Icons/Drag-Menu.gif";
        }

        /// <summary>
        /// Copies each measured size from the parameter object into the matching property of this
        /// view model, one to one, with no checks or scaling.
        /// </summary>
        private void Tab_information_size_changed(LayoutUpdatedCommandParameters LayoutUpdatedCommandParameters)
        {
            Tab_information_actual_height = LayoutUpdatedCommandParameters.Tab_information_actual_height;
            Tab_settings_actual_height = LayoutUpdatedCommandParameters.Tab_setting_actual_height;
            Tab_service_procedure_actual_height = LayoutUpdatedCommandParameters.Tab_service_procedure_actual_height;
            Tab_test_actual_height = LayoutUpdatedCommandParameters.Tab_test_actual_height;
            System_view_actual_width = LayoutUpdatedCommandParameters.Tab_system_view_actual_width;
            Debug_window_actual_height = LayoutUpdatedCommandParameters.Tab_debug_actual_height;
            // The actual widths of the debug and data history pages are stored as max widths, so
            // content there can be limited to the space the page has.
            Debug_window_max_width = LayoutUpdatedCommandParameters.Tab_debug_actual_width;
            Data_history_actual_height = LayoutUpdatedCommandParameters.Tab_data_history_actual_height;
            Data_history_max_width = LayoutUpdatedCommandParameters.Tab_data_history_actual_width;
        }

        /// <summary>
        /// Set the video index when the tab control is changed
        /// </summary>
        /// <param name="e"></param>
        public void tab_control_selection_change(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Marking the event handled stops it from bubbling further; this happens before the
            // checks below, so ignored events are marked handled too.
            e.Handled = true;

            // SelectionChanged also bubbles up from lists or combo boxes inside a tab page; only
            // events raised by a TabControl are acted on.
            if (e.OriginalSource is System.Windows.Controls.TabControl)
            {
                // Source equal to OriginalSource means the event started at the control where it
                // is now being handled, so a change in a nested tab control does not run the logic
                // twice.
                if (e.OriginalSource == e.Source)
                {
                    Tab_control_selection_change();
                }
            }
        }

        /// <summary>
        /// All four flags start false and only the case for the tab on screen can set one, so
        /// leaving a tab turns its stream off when the flags are sent at the end. For example, main
        /// tab Information, sub tab Analog reading, robot connected, flyout closed and no debug
        /// popup gives telemetry off, analog on, debug off, BLE debug off.
        /// </summary>
        public void Tab_control_selection_change()
        {
            bool telemetry_enable = false;
            bool analog_data_enable = false;
            bool debug_enable = false;
            bool BLE_debug_enable = false;

            // The drag icon is hidden first and shown again only for the system view tab, so every
            // other tab ends with it collapsed.
            Drag_drop_icon_visibility = Visibility.Collapsed;

            // The sub tab index is read only under its own main tab, so a stored sub index has no
            // effect while another main tab is shown.
            switch (Main_tab_control_index)
            {
                // Information view
                case GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX:
                    switch (Information_tab_control_index)
                    {
                        // System view
                        case GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX:
                            // Telemetry is requested only when a robot is connected; without a
                            // connection the flag stays false.
                            if (Robot_connected)
                                telemetry_enable = true;
                            Drag_drop_icon_visibility = Visibility.Visible;
                            break;
                        case GuiVariables.INFORMATION_TAB_CONTROL_LAST_ROBOT_OPERATION_TAB_INDEX:
                            break;
                        case GuiVariables.INFORMATION_TAB_CONTROL_OPERATION_LOG_TAB_INDEX:
                            break;
                        // ANALOG view
                        case GuiVariables.INFORMATION_TAB_CONTROL_ANALOG_READING_TAB_INDEX:
                            if (Robot_connected)
                                analog_data_enable = true;
                            break;
                        case GuiVariables.INFORMATION_TAB_CONTROL_SPECIAL_INFORMATION_TAB_INDEX:
                            break;
                        case GuiVariables.INFORMATION_TAB_CONTROL_SDCARD_MANAGEMENT_TAB_INDEX:
                            break;
                        case GuiVariables.INFORMATION_TAB_CONTROL_LOG_ANALIZE_TAB_INDEX:
                            break;
                        // BLE debug follows the connection alone, while robot debug also needs the
                        // auto start setting from Server.Manager.
                        case GuiVariables.INFORMATION_TAB_CONTROL_DEBUG_WINDOW_TAB_INDEX:
                            if (Robot_connected )
                            {
                                BLE_debug_enable = true;
                                if (Server.Manager.Debug_auto_start_enable)
                                    debug_enable = true;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // Service procedure
                case GuiVariables.MAIN_TAB_CONTROL_SERVICE_PROCEDURE_TAB_INDEX:
                    // No service procedure sub tab changes any flag, so all streams end up off on
                    // these tabs unless the flyout or popup conditions below apply.
                    switch (Service_procedure_tab_control_index)
                    {
                        case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_ROBOT_UPDATES_TAB_INDEX:
                            break;
                        case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_DEFAULT_SETTINGS_TAB_INDEX:
                            break;
                        case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_EXTRA_FUNCTIONS_TAB_INDEX:
                            break;
                        default:
                            break;
                    }
                    break;
                case GuiVariables.MAIN_TAB_CONTROL_DATA_HISTORY_TAB_INDEX:
                    // Opening the data history tab asks the dashboard view model to check for
                    // connected robot information; no stream flag changes.
                    DataHistoryDashboardViewModel.Instance.Check_for_connected_robot_information();
                    break;
                case GuiVariables.MAIN_TAB_CONTROL_DATA_DEV_INDEX:
                    break;
                default:
                    break;                
            }

            // Telemetry stays on while the system view flyout is open with a part selected, even
            // on a tab that did not set the flag, because the flyout shows live data.
            if ((System_view_flyout_is_open && Selected_system_view != GuiVariables.SystemViewParts.None) || telemetry_enable)
                Server.Manager.Robot_enable_telemetry(true);
            else
                Server.Manager.Robot_enable_telemetry(false);

            // Analog data is sent as computed, with no condition other than the tab and connection
            // check above.
            Server.Manager.Robot_enable_analog_data(analog_data_enable);

            // An open debug popup forces robot debug on regardless of tab or connection,
            // overriding the false set by the switch.
            if(Is_debug_window_popup_enable)
                debug_enable = true;
            
            // The method name is passed along with the flag so the receiver can tell which caller
            // asked for the change.
            Server.Manager.Robot_debug_enable(debug_enable, "Tab_control_selection_change");

            // BLE debug is not affected by the popup, only by the debug window tab with a
            // connected robot.
            Server.Manager.Enable_ble_debug(BLE_debug_enable);
        }

        /// <summary>
        /// Returns the same value as the Main_tab_control_index property, for callers that use a
        /// method call.
        /// </summary>
        public int Get_main_tab_control_index()
        {
            return Main_tab_control_index;
        }

        /// <summary>
        /// What to do when the user droped something.
        /// </summary>
        /// <param name="x"> The control that was pulled to the drop target. (TextBlock)</param>
        public void DropTarget_Drop(object x)
        {
            // The flyout is opened before the type is checked, so it opens even when the dropped
            // item matches no case and no part is built.
            System_view_flyout_is_open = true;

            // Every part view built below gets the same white background and left to right flow.
            SolidColorBrush background_color = Brushes.White;
            FlowDirection flow_direction = FlowDirection.LeftToRight;
            // Dispatch is by Name, so each case string must match the name the drag source
            // reports. Renaming a user control means updating its case here. A drop that is no
            // drag of this program (no type) changes nothing.
            switch (Drag_and_drop_type?.Name)
            {
                // Each part case sets two things together: Selected_system_view, which later
                // decides whether telemetry stays on, and Droped_system_view, a new control shown
                // in the flyout. A new control is built on each drop, so earlier state in the old
                // control is not kept.
                case "FrontWheelUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Front_Wheel;
                    Droped_system_view = new FrontWheelUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "SystemSwitchUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.System_Switch;
                    Droped_system_view = new SystemSwitchUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "BumperViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Bumper;
                    Droped_system_view = new BumperViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "RainSensorUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Rain_Sensor;
                    Droped_system_view = new RainSensorUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "AccelerometerViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Accelerometer;
                    Droped_system_view = new AccelerometerViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "ButtonsViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Buttons;
                    Droped_system_view = new ButtonsViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "BatteryViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Battery;
                    Droped_system_view = new BatteryViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "ConfigurationViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Configuration;
                    Droped_system_view = new ConfigurationViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "HandleViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Handle;
                    Droped_system_view = new HandleViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "DriveViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Drive;
                    Droped_system_view = new DriveViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "MowViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Mow;
                    Droped_system_view = new MowViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "TemperaturesViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Temperatures;
                    Droped_system_view = new TemperaturesViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "IrViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.IR;
                    Droped_system_view = new IrViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "WireViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Wire;
                    Droped_system_view = new WireViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "ChargingViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Charging;
                    Droped_system_view = new ChargingViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                case "LiftViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Lift;
                    Droped_system_view = new LiftViewUserControl()
                    {
                        Background = background_color,
                        FlowDirection = flow_direction
                    };
                    break;
                // A dragged TextBlock is handled only when its name is DebugTextBox; any other
                // text block leaves the drop target unchanged apart from the opened flyout.
                case "TextBlock":
                    // Here x must be a ContentControl, since the as cast gives null otherwise and
                    // setting Content on it would throw.
                    switch (Drag_and_drop_text_block_instance.Name)
                    {
                        case "DebugTextBox":
                            (x as ContentControl).Content = Drag_and_drop_text_block_instance;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            // Notifications go out on the MainWindowViewModel singleton, not on this object, so
            // bindings that read these values through the main window refresh. This method does
            // not turn telemetry on; Tab_control_selection_change reads the new flyout state and
            // selected part on its next run.
            MainWindowViewModel.Instance.On_property_changed(nameof(System_view_flyout_is_open));
            MainWindowViewModel.Instance.On_property_changed(nameof(Droped_system_view));
        }
    }
}
