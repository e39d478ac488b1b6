using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using static ZALVEFEN.GuiVariables;
using static Server.Manager;

namespace ZALVEFEN
{
  /// <summary>
  ///   The buttons view view model class.
  ///   Implements the singleton pattern.
  /// </summary>
  public class ButtonsViewViewModel : ViewModelBase
  {
    /// <summary>
    /// local object for lock command
    /// </summary>
    private static readonly object lockObj = new object();

    /// <summary>
    /// instance of the class
    /// </summary>
    private static volatile ButtonsViewViewModel instance;

    /// <summary>
    /// Rs buttons visibility variable
    /// </summary>
    private static Visibility rs_buttons_visibility;

    /// <summary>
    /// Rc buttons visibility variable
    /// </summary>
    private static Visibility rc_buttons_visibility;

    /// <summary>
    /// Rx buttons visibility variable
    /// </summary>
    private static Visibility rx_buttons_visibility;

    /// <summary>
    /// Buttons border height variable
    /// </summary>
    private string buttons_border_height;

    /// <summary>
    /// background image path
    /// </summary>
    private string background_image_path;

    /// <summary>
    /// The RS down button image path
    /// </summary>
    private static string rs_down_button_image_path;

    /// <summary>
    /// The RS up button image path
    /// </summary>
    private static string rs_up_button_image_path;

    /// <summary>
    /// The RS return button image path
    /// </summary>
    private static string rs_return_button_image_path;

    /// <summary>
    /// The RS go button image path
    /// </summary>
    private static string rs_go_button_image_path;

    /// <summary>
    /// The rc home button image path
    /// </summary>
    private static string rc_home_button_image_path;

    /// <summary>
    /// The rc left arrow button image path
    /// </summary>
    private static string rc_left_arrow_button_image_path;

    /// <summary>
    /// The rc ok button image path
    /// </summary>
    private static string rc_ok_button_image_path;

    /// <summary>
    /// The rc right arrow button image path
    /// </summary>
    private static string rc_right_arrow_button_image_path;

    /// <summary>
    /// The rc settings button image path
    /// </summary>
    private static string rc_settings_button_image_path;

    /// <summary>
    /// The rc stop button image path
    /// </summary>
    private static string rc_stop_button_image_path;

    /// <summary>
    /// The rx go button image path
    /// </summary>
    private static string rx_go_button_image_path;

    /// <summary>
    /// The rx stop button image path
    /// </summary>
    private static string rx_stop_button_image_path;

    /// <summary>
    /// paanel image path
    /// </summary>
    private static string panel_image_path;

    /// <summary>
    /// component state
    /// </summary>
    private GuiVariables.ComponentState state;

    /// <summary>
    /// The grid default background image alignment x
    /// </summary>
    private static AlignmentX grid_default_background_image_alignment_x;

    /// <summary>
    /// The grid default background image alignment y
    /// </summary>
    private static AlignmentY grid_default_background_image_alignment_y;

    /// <summary>
    /// The grid default background image stretch
    /// </summary>
    private static Stretch grid_default_background_image_stretch;

    /// <summary>
    /// The grid default background tile mode
    /// </summary>
    private static TileMode grid_default_background_tile_mode;

    /// <summary>
    /// The grid default background opacity
    /// </summary>
    private static double grid_default_background_opacity;

    /// <summary>
    /// displayed background image path
    /// </summary>
    private string displayed_image_path;

    /// <summary>
    /// The RS down arrow background
    /// </summary>
    private static string rs_down_arrow_background;

    /// <summary>
    /// The RS go arrow background
    /// </summary>
    private static string rs_go_arrow_background;

    /// <summary>
    /// The RS return arrow background
    /// </summary>
    private static string rs_return_arrow_background;

    /// <summary>
    /// The RS up arrow background
    /// </summary>
    private static string rs_up_arrow_background;

    /// <summary>
    /// The rc home button background
    /// </summary>
    private static string rc_home_button_background;

    /// <summary>
    /// The rc right arrow button background
    /// </summary>
    private static string rc_right_arrow_button_background;

    /// <summary>
    /// The rc ok button background
    /// </summary>
    private static string rc_ok_button_background;

