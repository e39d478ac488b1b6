/*
 * Gathers the WPF interface's shared settings in one static place: folder paths, header texts,
 * font sizes and families, layout bounds, color strings, tab positions and several enums. Nothing
 * here runs logic; other code reads these members directly. Most members are const, so their
 * values are compiled into every caller, while the font families and the border brush are mutable
 * static fields. The only instance type is NotificationType, a small view model whose setters
 * raise change notifications.
 */
using System.Windows.Media;
using System.Windows;

namespace ZALVEFEN {
    /// <summary>
    /// This class is the utility class of the GUI engine.
    /// It is hold all the parameters of the GUI.
    /// </summary>
    public static class GuiVariables {

        #region GUI Section Constants

        /// <summary>
        /// Both limits are const ints, so their values are copied into calling code at compile
        /// time; a change takes effect only in assemblies rebuilt against this one.
        /// </summary>
        public const int RS_UNCHARGE_MAX_VOLTAGE = 19000;
        public const int RX_UNCHARGE_MAX_VOLTAGE = 10000;

        /// <summary>
        /// Absolute folder paths ending in a backslash, so a file name can be appended by plain
        /// concatenation, e.g. TESTS_IMAGES_PATH + "a.png" gives a full path inside that folder.
        /// </summary>
        public const string  BUTTON_ICONS_PATH                                  =   @"C:\Example_Company\Zalvefen\Project\Files\Buttons Icon\";
        public const string  TESTS_IMAGES_PATH                                  =   @"C:\Example_Company\Zalvefen\Project\Files\Test Images\";

        /// <summary>
        /// Fixed header strings; DIAGNOSTIC_TEST_HEADER holds the text "Robot test", not a wording
        /// taken from its name.
        /// </summary>
        public const string  BURNING_NEW_SOFTWARTE_HEADER                       =   "Burning new software version";
        public const string  CHECK_FOR_SOFTWARE_UPDATES_HEADER                  =   "Check for software updates";
        public const string  MAINBOARD_REPLACEMENT_HEADER                       =   "Mainboard replacement";
        public const string  FACTORY_DEFAULT_HEADER                             =   "Factory default";
        public const string  ROBOT_CALIBRATION_HEADER                           =   "Robot calibration";
        public const string  DIAGNOSTIC_TEST_HEADER                             =   "Robot test";
        /// <summary>
        /// Unlike the absolute paths above, these are relative folder names with a forward slash at
        /// both ends, so a prefix and a file name can be joined on either side without adding
        /// separators.
        /// </summary>
        public const string  ROBOT_CONNECTED_ICON_DEFAULT_PATH                  =   @"/Robot Connection icon/";
        public const string  SYSTEM_VIEW_DEFAULT_PATH                           =   @"/SystemView Background/";

        public const int     MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE         =   15;
        public const int     MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE          =   15;

        /// <summary>
        /// Height bounds run 500 to 600 and width bounds 600 to 800, with the 550 minimum screen
        /// height inside the height range; keep each minimum at or below its maximum when editing.
        /// </summary>
        public const double  MIN_SCREEN_HEIGHT                                  =   550;        
        public const double  DEFAULT_CONTENT_MAX_HEIGHT                         =   600;
        public const double  DEFAULT_CONTENT_MIN_HEIGHT                         =   500;        
        public const double  DEFAULT_CONTENT_MAX_WIDTH                          =   800;
        public const double  DEFAULT_CONTENT_MIN_WIDTH                          =   600;

        /// <summary>
        /// Colors are "#AARRGGBB" strings whose leading FF alpha makes each fully opaque; as
        /// strings they must be parsed, for example by BrushConverter, before WPF can paint with
        /// them.
        /// </summary>
        public const string  DEFAULT_CONNECTED_COLOR                            =   "#FF008F4A";     //Green
        public const string  DEFAULT_DISCONNECTED_COLOR                         =   "#FFB40012";     //Red
        public const string  DEFAULT_DEVICE_ENABLE_COLOR                        =   "#FF297DB8";     //Blue
        public const string  DEFAULT_REMOTE_CONNECTION_COLOR                    =   "#FF4D4D4D";     //Gray
        public const string  DEFAULT_ROBOT_DISCONNECTED_COLOR                   =   "#FF878787";     //Gray

        public const double  LABEL_DEFAULT_FONT_SIZE                            =   20;

