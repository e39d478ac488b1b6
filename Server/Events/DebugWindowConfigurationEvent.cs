namespace Server.Events
{
    /// <summary>
    /// The debug window's saved layout and the debug options, as kept in the settings file.
    /// </summary>
    public class DebugWindowConfigurationEvent : BaseEventArgs
    {
        public bool Debug_window_show_params { get; set; }
        public bool Debug_window_show_raw_data { get; set; }
        public bool Debug_window_show_selection { get; set; }
        public bool Debug_window_show_graph { get; set; }
        public bool Debug_auto_start_enable { get; set; }
        public bool Enable_excel_file { get; set; }
        public bool Robot_sleep_mode_enable { get; set; }
    }
}