    /// <summary>
    /// The rc left arrow button background
    /// </summary>
    private static string rc_left_arrow_button_background;

    /// <summary>
    /// The rc settings button background
    /// </summary>
    private static string rc_settings_button_background;

    /// <summary>
    /// The rc stop button background
    /// </summary>
    private static string rc_stop_button_background;

    /// <summary>
    /// The rx go button background
    /// </summary>
    private static string rx_go_button_background;

    /// <summary>
    /// The rx stop button background
    /// </summary>
    private static string rx_stop_button_background;

    /// <summary>
    /// The RS robot buttons index enum
    /// </summary>
    public enum RS_robot_buttons_index : int { button_go = 1, button_down = 2, button_up = 4, button_cancel = 8, button_stop = 9 };

    /// <summary>
    /// The RC robot buttons index enum
    /// </summary>
    public enum RC_robot_buttons_index : int { button_ok = 1, button_left_arrow = 2, button_right_arrow = 4, button_stop = 8, button_settings = 16, button_home = 32 };

    /// <summary>
    /// The RX robot buttons index enum
    /// </summary>
    public enum RX_robot_buttons_index : int { button_go = 1, button_stop = 2 };

    /// <summary>
    /// The RS panel image path
    /// </summary>
    private const string RS_PANEL_IMAGE_PATH = "/Icons/Panels/RS Panel_No Buttons.png";

    /// <summary>
    /// The RC panel image path
    /// </summary>
    private const string RC_PANEL_IMAGE_PATH = "/Icons/Panels/Rc panel no buttons.png";

    /// <summary>
    /// The RX panel image path
    /// </summary>
    private const string RX_PANEL_IMAGE_PATH = "/Icons/Panels/Rx panel no buttons.png";

    /// <summary>
    /// The RS down button image path color
    /// </summary>
    private const string RS_DOWN_BUTTON_IMAGE_PATH_COLOR = "/Icons/Panels/Rs Down button black.png";

    /// <summary>
    /// The RS up button image path color
    /// </summary>
    private const string RS_UP_BUTTON_IMAGE_PATH_COLOR = "/Icons/Panels/Rs Up button black.png";

    /// <summary>
    /// The RS go button image path color
    /// </summary>
    private const string RS_GO_BUTTON_IMAGE_PATH_COLOR = "/Icons/Panels/Rs Go button black.png";

    /// <summary>
    /// The RS return button image path color
    /// </summary>
    private const string RS_RETURN_BUTTON_IMAGE_PATH_COLOR = "/Icons/Panels/Rs Return button black.png";

    /// <summary>
    /// The RS down button image path
    /// </summary>
    private const string RS_DOWN_BUTTON_IMAGE_PATH = "/Icons/Panels/Rs Down button.png";

    /// <summary>
    /// The RS up button image path
    /// </summary>
    private const string RS_UP_BUTTON_IMAGE_PATH = "/Icons/Panels/Rs Up button.png";

    /// <summary>
    /// The RS go button image path
    /// </summary>
    private const string RS_GO_BUTTON_IMAGE_PATH = "/Icons/Panels/Rs Go button.png";

    /// <summary>
    /// The RS return button image path
    /// </summary>
    private const string RS_RETURN_BUTTON_IMAGE_PATH = "/Icons/Panels/Rs Return button.png";

    /// <summary>
    /// The rc home button image path
    /// </summary>
    private const string RC_HOME_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc home button.png";

    /// <summary>
    /// The rc left arrow button image path
    /// </summary>
    private const string RC_LEFT_ARROW_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc left arrow button.png";

    /// <summary>
    /// The rc ok button image path
    /// </summary>
    private const string RC_OK_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc ok button.png";

    /// <summary>
    /// The rc right arrow button image path
    /// </summary>
    private const string RC_RIGHT_ARROW_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc right arrow button.png";

    /// <summary>
    /// The rc settings button image path
    /// </summary>
    private const string RC_SETTINGS_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc settings button.png";

    /// <summary>
    /// The rc stop button image path
    /// </summary>
    private const string RC_STOP_BUTTON_IMAGE_PATH = "/Icons/Panels/Rc stop button.png";