        /// <summary>
        /// FontFamily is a reference type, so it cannot be const; this and the other font families
        /// are public static, non-readonly fields, so an assignment anywhere changes what every
        /// later reader gets.
        /// </summary>
        public static FontFamily            DEFAULT_LABEL_FONT_FAMILY           =   new FontFamily("Sauna-BoldItalic");
        public const double  LABEL_SLIDER_FONT_SIDE_RATIO                                =   0.6;

        public const double  TEXT_BLOCK_DEFAULT_FONT_SIZE                       =   14;
        public static FontFamily            DEFAULT_TEXTBLOCK_FONT_FAMILY       =   new FontFamily("DIN OT");
        public const double  TEXT_BLOCK_SLIDER_FONT_SIDE_RATIO                           =   0.2;

        public const int     TEXT_BOXES_DEFAULT_MIN_WIDTH                       =   60;
        public const double  TEXT_BOXES_WIDTH_TO_HEIGHT_RATIO                   =   3.5;
        public const double  TEXT_BOXES_DEFAULT_FONT_SIZE                       =   14;
        public static FontFamily            DEFAULT_TEXTBOX_FONT_FAMILY         =   new FontFamily("DIN");
        public const double  TEXT_BOXES_SLIDER_FONT_SIDE_RATIO                           =   0.2;

        public const int     BORDER_DEFAUT_CORNER_RADIUS                        =   10;
        public const int     BORDER_DEFAUT_THICKNESS                            =   4;
        /// <summary>
        /// Unlike the numeric sizes around it, this minimum is the string "40", so arithmetic needs
        /// it parsed first.
        /// </summary>
        public const string  MIN_BORDER_HEIGHT                                  =   "40";
        /// <summary>
        /// Brushes.Silver is a shared, frozen WPF brush, so its properties cannot be changed; to
        /// alter the border color, assign a different brush to this field.
        /// </summary>
        public static Brush  BORDER_DEFAUT_BRUSH                                =   System.Windows.Media.Brushes.Silver;

        public const double  BUTTON_DEFAULT_FONT_SIZE                           =   11;
        public static FontFamily            DEFAULT_BUTTON_FONT_FAMILY          =   new FontFamily("DIN");
        public const double  BUTTON_SLIDER_FONT_SIDE_RATIO                               =   0.2;
        /// <summary>
        /// Enum-typed values can be const, so these background defaults are compile-time values;
        /// with opacity 0.0 the default background image is fully transparent.
        /// </summary>
        public const AlignmentX GRID_DEFAULT_BACKGROUND_IMAGE_ALIGNMENT_X               = AlignmentX.Left;
        public const AlignmentY GRID_DEFAULT_BACKGROUND_IMAGE_ALIGNMENT_Y               = AlignmentY.Bottom;
        public const Stretch    GRID_DEFAULT_BACKGROUND_IMAGE_STRETCH                   = Stretch.None;
        public const TileMode   GRID_DEFAULT_BACKGROUND_IMAGE_TILE_MODE                 = TileMode.Tile;
        public const double     GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY                   = 0.0;

        /// <summary>
        /// Zero-based tab positions, consecutive from 0 to 6; they are plain ints, so if tabs are
        /// reordered or inserted these numbers must be updated by hand to keep selecting the
        /// intended tab.
        /// </summary>
        public const int MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX                         =   0;
        public const int MAIN_TAB_CONTROL_SETTING_TAB_INDEX                             =   1;
        public const int MAIN_TAB_CONTROL_SERVICE_PROCEDURE_TAB_INDEX                   =   2;
        public const int MAIN_TAB_CONTROL_TESTS_TAB_INDEX                               =   3;
        public const int MAIN_TAB_CONTROL_FEEDBACK_TAB_INDEX                            =   4;
        public const int MAIN_TAB_CONTROL_DATA_HISTORY_TAB_INDEX                        =   5;
        public const int MAIN_TAB_CONTROL_DATA_DEV_INDEX                                =   6;

        /// <summary>
        /// Each tab control has its own numbering restarting at 0, so the same index picks
        /// different tabs depending on which control it is applied to.
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX                  =   0;
        public const int INFORMATION_TAB_CONTROL_LAST_ROBOT_OPERATION_TAB_INDEX         =   1;
        public const int INFORMATION_TAB_CONTROL_OPERATION_LOG_TAB_INDEX                =   2;
        public const int INFORMATION_TAB_CONTROL_ANALOG_READING_TAB_INDEX               =   3;
        public const int INFORMATION_TAB_CONTROL_SPECIAL_INFORMATION_TAB_INDEX          =   4;
        public const int INFORMATION_TAB_CONTROL_SDCARD_MANAGEMENT_TAB_INDEX            =   5;
        public const int INFORMATION_TAB_CONTROL_LOG_ANALIZE_TAB_INDEX                  =   6;
        public const int INFORMATION_TAB_CONTROL_DEBUG_WINDOW_TAB_INDEX                 =   7;

