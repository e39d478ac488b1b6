using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RobotStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot's memory and files driven as the settings, log and SD card screens drive them, against the robot stand-in.
    /// </summary>
    [Collection("Robot link")]
    public class SettingsTests : Robot_link_test_base
    {
        private readonly Robot_stand_in robot;

        public SettingsTests()
        {
            // A new instance, and so a new robot, for each test.
            robot = Connect_over_tcp(RobotType.RK);
        }

        #region Helpers

        /// <summary>
        /// Returns -1 for a name that is not a parameter, as the last test asserts.
        /// </summary>
        private static int Index(string name) => Manager.Get_index_of_enum_value("EepromParameterId", name, "");

        private List<EepromParamValueType> Get_all_settings()
        {
            // The read answers with several parameter events; only the one for the full request is
            // waited for, and earlier ones are used up with it.
            Manager.Robot_enable_get_settings();
            EepromParametersResponseEvent all = Wait_for<EepromParametersResponseEvent>(e => e.All_params_requested);
            Assert.True(all.All_params_returned);
            return all.Eeprom_param_values;
        }

        #endregion

        [Fact]
        public void All_settings_arrive_with_the_strings()
        {
            Manager.Robot_enable_get_settings();

            // A partial parameter event comes first, then the strings, then the full parameter
            // list.
            Assert.False(Wait_for<EepromParametersResponseEvent>().All_params_requested);
            Assert.True(Wait_for<EepromStringResponseEvent>().All_strings_returned);
            EepromParametersResponseEvent all = Wait_for<EepromParametersResponseEvent>(e => e.All_params_requested);
            Assert.True(all.All_params_returned);
            // One value for each parameter name Manager knows.
            Assert.Equal(Manager.Get_robot_eeprom_param_names().Count, all.Eeprom_param_values.Count);
            Assert.Equal(1380, all.Eeprom_param_values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM").Parameter_value);
            Assert.Equal(1, Wait_for<EepromParameterResponseEvent>(e => e.Param_name == "API_EEPROM_PARAM_ID_ENABLE_GSM").Param_value);
        }

        [Fact]
        public void Parameter_written_by_name_reads_back_and_strings_by_id()
        {
            int index = Index("API_EEPROM_PARAM_ID_AREA_ZONE_A");
            Manager.Set_robot_eeprom_param(index, (UInt32)12);

            // With false, the index gives the value just written; with true it gives 0.
            Assert.Equal(12, Manager.Get_robot_eeprom_parameter_value_by_index((Int16)index, false));
            Assert.Equal(0, Manager.Get_robot_eeprom_parameter_value_by_index((Int16)index, true));
            // The flag is written and the robot's reply reports GSM as 0.
            Assert.True(Manager.Robot_set_gsm_enable_flag(false, 3));
            Assert.Equal(0, Wait_for<EepromParameterResponseEvent>(e => e.Param_name == "API_EEPROM_PARAM_ID_ENABLE_GSM").Param_value);
            // The string names are keyed by id, so the serial number's id is found by its name.
            int serial = Manager.Get_robot_eeprom_string_names().First(s => s.Value == "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER").Key;
            Assert.Equal(robot.State.Robot_serial_number, Manager.Get_robot_eeprom_string_value_by_id(serial));
            Assert.True(Manager.Set_robot_eeprom_string(serial, "RK00000001"));
            Assert.Equal("RK00000001", Manager.Get_robot_eeprom_string_value_by_id(serial));
        }

        [Fact]
        public void Gsm_button_clicked_twice_ends_each_time_with_the_flag_it_asked_for()
        {
            // As ExtraFunctionViewModel: the robot's GSM replies set the flag, and each click asks for its opposite.
            bool gsm_enable = false;
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is EepromParameterResponseEvent reply && reply.Param_name == "API_EEPROM_PARAM_ID_ENABLE_GSM") gsm_enable = reply.Param_value == 1; };
            Publisher.Instance.Raise_custom_event += handler;
            to_undo.Add(() => Publisher.Instance.Raise_custom_event -= handler);
            // The full read delivers the GSM reply that sets the starting flag.
            Get_all_settings();
            for (int click = 0; click < 2; click++)
            {
                bool enable = !gsm_enable;
                // The flag is also set when the call succeeds, so both routes end at the value
                // asked for.
                if (Manager.Robot_set_gsm_enable_flag(enable, 3)) gsm_enable = enable;
                // Both the mirrored flag and the robot's EEPROM must match the click's request,
                // the first click and the second alike.
                Assert.Equal((enable, enable ? 1 : 0), (gsm_enable, robot.State.Get_eeprom_value(EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_GSM)));
            }
        }

        [Fact]
        public void Api_message_picked_by_the_name_the_screen_knows_is_sent_with_the_fields_shown_and_the_robot_acts()
        {
            // The names ExtraFunctionViewModel.Api_messages_listbox_select knows; drive_motor shows the message values.
            Assert.Subset(new HashSet<string>(Manager.Get_robot_api_messages_names().Values), new HashSet<string> { "A2d", "remote_control", "drive_motor", "Sleep", "Bit", "rom_memory_test" });
            // drive_motor values 120,60,0,1 are parsed from text as the screen's fields are; the
            // result must not be empty.
            Assert.NotEmpty(Manager.Robot_api_message("drive_motor", "120,60,0,1".Split(',').Select(uint.Parse).ToList(), 0, 0));

            Manager.Robot_enable_telemetry(true, 50);
            // Telemetry every 50 is waited on until the left PWM shows 120, since earlier samples
            // may still show 0.
            TelemetryResponseEvent e = Wait_for<TelemetryResponseEvent>(t => Telemetry_value(t, "drive_left_pwm") == 120);
            Assert.Equal(60, Telemetry_value(e, "drive_right_pwm"));
        }

        [Fact]
        public void Weekly_schedule_sent_arrives_in_the_eeprom_as_the_layouts_say()
        {
            // As WeeklyScheduleViewModel.Send_parameters: Monday and Sunday inactive, window 1 23:00-06:00.
            var parameters = new List<byte> { (byte)GlobalFunctions.Convert_bool_array_to_bitmap(new[] { true, false, false, false, false, false, true }), 0x01 };
            // Window 1 from 1380 to 360, minutes after midnight for 23:00 and 06:00.
            parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(1380));
            parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(360));
            // Window 2 disabled with 0x00 and both times 0.
            parameters.Add(0x00);
            parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(0));
            parameters.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(0));
            Manager.Robot_miscellaneous("inactive_time_set", parameters, none_block_flag: false);
            Manager.Set_robot_eeprom_param(Index("API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A"), Convert.ToByte(true));
            // Bytes 0x01, 0x2C give 300, which arrives as the entry point distance asserted below.
            Manager.Robot_api.Robot_send_miscellaneous(72, new List<byte> { 2, 0x00, 0x00, 0x01, 0x2C }, none_block_flag: false);

            List<EepromParamValueType> values = Get_all_settings();
            // The bitmap of days 0 and 6 arrives as 0x41.
            Assert.Equal(0x41, values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY").Parameter_value);
            Assert.Equal(1, values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1").Parameter_value);
            Assert.Equal(360, values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO").Parameter_value);
            Assert.Equal(1, values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A").Parameter_value);
            Assert.Equal(300, values.Find(a => a.Parameter_name == "API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3").Parameter_value);
        }

        [Fact]
        public void Lawn_options_of_both_layouts_are_sent_and_the_robots_own_is_read()
        {
            // Standard layout: window 2 from 12:30 to 14:00, program enabled.
            var info = new LawnOptionsInfo { incative_time2_enable = true, inactive_hour_from_2 = new TimeSpan(12, 30, 0), inactive_hour_to_2 = new TimeSpan(14, 0, 0), program_enable = true };
            info.inactive_days[0] = true;
            info.program_zones_enabled[3] = true;
            // The alternative layout enables day 2 with a departure time and a mow time given as
            // text.
            var alternative = new LawnOptionsAlternativeInfo { program_schedule_on_off = true };
            alternative.active_days[2] = true;
            alternative.departure_time[2] = new TimeSpan(8, 15, 0);
            alternative.mow_time_required[2] = "120";

            Assert.True(Manager.Send_lawn_options_data(info));
            Assert.True(Manager.Send_lawn_options_data(alternative));
            // inactive_days[0] alone arrives as 0x40 in this layout.
            Assert.Equal(0x40, robot.State.Get_eeprom_value(EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY));
            Manager.Get_lawn_options_data();

            // The RK keeps the standard program only.
            LawnOptionsResponseEvent read = Wait_for<LawnOptionsResponseEvent>();
            // Values come back as sent, with day 1 still false.
            Assert.Equal((true, false, true, new TimeSpan(12, 30, 0)), (read.Lawn_options_info.inactive_days[0], read.Lawn_options_info.inactive_days[1], read.Lawn_options_info.program_zones_enabled[3], read.Lawn_options_info.inactive_hour_from_2));
            Assert.Null(read.Lawn_options_alternative_info);
            Assert.Null(read.Lawn_options_table);
        }

        [Fact]
        public void Settings_saved_to_a_file_and_loaded_back_restore_a_changed_value()
        {
            int index = Index("API_EEPROM_PARAM_ID_AREA_ZONE_MAIN");
            // The value 37 is saved to a file, then overwritten with 5 so that loading has
            // something to restore.
            Manager.Set_robot_eeprom_param(index, (UInt32)37);
            Assert.True(Manager.Save_robot_setting());
            Manager.Set_robot_eeprom_param(index, (UInt32)5);

            // Exactly one file exists, the one just saved in the temporary application folder.
            Dictionary<string, string> settings_files = Manager.Get_robot_settings_List(true);
            Assert.Single(settings_files);
            // The dictionary's value, not its key, goes to Load_robot_settings.
            Manager.Load_robot_settings(settings_files[settings_files.Keys.First()]);

            Assert.True(Wait_for<LoadSettingsResultEvent>().Sucess);
            Assert.Equal(37, Manager.Get_robot_eeprom_parameter_value_by_index((Int16)index, false));
        }

        [Fact]
        public void Operation_log_is_read_and_erased()
        {
            Manager.Get_operation_log_data();
            OperationLogResponseEvent read = Wait_for<OperationLogResponseEvent>();
            Assert.Equal(robot.State.Get_log(0).Count, read.Operation_events_log_table.Rows.Count);
            Assert.Equal(robot.State.Get_log(1).Count, read.Battery_run_time_log_table.Rows.Count);
            Assert.True(read.Operation_events_log_table.Rows.Count > 0);

            // Erasing empties the operation events log while the battery run time log keeps its
            // rows.
            Assert.True(Manager.Erase_operation_log_data());
            Manager.Get_operation_log_data();
            read = Wait_for<OperationLogResponseEvent>();
            Assert.Equal(0, read.Operation_events_log_table.Rows.Count);
            Assert.Equal(robot.State.Get_log(1).Count, read.Battery_run_time_log_table.Rows.Count);
        }

        [Fact]
        public void Last_operations_table_holds_the_newest_operations_first()
        {
            // Message 21 with its two bytes is sent before the tables are read.
            Manager.Robot_api.Robot_send_api_message(21, new List<byte> { 2, 3 });
            Manager.Last_robot_operation_get_tables();

            Assert.Equal(robot.State.Get_log(0).Count, Manager.Last_robot_operation_table.Rows.Count);
            // Row 0 holds the newest operation.
            Assert.Equal("Scan", Manager.Last_robot_operation_table.Rows[0]["Operation"]);
        }

        [Fact]
        public void Sd_card_file_is_listed_read_and_deleted()
        {
            Manager.Get_sd_card_files_name();
            SdCardEvent listed = Wait_for<SdCardEvent>();
            // Three files, both in the count and in the list.
            Assert.Equal((SdCardCommand.GET_FILES_NAME, 3, 3), (listed.Sd_card_command, listed.Files_count, listed.Sd_files.Count));
            SdFileType selected = listed.Sd_files.Find(file => file.Name == "LOG0001.TXT");
            // The listed size equals the length of the file's content on the robot.
            Assert.Equal(robot.State.Get_sd_files()["LOG0001.TXT"].Length, selected.Size);

            Manager.Get_sd_card_files_content(selected.Name);
            SdCardEvent read = Wait_for<SdCardEvent>();
            Assert.Equal(SdCardCommand.GET_FILE_CONTENT, read.Sd_card_command);
            Assert.Equal(robot.State.Get_sd_files()["LOG0001.TXT"], read.File_content);
            // The listed entry object stays the same after a content read.
            Assert.Same(selected, read.Sd_files.Find(file => file == selected));

            Manager.Delete_sd_card_files(new List<string> { selected.Name });
            SdCardEvent deleted = Wait_for<SdCardEvent>();
            Assert.Equal(SdCardCommand.DELETE_FILES, deleted.Sd_card_command);
            Assert.DoesNotContain(deleted.Sd_files, file => file.Name == "LOG0001.TXT");
            // Deleting removes the file both from the list and from the robot.
            Assert.False(robot.State.Get_sd_files().ContainsKey("LOG0001.TXT"));
        }

        [Fact]
        public void Unknown_parameter_names_and_file_names_are_refused()
        {
            Assert.Equal(-1, Index("API_EEPROM_PARAM_ID_NO_SUCH"));
            // Index -1 is refused rather than written.
            Assert.False(Manager.Set_robot_eeprom_param(Index("API_EEPROM_PARAM_ID_NO_SUCH"), 1));
            // An index with no parameter reads as -1.
            Assert.Equal(-1, Manager.Get_robot_eeprom_parameter_value_by_index(99, false));
            Assert.False(Manager.Robot_miscellaneous("no_such_message", new List<byte>(), none_block_flag: false));

            Manager.Load_robot_settings(Path.Combine(folder, "no such file.json"));
            Assert.False(Wait_for<LoadSettingsResultEvent>().Sucess);
            string with_unknown_name = Path.Combine(folder, "unknown.json");
            // One known and one unknown name: the whole load fails, the known value does not carry
            // it.
            File.WriteAllText(with_unknown_name, "{ \"Parameters\": { \"API_EEPROM_PARAM_ID_AREA_ZONE_B\": 3, \"API_EEPROM_PARAM_ID_NO_SUCH\": 1 } }");
            Manager.Load_robot_settings(with_unknown_name);
            Assert.False(Wait_for<LoadSettingsResultEvent>().Sucess);

            // Lists first so the deletion's list starts from the robot's three files.
            Manager.Get_sd_card_files_name();
            Wait_for<SdCardEvent>();
            Manager.Delete_sd_card_files(new List<string> { "NOSUCH.TXT" });
            // Deleting an unknown name leaves all three files.
            Assert.Equal(3, Wait_for<SdCardEvent>(e => e.Sd_card_command == SdCardCommand.DELETE_FILES).Sd_files.Count);
        }
    }
}
