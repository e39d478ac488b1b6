/*
 * Keeps one shared settings object that is read from and written to a JSON file in the current
 * application folder. Instance builds it on first use, and again whenever
 * Manager.Application_local_folder_path has changed, from the file when it exists and otherwise
 * from the property initializers. Callers change its properties, then call Save, which serializes
 * the whole object back. Both take one static lock, so a load and a write never interleave.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Server
{
    /// <summary>
    /// The program's local settings, kept as one JSON file in Manager.Application_local_folder_path.
    /// Every area reads and writes its values here and calls Save() after a change.
    /// </summary>
    public class AppSettings
    {
        #region Constants

        public const string SETTINGS_FILE_NAME = "Settings.json";

        #endregion

        #region Robot link

        public GlobalVariables.ConnectionType Connection_type { get; set; } = GlobalVariables.ConnectionType.USB_Serial;
        public string Com_port { get; set; } = "Auto";
        public string Tcp_host { get; set; } = "127.0.0.1";
        public int Tcp_port { get; set; } = 5050;
        public int Connect_robot_wating_time { get; set; } = 2000;

        #endregion

        #region Remote server

        public string Server_address { get; set; } = "http://127.0.0.1:5080/";
        public bool Time_format_twelve_hours { get; set; }

        #endregion

        #region Dealer

        public string Dealer_logo_image_path { get; set; } = "";
        public string Dealer_company_name { get; set; } = "";
        public string Dealer_state { get; set; } = "";

        #endregion

        #region Language

        public string Language { get; set; } = "English";

        #endregion

        #region Debug options

        public bool Enable_excel_file { get; set; }
        public bool Debug_auto_start_enable { get; set; }
        public bool Robot_sleep_mode_enable { get; set; }
        public bool Debug_window_show_params { get; set; } = true;
        public bool Debug_window_show_raw_data { get; set; } = true;
        public bool Debug_window_show_selection { get; set; }
        public bool Debug_window_show_graph { get; set; }

        #endregion

        #region Load and save

        /// <summary>
        /// Shared by Instance and Save; the cached object and its folder are only read or replaced
        /// while it is held.
        /// </summary>
        private static readonly object settings_lock = new object();
        private static AppSettings instance;
        private static string instance_folder;

        /// <summary>
        /// The settings of the current application folder, read from its file the first time
        /// (defaults when there is no file yet).
        /// </summary>
        public static AppSettings Instance
        {
            get
            {
                lock (settings_lock)
                {
                    // A folder change replaces the cached object, so changes not yet saved to the
                    // old folder are dropped.
                    if (instance == null || instance_folder != Manager.Application_local_folder_path)
                    {
                        instance_folder = Manager.Application_local_folder_path;
                        string path = Path.Combine(instance_folder, SETTINGS_FILE_NAME);
                        // Json.NET sets only the members present in the file, so a setting the
                        // file lacks keeps its initializer value; a file holding just null yields
                        // defaults, while text that is not valid JSON throws out of the getter.
                        instance = File.Exists(path) ? JsonConvert.DeserializeObject<AppSettings>(File.ReadAllText(path)) ?? new AppSettings() : new AppSettings();
                    }
                    return instance;
                }
            }
        }

        public void Save()
        {
            lock (settings_lock)
            {
                Directory.CreateDirectory(Manager.Application_local_folder_path);
                // Writes to the folder current at the time of the call, which need not be the one
                // this object was read from.
                File.WriteAllText(Path.Combine(Manager.Application_local_folder_path, SETTINGS_FILE_NAME), JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        #endregion
    }
}