    /// <summary>
    /// The rx go button image path
    /// </summary>
    private const string RX_GO_BUTTON_IMAGE_PATH = "/Icons/Panels/Rx go button.png";

    /// <summary>
    /// The rx stop button image path
    /// </summary>
    private const string RX_STOP_BUTTON_IMAGE_PATH = "/Icons/Panels/Rx stop button.png";

    /// <summary>
    /// user pressed button flag
    /// </summary>
    private static bool User_pressed;

    #region Contructors, mthods and properties

    /// <summary>
    ///   Initializes a new instance of the <see cref="ButtonsViewViewModel" /> class.
    /// </summary>
    public ButtonsViewViewModel()
    {
      // add delegation
      Publisher.Instance.Raise_custom_event += Process_event_core;
      // connect command with controller methods
      Border_double_click_command = new RelayCommand<object>(Border_resize);
      // The command parameter arrives as a byte index and is passed unchanged to Fake_button.
      Fake_button_command = new RelayCommand<byte>(Fake_button);

      //default images resience parameters settings
      Grid_default_background_image_alignment_x = AlignmentX.Left;
      // The view binds to these background brush settings. Opacity 0 hides the default background
      // image.
      Grid_default_background_image_alignment_y = AlignmentY.Bottom;
      Grid_default_background_image_stretch = Stretch.None;
      Grid_default_background_image_tile_mode = TileMode.Tile;
      // Zero opacity makes the grid's default background image invisible.
      Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

      // This flag is static, so a simulated press blocks telemetry repaint for every instance, not
      // just this one.
      User_pressed = false;

      //default initialization
      Buttons_border_height = "Auto";

      // default panel image
      Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH_COLOR;
      // Released RS buttons use the black image variant, matching what telemetry sets when no
      // button is pressed.
      Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH_COLOR;
      Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH_COLOR;
      Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH_COLOR;
      // The RS panel is shown until a robot-change event arrives. It matches the visibility
      // settings below.
      Displayed_image_path = RS_PANEL_IMAGE_PATH;

      //default button visibility
      Rs_buttons_visibility = Visibility.Visible;
      Rc_buttons_visibility = Visibility.Collapsed;
      Rx_buttons_visibility = Visibility.Collapsed;
    }

    /// <summary>
    ///   Gets the instance of the object.
    /// </summary>
    public static ButtonsViewViewModel Instance
    {
      get
      {
        // Double-checked locking. The volatile field lets the unlocked read see a fully
        // constructed instance, and the second check inside the lock stops two threads from both
        // creating one.
        if (instance == null)
        {
          // The lock is taken only while no instance exists. Later reads return without locking.
          lock (lockObj)
          {
            // Re-checked under the lock because another thread may have created the instance
            // between the first check and taking the lock.
            if (instance == null)
              instance = new ButtonsViewViewModel();
          }
        }

        return instance;
      }
    }
    #endregion Contructors, mthods and properties

    #region Commands

    /// <summary>
    ///   Gets or sets the grid double click event command.
    /// </summary>
    public RelayCommand<object> Border_double_click_command { get; set; }

    /// <summary>
    /// Gets or sets the fake button command.
    /// </summary>
    public RelayCommand<byte> Fake_button_command { get; set; }
    #endregion

    #region Properties

    /// <summary>
    ///   Gets or sets the RS buttons visibility.
    /// </summary>
    public Visibility Rs_buttons_visibility
    {
      get
      {
        return rs_buttons_visibility;
      }

      set
      {
        // The backing fields are static, so every instance shares and overwrites the same
        // visibility and image values, while notifications are raised only on the instance whose
        // setter ran.
        rs_buttons_visibility = value;
        On_property_changed("Rs_buttons_visibility");
      }
    }

    /// <summary>
    ///    Gets or sets the RC buttons visibility.
    /// </summary>
    public Visibility Rc_buttons_visibility
    {
      get
      {
        return rc_buttons_visibility;
      }

      set
      {
        rc_buttons_visibility = value;
        On_property_changed("Rc_buttons_visibility");
      }
    }

    /// <summary>
    ///    Gets or sets the RX buttons visibility.
    /// </summary>
    public Visibility Rx_buttons_visibility
    {
      get
      {
        return rx_buttons_visibility;
      }

      set
      {
        rx_buttons_visibility = value;
        On_property_changed("Rx_buttons_visibility");
      }
    }