        public const int SETTING_TAB_CONTROL_LAWN_OPTION_TAB_INDEX                      =   0;
        public const int SETTING_TAB_CONTROL_ROBOT_OPTION_TAB_INDEX                     =   1;
        public const int SETTING_TAB_CONTROL_SERVICE_TAB_INDEX                          =   2;

        public const int SERVICE_PROCEDURE_TAB_CONTROL_ROBOT_UPDATES_TAB_INDEX          =   0;
        public const int SERVICE_PROCEDURE_TAB_CONTROL_DEFAULT_SETTINGS_TAB_INDEX       =   1;
        public const int SERVICE_PROCEDURE_TAB_CONTROL_EXTRA_FUNCTIONS_TAB_INDEX        =   2;

        public const int TESTS_TAB_CONTROL_TEST_SENARIOS_TAB_INDEX                      =   0;
        public const int TESTS_TAB_CONTROL_ROBOT_TESTS_TAB_INDEX                        =   1;

        public const int DEV_TAB_CONTROL_ROBOT_SETTINGS_TAB_INDEX                       =   0;
        public const int DEV_TAB_CONTROL_REMOTE_ZALVEFEN_TAB_INDEX                     =   1;    

        #endregion

        #region GUI Section Enums

        /// <summary>
        /// This enum defines the state of the UI component.
        /// </summary>
        public enum ComponentState : int {
            /// <summary>
            /// Explicit values keep int casts stable; Disable is 0, so it is also the default of
            /// any unassigned field of this type.
            /// </summary>
            Disable         = 0,
            Enable          = 1,
            Work            = 2,
            Error           = 3
        }

        /// <summary>
        /// This enum defines the System View visible parts.
        /// </summary>
        public enum SystemViewParts : int {
            /// <summary>
            /// None is 0 and therefore the default; parts run 1 to 17 without gaps, so new parts
            /// take 18 onward to keep existing int values valid.
            /// </summary>
            None            = 0,
            Battery         = 1,
            Configuration   = 2,
            Handle          = 3,
            Drive           = 4,
            Mow             = 5,
            Temperatures    = 6,
            IR              = 7,
            Wire            = 8,
            Charging        = 9,
            Remote_Control  = 10,
            Front_Wheel     = 11,
            System_Switch   = 12,
            Bumper          = 13,
            Rain_Sensor     = 14,
            Accelerometer   = 15,
            Buttons         = 16,
            Lift            = 17
        }

        /// <summary>
        /// Zones are numbered 0 to 6, with Main_Zone as the default value 0.
        /// </summary>
        public enum Zones : int {
            Main_Zone = 0,
            Zone_A = 1,
            Zone_B = 2,
            Subzone_1 = 3,
            Subzone_2 = 4,
            Subzone_3 = 5,
            Subzone_4 = 6,
        }

        /// <summary>
        /// This enum defines the kind of forms and parameters that will be shown in the dialog
        /// </summary>
        public enum DialogType : int {
            /// <summary>
            /// Custom is 0, so a DialogType left unset means Custom rather than Ok.
            /// </summary>
            Custom          = 0,
            Ok              = 1,
            Yes_no          = 2,
            Ok_cancel       = 3,
            Process         = 4,
            Input           = 5,
            Selection       = 6
        }

        #endregion

        #region GUI Section Delegates


        /// <summary>
        /// A bindable notification record nested in the static class; each setter stores the value
        /// and then calls On_property_changed with its property's own name as a literal, so
        /// renaming a property requires changing that string too.
        /// </summary>
        public class NotificationType : ViewModelBase {
                
            private string message;
            public string Message {
                get { return message; }
                // The notification is raised on every assignment, even when the new value equals
                // the old one.
                set { message = value; On_property_changed("Message"); }
            }

            private string time_stamp;
            public string Time_stamp {
                get { return time_stamp;  }
                set { time_stamp = value; On_property_changed("Time_stamp");  }
            }

            private string command;
            public string Command {
                get { return command; }
                set { command = value; On_property_changed("Command");  }
            }

            /// <summary>
            /// The empty constructor leaves Message, Time_stamp and Command null until they are
            /// set.
            /// </summary>
            public NotificationType() {
            }
       }

        #endregion
    }
}
