/*
 * Runs the main window as one shared view model. Its constructor wires every RelayCommand to a
 * private handler, fills the connection-type, port, system-view and language lists, and sizes the
 * window from the primary screen. It then picks the user type from the entry assembly's name and,
 * through Manager, registers the robot device, announces the client and starts the robot search.
 * Server news arrives through Publisher.Instance.Raise_custom_event, where Process_event_core
 * sends each event by its type to a Handle_… method. Those methods update bound properties, the
 * Notifications list and other view models' singletons. Most backing fields are static,
 * Notifications[0] doubles as the slot for download and server-status text, and Handle_flyouts
 * closes the other two notification-style flyouts whenever it opens one.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using Server;
using Server.Events;
using System.Reflection;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// this class responsible for the controle of the application,
/// you can an interface and call controle functions. none of the main thread expose variable that have option to change her value at donate time
/// </summary>
namespace ZALVEFEN
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        // 'static' is use for only one copy of this class (Singleton pattern)
        private static volatile MainWindowViewModel instance;                                           // static: this is another pratical way to have single copy of the view model in all the program./ volatile: the object can change his state at all time. declare volatile to specifies that the compiler or other thread should not assume single thread access
        /// <summary>
        /// Created but not started in Handle_application_design; nothing in this class starts or
        /// reads it.
        /// </summary>
        public Stopwatch start_up_stopwatch;

        #region Commands

        /// <summary>
        /// commands
        /// </summary>
        public RelayCommand Get_api_data_command { get; set; }

        /// <summary>
        /// The handler passes the checkbox state straight to Manager.Close_com_port without
        /// changing any property here.
        /// </summary>
        public RelayCommand<bool> Close_com_port_command { get; set; }                                  // return type is void    set the connection to the other satete

        /// <summary>
        /// The handler restarts the robot search only when the item it receives equals
        /// Selected_port and is not empty.
        /// </summary>
        public RelayCommand<object> Combo_box_selection_changed_command { get; set; }                   // user change the combo box

        public RelayCommand<bool> Expender_expanded_command { get; set; }                               // user mouse move on the botton
        /// <summary>
        /// Only the parameter string "1" does anything; it toggles the system view flyout.
        /// </summary>
        public RelayCommand<object> Open_flyouts_command { get; set; }                                  // user mouse move on the botton
        public RelayCommand Combo_box_selected_command { get; set; }                                    // update the port list
        /// <summary>
        /// Opening the notifications also resets the unread counter to zero.
        /// </summary>
        public RelayCommand Notification_image_command { get; set; }                                    // open all the notifications
        /// <summary>
        /// Starts a Get settings request and arms the flags that decide which result notification
        /// is shown.
        /// </summary>
        public RelayCommand Get_settings_image_command { get; set; }
        public RelayCommand Open_developer_debug_command { get; set; }                                  // user open the deverloper debug window
        public RelayCommand Developer_debud_Clear_command { get; set; }                                 // user Clear the deverloper debug window
        /// <summary>
        /// The bool parameter becomes the static Write_data_to_developer_debug flag directly.
        /// </summary>
        public RelayCommand<bool> Developer_debud_start_stop_command { get; set; }                      // user start and stop deverloper debug window

        public RelayCommand<double> Main_window_height_changed_command { get; set; }                    // update the main window height
        public RelayCommand<double> Main_window_width_changed_command { get; set; }                     // update the main window width

        public RelayCommand Company_settings_command { get; set; }                                      // change the company logo picture
        public RelayCommand System_view_collapse_all_command { get; set; }

        public RelayCommand Check_for_db_connection_command { get; set; }                               // check for network connection

        /// <summary>
        /// Bound in the constructor to DropTarget_Drop on TabControlViewModel.Instance, so the drop
        /// is handled by that view model rather than by this class.
        /// </summary>
        public RelayCommand<object> Drop_command { get; set; }                                          // drag and drop tap on a ftp server

        public RelayCommand Close_test_connection_command { get; set; }
        public RelayCommand Close_Notifications_command { get; set; }
        public RelayCommand Close_Get_settings_command { get; set; }

        public RelayCommand Remote_control_open_command { get; set; }
        /// <summary>
        /// The handler ignores the KeyEventArgs and only calls
        /// RemoteControlViewModel.Instance.Remote_control_Key_binding; the separate remote-control
        /// window uses the same call.
        /// </summary>
        public RelayCommand<KeyEventArgs> Remote_control_Key_binding_command { get; set; }

        /// <summary>
        /// The string is the clicked notification's command text; only "Burn." is acted on, after
        /// line breaks are stripped.
        /// </summary>
        public RelayCommand<string> Notification_select_command { get; set; }

        public RelayCommand Clear_notification_command { get; set; }
        /// <summary>
        /// The text is parsed as an integer; text that does not parse, and "0", are ignored.
        /// </summary>
        public RelayCommand<string> Change_wait_for_robot_connected_command { get; set; }
        public RelayCommand Excel_file_enable_changed_command { get; set; }
        public RelayCommand Close_app_command { get; set; }
        public RelayCommand Debug_auto_start_enable_changed_command { get; set; }
        public RelayCommand Robot_sleep_mode_enable_changed_command  { get; set; }
        /// <summary>
        /// Both selection commands take the raw SelectionChangedEventArgs so their handlers can
        /// skip the first selection, the one that has no removed items.
        /// </summary>
        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> Selected_language_changed_command { get; set; }
        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> Connection_type_changed_command { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// this properties is need for user functions
        /// </summary>

        static ObservableCollection<GuiVariables.NotificationType> notifications;                        // notifications list  
        /// <summary>
        /// Replacing the whole collection raises a change so bindings switch to the new list;
        /// Handle_user_notification_event relies on this when it clears. Adding and removing items
        /// is reported by the collection itself. The constructor and the clear path both leave one
        /// empty entry at index 0, which Handle_server_properties_event reuses for download and
        /// server-status text.
        /// </summary>
        public ObservableCollection<GuiVariables.NotificationType> Notifications                                // property
        {
            get { return notifications; }
            set { notifications = value; On_property_changed("Notifications"); }
        }

        /// <summary>
        /// This visibility and the matching *_is_open flag are kept in step by Handle_flyouts:
        /// opening one flyout makes it Visible and collapses and closes the other two.
        /// </summary>
        static Visibility notifications_flyout_visibility;                                              // bind to view for the flyout visibility
        public Visibility Notifications_flyout_visibility
        {
            get { return notifications_flyout_visibility; }
            set { notifications_flyout_visibility = value; On_property_changed("Notifications_flyout_visibility"); }   // need to notifies
        }

        static Visibility test_connection_flyout_visibility;                                              // bind to view for the flyout visibility
        public Visibility Test_connection_flyout_visibility                                                // property
        {
            get { return test_connection_flyout_visibility; }
            set { test_connection_flyout_visibility = value; On_property_changed("Test_connection_flyout_visibility"); }   // need to notifies
        }

        static Visibility get_settings_flyout_visibility;                                              // bind to view for the flyout visibility
        public Visibility Get_settings_flyout_visibility
        {
            get { return get_settings_flyout_visibility; }
            set { get_settings_flyout_visibility = value; On_property_changed("Get_settings_flyout_visibility"); }   // need to notifies
        }

        static Visibility debug_mode_Visibility;
        public Visibility Debug_mode_Visibility
        {
            get { return debug_mode_Visibility; }
            set { debug_mode_Visibility = value; On_property_changed("Debug_mode_Visibility"); }
        }

        /// <summary>
        /// Holds the window most recently opened by Remote_control_open. That method closes it
        /// before making a new one, and Close_app closes it again; the reference is kept after
        /// closing.
        /// </summary>
        public static Window Remote_control_window;

        /// <summary>
        /// Set only through Handle_flyouts in this class, together with the visibility of the same
        /// flyout.
        /// </summary>
        static bool notifications_flyout_is_open;                                                 // the notifications
        public bool Notifications_flyout_is_open
        {
            get { return notifications_flyout_is_open; }
            set { notifications_flyout_is_open = value; On_property_changed("Notifications_flyout_is_open"); }   // need to notifies
        }

        static bool test_connection_flyout_is_open;                                                 // the test connection
        public bool Test_connection_flyout_is_open
        {
            get { return test_connection_flyout_is_open; }
            set { test_connection_flyout_is_open = value; On_property_changed("Test_connection_flyout_is_open"); }   // need to notifies
        }
    
        static bool get_settings_flyout_is_open;                                                 // the Get settings
        public bool Get_settings_flyout_is_open
        {
            get { return get_settings_flyout_is_open; }
            set { get_settings_flyout_is_open = value; On_property_changed("Get_settings_flyout_is_open"); }   // need to notifies
        }

        string server_process_string;                // property
        public string Server_process_string
        {
            get { return server_process_string; }
            set { server_process_string = value; On_property_changed("Server_process_string"); }   // need to notifies
        }

        string dealer_info_logo_image_path;
        /// <summary>
        /// A null value is stored but raises no change, so the binding is not refreshed for it. The
        /// other string setters that test value != null work the same way.
        /// </summary>
        public string Dealer_info_logo_image_path       // property
        {
            get { return dealer_info_logo_image_path; }
            set { dealer_info_logo_image_path = value; if (value != null) On_property_changed("Dealer_info_logo_image_path"); }   // need to notifies
        }

        string dealer_info_company_name;
        public string Dealer_info_company_name       // property
        {
            get { return dealer_info_company_name; }
            set { dealer_info_company_name = value; if (value != null) On_property_changed("Dealer_info_company_name"); }   // need to notifies
        }

        string dealer_info_company_state;
        public string Dealer_info_company_state       // property
        {
            get { return dealer_info_company_state; }
            set { dealer_info_company_state = value; if (value != null) On_property_changed("Dealer_info_company_state"); }   // need to notifies
        }

        static string app_version;
        /// <summary>
        /// Built in the constructor in two steps: "Zalvefen V" first, then the deployment version
        /// or "Debug" appended, each step raising the change.
        /// </summary>
        public string App_version
        {
            get { return app_version; }
            set
            {
                app_version = value;
                if (value != null) On_property_changed("App_version"); // need to notifie
            }
        }

        static string app_logo;
        /// <summary>
        /// Set only for the dev and beta user types in the constructor; for production it is never
        /// assigned and the view gets no change for it.
        /// </summary>
        public string App_logo_type
        {
            get { return app_logo; }
            set
            {
                app_logo = value;
                if (value != null) On_property_changed("App_logo_type"); // need to notifie
            }
        }

        static double app_min_height;           // property
        /// <summary>
        /// Set once in the constructor to the primary screen height, capped at 840.
        /// MetroWindow_SizeChanged also uses it as the lower bound for the debug window's maximum
        /// height.
        /// </summary>
        public double App_min_height
        {
            get { return app_min_height; }
            set { app_min_height = value; On_property_changed("App_min_height"); }   // need to notifies
        }

        /// <summary>
        /// Set once in the constructor to the primary screen width, capped at 1420.
        /// </summary>
        static double app_min_width;           // property
        public double App_min_width
        {
            get { return app_min_width; }
            set { app_min_width = value; On_property_changed("App_min_width"); }   // need to notifies
        }

        string background_image_path;      
        public string Background_image_path       // property
        {
            get { return background_image_path; }
            set { background_image_path = value; if (value != null) On_property_changed("Background_image_path"); }   // need to notifies
        }
        
        /// <summary>
        /// The getter derives the shown opacity from the stored base and the slider, each slider
        /// step taking off 0.1. With the base of 1.0 set in the constructor and
        /// Slider_opacity_value at 3, the view gets 1.0 - 0.3 = 0.7; at 0 it gets the base
        /// unchanged.
        /// </summary>
        static double main_background_opacity;
        public double Main_background_opacity       // property
        {
            get { return main_background_opacity - (Slider_opacity_value / 10d); }
            set { main_background_opacity = value; On_property_changed("Main_background_opacity"); }   // need to notifies
        }

        static int slider_opacity_value;
        public int Slider_opacity_value       // property
        {
            get { return slider_opacity_value; }
            // The change notice names Main_background_opacity, whose getter reads this value, so
            // moving the slider refreshes the background opacity.
            set { slider_opacity_value = value; On_property_changed("Main_background_opacity"); }   // need to notifies
        }

        string connected_Robot_image_path;      
        public string Connected_Robot_image_path       // property
        {
            get { return connected_Robot_image_path; }
            set {connected_Robot_image_path =  value; if (value != null) On_property_changed("Connected_Robot_image_path");}   // need to notifies
        }

        List<string> selected_system_view_part;
        public List<string> Selected_system_view_part       // property
        {
            get { return selected_system_view_part; }
            // A null value is dropped entirely: the old list stays and no change is raised.
            set { if (value != null) { selected_system_view_part = value; On_property_changed("Selected_system_view_part"); } }   // need to notifies
        }

        static int user_notifications;
        /// <summary>
        /// Count of unseen notifications; Notification_image and Clear_notification reset it to 0.
        /// </summary>
        public int User_notifications       // property
        {
            get { return user_notifications; }
            set { user_notifications = value; On_property_changed("User_notifications"); }   // need to notifies
        }

        static string notification_messages;
        public string Notification_messages       // property
        {
            get { return notification_messages; }
            set { notification_messages = value; On_property_changed("Notification_messages"); }   // need to notifies
        }

        static string notification_timestamp;
        public string Notification_timestamp       // property
        {
            get { return notification_timestamp; }
            set { notification_timestamp = value; On_property_changed("Notification_timestamp"); }   // need to notifies
        }

        static string notification_command_message;
        public string Notification_command_message       // property
        {
            get { return notification_command_message; }
            set { notification_command_message = value; On_property_changed("Notification_command_message"); }   // need to notifies
        }

        static string test_connection_messages;
        public string Test_connection_messages       // property
        {
            get { return test_connection_messages; }
            set { test_connection_messages = value; On_property_changed("Test_connection_messages"); }   // need to notifies
        }

        static string get_settings_messages;
        public string Get_settings_messages       // property
        {
            get { return get_settings_messages; }
            set { get_settings_messages = value; On_property_changed("Get_settings_messages"); }   // need to notifies
        }

        static bool developer_debug_flyout;
        /// <summary>
        /// Toggled by Open_developer_debug; it is a plain open or closed flag for the developer
        /// debug flyout.
        /// </summary>
        public bool Developer_debug_flyout       // property
        {
            get { return developer_debug_flyout; }
            set { developer_debug_flyout = value; On_property_changed("Developer_debug_flyout"); }   // need to notifies
        }

        static string developer_debug_data;
        public string Developer_debug_data       // property
        {
            get { return developer_debug_data; }
            set { developer_debug_data = value; On_property_changed("Developer_debug_data"); }   // need to notifies
        }

        static string system_view_collapse_all_content;
        /// <summary>
        /// Its text is also the toggle state read by System_view_collapse_all: "Collapse all" means
        /// the next click collapses, and any other text means the next click expands.
        /// </summary>
        public string System_view_collapse_all_content       // property
        {
            get { return system_view_collapse_all_content; }
            set { system_view_collapse_all_content = value; On_property_changed("System_view_collapse_all_content"); }   // need to notifies
        }

        /// <summary>
        /// A plain static flag with no change notice. The constructor forces it false, and
        /// Developer_debud_start_stop sets it from the command parameter.
        /// </summary>
        static bool Write_data_to_developer_debug;

        /// <summary>
        /// This and the two flags below are set from the server by
        /// Handle_debug_window_configuration_event. They are flipped by the matching *_changed
        /// commands, which also send the new value to Manager.
        /// </summary>
        static bool enable_debug_excel_file;
        public bool Enable_debug_excel_file                                             // User 
        {
            get { return enable_debug_excel_file; }
            set { enable_debug_excel_file = value; On_property_changed("Enable_debug_excel_file"); }
        }

        static bool debug_auto_start_enable;
        public bool Debug_auto_start_enable                                             // Robot 
        {
            get { return debug_auto_start_enable; }
            set { debug_auto_start_enable = value; On_property_changed("Debug_auto_start_enable"); }
        }

        static bool robot_sleep_mode_enable;
        public bool Robot_sleep_mode_enable                                             // Robot 
        {
            get { return robot_sleep_mode_enable; }
            set { robot_sleep_mode_enable = value; On_property_changed("Robot_sleep_mode_enable"); }
        }

        /// <summary>
        /// Together these two flags track one Get settings request. Get_settings_image sets
        /// Recive_setting_process and clears Eeprom_string_recived.
        /// Handle_eeprom_string_response_event sets Eeprom_string_recived when all strings came
        /// back. Handle_Eeprom_parameters_response_event announces success only when both are true
        /// and then clears Recive_setting_process.
        /// </summary>
        static bool Eeprom_string_recived;
        static bool Recive_setting_process;

        #endregion

        #region Const

        #endregion

        #region Members

        /// <summary>
        /// difine a locker an empty object that use to lock and unlock the main main thread for singleton 
        /// 'static objLock = new Object(); ' ----> this is a static var that can lockes a 'normal' application but can't lockes a web application 
        /// </summary>
        static readonly object lockObj = new object();                                            // Singleton ---> lockes the application for one main thread

        #endregion

        #region Singleton

        /// <summary>
        /// chack is instance of this class exist, if not so the function create a new instance
        /// </summary>
        /// <returns>  a new instance </returns>
        /// 'lock' is used to lock the instance (offen used to multithreded programms, the next thread that come in wiil be secghem block). could be several way to acsess, purpose for singltones this is most simple way 
        /// ---------'static instance = new MainViewModel();' ------> this is an 'eager way' if you all time need a class and you don't know when, if you never use also it will be created as a singlton, another way 'lazy way' (public static MainWindowViewModel Instance {get { if (instance == null) instance = new MainWindowViewModel(); return instance; }}) 
        /// ---------You can also use 'volatile'
        /// the gool: once and instance is created don't create it again until app retarted  
        ///  !lockObj is better to use becuse several thread can access lockObj (it is object type). to be able work with multithreads use lockObj instead od MainWindowViewModel.Instance
        ///  second condition is that in checke if instance not created for the ewent that it creat for and that another thene call to accsess instant that was locked
        ///  the check 'if (instance == null)' in twice is becouise if you lock and instance is existed it dose not mater subsequent accesses will need to blocked benifit is that this will avoid SLOW LOCK (in second check no one else will creat insance and most of case instance exsisted. so suddenty all will need to locked by first if)
        public static MainWindowViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // lockObj is private and static, so every thread that finds no instance waits
                    // on the same object, and construction finishes before the lock is released.
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new MainWindowViewModel();
                        }
                    }
                }

                // After the first creation both null checks fail, so later reads return the stored
                // reference without taking the lock.
                return instance;                                                                // '=' usues for asssigment           
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// init the params after appication started
        /// </summary>
        public MainWindowViewModel()
        {
            // Runs before the event subscription and the assignments below, so anything it sets is
            // in place before server events can reach Process_event_core.
            Init_params();
            /// added delegate to the eventhandler in the server project
            Publisher.Instance.Raise_custom_event += Process_event_core;

            /// commands binding: need to be created before the next commands
            Close_com_port_command = new RelayCommand<bool>(Close_com_port);
            // Each command holds a reference to its handler from here on; replacing a command
            // property after construction would need a change notice that these auto-properties do
            // not raise.
            Combo_box_selection_changed_command = new RelayCommand<object>(Combo_box_selection_changed);
            Expender_expanded_command = new RelayCommand<bool>(Expender_expanded);
            Open_flyouts_command = new RelayCommand<object>(Open_flyouts);
            Combo_box_selected_command = new RelayCommand(Combo_box_selected);
            Notification_image_command = new RelayCommand(Notification_image);
            Get_settings_image_command = new RelayCommand(Get_settings_image);
            Open_developer_debug_command = new RelayCommand(Open_developer_debug);
            Developer_debud_Clear_command = new RelayCommand(Developer_debud_Clear);
            Developer_debud_start_stop_command = new RelayCommand<bool>(Developer_debud_start_stop);
            Main_window_height_changed_command = new RelayCommand<double>(Main_window_height_changed);
            Main_window_width_changed_command = new RelayCommand<double>(Main_window_width_changed);
            Company_settings_command = new RelayCommand(Company_settings);
            System_view_collapse_all_command = new RelayCommand(System_view_collapse_all);
            Check_for_db_connection_command = new RelayCommand(Check_for_db_connection);
            // Unlike the other commands, this one is bound to another view model's method, read
            // from TabControlViewModel.Instance during construction.
            Drop_command = new RelayCommand<object>(TabControlViewModel.Instance.DropTarget_Drop);
            Close_test_connection_command = new RelayCommand(Close_test_connection);
            Close_Get_settings_command = new RelayCommand(Close_Get_settings);
            Close_Notifications_command = new RelayCommand(Close_Notifications);
            Remote_control_open_command = new RelayCommand(Remote_control_open);
            Remote_control_Key_binding_command = new RelayCommand<KeyEventArgs>(Remote_control_Key_binding);
            Notification_select_command = new RelayCommand<string>(Notification_select);
            Clear_notification_command = new RelayCommand(Clear_notification);
            Change_wait_for_robot_connected_command = new RelayCommand<string>(Change_wait_for_robot_connected);
            Excel_file_enable_changed_command = new RelayCommand(Excel_file_enable_changed);
            Close_app_command = new RelayCommand(Close_app);
            Debug_auto_start_enable_changed_command = new RelayCommand(Debug_auto_start_enable_changed);
            Robot_sleep_mode_enable_changed_command = new RelayCommand(Robot_sleep_mode_enable_changed);
            Selected_language_changed_command = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(Selected_language_changed);
            Connection_type_changed_command = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(Connection_type_changed);

            // Notifications binding
            Notifications = new ObservableCollection<GuiVariables.NotificationType>();
            // The single empty entry is the one Handle_server_properties_event later fills in as
            // Notifications[0].
            Notifications.Add(new GuiVariables.NotificationType());
            
            /// Stops the debug in the starkup because the main win mus willd NEED it for the not create new var befor opening of the remote control, 
            Write_data_to_developer_debug = false;

            // With None selected, Expender_expanded will not turn telemetry on until a system view
            // part is chosen.
            Selected_system_view = GuiVariables.SystemViewParts.None;

            Shown_dialogs = new List<string>();

            Background_image_path = "/Pictures/Zalvefen background 2.jpg";            
            Background_image_path = "/Pictures/Zalvefen background 3.jpg";
            // The slider is 0 at startup, so the background starts at the full base opacity of
            // 1.0.
            Main_background_opacity = 1.0;

            Ports_name = new ObservableCollection<string>();
            // Filled below from the ConnectionType enum; the port list is replaced again further
            // down.
            Connection_types = new ObservableCollection<GlobalVariables.ConnectionType>();
            
            // Sets fonts, borders, colours, the dealer details and the shared dialog before the
            // screen-dependent sizes below.
            Handle_application_design();
            
            // Both screen values are kept for MetroWindow_SizeChanged, which uses them when the
            // window is maximized or restored.
            Screen_resolution_Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Screen_resolution_Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            // Get dpi
            var control_panel_key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Control Panel", true);
            // The registry key is opened with write access and closed once read. The value read
            // here is not used later in this method.
            var dpi = control_panel_key.GetValue("DpiValue");   // (0 = 100% , 1 = 125%")
            control_panel_key.Dispose();

            // Caps the minimum height at 840 units: a primary screen 1080 units high gives 840,
            // and one 768 high gives 768, so the minimum never exceeds the screen.
            if (System.Windows.SystemParameters.PrimaryScreenHeight > 840) App_min_height = 840;
            else App_min_height = System.Windows.SystemParameters.PrimaryScreenHeight;

            /// modify the debug window height max
            DebugWindowViewModel.Instance.Debug_window_max_height = App_min_height;

            // Same cap for width: a 1920-wide screen gives 1420, and a 1366-wide screen gives
            // 1366.
            if (System.Windows.SystemParameters.PrimaryScreenWidth > 1420) App_min_width = 1420;
            else App_min_width = System.Windows.SystemParameters.PrimaryScreenWidth;

            // This text also starts System_view_collapse_all in its collapse state.
            System_view_collapse_all_content = "Collapse all";

            // The connection type saved for the robot is read first, because both the device
            // registration below and the final Find_robot call use it.
            Selected_connection_type = Manager.Get_connection_type(GlobalVariables.DeviceType.Robot);
            Connected_Robot_image_path = "/Robot Connection icon/No Connection Icon.png";
            Manager.Add_new_device(GlobalVariables.DeviceType.Robot, Selected_connection_type, GlobalVariables.RobotType.RS);

            System_view_flyout_is_open = false;
            Remote_control_flyout_is_open = false;
            
            /// flayouts are collapse
            Handle_flyouts(FlyoutType.Notification, false);
            // Closing all three in turn leaves every flyout flag false and every flyout visibility
            // Collapsed.
            Handle_flyouts(FlyoutType.Test_connection, false);
            Handle_flyouts(FlyoutType.Get_settings, false);

            // Every ConnectionType value except None and SocketTCP is offered in the selector, in
            // enum order.
            foreach (GlobalVariables.ConnectionType communication_type in Enum.GetValues(typeof(GlobalVariables.ConnectionType)))
            {
                if ( (communication_type != GlobalVariables.ConnectionType.None) && (communication_type != GlobalVariables.ConnectionType.SocketTCP) )
                    Connection_types.Add(communication_type);
            }
            
            ///  get the COMs 
            Ports_name = new ObservableCollection<string> { "Auto" };
            // Ports_name now holds only "Auto"; Update_port_list only asks Manager for the ports
            // and adds nothing here.
            Update_port_list();

            /// binding list
            Selected_system_view_part = new List<string>();
            // One entry per SystemViewParts value, None included, each as its enum name.
            foreach (GuiVariables.SystemViewParts system_view_part in Enum.GetValues(typeof(GuiVariables.SystemViewParts)))
            {
                Selected_system_view_part.Add(system_view_part.ToString());
            }

            All_languages = new Dictionary<string, string>();
            
            // Each language name maps to a flag image path; a name X gives "/Icons/Flag/X
            // Flag.png".
            foreach (var item in Enum.GetNames(typeof(GlobalVariables.LanguagesType)))
            {
                All_languages.Add(item, "/Icons/Flag/" + item + " Flag.png");
            }
            // First throws if no key matches, which holds here because both the keys and
            // GlobalVariables.Selected_language come from the same LanguagesType enum.
            Selected_languages = All_languages.Where(language => language.Key == GlobalVariables.Selected_language.ToString()).First();
            


            App_version = "Zalvefen V";
            // The user type comes from the entry assembly, the one the process started from, while
            // Client_up below sends the executing assembly's simple name.
            var full_dll_name = Assembly.GetEntryAssembly().GetName().ToString();

            // The assembly name is the text before the first comma of the full name, in upper
            // case. For example, "Zalvefen.Beta, Version=…" becomes "ZALVEFEN.BETA", which
            // selects Beta.
            string dll_name = full_dll_name.Split(',')[0].ToUpper();
            
            // DEV is tested before BETA, so a name containing both gives the dev user type.
            if (dll_name.Contains("DEV") || dll_name.Contains("PRIVIDOR"))
            {
                Set_user_type(GlobalVariables.UserType.Dev);
                App_logo_type = "(dev)";
            }
            else if (dll_name.Contains("BETA"))
            {
                Set_user_type(GlobalVariables.UserType.Beta);
                App_logo_type = "(beta)";
            }
            else
            {
                // The production type leaves App_logo_type unset, so no suffix is shown next to
                // the version.
                Set_user_type(GlobalVariables.UserType.Prod);
            }

            Debug_mode_Visibility = Visibility.Collapsed;
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                App_version = App_version + System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            }
            else
            {
                App_version = App_version + "Debug";
                Debug_mode_Visibility = Visibility.Visible;
            }
            
            // to server
            Manager.Client_up(GlobalVariables.ProjectType.ZalvefenApp, Assembly.GetExecutingAssembly().GetName().Name, App_version);
            // Runs last, after the robot device is registered and the client is announced with the
            // finished version text.
            Manager.Find_robot(true, Selected_port, Selected_connection_type);
        }

        /// <summary>
        /// handle a some basic UI core application for the client
        /// </summary>
        private void Handle_application_design()
        {
            // The font, size and border values here are the defaults every bound control starts
            // with.
            Text_boxes_font_family = GuiVariables.DEFAULT_TEXTBOX_FONT_FAMILY;
            Label_font_family = GuiVariables.DEFAULT_LABEL_FONT_FAMILY;
            Button_font_family = GuiVariables.DEFAULT_BUTTON_FONT_FAMILY;
            Text_block_font_family = GuiVariables.DEFAULT_TEXTBLOCK_FONT_FAMILY;

            Text_boxes_font_size = GuiVariables.TEXT_BOXES_DEFAULT_FONT_SIZE;
            Text_block_font_size = GuiVariables.TEXT_BLOCK_DEFAULT_FONT_SIZE;
            Label_font_size = GuiVariables.LABEL_DEFAULT_FONT_SIZE;
            // The button font size is a fixed 14 rather than a GuiVariables default.
            Botton_font_size = 14.0;

            Border_corner_radios = GuiVariables.BORDER_DEFAUT_CORNER_RADIUS;
            Border_thickness = GuiVariables.BORDER_DEFAUT_THICKNESS;
            Border_brush = GuiVariables.BORDER_DEFAUT_BRUSH;

            /// robot parameters defualt
            Robot_changed = false;
            // Starting from Unknown makes the first known robot reported by a
            // ConnectedRobotChangeEvent count as a change, so its connection colour is set.
            Last_connected_robot_type = GlobalVariables.RobotType.Unknown;
            
            Ftp_Connection_background = "#FF878787";
            All_settings_recived_background = "#FF878787";
            Progress_present = 0;
            // Slider at 0 means Main_background_opacity returns its base value unchanged.
            Slider_opacity_value = 0;
            // Manager.Get_dealer_info is called once for each of the three dealer fields, and the
            // name and state gain the "Company: " and "State: " prefixes.
            Dealer_info_logo_image_path = Manager.Get_dealer_info().Logo_image_path;
            Dealer_info_company_name = "Company: " + Manager.Get_dealer_info().Company_name;
            Dealer_info_company_state = "State: " + Manager.Get_dealer_info().State;
            Is_debug_window_popup_enable = false;

            /// load the notification collection
            Notification_messages = String.Empty;

            /// launches the dialog controle
            CustomDialog custom_dialog = new CustomDialog();
            custom_dialog.Content = new CustomDialogUserControl();
            // The one dialog created here is stored on ViewModelBase, where the shared
            // message-dialog helpers can reach it.
            ViewModelBase.CustomDialog = custom_dialog;

            start_up_stopwatch = new Stopwatch();

        }

        #region event controle

        
        /// <summary>
        /// Handle server event occured 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="event_to_process"></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Each event is matched by its runtime type; the first test that matches hands it to
            // its handler and returns, and an event of any other type is ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
                return;
            }
            if (event_to_process is EepromParametersResponseEvent)
            {
                Handle_Eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
                return;
            }
            if (event_to_process is ServerPropertiesEvent)
            {
                Handle_server_properties_event(event_to_process as ServerPropertiesEvent);
                return;
            }
            if (event_to_process is UserNotificationEvent)
            {
                Handle_user_notification_event(event_to_process as UserNotificationEvent);
                return;
            }
            if (event_to_process is ServerSettingEvent)
            {
                Handle_server_setting_event(event_to_process as ServerSettingEvent);
                return;
            }
            if (event_to_process is EepromStringResponseEvent)
            {
                Handle_eeprom_string_response_event(event_to_process as EepromStringResponseEvent);
                return;
            }
            if (event_to_process is DebugWindowConfigurationEvent)
            {
                Handle_debug_window_configuration_event(event_to_process as DebugWindowConfigurationEvent);
                return;
            }
            if (event_to_process is CalibrationStateEvent)
            {
                Handle_calibration_state_event(event_to_process as CalibrationStateEvent);
                return;
            }
            if (event_to_process is SelectedLanguageChangedEvent)
            {
                Handle_selected_language_changed_event(event_to_process as SelectedLanguageChangedEvent);
                return;
            }
        }

        private async void Handle_selected_language_changed_event(SelectedLanguageChangedEvent selected_language_changed_event)
        {
            // Closes the open message dialog, waits 500 ms, then shows the restart notice with an
            // Ok button.
            await Close_message_dialog("Handle_selected_language_changed_event", 1014);
            await Task.Delay(500);
            // Open the message dialog
            await Open_message_dialog(GuiVariables.DialogType.Ok,
                                      "New language",
                                      "Please restart the application for the applied changes to take effect.",
                                      null,
                                      null,
                                      GlobalVariables.DialogsUserButton.Ok,
                                      GlobalVariables.DialogsUserButton.Cancel,
                                      GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE,
                                      GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE,
                                      null,
                                      false);
        }


        
        /// <summary>
        /// Handle all calibrations that exist.
        /// </summary>
        private void Handle_calibration_state_event(CalibrationStateEvent calibration_state_event)
        {
            try
            {
                // The states are stored first, and each button's Tag is then updated on the UI
                // thread because the buttons are WPF elements.
                Calibrations_state = calibration_state_event.Calibrations_state;
                List<System.Windows.Controls.Button> buttons = new List<System.Windows.Controls.Button>();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (System.Windows.Controls.Button button in RobotDefaultsViewModel.Instance.Diagnostic_calibrations_buttons)
                    {
                        // Each button's Tag is a List<object>: item 2 holds the calibration id and
                        // item 3 holds the state marker written below.
                        int indication_id = (int)((button.Tag as List<object>)[2]);
                        if (calibration_state_event.Calibrations_state.Keys.Contains(indication_id))
                        {
                            // A true state writes 1 and a false state writes 2. For states {5:
                            // true}, a button whose Tag item 2 is 5 gets item 3 set to 1. Buttons
                            // whose id is not listed keep their old marker.
                            var value = calibration_state_event.Calibrations_state.Where(indication => indication.Key == indication_id).First();
                            (button.Tag as List<object>)[3] = value.Value ? 1 : 2;
                        }
                        buttons.Add(button);
                    }
                    // Assigning a new collection, rather than editing the old one, makes the view
                    // rebuild the buttons with their changed Tags.
                    RobotDefaultsViewModel.Instance.Diagnostic_calibrations_buttons = new ObservableCollection<System.Windows.Controls.Button>(buttons);
                });
            }
            catch (Exception)
            {
            }
        }
        
        
        
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            /// get the selected com
            var selected_port_t = Manager.Get_com_setting();
            // Robot_changed compares this event's type with the previous one. RS after Unknown
            // sets it true, and RS after RS sets it false.
            Connected_robot_type = selected_robot_change_event.Robot_type;
            if (Last_connected_robot_type != Connected_robot_type) Robot_changed = true;
            else Robot_changed = false;

            switch (selected_robot_change_event.Robot_type)
            {
                // A disconnect is the only case that clears Robot_connected and resets the icon
                // and connection colour.
                case GlobalVariables.RobotType.Unknown:
                    Robot_connected = false;
                    Connected_Robot_image_path = "/Robot Connection icon/No Connection Icon.png";
                    Robot_connection_background = GuiVariables.DEFAULT_ROBOT_DISCONNECTED_COLOR;
                    break;

                // Known robot types only change the icon here; Robot_connected and the connection
                // colour are set below.
                case GlobalVariables.RobotType.RX:
                    Connected_Robot_image_path = "/Robot Connection icon/RX icon button.png";
                    break;

                case GlobalVariables.RobotType.RC:
                    Connected_Robot_image_path = "/Robot Connection icon/RC icon button.png";
                    break;

                case GlobalVariables.RobotType.RS:
                    Connected_Robot_image_path = "/Robot Connection icon/RS icon button.png";
                    break;

                case GlobalVariables.RobotType.RK:
                    Connected_Robot_image_path = "/Robot Connection icon/RK icon button.png";
                    break;

            }
            // Remembered so the next event can tell whether the robot type changed.
            Last_connected_robot_type = Connected_robot_type;

            if (Connected_robot_type != GlobalVariables.RobotType.Unknown)
            {
                // The port read from Manager.Get_com_setting is copied to the view only while a
                // robot is connected.
                Selected_port = selected_port_t;
                /// change the color of the notification for the user
                Robot_connected = true;
                // The connection colour is recomputed only when the robot type differs from the
                // last event. Telemetry below starts only if the Information page's System view
                // tab is showing.
                if (Robot_changed) {
                    // set the color of the robot connection for image
                    if (selected_robot_change_event.Communication_type == GlobalVariables.ConnectionType.USB_Serial || selected_robot_change_event.Communication_type == GlobalVariables.ConnectionType.OffLine)
                    {
                        Robot_connection_background = GuiVariables.DEFAULT_CONNECTED_COLOR;
                    }
                    else if (selected_robot_change_event.Communication_type == GlobalVariables.ConnectionType.BLE)
                    {
                        Robot_connection_background = GuiVariables.DEFAULT_DEVICE_ENABLE_COLOR;
                    }
                    else
                        Robot_connection_background = GuiVariables.DEFAULT_REMOTE_CONNECTION_COLOR;
                }
                /// start the telemetry in the program
                if (TabControlViewModel.Instance.Main_tab_control_index == GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX &&
                    TabControlViewModel.Instance.Information_tab_control_index == GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX)
                    Manager.Robot_enable_telemetry(true);
            }
        }


        private void Handle_Eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameters_response_event)
        {
            // A new request resets the indicator to its neutral colour before any result arrives.
            if (eeprom_parameters_response_event.Get_settings_init)
            {
                All_settings_recived_background = "#FF878787";
            }
            else if (eeprom_parameters_response_event.All_params_requested)
            {
                // if robot_recived_all settings then are green else are red
                if (eeprom_parameters_response_event.All_params_returned != null)
                {
                    // Dispatcher.Invoke waits for the lambda, so Recive_setting_process is still
                    // set while it decides which notification to add.
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        string time_stamp = DateTime.Now.ToString("HH:mm");
                        if ((bool)eeprom_parameters_response_event.All_params_returned)
                        {
                            All_settings_recived_background = "#FF008F4A";
                            // Success is announced only if this event came during a Get settings
                            // request and the EEPROM strings had already arrived; a request whose
                            // strings have not arrived shows the colour but adds no notification.
                            if(Recive_setting_process && Eeprom_string_recived)
                                Notifications.Add(new GuiVariables.NotificationType { Message = "Get settings success.",Time_stamp = time_stamp ,Command = String.Empty});
                        }
                        else
                        {
                            All_settings_recived_background = "#FFB40012";
                            // Failure is announced for any event that arrives during a Get
                            // settings request, whether or not the strings arrived.
                            if(Recive_setting_process)
                                Notifications.Add(new GuiVariables.NotificationType { Message = "Get settings fail.", Time_stamp = time_stamp , Command = String.Empty });

                        }

                    });
                    // Ends the Get settings request, so later parameter events change only the
                    // indicator colour.
                    Recive_setting_process = false;
                }
            }
        }


        /// <summary>
        /// Handles the dealer profile echo response event
        /// </summary>
        private void Handle_server_properties_event(ServerPropertiesEvent server_properties_event)
        {
            // A null message leaves the previous test connection text in place.
            if(server_properties_event.Test_connection_messages != null) Test_connection_messages = server_properties_event.Test_connection_messages; 
            if (server_properties_event.Download_files != null)
            {
                // The animation flag is written only when the event's value differs from it, which
                // avoids a change notice on every repeat.
                if ((bool)server_properties_event.Download_files != Ftp_Connection_animation) Ftp_Connection_animation = (bool)server_properties_event.Download_files;
                if (Ftp_Connection_animation)
                {
                    // A null file count becomes an empty string, so Notifications[0].Command is
                    // cleared.
                    var files_count = server_properties_event.Download_files_count != null ? server_properties_event.Download_files_count.ToString() : string.Empty;

                    /// start / update the Notification
                    if (Notifications.Count == 0)
                    {
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            Notifications.Add(new GuiVariables.NotificationType());
                        });
                    }
                    // Notifications[0] is rewritten in place: "DB Update" for a table update, or
                    // "Downloading new files" with the file count as its command text.
                    if (server_properties_event.Is_table_update)
                        Notifications[0].Message = "DB Update";
                    else
                    {
                        Notifications[0].Message = "Downloading new files";
                        Notifications[0].Command = files_count;
                    }




                    Ftp_Connection_background = "#FF297DB8"; //blew
                }
            }

            if (server_properties_event.Remote_server_connection != null)
            {                
                // The order sets the colour: a live remote connection is checked first, then
                // work-offline mode, and anything else gets the disconnected colour.
                if ((bool)server_properties_event.Remote_server_connection) Ftp_Connection_background = GuiVariables.DEFAULT_CONNECTED_COLOR; // green
                else  if (server_properties_event.Work_offline) Ftp_Connection_background = "#FF4D4D4D"; // orange
                else Ftp_Connection_background = GuiVariables.DEFAULT_DISCONNECTED_COLOR; // red
                /// add the message of Ftp blink for the Notification
                if(server_properties_event.Message != string.Empty)
                {
                    // A non-empty server message goes into slot 0; an empty list gets a new entry
                    // on the UI thread instead.
                    if (Notifications.Count == 0)
                        Application.Current.Dispatcher.Invoke(() => Notifications.Add(new GuiVariables.NotificationType {  Message = server_properties_event.Message }));
                    else
                        Notifications[0].Message = server_properties_event.Message ;
                }
                /// clear the Notification                    
                else if (Notifications.Count > 0 && Notifications[0].Message != null && (Notifications[0].Message == "DB Update" || Notifications[0].Message.Contains("Downloading new files")))
                {
                    // With no message, slot 0 is removed only while it still holds the download or
                    // table-update text set above.
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        Notifications.RemoveAt(0);
                    });                        
                }
            }
        }


        /// <summary>
        /// Handles the User notification event
        /// </summary>
        private void Handle_user_notification_event(UserNotificationEvent user_notification_event)
        {
            // Runs on the UI thread because the collection is bound to the view.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                // Clearing replaces the collection, which raises Notifications, and puts back the
                // empty entry at index 0.
                if (user_notification_event.Clear)
                {
                    Notifications = new ObservableCollection<GuiVariables.NotificationType>();
                    Notifications.Add(new GuiVariables.NotificationType());
                }
                else
                {
                    string time_stamp = DateTime.Now.ToString("HH:mm");
                    // One event can add up to four entries, one for each non-empty field, all with
                    // the same HH:mm time stamp.
                    if (user_notification_event.Notification_command_message  != String.Empty || user_notification_event.Notification_message    != String.Empty)
                    {
                        Notifications.Add(new GuiVariables.NotificationType { Message = user_notification_event.Notification_message, Time_stamp = time_stamp , Command = user_notification_event.Notification_command_message });
                    }
                    // The robot fields get fixed prefixes, so "overheat" as a stop reason shows as
                    // "Stop reason: overheat".
                    if (user_notification_event.Robot_message != string.Empty)
                    {
                        Notifications.Add(new GuiVariables.NotificationType { Message = "Robot message: " + user_notification_event.Robot_message ,Time_stamp = time_stamp, Command = String.Empty });
                    }
                    if (user_notification_event.Robot_stop_reson != string.Empty)
                    {
                        Notifications.Add(new GuiVariables.NotificationType { Message = "Stop reason: " + user_notification_event.Robot_stop_reson,Time_stamp = time_stamp , Command = String.Empty });
                    }
                    if (user_notification_event.Robot_system_failure != string.Empty)
                    {
                        Notifications.Add(new GuiVariables.NotificationType { Message = "System failure: " + user_notification_event.Robot_system_failure,Time_stamp = time_stamp , Command = String.Empty});
                    }
                }
            });
        }


        private void Handle_debug_window_configuration_event(DebugWindowConfigurationEvent debug_window_configuration_event)
        {
            // Only the bound properties change here; unlike the toggle commands further down,
            // nothing is sent back to Manager.
            Enable_debug_excel_file = debug_window_configuration_event.Enable_excel_file;
            Debug_auto_start_enable = debug_window_configuration_event.Debug_auto_start_enable;
            Robot_sleep_mode_enable = debug_window_configuration_event.Robot_sleep_mode_enable;
        }


        public void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Window.DragMove throws when the left mouse button is not down, and the empty catch
            // absorbs that. Presses inside the tab control do not move the window.
            try
            {
                /// dont mived after when drugged with mouse on the list of the ftp
                if (e.Source as TabControlUserControl == null) (sender as Window).DragMove();
            }
            catch { }
        }

        public void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both actual sizes are stored on every change, whatever the window state.
            Main_window_actual_height = (sender as Window).ActualHeight;
            Main_window_actual_width = (sender as Window).ActualWidth;

            e.Handled = true;

            switch (((Window)sender).WindowState)
            {
                case WindowState.Minimized:
                    // A minimized window takes away the slider's extra size.
                    Slider_size_added_value = 0;
                    break;
                case WindowState.Maximized:
                    // Maximized: the debug window may be as tall as the screen but never less than
                    // App_min_height, so a 1080 screen with 840 gives 1080.
                    DebugWindowViewModel.Instance.Debug_window_max_height = Math.Max(Screen_resolution_Height, App_min_height);
                    // The extra slider size comes from the free width beside the system view, in
                    // steps of 23 units. A 1920-wide screen with an 800-wide system view gives
                    // (1920 - 800 - 50) = 1070, and 1070 / 23 gives 46.
                    Slider_size_added_value = (int)(Screen_resolution_Width - System_view_actual_width - 50) / 23;
                    break;
                case WindowState.Normal:
                    // Restored: the height allowance is 50 units less than the screen, so 1080
                    // gives 1030, which still exceeds the 840 minimum.
                    DebugWindowViewModel.Instance.Debug_window_max_height = Math.Max(Screen_resolution_Height - 50, App_min_height);
                    // The extra slider size is reset only when the window comes back from a size
                    // as wide as the screen; other restores keep it.
                    if (e.PreviousSize.Width == Screen_resolution_Width) Slider_size_added_value = 0;
                    break;
            }
        }



        /// <summary>
        /// Handles the server settings Echo if one of the connection types in settings has been changed on the server
        /// </summary>
        /// <param name="server_setting_event"></param>
        private void Handle_server_setting_event(ServerSettingEvent server_setting_event)
        {            
            // A null connection type keeps the current selection, and that selection decides which
            // port list below is used.
            if (server_setting_event.Connection_type != null)
            {
                Selected_connection_type = (GlobalVariables.ConnectionType)server_setting_event.Connection_type;
            }

            // BLE device names replace the list without an "Auto" entry, and the selected port is
            // left as it was.
            if (Selected_connection_type == GlobalVariables.ConnectionType.BLE && server_setting_event.Ble_devices != null)
            {
                Ports_name = new ObservableCollection<string>();
                foreach (string Port in server_setting_event.Ble_devices)
                {
                    Ports_name.Add(Port);
                }
            }
            else if (Selected_connection_type != GlobalVariables.ConnectionType.BLE && server_setting_event.Server_com_ports != null)
            {
                // For other connection types "Auto" is always first, and the selection is reset to
                // it after every refill.
                Ports_name = new ObservableCollection<string> { "Auto" };
                foreach (string Port in server_setting_event.Server_com_ports)
                {
                    Ports_name.Add(Port);
                }
                Selected_port = Ports_name[0];
            }
        }

        /// <summary>
        /// Handles the eeprom string response event, chack for if all setting are green
        /// </summary>
        /// <param name="eeprom_string_response_event"></param>
        public void Handle_eeprom_string_response_event(EepromStringResponseEvent eeprom_string_response_event)
        {
            // Strings that arrive outside a Get settings request are ignored.
            if (Recive_setting_process)
            {
                // All strings back marks this half of the request done; the parameter response
                // event decides which notification to show.
                if (eeprom_string_response_event.All_strings_returned)
                    Eeprom_string_recived = true;
                else
                {
                    // An incomplete string set adds a failure entry at once, and
                    // Recive_setting_process stays set until the parameter response arrives.
                    Application.Current.Dispatcher.Invoke(async () =>
                    {
                        string time_stamp = DateTime.Now.ToString("HH:mm");
                        Notifications.Add(new GuiVariables.NotificationType { Message = "Get settings fail.", Time_stamp = time_stamp, Command = String.Empty });
                    });
                }                
            }
        }

        /// <summary>
        /// change the company logo
        /// </summary>
        private void Company_settings()
        {
            Microsoft.Win32.OpenFileDialog file_explorer = new Microsoft.Win32.OpenFileDialog();
            // A cancelled dialog keeps the current logo.
            if (file_explorer.ShowDialog() != true) return;
            // The chosen path is stored through Manager and read back, so the view shows what the
            // manager holds rather than the raw file name.
            Manager.Set_dealer_info(GlobalVariables.DealerDetails.Logo_image_path, file_explorer.FileName);
            Dealer_info_logo_image_path = Manager.Get_dealer_info().Logo_image_path;
        }

        /// <summary>
        /// Collapse every widget in the system View
        /// </summary>
        private void System_view_collapse_all()
        {
            // The button text doubles as the state. Collapsing gives every system view panel the
            // minimum height and changes the text, so the next click expands them.
            if (System_view_collapse_all_content == "Collapse all")
            {
                System_view_collapse_all_content = "Expend all";
                AccelerometerViewViewModel.Instance.Tilt_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                BatteryViewViewModel.Instance.Battery_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                BumperViewViewModel.Instance.Bumper_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                ButtonsViewViewModel.Instance.Buttons_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                ChargingViewViewModel.Instance.Charging_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                ConfigurationViewViewModel.Instance.Configuration_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                DriveViewViewModel.Instance.Drive_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                FrontWheelViewModel.Instance.Front_wheel_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                HandleViewViewModel.Instance.Handle_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                IrViewViewModel.Instance.Ir_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                MowViewViewModel.Instance.Mow_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                RainSensorViewModel.Instance.Rain_sensor_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                SystemSwitchViewModel.Instance.System_switch_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                TemperaturesViewViewModel.Instance.Temperatures_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                WireViewViewModel.Instance.Wire_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                LiftViewViewModel.Instance.Lift_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            }
            else
            {
              
                System_view_collapse_all_content = "Collapse all";
               
                    // "Auto" lets each panel size itself to its content again.
                    AccelerometerViewViewModel.Instance.Tilt_border_height = "Auto";                
                    BatteryViewViewModel.Instance.Battery_border_height = "Auto";
                    BumperViewViewModel.Instance.Bumper_border_height = "Auto";
                    ButtonsViewViewModel.Instance.Buttons_border_height = "Auto";
                    ChargingViewViewModel.Instance.Charging_border_height = "Auto";
                    ConfigurationViewViewModel.Instance.Configuration_border_height = "Auto";
                    DriveViewViewModel.Instance.Drive_border_height = "Auto";
                    FrontWheelViewModel.Instance.Front_wheel_border_height = "Auto";
                    HandleViewViewModel.Instance.Handle_border_height = "Auto";
                    IrViewViewModel.Instance.Ir_border_height = "Auto";
                    MowViewViewModel.Instance.Mow_border_height = "Auto";
                    RainSensorViewModel.Instance.Rain_sensor_border_height = "Auto";
                    SystemSwitchViewModel.Instance.System_switch_border_height = "Auto";
                    TemperaturesViewViewModel.Instance.Temperatures_border_height = "Auto";
                    WireViewViewModel.Instance.Wire_border_height = "Auto";
                    LiftViewViewModel.Instance.Lift_border_height = "Auto";
            }         
       
        }

        /// <summary>
        /// Called when main window height was changed
        /// </summary>
        private void Main_window_height_changed(double actual_height)
        {
            // Same value MetroWindow_SizeChanged stores; this path receives it through the bound
            // command.
            Main_window_actual_height = actual_height;
        }

        /// <summary>
        /// Called when main window width was changed
        /// </summary>
        private void Main_window_width_changed(double actual_widht)
        {
            Main_window_actual_width = actual_widht;
        }

        private void Developer_debud_start_stop (bool command_param)
        {
            // True lets developer debug data be written and false stops it; the flag is read
            // elsewhere and not here.
            Write_data_to_developer_debug = command_param;

        }

        private void Developer_debud_Clear()
        {
            Developer_debug_data = string.Empty;
        }

        private void Open_developer_debug()
        {
            // Each call flips the flyout, so the same command opens and closes it.
            Developer_debug_flyout = !Developer_debug_flyout;
        }

        private void Open_flyouts(object flyout_number)
        {
            switch (flyout_number)
            {
                // The parameter is matched as a string; any other value or type leaves every
                // flyout as it is.
                case string number when number == "1":
                    System_view_flyout_is_open = !System_view_flyout_is_open;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Update the port selection
        /// </summary>
        private void Close_com_port(bool is_checked)
        {
            Manager.Close_com_port(is_checked);
        }

        private void Combo_box_selection_changed(object selected_com)
        {
            // I use it for know when to sen to the logic that the usre change the combo box value ==  Has changed
            if (selected_com as string == Selected_port && Selected_port != null && Selected_port != string.Empty)
            {
                // The icon goes back to no connection until a ConnectedRobotChangeEvent reports
                // the robot found on the chosen port.
                Connected_Robot_image_path = "/Robot Connection icon/No Connection Icon.png";
                Manager.Find_robot(true, Selected_port, Selected_connection_type);
            }
        }

        /// <summary>
        /// Update the port selection
        /// </summary>
        private void Combo_box_selected()
        {
            // Called when the combo box drops down, so the port list is requested again each time.
            Update_port_list();
        }


        /// <summary>
        /// Update the Notification user part
        /// </summary>
        private void Notification_image()
        {
            // Opening the notifications counts them as seen; Handle_flyouts also closes the test
            // connection and Get settings flyouts.
            User_notifications = 0;
            Handle_flyouts(FlyoutType.Notification, true);
        }

        /// <summary>
        /// Request the settings from the robot
        /// </summary>
        private void Get_settings_image()
        {
            // The order matters: the flags must be set before Manager starts the request, because
            // the response events read them.
            Get_settings_messages = string.Empty;
            Eeprom_string_recived = false;
            Recive_setting_process = true;
            Manager.Robot_enable_get_settings();
        }       

        private void Expender_expanded(bool is_exspend)
        {
            // Telemetry stops when the panel collapses, unless the Information page's System
            // view tab is showing.
            if (!is_exspend && (TabControlViewModel.Instance.Main_tab_control_index != GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX || 
                                (TabControlViewModel.Instance.Information_tab_control_index != GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX &&
                                 TabControlViewModel.Instance.Main_tab_control_index == GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX)))
            {
                                /// Stop the telemetry becuse the app unfocused the information pages
                Manager.Robot_enable_telemetry(false);
            }
            // Expanding turns telemetry on only once a system view part has been chosen, since the
            // constructor starts with None.
            if (is_exspend && Selected_system_view != GuiVariables.SystemViewParts.None) Manager.Robot_enable_telemetry(true);
        }

        /// <summary>
        /// check if the network connection exists
        /// </summary>
        public async void Check_for_db_connection()
        {
            // The server colour is set to disconnected first, so it changes only when a
            // ServerPropertiesEvent reports the new state.
            Get_settings_messages = string.Empty;
            Ftp_Connection_background = GuiVariables.DEFAULT_DISCONNECTED_COLOR;
            // After a 300 ms pause the check is requested and the test connection flyout opens;
            // its text comes from Handle_server_properties_event.
            await Task.Delay(300);
            Manager.Check_network_connection();
            Handle_flyouts(FlyoutType.Test_connection, true);
        }

        /// <summary>
        /// Collapse test connection flyout
        /// </summary>
        private void Close_test_connection()
        {
            // Closing only hides this flyout; the other two keep their state.
            Handle_flyouts(FlyoutType.Test_connection, false);
        }
        /// <summary>
        /// Collapse Notifications flyout
        /// </summary>
        private void Close_Notifications()
        {
            Handle_flyouts(FlyoutType.Notification, false);
        }
        /// <summary>
        /// Collapse Get settings flyout
        /// </summary>
        private void Close_Get_settings()
        {
            Handle_flyouts(FlyoutType.Get_settings, false);
        }

        /// <summary>
        /// Open or closer the remote control window
        /// </summary>
        private void Remote_control_open()
        {
            // The flag flips, but a new window is created and shown on every call whatever the
            // flag now says.
            Remote_control_flyout_is_open = Remote_control_flyout_is_open ? false : true;
            if (Remote_control_window != null)
            {
                // The previous window is closed before being replaced, so at most one
                // remote-control window made here stays open.
                Remote_control_window.Close();                
            }
            Remote_control_window = new Window
            {
                Content = new RemoteControlUserControl(),
                SizeToContent = SizeToContent.WidthAndHeight
            };
            // Key down and key up both go to the same handler, which does not look at which event
            // it was.
            Remote_control_window.KeyUp += Remote_control_window_Key_binding;
            Remote_control_window.KeyDown += Remote_control_window_Key_binding;
            Remote_control_window.Show();
        }
       
        /// <summary>
        /// The key arguments are not passed on; RemoteControlViewModel reads the keys itself.
        /// </summary>
        private void Remote_control_window_Key_binding(object sender, KeyEventArgs keyEventArgs)
        {
            RemoteControlViewModel.Instance.Remote_control_Key_binding();
        }

        private void Remote_control_Key_binding(KeyEventArgs keyEventArgs)
        {
            RemoteControlViewModel.Instance.Remote_control_Key_binding();
        }

        private async void  Notification_select(string command_name)
        {
            // Line breaks are stripped before matching, so "Burn." followed by Environment.NewLine
            // still matches.
            command_name = command_name.Replace(Environment.NewLine, string.Empty);
            switch (command_name)
            {
                // The notifications flyout is closed before the burning process starts, and the
                // handler then awaits that process.
                case "Burn.":
                    Handle_flyouts(FlyoutType.Notification, false);
                    await RobotUpdatesViewModel.Instance.Start_burnning_process(false, false, "");
                    break;
            }
        }

        private void Clear_notification()
        {
            // Clears the local text and counter, tells Manager to clear its notifications, and
            // closes the flyout.
            Notification_messages = string.Empty;
            Notification_command_message = string.Empty;
            User_notifications = 0;
            Manager.Clear_notification();
            Close_Notifications();
        }

        private void Change_wait_for_robot_connected(string time)
        {
            // TryParse leaves 0 on failure, so "abc" and "0" are both ignored, while "15" sets 15.
            int.TryParse(time, out int time_int);
            if (time_int != 0)
                Manager.Set_connect_robot_wating_time(time_int);
        }

        private void Excel_file_enable_changed()
        {
            // The property is flipped first, and its new value is what Manager receives; the two
            // toggles below follow the same pattern.
            Enable_debug_excel_file = !Enable_debug_excel_file;
            Manager.Enable_debug_excel_file(Enable_debug_excel_file);
        }

        private void Debug_auto_start_enable_changed()
        {
            Debug_auto_start_enable = !Debug_auto_start_enable;
            Manager.Enable_debug_auto_start(Debug_auto_start_enable);
        }

        private void Robot_sleep_mode_enable_changed()
        {
            Robot_sleep_mode_enable = !Robot_sleep_mode_enable;
            Manager.Enable_robot_sleep_mode(Robot_sleep_mode_enable);
        }

        private async void Selected_language_changed(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first selection, made when the window binds to the saved language, is no change.
            if (e.RemovedItems.Count == 0) return;
            // AddedItems[0] is the newly chosen dictionary entry, and its key is the LanguagesType
            // name parsed on the next line.
            Selected_languages = (KeyValuePair<string, string>)e.AddedItems[0];
            GlobalVariables.LanguagesType selected_language = (GlobalVariables.LanguagesType)Enum.Parse(typeof(GlobalVariables.LanguagesType), Selected_languages.Key.ToString());
            // The Process dialog runs Manager.Select_language.
            // Handle_selected_language_changed_event later closes the open dialog and asks for a
            // restart.
            await Open_message_dialog(GuiVariables.DialogType.Process, "New language", "Please wait...", null, null, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel, GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, () => Manager.Select_language(selected_language), false);
        }

        private async void Connection_type_changed(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first selection, made when the window binds to the saved connection type, is no change.
            if (e.RemovedItems.Count == 0) return;
            // The port list is emptied at once; it is filled again when
            // Handle_server_setting_event receives a port or BLE list.
            Ports_name = new ObservableCollection<string>();
            // Selected_connection_type is already bound to the new choice when this runs, so that
            // value is what Manager receives.
            Manager.Set_connection_type(Selected_connection_type, GlobalVariables.DeviceType.Robot);
            
        }

        private void Close_app()
        {
            // Only the remote-control window is closed here.
            if (Remote_control_window != null) Remote_control_window.Close();
        }



        public void Update_port_list()
        {
            // Returns nothing itself; the names shown come from the ServerSettingEvent handled in
            // Handle_server_setting_event.
            Manager.Get_all_ports();
        }


        public void Handle_flyouts(FlyoutType flyout_type, bool open)
        {
            // Opening a flyout sets it visible and closes and collapses the other two. Closing one
            // collapses only that one. Any other FlyoutType does nothing.
            switch (flyout_type)
            {
                case FlyoutType.Notification:
                    // The open flag is written before the visibilities, in each case below.
                    Notifications_flyout_is_open = open;
                    if (open)
                    {
                        Notifications_flyout_visibility = Visibility.Visible;
                        Test_connection_flyout_visibility = Visibility.Collapsed;
                        Get_settings_flyout_visibility = Visibility.Collapsed;
                        Test_connection_flyout_is_open = false;
                        Get_settings_flyout_is_open = false;
                    }
                    else
                        Notifications_flyout_visibility = Visibility.Collapsed;
                    break;
                case FlyoutType.Test_connection:
                    Test_connection_flyout_is_open = open;
                    if (open)
                    {
                        Notifications_flyout_visibility = Visibility.Collapsed;
                        Test_connection_flyout_visibility = Visibility.Visible;
                        Get_settings_flyout_visibility = Visibility.Collapsed;
                        Notifications_flyout_is_open = false;
                        Get_settings_flyout_is_open = false;
                    }
                    else
                        Test_connection_flyout_visibility = Visibility.Collapsed;
                    break;
                case FlyoutType.Get_settings:
                    Get_settings_flyout_is_open = open;
                    if (open)
                    {
                        Notifications_flyout_visibility = Visibility.Collapsed;
                        Test_connection_flyout_visibility = Visibility.Collapsed;
                        Get_settings_flyout_visibility = Visibility.Visible;
                        Notifications_flyout_is_open = false;
                        Test_connection_flyout_is_open = false;

                    }
                    else
                        Get_settings_flyout_visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }      

        #endregion
    }
}
#endregion