    /// <summary>
    ///   Gets or sets the Buttons border height.
    /// </summary>
    public string Buttons_border_height
    {
      get
      {
        // A null height is reported as "Auto", so the view always gets a valid height string.
        if (buttons_border_height == null)
          return "Auto";
        else

          return buttons_border_height;
      }

      set
      {
        buttons_border_height = value;
        On_property_changed("Buttons_border_height");
      }
    }

    /// <summary>
    ///   Gets or sets the background image path.
    /// </summary>
    public string Background_image_path
    {
      get
      {
        return background_image_path;
      }

      set
      {
        background_image_path = value;
        // Setting null stores the value but raises no change notification, so the view keeps
        // showing the previous image.
        if (value != null)
          On_property_changed("Background_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS down button image path.
    /// </summary>
    public string Rs_down_button_image_path
    {
      get
      {
        return rs_down_button_image_path;
      }

      set
      {
        rs_down_button_image_path = value;
        On_property_changed("Rs_down_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS up button image path.
    /// </summary>
    public string Rs_up_button_image_path
    {
      get
      {
        return rs_up_button_image_path;
      }

      set
      {
        rs_up_button_image_path = value;
        On_property_changed("Rs_up_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS return button image path.
    /// </summary>
    public string Rs_return_button_image_path
    {
      get
      {
        return rs_return_button_image_path;
      }

      set
      {
        rs_return_button_image_path = value;
        On_property_changed("Rs_return_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS go button image path.
    /// </summary>
    public string Rs_go_button_image_path
    {
      get
      {
        return rs_go_button_image_path;
      }

      set
      {
        rs_go_button_image_path = value;
        On_property_changed("Rs_go_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc home button image path.
    /// </summary>
    public string Rc_home_button_image_path
    {
      get
      {
        return rc_home_button_image_path;
      }

      set
      {
        rc_home_button_image_path = value;
        On_property_changed("Rc_home_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc left_arrow button image path.
    /// </summary>
    public string Rc_left_arrow_button_image_path
    {
      get
      {
        return rc_left_arrow_button_image_path;
      }

      set
      {
        rc_left_arrow_button_image_path = value;
        On_property_changed("Rc_left_arrow_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc ok button image path.
    /// </summary>
    public string Rc_ok_button_image_path
    {
      get
      {
        return rc_ok_button_image_path;
      }

      set
      {
        rc_ok_button_image_path = value;
        On_property_changed("Rc_ok_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc right_arrow button image path.
    /// </summary>
    public string Rc_right_arrow_button_image_path
    {
      get
      {
        return rc_right_arrow_button_image_path;
      }

      set
      {
        rc_right_arrow_button_image_path = value;
        On_property_changed("Rc_right_arrow_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc settings button image path.
    /// </summary>
    public string Rc_settings_button_image_path
    {
      get
      {
        return rc_settings_button_image_path;
      }

      set
      {
        rc_settings_button_image_path = value;
        On_property_changed("Rc_settings_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc stop button image path.
    /// </summary>
    public string Rc_stop_button_image_path
    {
      get
      {
        return rc_stop_button_image_path;
      }

      set
      {
        rc_stop_button_image_path = value;
        On_property_changed("Rc_stop_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rx go button image path.
    /// </summary>
    public string Rx_go_button_image_path
    {
      get
      {
        return rx_go_button_image_path;
      }

      set
      {
        rx_go_button_image_path = value;
        On_property_changed("Rx_go_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the Rx stop button image path.
    /// </summary>
    public string Rx_stop_button_image_path
    {
      get
      {
        return rx_stop_button_image_path;
      }

      set
      {
        rx_stop_button_image_path = value;
        On_property_changed("Rx_stop_button_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the panel image path.
    /// </summary>
    public string Panel_image_path
    {
      get
      {
        return panel_image_path;
      }

      set
      {
        panel_image_path = value;
        On_property_changed("Panel_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the component's status.
    /// </summary>
    public GuiVariables.ComponentState State
    {
      get
      {
        return state;
      }

      set
      {
        state = value;
        On_property_changed("State");
      }
    }

    /// <summary>
    ///   Gets or sets the background image grid alignment x.
    /// </summary>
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

    /// <summary>
    ///   Gets or sets the background image grid alignment Y.
    /// </summary>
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

    /// <summary>
    ///   Gets or sets the background image grid Stretch.
    /// </summary>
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

    /// <summary>
    ///   Gets or sets the background image grid Tile mode.
    /// </summary>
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

    /// <summary>
    ///   Gets or sets the background image grid opacity.
    /// </summary>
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

    /// <summary>
    ///   Gets or sets the displayed image path.
    /// </summary>
    public string Displayed_image_path
    {
      get
      {
        return displayed_image_path;
      }

      set
      {
        displayed_image_path = value;
        // A null path is stored without notifying the view, so the panel picture on screen does
        // not change.
        if (value != null)
          On_property_changed("Displayed_image_path");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS down arrow background image path.
    /// </summary>
    public string Rs_down_arrow_background
    {
      get
      {
        return rs_down_arrow_background;
      }

      set
      {
        rs_down_arrow_background = value;
        On_property_changed("Rs_down_arrow_background");
      }
    }

    /// <summary>
    ///   Gets or sets the RS go arrow background.
    /// </summary>
    public string Rs_go_arrow_background
    {
      get
      {
        return rs_go_arrow_background;
      }

      set
      {
        rs_go_arrow_background = value;
        On_property_changed("Rs_go_arrow_background");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS return arrow background image path.
    /// </summary>
    public string Rs_return_arrow_background
    {
      get
      {
        return rs_return_arrow_background;
      }

      set
      {
        rs_return_arrow_background = value;
        On_property_changed("Rs_return_arrow_background");
      }
    }

    /// <summary>
    ///   Gets or sets the save RS up arrow background image path.
    /// </summary>
    public string Rs_up_arrow_background
    {
      get
      {
        return rs_up_arrow_background;
      }

      set
      {
        rs_up_arrow_background = value;
        On_property_changed("Rs_up_arrow_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc home button background.
    /// </summary>
    public string Rc_home_button_background
    {
      get
      {
        return rc_home_button_background;
      }

      set
      {
        rc_home_button_background = value;
        On_property_changed("Rc_home_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc right_arrow background image path.
    /// </summary>
    public string Rc_right_arrow_button_background
    {
      get
      {
        return rc_right_arrow_button_background;
      }

      set
      {
        rc_right_arrow_button_background = value;
        On_property_changed("Rc_right_arrow_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc ok background image path.
    /// </summary>
    public string Rc_ok_button_background
    {
      get
      {
        return rc_ok_button_background;
      }

      set
      {
        rc_ok_button_background = value;
        On_property_changed("Rc_ok_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc left_arrow background image path.
    /// </summary>
    public string Rc_left_arrow_button_background
    {
      get
      {
        return rc_left_arrow_button_background;
      }

      set
      {
        rc_left_arrow_button_background = value;
        On_property_changed("Rc_left_arrow_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc settings background image path.
    /// </summary>
    public string Rc_settings_button_background
    {
      get
      {
        return rc_settings_button_background;
      }

      set
      {
        rc_settings_button_background = value;
        On_property_changed("Rc_settings_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rc stop background image path.
    /// </summary>
    public string Rc_stop_button_background
    {
      get
      {
        return rc_stop_button_background;
      }

      set
      {
        rc_stop_button_background = value;
        On_property_changed("Rc_stop_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rx go background image path.
    /// </summary>
    public string Rx_go_button_background
    {
      get
      {
        return rx_go_button_background;
      }

      set
      {
        rx_go_button_background = value;
        On_property_changed("Rx_go_button_background");
      }
    }

    /// <summary>
    ///   Gets or sets the Rx stop background image path.
    /// </summary>
    public string Rx_stop_button_background
    {
      get
      {
        return rx_stop_button_background;
      }

      set
      {
        rx_stop_button_background = value;
        On_property_changed("Rx_stop_button_background");
      }
    }

    #endregion Properties

    //********************//
    //* private methods  *//
    //********************//

    #region Private methods
    /// <summary>
    ///   Processes the event.
    /// </summary>
    /// <param name="event_to_process">The event for processing.</param>
    private void Process_event_core(object sender, BaseEventArgs event_to_process)
    {
      // Only telemetry and robot-change events are handled. Every other event from the publisher
      // is ignored.
      if (event_to_process is TelemetryResponseEvent) // if new telemetry info arrived
      {
        // dispatch event
        Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
      }
      else if (event_to_process is ConnectedRobotChangeEvent) // if the connected robot changed
      {
        // dispatch event
        Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
      }
      
    }

    /// <summary>
    /// Handles the selected robot change event.
    /// </summary>
    /// <param name="selected_robot_change_event">The selected robot change event.</param>
    private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
    {
      // The panel picture and the visible button set are switched together, so exactly one button
      // set is visible for a known robot type.
      switch (selected_robot_change_event.Robot_type)
      {
        case RobotType.RS:
          Displayed_image_path = RS_PANEL_IMAGE_PATH;
          Rs_buttons_visibility = Visibility.Visible;
          Rc_buttons_visibility = Visibility.Collapsed;
          Rx_buttons_visibility = Visibility.Collapsed;
          break;

        case RobotType.RC:
          Displayed_image_path = RC_PANEL_IMAGE_PATH;
          Rs_buttons_visibility = Visibility.Collapsed;
          Rc_buttons_visibility = Visibility.Visible;
          Rx_buttons_visibility = Visibility.Collapsed;
          break;

        case RobotType.RX:
          Displayed_image_path = RX_PANEL_IMAGE_PATH;
          Rs_buttons_visibility = Visibility.Collapsed;
          Rc_buttons_visibility = Visibility.Collapsed;
          Rx_buttons_visibility = Visibility.Visible;
          break;

        // RK robots reuse the RX panel and buttons.
        case RobotType.RK:
          Displayed_image_path = RX_PANEL_IMAGE_PATH;
          Rs_buttons_visibility = Visibility.Collapsed;
          Rc_buttons_visibility = Visibility.Collapsed;
          Rx_buttons_visibility = Visibility.Visible;
          break;

        // For an unrecognised robot type, the current panel and button set stay as they were.
        default:

          break;
      }
    }

    /// <summary>
    ///   Handle telemetry response event.
    /// </summary>
    /// <param name="telemetry_response_event">The event response data.</param>
    public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
    {
      try
      {
        // The response list is copied, then indexed by the telemetry message id. If the id or the
        // "robot_buttons" key is missing, the indexing throws, and the catch below handles it.
        ObservableCollection<ResponseInfoType> data = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
        int api_msg_id = Get_api_message_id("Telemetry", DeviceType.Robot);
        Dictionary<string, int> tel_dict = telemetry_response_event.Telemetry_data_dictionary;
        // The state is reset to Enable on every telemetry sample. Any pressed button then raises
        // it to Work, so Work lasts only while telemetry still reports a press.
        State = ComponentState.Enable;

        // The button set is chosen by the globally connected robot type, not by data in this
        // event. A sample that arrives before a robot-change event is decoded with the previous
        // type's bit layout.
        switch (Connected_robot_type)
        {
          case RobotType.RS: // RS type robot
            // Telemetry is ignored while a simulated press is being shown, so the simulated
            // highlight is not overwritten.
            if (!User_pressed)
            {
              // check if one of the buttons pressed and pain the relevant image

              // down button
              if (Check_button_pressed((int)RS_robot_buttons_index.button_down, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                // Any single pressed button is enough to put the component into the Work state for
                // this sample.
                State = ComponentState.Work;

                // A pressed RS button switches to the plain image, and a released one goes back to
                // the black variant.
                Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH;
                // ARGB colour string used as the highlight behind a pressed button. The same value
                // is used for every button and in the simulated press.
                Rs_down_arrow_background = "#FF008F4A";
              }
              else
              {
                Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH_COLOR;
                // An empty string clears the highlight. Every button is written on every sample,
                // so a released button turns off on the next telemetry.
                Rs_down_arrow_background = "";
              }

              // go button
              if (Check_button_pressed((int)RS_robot_buttons_index.button_go, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH;
                Rs_go_arrow_background = "#FF008F4A";
              }
              else
              {
                Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH_COLOR;
                Rs_go_arrow_background = "";
              }

              // return button
              if (Check_button_pressed((int)RS_robot_buttons_index.button_cancel, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH;
                Rs_return_arrow_background = "#FF008F4A";
              }
              else
              {
                Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH_COLOR;
                Rs_return_arrow_background = "";
              }

              // up button
              if (Check_button_pressed((int)RS_robot_buttons_index.button_up, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH;
                Rs_up_arrow_background = "#FF008F4A";
              }
              else
              {
                Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH_COLOR;
                Rs_up_arrow_background = "";
              }
            }
            break;

          // The RC bits are 1, 2, 4, 8, 16 and 32, one per button, so several buttons can be
          // reported pressed in the same sample.
          case RobotType.RC: // RC type robot
            if (!User_pressed)
            {
              // check if one of the buttons pressed and pain the relevant image

              // home button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_home, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;

                Rc_home_button_image_path = RC_HOME_BUTTON_IMAGE_PATH;
                Rc_home_button_background = "#FF008F4A";
              }
              else
              {
                // On the RC panel, pressed and released buttons use the same image, and only the
                // background colour marks a press.
                Rc_home_button_image_path = RC_HOME_BUTTON_IMAGE_PATH;
                Rc_home_button_background = "";
              }

              // left arrow button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_left_arrow, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rc_left_arrow_button_image_path = RC_LEFT_ARROW_BUTTON_IMAGE_PATH;
                Rc_left_arrow_button_background = "#FF008F4A";
              }
              else
              {
                Rc_left_arrow_button_image_path = RC_LEFT_ARROW_BUTTON_IMAGE_PATH;
                Rc_left_arrow_button_background = "";
              }

              // ok button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_ok, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rc_ok_button_image_path = RC_OK_BUTTON_IMAGE_PATH;
                Rc_ok_button_background = "#FF008F4A";
              }
              else
              {
                Rc_ok_button_image_path = RC_OK_BUTTON_IMAGE_PATH;
                Rc_ok_button_background = "";
              }

              // right arrow button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_right_arrow, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rc_right_arrow_button_image_path = RC_RIGHT_ARROW_BUTTON_IMAGE_PATH;
                Rc_right_arrow_button_background = "#FF008F4A";
              }
              else
              {
                Rc_right_arrow_button_image_path = RC_RIGHT_ARROW_BUTTON_IMAGE_PATH;
                Rc_right_arrow_button_background = "";
              }


              // settings button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_settings, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rc_settings_button_image_path = RC_SETTINGS_BUTTON_IMAGE_PATH;
                Rc_settings_button_background = "#FF008F4A";
              }
              else
              {
                Rc_settings_button_image_path = RC_SETTINGS_BUTTON_IMAGE_PATH;
                Rc_settings_button_background = "";
              }

              // stop button
              if (Check_button_pressed((int)RC_robot_buttons_index.button_stop, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rc_stop_button_image_path = RC_STOP_BUTTON_IMAGE_PATH;
                Rc_stop_button_background = "#FF008F4A";
              }
              else
              {
                Rc_stop_button_image_path = RC_STOP_BUTTON_IMAGE_PATH;
                Rc_stop_button_background = "";
              }
            }
            break;

          // RX and RK robots share the RX two-button layout: go is bit 1 and stop is bit 2.
          case RobotType.RX: // RX type robot
            if (!User_pressed)
            {
              // check if one of the buttons pressed and pain the relevant image
              // go button
              if (Check_button_pressed((int)RX_robot_buttons_index.button_go, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                Rx_go_button_background = "#FF008F4A";
              }
              else
              {
                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                Rx_go_button_background = "";
              }

              // stop button
              if (Check_button_pressed((int)RX_robot_buttons_index.button_stop, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                Rx_stop_button_background = "#FF008F4A";
              }
              else
              {
                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                Rx_stop_button_background = "";
              }
            }
            break;

          // RK is decoded exactly like RX.
          case RobotType.RK: // RK type robot
            if (!User_pressed)
            {
              // check if one of the buttons pressed and pain the relevant image
              // go button
              if (Check_button_pressed((int)RX_robot_buttons_index.button_go, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                Rx_go_button_background = "#FF008F4A";
              }
              else
              {
                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                Rx_go_button_background = "";
              }

              // stop button
              if (Check_button_pressed((int)RX_robot_buttons_index.button_stop, data[api_msg_id].api_parameters[tel_dict["robot_buttons"]].parameter))
              {
                State = ComponentState.Work;
                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                Rx_stop_button_background = "#FF008F4A";
              }
              else
              {
                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                Rx_stop_button_background = "";
              }
            }
            break;

          default: // other robot types
            break;
        }

      }
      catch (Exception ex)
      {
        // Every failure while decoding telemetry is handled here, so one bad sample does not stop
        // later samples from being processed.
        Catch_exception(ex, "Handle_telemetry_response_event");
      }

    }

    /// <summary>
    /// Check if checked button pressed
    /// </summary>
    /// <param name="checked_button">The checked button.</param>
    /// <param name="buttons">The buttons from the data.</param>
    /// <returns></returns>
    private bool Check_button_pressed(int checked_button, double buttons)
    {
      // The raw buttons value is a bit mask carried as a double and truncated to int before
      // testing. For example, a value of 5.0 gives 5 (binary 101), so go (1) and up (4) test as
      // pressed, and down (2) tests as not pressed because 5 & 2 = 0.
      if ((checked_button & (int)buttons) != 0)
        return true;
      else
        return false;
    }

    /// <summary>
    ///   change the panel size.
    /// </summary>
    /// <param name="name">The command parameter.</param>
    private void Border_resize(object name)
    {
      //change border size
      if (buttons_border_height == "Auto")
        Buttons_border_height = MIN_BORDER_HEIGHT;
      else
        Buttons_border_height = "Auto";


    }

    /// <summary>
    /// Fake_button press.
    /// </summary>
    private async void Fake_button(byte button_index)
    {
      // Only Dev users can simulate a press. For anyone else, the method does nothing and
      // neither the robot nor the panel changes.
      if (User_type == UserType.Dev)
      {
        // While this static flag is set, the telemetry handler skips repainting, so the highlight
        // set below stays visible. Otherwise the next telemetry sample could clear it before the
        // robot reports the press.
        User_pressed = true;
        int delay = 1000;
        // The press is sent to the robot before the panel is lit. The index is passed unchanged,
        // so it must follow the numbering the server expects.
        Server.Manager.Robot_fake_button_press(button_index);
        // Each index lights the matching button on every panel type at once. Only one button set
        // is visible at a time, so only the connected robot's button shows the highlight. Indexes
        // above 5 are still sent to the robot but light nothing here.
        switch (button_index)
        {
          case 0:
            Rs_go_arrow_background = "#FF008F4A";
            Rc_ok_button_background = "#FF008F4A";
            Rx_go_button_background = "#FF008F4A";
            break;
          // Index 1 maps to return on the RS panel, left arrow on the RC panel and stop on the RX
          // panel.
          case 1:
            Rs_return_arrow_background = "#FF008F4A";
            Rc_left_arrow_button_background = "#FF008F4A";
            Rx_stop_button_background = "#FF008F4A";
            break;
          case 2:
            Rs_up_arrow_background = "#FF008F4A";
            Rc_right_arrow_button_background = "#FF008F4A";
            break;
          case 3:
            Rs_down_arrow_background = "#FF008F4A";
            Rc_stop_button_background = "#FF008F4A";
            break;
          case 4:
            Rc_settings_button_background = "#FF008F4A";
            break;
          case 5:
            Rc_home_button_background = "#FF008F4A";
            break;
        }

        // The flag is cleared only after this 1000 ms wait. Telemetry that arrives during the wait
        // never repaints the panel. Because the method is async void, any exception after this
        // await is not returned to the command caller.
        await Task.Delay(delay);
        User_pressed = false;
      }

    }

    /// <summary>
    /// bit * bit map.
    /// </summary>
    /// <param name="bit">  The bit.</param>
    private int Bit_bitmap(int bit)
    {
      // Builds a mask with only the given bit set. For example, bit 3 gives 1 << 3 = 8. Shift
      // counts are masked to 0–31 for int.
      return 1 << bit;
    }

    #endregion Private methods


  }
}
