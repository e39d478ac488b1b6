using System.Collections.Generic;
using System.Collections.ObjectModel;
using Server;

namespace ZALVEFEN
{
    /// <summary>
    /// The state of the main window that only MainWindowViewModel reads (the connection bar, the
    /// flyouts, the last robot seen); its jobs are in MainWindowViewModel.utils.cs.
    /// </summary>
    public partial class MainWindowViewModel : ViewModelBase
    {
        #region Connection bar

        ObservableCollection<GlobalVariables.ConnectionType> connection_types;
        public ObservableCollection<GlobalVariables.ConnectionType> Connection_types
        {
            get { return connection_types; }
            set { connection_types = value; On_property_changed(nameof(Connection_types)); }
        }

        GlobalVariables.ConnectionType selected_connection_type;
        public GlobalVariables.ConnectionType Selected_connection_type
        {
            get { return selected_connection_type; }
            set { selected_connection_type = value; On_property_changed(nameof(Selected_connection_type)); }
        }

        /// <summary>
        /// Language name -> its flag picture.
        /// </summary>
        Dictionary<string, string> all_languages;
        public Dictionary<string, string> All_languages
        {
            get { return all_languages; }
            set { all_languages = value; On_property_changed(nameof(All_languages)); }
        }

        KeyValuePair<string, string> selected_languages;
        public KeyValuePair<string, string> Selected_languages
        {
            get { return selected_languages; }
            set { selected_languages = value; On_property_changed(nameof(Selected_languages)); }
        }

        string robot_connection_background;
        public string Robot_connection_background
        {
            get { return robot_connection_background; }
            set { robot_connection_background = value; On_property_changed(nameof(Robot_connection_background)); }
        }

        string all_settings_recived_background;
        public string All_settings_recived_background
        {
            get { return all_settings_recived_background; }
            set { all_settings_recived_background = value; On_property_changed(nameof(All_settings_recived_background)); }
        }

        bool ftp_connection_animation;
        public bool Ftp_Connection_animation
        {
            get { return ftp_connection_animation; }
            set { ftp_connection_animation = value; On_property_changed(nameof(Ftp_Connection_animation)); }
        }

        int progress_present;
        public int Progress_present
        {
            get { return progress_present; }
            set { progress_present = value; On_property_changed(nameof(Progress_present)); }
        }

        bool remote_control_flyout_is_open;
        public bool Remote_control_flyout_is_open
        {
            get { return remote_control_flyout_is_open; }
            set { remote_control_flyout_is_open = value; On_property_changed(nameof(Remote_control_flyout_is_open)); }
        }

        #endregion

        #region Robot and screen

        /// <summary>
        /// The robot type of the previous ConnectedRobotChangeEvent, and whether the last event changed it.
        /// </summary>
        public GlobalVariables.RobotType Last_connected_robot_type { get; set; }
        public bool Robot_changed { get; set; }

        /// <summary>
        /// Calibration indication id -> passed, from the last CalibrationStateEvent.
        /// </summary>
        public Dictionary<int, bool> Calibrations_state { get; set; }

        public double Screen_resolution_Width { get; set; }
        public double Screen_resolution_Height { get; set; }

        public List<string> Shown_dialogs { get; set; }

        #endregion

        #region Init

        /// <summary>
        /// Starts the shared shell state clean (it lives in static fields) and lets the main window
        /// hear of shell changes made through the other view models.
        /// </summary>
        private void Init_params()
        {
            Selected_system_view = GuiVariables.SystemViewParts.None;
            System_view_flyout_is_open = false;
            Droped_system_view = null;
            Is_debug_window_popup_enable = false;
            Slider_size_added_value = 0;
            Calibrations_state = new Dictionary<int, bool>();
            Shell_property_changed -= On_property_changed;
            Shell_property_changed += On_property_changed;
        }

        #endregion
    }
}
