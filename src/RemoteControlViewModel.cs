/*
 * Drives an on-screen remote control for a robot. Keyboard state is polled into five
 * button-pressed flags, each flag sets the colour of its button, and the flags are passed to
 * Manager.Robot_remote_control. One shared instance is exposed through Instance. The constructor
 * wires two commands, sets default image, layout and colour values, and clears all flags. Most
 * backing fields are static, so every instance reads and writes the same button and background
 * state, while the border height and background image path belong to each instance.
 */
using System;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Server;
using System.Windows;
using System.Windows.Media;

namespace ZALVEFEN
{
    public class RemoteControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards only the first creation of the shared instance.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile, so a thread that reads a non-null reference here sees the object's constructor
        /// as finished.
        /// </summary>
        private static volatile RemoteControlViewModel instance;
        public static RemoteControlViewModel Instance
        {
            get
            {
                // This outer check skips the lock once the instance exists. The inner check below
                // stops a thread that was waiting on the lock from building a second instance
                // after the first thread has released it.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RemoteControlViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Bound to a double-click on the border. The parameter is passed through but Border_resize
        /// does not use it.
        /// </summary>
        public RelayCommand<Object> Border_double_click_command { get; set; }
        /// <summary>
        /// Bound to key events, but the handler ignores the event data and re-reads the whole
        /// keyboard state.
        /// </summary>
        public RelayCommand<KeyEventArgs> Remote_control_Key_binding_command { get; set; }


        #region REMOTE_CONTROL_VIEW
        /// <summary>
        /// These fields are static, so constructing any new instance resets the colours, flags and
        /// image settings that the shared instance also shows.
        /// </summary>
        private static string mow_background;
        private static string up_background;
        private static string down_background;
        private static string right_background;
        private static string left_background;
        private static bool mow_button_press;
        private static bool up_button_press;
        private static bool down_button_press;
        private static bool right_button_press;
        private static bool left_button_press;
        /// <summary>
        /// Per-instance fields, unlike the static fields around them, so each instance keeps its
        /// own height and background image.
        /// </summary>
        private string remote_control_border_height;
        private string background_image_path;
        private static string mow_image_path;
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;


        public string Mow_background
        {
            get
            {
                return mow_background;
            }
            set
            {
                mow_background = value;
                On_property_changed("Mow_background");
            }
        }

        public string Up_background
        {
            get
            {
                return up_background;
            }
            set
            {
                up_background = value;
                On_property_changed("Up_background");
            }
        }


        public string Down_background
        {
            get
            {
                return down_background;
            }
            set
            {
                down_background = value;
                On_property_changed("Down_background");
            }
        }


        public string Right_background
        {
            get
            {
                return right_background;
            }
            set
            {
                right_background = value;
                On_property_changed("Right_background");
            }
        }


        public string Left_background
        {
            get
            {
                return left_background;
            }
            set
            {
                left_background = value;
                On_property_changed("Left_background");
            }
        }
        public bool Mow_button_press
        {
            get
            {
                return mow_button_press;
            }
            set
            {
                mow_button_press = value;
                On_property_changed("Mow_button_press");
            }
        }
        public bool Up_button_press
        {
            get
            {
                return up_button_press;
            }
            set
            {
                up_button_press = value;
                On_property_changed("Up_button_press");
            }
        }
        public bool Down_button_press
        {
            get
            {
                return down_button_press;
            }
            set
            {
                down_button_press = value;
                On_property_changed("Down_button_press");
            }
        }
        public bool Right_button_press
        {
            get
            {
                return right_button_press;
            }
            set
            {
                right_button_press = value;
                On_property_changed("Right_button_press");
            }
        }
        public bool Left_button_press
        {
            get
            {
                return left_button_press;
            }
            set
            {
                left_button_press = value;
                On_property_changed("Left_button_press");
            }
        }
        public string Remote_control_border_height
        {
            get
            {
                // A null height is reported as "Auto", so a binding never receives null even
                // before the first assignment.
                if (remote_control_border_height == null)
                {
                    return ("Auto");
                }
                else
                    return (remote_control_border_height);
            }
            set
            {
                remote_control_border_height = value;
                On_property_changed("Remote_control_border_height");
            }
        }
        public string Background_image_path
        {
            get
            {
                return background_image_path;
            }
            set
            {
                background_image_path = value;
                // A null value is stored but raises no notification, so a bound view keeps showing
                // the previous image until a non-null path is set.
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }

        public string Mow_image_path
        {
            get
            {
                return mow_image_path;
            }
            set
            {
                mow_image_path = value;
                On_property_changed("Mow_image_path");
            }
        }

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }
        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }
        public TileMode Grid_default_background_image_tile_mode
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }
        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }
        #endregion

        /// <summary>
        /// The setters run in this constructor, so each default is announced through a change
        /// notification as it is assigned.
        /// </summary>
        public RemoteControlViewModel()
        {
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Remote_control_Key_binding_command = new RelayCommand<KeyEventArgs>(Remote_control_Key_binding);

            Background_image_path = "/Icons/Remote Control.png";
            Mow_image_path = "/Icons/RemoteControl/Rs Mow.gif";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            // Opacity comes from a shared constant rather than a literal, so it stays in step with
            // other views that use GuiVariables.
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Starting at "Auto" means the first double-click on the border shrinks it.
            Remote_control_border_height = "Auto";
            // "#FFB40012" is the idle colour for every button. Remote_control restores it before
            // applying the pressed colour.
            Mow_background = "#FFB40012";
            Up_background = "#FFB40012";
            Down_background = "#FFB40012";
            Right_background = "#FFB40012";
            Left_background = "#FFB40012";
            // All flags start released. For non-Dev users the mow flag stays in this state,
            // because only Dev users update it.
            Mow_button_press = false;
            Down_button_press = false;
            Up_button_press = false;
            Right_button_press = false;
            Left_button_press = false;
        }


        private void Border_resize(Object name)
        {
            // The border toggles between two states, for example "Auto" to
            // GuiVariables.MIN_BORDER_HEIGHT and back to "Auto". The field is compared here rather
            // than the property, and a null field falls to the else branch, which also gives
            // "Auto".
            if (remote_control_border_height == "Auto")
                Remote_control_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Remote_control_border_height = "Auto";
        }

        /// <summary>
        /// This method is public, so it can refresh the state without a key event. Every call reads
        /// all keys at that moment and sends the complete set, not just the key that changed.
        /// </summary>
        public void Remote_control_Key_binding()
        {
            // Only Dev users can change the blade state. For other users Mow_button_press keeps
            // its last value, which is false after construction.
            if (User_type == GlobalVariables.UserType.Dev)
                Mow_button_press = Keyboard.IsKeyDown(Key.M);
            // The arrow keys are read for every user type. Holding several keys sets several flags
            // at once.
            Up_button_press = Keyboard.IsKeyDown(Key.Up);
            Down_button_press = Keyboard.IsKeyDown(Key.Down);
            Right_button_press = Keyboard.IsKeyDown(Key.Right);
            Left_button_press = Keyboard.IsKeyDown(Key.Left);
            // This runs after all flags are updated, so the colours and the robot command come
            // from one consistent snapshot.
            Remote_control();
        }
        private void Remote_control_Key_binding(KeyEventArgs keyEventArgs)
        {
            // Because the state is polled rather than taken from the event, a key-up event clears
            // its own flag in the same way a key-down event sets it.
            Remote_control_Key_binding();
        }
        private async void Remote_control()
        {
            // All five colours are reset first, so a button that is no longer held returns to the
            // idle colour. Without this reset, a pressed colour would stay after release.
            Mow_background = "#FFB40012";
            Up_background = "#FFB40012";
            Down_background = "#FFB40012";
            Right_background = "#FFB40012";
            Left_background = "#FFB40012";
            if (Mow_button_press == true)
                Mow_background = "#FF008F4A";
            if (Up_button_press == true)
                Up_background = "#FF008F4A";
            if (Down_button_press == true)
                Down_background = "#FF008F4A";
            if (Right_button_press == true)
                Right_background = "#FF008F4A";
            if (Left_button_press == true)
                Left_background = "#FF008F4A";      
            // The flags are passed in the order mow, down, up, right, left, which differs from the
            // order the properties are declared in. Any edit here must keep this positional order
            // matching the parameters of Manager.Robot_remote_control.
            Manager.Robot_remote_control(Mow_button_press, Down_button_press, Up_button_press, Right_button_press, Left_button_press);
        }
    }
}
