using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// The types of what the company's remote server sends and receives: the software release
    /// table, the test tables, the translation rows, and the program's own identity, dealer and
    /// language.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Program and dealer

        /// <summary>
        /// The program that registers itself with the remote server.
        /// </summary>
        public enum ProjectType
        {
            ZalvefenApp,
        }

        /// <summary>
        /// The dealer details kept in the local settings.
        /// </summary>
        public enum DealerDetails
        {
            Logo_image_path,
            Company_name,
            State,
        }

        public class DealerInfoType
        {
            public string Logo_image_path { get; set; } = "";
            public string Company_name { get; set; } = "";
            public string State { get; set; } = "";
        }

        /// <summary>
        /// The settings the screens read for how they show server data.
        /// </summary>
        public class ServerSettingsType
        {
            public string Server_address { get; set; } = "";
            public bool time_format_twelve_hours { get; set; }
        }

        #endregion

        #region Languages

        /// <summary>
        /// DEFAULT shows the source texts. Every other name has a flag icon "/Icons/Flag/&lt;name&gt; Flag.png"
        /// and a column of translations on the remote server.
        /// </summary>
        public enum LanguagesType
        {
            DEFAULT,
            English,
            German,
            French,
        }

        /// <summary>
        /// The language chosen in the local settings (read when first asked for). A change is saved at once and shown after a restart.
        /// </summary>
        public static LanguagesType Selected_language
        {
            get
            {
                if (selected_language == null)
                    selected_language = Parse_language(AppSettings.Instance.Language);
                return selected_language.Value;
            }
            set { selected_language = value; }
        }

        private static LanguagesType? selected_language;

        /// <summary>
        /// Each translation row (a source text on a named control) and its text in the selected language,
        /// empty when the row has no translation yet. Null until the rows are read from the server.
        /// </summary>
        public static Dictionary<TranslationRowType, string> Languages_dictionary { get; set; }

        public static LanguagesType Parse_language(string language)
        {
            return Enum.TryParse(language, out LanguagesType parsed) ? parsed : LanguagesType.DEFAULT;
        }

        /// <summary>
        /// A source text on a control with the layout it was shown with, so that a translator can fit
        /// the translation to it.
        /// </summary>
        public class TranslationRowType
        {
            public string Source_string { get; set; }
            public string Controller_name { get; set; }
            public double Max_witdh { get; set; }
            public string Font_weight { get; set; }
            public string Font_family { get; set; }
            public string Font_style { get; set; }
            public string Font_stretch { get; set; }
            public double Font_size { get; set; }
            /// <summary> The server's id of the row, -1 for a row the server has not numbered yet. </summary>
            public int Row_id { get; set; }
            /// <summary> True when a known row comes back with a new layout, false for a new text. </summary>
            public bool Is_update { get; set; }

            public TranslationRowType()
            {
            }

            public TranslationRowType(string source_string, string controller_name, double max_width, string font_weight, string font_family,
                string font_style, string font_stretch, double font_size, int row_id, bool is_update)
            {
                Source_string = source_string;
                Controller_name = controller_name;
                Max_witdh = max_width;
                Font_weight = font_weight;
                Font_family = font_family;
                Font_style = font_style;
                Font_stretch = font_stretch;
                Font_size = font_size;
                Row_id = row_id;
                Is_update = is_update;
            }
        }

        #endregion

        #region Software release table

        /// <summary>
        /// One release of the robot software: the model it is for, the ESBs (electronic boards) it runs
        /// on, its release and test ids ("release.test") and its firmware file on the server.
        /// </summary>
        public class SoftwareVerions
        {
            public RobotType Robot_type { get; set; }
            public List<string> esb { get; set; } = new List<string>();
            public long Software_release_id { get; set; }
            public long Software_test_id { get; set; }
            public string File_name { get; set; } = "";
        }

        /// <summary>
        /// The software on the connected robot, which the update check compares with the release table.
        /// </summary>
        public class RobotSoftwareType
        {
            public RobotType Robot_type { get; set; }
            public string Esb { get; set; } = "";
            public long Software_release_id { get; set; }
            public long Software_test_id { get; set; }
        }

        #endregion

        #region Test tables

        /// <summary>
        /// The table a test belongs to: the diagnostic tests, the calibrations, the BIT tests and the
        /// BIT calibrations.
        /// </summary>
        public enum TestGroupType
        {
            Diagnostic,
            Calibration,
            Bit_test,
            Bit_calibration,
        }

        /// <summary>
        /// A test of the test tables, for one robot model, with the robot software it needs.
        /// </summary>
        public class TestType
        {
            public int Test_id { get; set; }
            public RobotType Robot_type { get; set; }
            public TestGroupType Test_group { get; set; }
            public string Button_text { get; set; } = "";
            public string Button_image_path { get; set; } = "";
            public string Test_message { get; set; } = "";
            public string Test_image_path { get; set; } = "";
            /// <summary> The calibration whose state the robot reports under this id. </summary>
            public int Indication_id { get; set; }
            public int Robot_configuration { get; set; }
            public long Software_release_id { get; set; }
            public long Software_test_id { get; set; }
            public int Api_version_id { get; set; }
            public List<TestCommandType> Test_commands { get; set; } = new List<TestCommandType>();
        }

        /// <summary>
        /// A step of a test: the API message it sends and the results it reads back with their limits.
        /// </summary>
        public class TestCommandType
        {
            public int Test_id { get; set; }
            public int Command_id { get; set; }
            public string Command_name { get; set; } = "";
            public int Api_message_type { get; set; }
            public List<TestResultLimitType> Results { get; set; } = new List<TestResultLimitType>();
        }

        public class TestResultLimitType
        {
            public int Result_index { get; set; }
            public string Result_name { get; set; } = "";
            public double Result_min_value { get; set; }
            public double Result_max_value { get; set; }
        }

        #endregion
    }
}
