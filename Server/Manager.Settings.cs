using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Minimal robot settings files, so that the service screens build; the settings work (issue 7) owns
    /// these members and replaces them. A settings file holds the robot's EEPROM strings.
    /// </summary>
    public static partial class Manager
    {
        #region Settings files

        private const string SETTINGS_FOLDER_NAME = "Robot settings";
        private static string last_saved_settings_path;

        private static string Settings_folder => Path.Combine(Application_local_folder_path, SETTINGS_FOLDER_NAME);

        /// <summary>
        /// Saves the robot's settings to a new file; false when the robot did not answer.
        /// </summary>
        public static bool Save_robot_setting()
        {
            ResponseInfoType strings = RobotAPI.Request("Eeprom_string", SERVICE_TIME_OUT);
            if (strings == null)
                return false;
            Directory.CreateDirectory(Settings_folder);
            last_saved_settings_path = Path.Combine(Settings_folder, Robot_info.Robot_serial_number + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".json");
            File.WriteAllText(last_saved_settings_path, JsonConvert.SerializeObject(strings.api_parameters.ToDictionary(parameter => parameter.name, parameter => parameter.parameter_string)));
            return true;
        }

        /// <summary>
        /// The saved settings files (of the connected robot only, with only_connected_robot): name to path.
        /// </summary>
        public static Dictionary<string, string> Get_robot_settings_List(bool only_connected_robot)
        {
            if (!Directory.Exists(Settings_folder))
                return new Dictionary<string, string>();
            return Directory.GetFiles(Settings_folder, "*.json").Where(path => !only_connected_robot || Path.GetFileName(path).StartsWith(Robot_info.Robot_serial_number + " "))
                .ToDictionary(path => Path.GetFileNameWithoutExtension(path), path => path);
        }

        /// <summary>
        /// Reads the settings file (null = the one saved last): LoadSettingsResultEvent.
        /// </summary>
        public static void Load_robot_settings(string path = null)
        {
            path = path ?? last_saved_settings_path;
            bool read = path != null && File.Exists(path) && JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) != null;
            Publish(new LoadSettingsResultEvent { Sucess = read && Robot_info.Is_connected });
        }

        /// <summary>
        /// Reads the robot's settings again (EepromStringResponseEvent).
        /// </summary>
        public static void Robot_enable_get_settings()
        {
            RobotAPI.Send("Eeprom_string");
        }

        #endregion
    }
}
