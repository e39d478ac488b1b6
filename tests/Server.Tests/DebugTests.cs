using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using RobotStandIn;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The debug window and the log analyzer driven as their view models drive Server, against the robot stand-in.
    /// </summary>
    [Collection("Robot link")]
    public class DebugTests : Robot_link_test_base
    {
        public override void Dispose()
        {
            Manager.Robot_debug_enable(false, "Dispose");
            Manager.Add_debug_raw_data_filter(is_clear: true);
            Manager.Set_debug_parameters(true, false, false, false, true);
            base.Dispose();
        }

        #region Helpers

        /// <summary>
        /// The debug window's category button: bit n of the bitmap is the category of value n+1.
        /// </summary>
        private static uint Bit(MiscDebugType type) => 1u << ((int)type - 1);

        /// <summary>
        /// The header line carries robot type, serial and date, and the analyzer dates every row's
        /// time from that date (2026-03-01 here). The six random characters keep several logs in
        /// one test folder apart.
        /// </summary>
        private string Write_log(params string[] lines)
        {
            string path = Path.Combine(folder, "LOG" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".TXT");
            File.WriteAllLines(path, new[] { Manager.DEBUG_LOG_HEADER + " RS SN1 2026-03-01" }.Concat(lines));
            return path;
        }

        #endregion

        [Fact]
        public void Selected_category_streams_and_raw_filter_narrows_it()
        {
            // Bit gives 1 << (value - 1), so each category sets its own bit. The bitmap read back
            // must equal exactly Drive | Battery, which means no other category was already on.
            Connect_over_tcp(RobotType.RS);
            Manager.Set_debug_parameters(null, false, true, true);
            Manager.Set_robot_debug_misc_bitmap(Manager.Get_debug_bitmap() | Bit(MiscDebugType.Drive) | Bit(MiscDebugType.Battery));
            Assert.Equal(Bit(MiscDebugType.Drive) | Bit(MiscDebugType.Battery), Manager.Get_debug_bitmap());
            int drive_id = (int)MiscDebugType.Drive;
            Assert.Contains("left_pwm", Manager.Get_robot_all_debug_parameters(drive_id));
            // Marking left_odometer visible is what makes it appear in the selection data and as
            // the single graph parameter checked below.
            Manager.Set_robot_gebug_parameter_visibility(drive_id, "left_odometer", true);
            // PWM 40/40 makes the live Drive rows begin with "Drive 1 40 40 ", which the wait
            // further down matches.
            Manager.Robot_set_drive_pwm(40, 40, 0, 0);

            Manager.Robot_debug_enable(true, "Start_debug");
            // The GeneralEvent with Debug_enable set confirms the start before any rows are
            // awaited.
            Assert.True(Wait_for<GeneralEvent>().Debug_enable);
            Assert.Equal("Drive 1 left_pwm right_pwm left_direction right_direction left_odometer right_odometer\r\n",
                Wait_for<DebugEvent>(e => e.Is_title && e.Debug_raw_data.StartsWith("Drive")).Debug_raw_data);
            DebugEvent drive = Wait_for<DebugEvent>(e => !e.Is_title && e.Debug_raw_data.StartsWith("Drive 1 40 40 "));
            // Index 6 is left_odometer. The fields are 0 name, 1 row id, 2 left_pwm, 3 right_pwm,
            // 4 left_direction, 5 right_direction, 6 left_odometer, in the same order as the title
            // row.
            string odometer = drive.Debug_raw_data.Trim().Split(' ')[6];
            Assert.Equal("left_odometer=" + odometer, drive.Debug_selection_data.Trim().Split(' ').Last());
            Assert.Equal(("left_odometer", double.Parse(odometer)), (drive.Debug_graph_parameter.Single().Parameter_name, drive.Debug_graph_parameter[0].Graph_Value.Value));
            Wait_for<DebugEvent>(e => e.Debug_raw_data.StartsWith("Battery 1 "));

            // The Battery filter drops the Drive rows, and unchecking parameter 2 removes one
            // column. The wait for a five-field row (name, row id, three values) makes sure both
            // filters are in force before the next six events are taken.
            Manager.Add_debug_raw_data_filter("Battery");
            Manager.Add_debug_raw_data_filter(param_id: 2, is_checked: false);
            Wait_for<DebugEvent>(e => e.Debug_raw_data.Split(' ').Length == 5);
            List<DebugEvent> after = Wait_for<DebugEvent>(count: 6);
            Assert.All(after.Where(e => e.Debug_raw_data != ""), e => Assert.Matches(@"^Battery 1 -?\d+ -?\d+ -?\d+\r\n$", e.Debug_raw_data));
            // Rows that the filter hides still publish an event, with empty raw data but with
            // selection data.
            Assert.Contains(after, e => e.Debug_raw_data == "" && e.Debug_selection_data != null);
        }

        [Fact]
        public void Saved_debug_options_are_published_when_the_program_starts()
        {
            // The three switches and the window view are written to the settings file, which is
            // then copied to a fresh folder to simulate a restart.
            Manager.Enable_debug_excel_file(true);
            Manager.Enable_debug_auto_start(true);
            Manager.Enable_robot_sleep_mode(true);
            Manager.Set_debug_window_view_configuration(false, false, true, true);
            // A restart: a new program on the saved settings file.
            string restarted = Path.Combine(folder, "Restarted") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(restarted);
            File.Copy(Manager.Application_local_folder_path + AppSettings.SETTINGS_FILE_NAME, restarted + AppSettings.SETTINGS_FILE_NAME);
            Manager.Application_local_folder_path = restarted;
            Start_remote_server();
            // Clearing here limits the waits to what the restarted program publishes.
            lock (events)
                events.Clear();

            Manager.Client_up(ProjectType.ZalvefenApp, "ZALVEFEN", "1");

            DebugWindowConfigurationEvent saved = Wait_for<DebugWindowConfigurationEvent>();
            Assert.Equal((true, true, true), (saved.Enable_excel_file, saved.Debug_auto_start_enable, saved.Robot_sleep_mode_enable));
            Assert.Equal((false, false, true, true), (saved.Debug_window_show_params, saved.Debug_window_show_raw_data, saved.Debug_window_show_selection, saved.Debug_window_show_graph));
            // The registration Client_up started ends before the test's folder goes.
            Wait_for<ServerPropertiesEvent>(e => e.Tests_type_table != null);
        }

        [Fact]
        public void Saved_debug_file_loads_back_with_the_same_values()
        {
            Connect_over_tcp(RobotType.RS);
            // Only the Drive category is on, so the saved file and the loaded data hold a single
            // debug entry.
            Manager.Set_debug_parameters(null, false, false, false);
            Manager.Set_robot_debug_misc_bitmap(Bit(MiscDebugType.Drive));
            Manager.Enable_debug_excel_file(true);
            Assert.True(Wait_for<DebugWindowConfigurationEvent>().Enable_excel_file);
            Manager.Robot_set_drive_pwm(30, 20, 0, 1);
            Manager.Robot_debug_enable(true, "Start_debug");
            Wait_for<DebugEvent>(e => e.Debug_raw_data.StartsWith("Drive 1 30 "));
            // Events are cleared right after the Excel parameters are initialised. The captured
            // rows then cover the same samples the saved file records, and the loop below compares
            // them value by value.
            Manager.Init_debug_excel_param();
            lock (events)
                events.Clear();
            Thread.Sleep(500);
            Manager.Robot_debug_enable(false, "Stop_debug");
            Thread.Sleep(300);
            List<double[]> sent;
            lock (events)
                sent = events.OfType<DebugEvent>().Select(e => e.Debug_raw_data.Trim().Split(' ').Skip(2).Select(double.Parse).ToArray()).ToList();

            string debug_folder = Manager.Application_local_folder_path + Manager.DEBUG_FILES_FOLDER;
            // The first save, with the last argument true, reports "Debug file saved". Saving the
            // same name again with false reports "already exists" instead.
            Manager.Save_debug_file(debug_folder, "SN_2026.03.01_10.00.00", true);
            Assert.StartsWith("Debug file saved", Wait_for<UpdateProgressBarEvent>(e => e.Proces_state == ProcesState.Ready).Message);
            // Browse passes the file the user picked.
            Manager.Load_debug_file(RobotType.RS, Path.Combine(debug_folder, "SN_2026.03.01_10.00.00.TXT"), default(TimeSpan?), 5);

            DebugFileAnalizeEvent loaded = Wait_for<DebugFileAnalizeEvent>();
            DebugFileDataType drive = loaded.Standard_debug_file_data.Single();
            Assert.Equal(Manager.Get_robot_all_debug_parameters((int)MiscDebugType.Drive), drive.Debug_parameters.Select(p => p.Name));
            for (int i = 0; i < drive.Debug_parameters.Count; i++)
                Assert.Equal(sent.Select(values => values[i]), drive.Debug_parameters[i].Values.Select(v => v.Value));
            // Fixed_debugs is a header line followed by one line per name and row with its sample
            // count, for example "Drive row 1: 5" after five samples.
            Assert.Equal(new[] { "Fixed rows:", "Drive row 1: " + sent.Count }, loaded.Fixed_debugs);
            Assert.True(sent.Count >= 3);
            using (var workbook = new XLWorkbook(Path.Combine(debug_folder, "SN_2026.03.01_10.00.00.xlsx")))
                Assert.Equal(sent.Count + 1, workbook.Worksheet("Drive 1").LastRowUsed().RowNumber());

            Manager.Save_debug_file(debug_folder, "SN_2026.03.01_10.00.00", false);
            Assert.Contains("already exists", Wait_for<UpdateProgressBarEvent>(e => e.Proces_state == ProcesState.Ready).Message);
        }

        [Fact]
        public void Stop_search_finds_the_stop_and_loads_around_it()
        {
            string path = Write_log("09:00:00.00 Mow 1 100 1 2000 5", "10:15:30.50 Auto stop: lift", "10:16:00.25 Mow 1 0 0 0 9");
            // The screen splits the entry at spaces; the file's name has some.
            File.Move(path, path = Path.Combine(folder, "robot log " + Path.GetFileName(path)));

            List<string> stops = Manager.Serach_stop_operation(path).ToList();

            string stop = Assert.Single(stops);
            // The entry's first space-separated word is a piece of the file's path. With spaces in
            // the name it is only the part before the first space, such as "robot".
            Assert.Contains(stop.Split(' ').First(), path);
            // Field 5 and the last field both hold two leading characters and then H:M:S.
            // Remove(0, 2) strips the characters and the split gives 10, 15 and 30 for the
            // 10:15:30.50 stop.
            string[] single = stop.Split(' ')[5].Remove(0, 2).Split(':'), multi = stop.Split(' ').Last().Remove(0, 2).Split(':');
            var time_span = new TimeSpan(Convert.ToInt16(single[0]), Convert.ToInt16(single[1]), Convert.ToInt16(single[2]));
            Assert.Equal(new TimeSpan(10, 15, 30), time_span);
            Assert.Equal(single, multi);

            // Loaded around the stop with window argument 5, the 10:16:00.25 row is kept and the
            // 09:00 row is left out. Parameter 3 of "Mow 1 0 0 0 9" is 9, the single value
            // expected.
            Manager.Load_debug_file(RobotType.RS, path, time_span, 5);
            DebugFileAnalizeEvent loaded = Wait_for<DebugFileAnalizeEvent>();
            Assert.Equal(time_span, loaded.auto_stop_time_span);
            // The stop's text row is dated from the header's date, at 10:15:30.500.
            Assert.Equal(new DateTime(2026, 3, 1, 10, 15, 30, 500), loaded.Undefined_debug_file_data.Single().DateTime);
            Assert.Equal(new[] { 9.0 }, loaded.Standard_debug_file_data.Single().Debug_parameters[3].Values.Select(v => v.Value));
        }

        [Fact]
        public void Navigation_values_fill_the_robot_state()
        {
            // Row id 3 is followed by fifteen values, the same count that the check below reads
            // back from keys 0 to 14.
            string row3 = "3 1 2 5 1 0 0 3 0 1 7 8 9 0 2 4";
            string path = Write_log("11:00:00.00 Navigation 1 1 2 90 300 10 10 90 0", "11:00:00.00 Navigation 2 0 0 0 0 1 0 0", "11:00:00.00 Navigation " + row3);
            Manager.Load_debug_file(RobotType.RC, path, TimeSpan.Zero, 5);
            List<DebugFileDataType> data = Wait_for<DebugFileAnalizeEvent>().Standard_debug_file_data;

            int place = data.FindIndex(d => d.Debug_name == "Navigation");
            // All three rows carry the same time, so this one timestamp selects the row-3 values
            // of that moment.
            DateTime time_base = data[place].Debug_parameters[29].Values[0].Timestamp;
            List<double> values = data[place].Debug_parameters.Where(row => row.Row_id == "3")
                .SelectMany(p => p.Values.Where(v => v.Timestamp == time_base).Select(v => v.Value)).ToList();
            // The row-3 values, in parameter order, fill RobotState.Robot_sensors_state at keys 0
            // to 14.
            Manager.Analayze_navigation_debug(values);

            Assert.Equal(row3.Split(' ').Skip(1).Select(double.Parse), Enumerable.Range(0, 15).Select(key => RobotState.Robot_sensors_state[key]));
        }

        [Fact]
        public void File_that_is_not_a_debug_log_is_refused()
        {
            string path = Path.Combine(folder, "notes.TXT");
            // Without the debug-log header line, neither the loader nor the stop search accepts
            // the file.
            File.WriteAllText(path, "10:15:30.50 Auto stop\n");

            Manager.Load_debug_file(RobotType.RS, path, TimeSpan.Zero, 5);

            Assert.Contains("not a debug log", Wait_for<UpdateProgressBarEvent>().Message);
            Assert.Empty(Manager.Serach_stop_operation(path));
            lock (events)
                Assert.Empty(events.OfType<DebugFileAnalizeEvent>());
        }

        [Fact]
        public void Log_rows_are_sorted_into_fixed_unfixed_and_text_and_the_clock_wraps_at_midnight()
        {
            // Expected sorting: the 23:59:59.90 and 00:00:00.20 Mow rows are fixed rows. The row
            // with two values and the row with unknown id 9 go to unfixed. "started" becomes
            // undefined text.
            string path = Write_log("23:59:59.90 Mow 1 1 0 20 3", "23:59:59.95 Mow 1 1 0", "23:59:59.99 Mow 9 1 0 20 3", "00:00:00.10 started", "00:00:00.20 Mow 1 2 0 40 4",
                "00:00:00.30 Navigation 3 1 2 5 1 0 0 3 0 1 7 8 9 0 2 4");

            // A null stop time loads the whole file.
            Manager.Load_debug_file(RobotType.RS, path, null, 5);

            DebugFileAnalizeEvent loaded = Wait_for<DebugFileAnalizeEvent>();
            Assert.Equal(new[] { "Fixed rows:", "Mow row 1: 2", "Navigation row 3: 1" }, loaded.Fixed_debugs);
            // Only the rows in the log have parameters, each with its values.
            Assert.All(loaded.Standard_debug_file_data.SelectMany(debug => debug.Debug_parameters), parameter => Assert.NotEmpty(parameter.Values));
            Assert.Equal(new[] { "Unfixed rows:", "23:59:59.95 Mow 1 1 0", "23:59:59.99 Mow 9 1 0 20 3" }, loaded.Unfixed_debugs);
            // Times that go backwards, from 23:59:59.99 to 00:00:00.10, move the date to the next
            // day, 2026-03-02.
            Assert.Equal(new DateTime(2026, 3, 2, 0, 0, 0, 100), loaded.Undefined_debug_file_data.Single().DateTime);
            Assert.Equal(new DateTime(2026, 3, 2, 0, 0, 0, 200), loaded.Standard_debug_file_data[0].Debug_parameters[0].Values[1].Timestamp);
        }
    }
}
