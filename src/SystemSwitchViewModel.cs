/*
 * Backs a view panel that shows whether the robot's system switch is "ON" or "OFF", its voltage
 * reading, an enable/disable state, a background image and a collapsible height. One shared object
 * is reached through Instance. Its constructor sets the defaults and subscribes Process_event_core
 * to the publisher's custom event. That handler sends telemetry events to the handler that fills
 * the switch values and the state, and connected-robot changes to the handler that picks the image
 * and whether the reading row is shown. Each setter raises On_property_changed so bound view
 * elements refresh, and the double-click command toggles the border height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;


using Server.Events;
using static Server.GlobalVariables;
using Server;




namespace ZALVEFEN 
{
    internal class SystemSwitchViewModel : ViewModelBase
    {
        /// <summary>
        /// The field is volatile so that a thread reading it outside the lock in Instance sees a
        /// fully constructed object once it is non-null.
        /// </summary>
        private static volatile SystemSwitchViewModel instance;
        private static readonly object lockObj = new object();

        public static SystemSwitchViewModel Instance {
            get {
                // The outer check skips the lock once the object exists. The inner check, inside
                // the lock, stops two threads that both saw null from each constructing one, which
                // would also attach a second handler to the publisher.
                if (instance == null) {
                    lock (lockObj) {
                        if (instance == null) {
                            instance = new SystemSwitchViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound to the panel's double click; Border_resize ignores the parameter it is passed.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> Border_double_click_command { get; set; } //!< Double click even on component resize

        private string system_switch_border_height;

        public string System_switch_border_height
        {
            get {
                // A null backing field reads back as "Auto", so the view always gets a usable
                // height. Border_resize tests the field itself, not this getter.
                if (system_switch_border_height == null)
                {
                    return "Auto";
                }
                else
                    return system_switch_border_height;
            }

            set {
                system_switch_border_height = value;
                On_property_changed(nameof(System_switch_border_height));
            }
        } //!< Component Height

        private Visibility system_switch_reading_visibility;

        public Visibility System_switch_reading_visibility
        {
            get { return system_switch_reading_visibility; }

            set {

                system_switch_reading_visibility = value;
                On_property_changed(nameof(System_switch_reading_visibility));
            }
        }//!< visibility of system switch reading parameter

        private string system_switch_state;

        public string System_switch_state
        {
            get { return system_switch_state; }

            set {

                system_switch_state = value;

                // A null value is stored but raises no notification, so the view keeps showing the
                // last text while the getter returns null.
                if (value != null)
                {
                    On_property_changed(nameof(System_switch_state));
                }

            }
        } //!< system switch on/off parameter

        private string system_switch_reading;

        public string System_switch_reading
        {
            get { return system_switch_reading; }

            set {

                system_switch_reading = value;

                // As with System_switch_state, a null reading is stored without notifying the
                // view.
                if (value != null)
                {
                    On_property_changed(nameof(System_switch_reading));
                }

            }
        } //!< system switch voltage parameter

        private GuiVariables.ComponentState state;

        public GuiVariables.ComponentState State
        {
            get { return state; }

            set {

                state = value;
               On_property_changed(nameof(State));
            }
        }//!< Component state

        private string background_image_path;

        public string Background_image_path
        {
            get { return background_image_path; }
            set {
                background_image_path = value;

                // A null path is stored without notification, so the view keeps the last image.
                if (value != null)
                {
                    On_property_changed(nameof(Background_image_path));
                }
            }
        }//!< Background image path

        /// <summary>
        /// These five settings are static, so every object of this class shares them. Each setter
        /// still notifies only through the object it was called on.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get { return grid_default_background_image_alignment_x; }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
            }
        }
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get { return grid_default_background_image_alignment_y; }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
            }
        }
        public Stretch Grid_default_background_image_stretch
        {
            get { return grid_default_background_image_stretch; }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed(nameof(Grid_default_background_image_stretch));
            }
        }
        public TileMode Grid_default_background_image_tile_mode
        {
            get { return grid_default_background_tile_mode; }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
            }
        }


        public double Grid_default_background_image_opacity
        {
            get { return grid_default_background_opacity; }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        } //!< Component background image opacity

        public SystemSwitchViewModel()
        {
            // Subscribing here means events raised after the first read of Instance reach this
            // object. The image path and reading visibility set below equal those of the RS case
            // in the robot-change handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // State stays Disable until a telemetry event reports the switch value 1.
            State = GuiVariables.ComponentState.Disable;
            Border_double_click_command = new GalaSoft.MvvmLight.Command.RelayCommand<object>(Border_resize);
            Background_image_path = @"/SystemView Background/RS System Switch.png";
            Grid_default_background_image_alignment_x = AlignmentX.Center;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;  //!< default
            // Border_resize needs this literal "Auto" in the field, so the first double click
            // shrinks the panel.
            System_switch_border_height = "Auto";
            System_switch_reading_visibility = Visibility.Visible;
        }

        void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Dispatches on the event's runtime type; the publisher's other event types fall
            // through and are ignored.
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }

            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }

        }

        /// <summary>
        /// Each listed robot type sets its own background image. Any robot type not listed
        /// changes nothing.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = @"/SystemView Background/RS System Switch.png";
                    System_switch_reading_visibility = Visibility.Visible;
                    break;
                case RobotType.RC:
                    Background_image_path = @"/SystemView Background/RC System Switch.png";
                    System_switch_reading_visibility = Visibility.Visible;
                    break;
                // RX and RK collapse the voltage reading row. The telemetry handler still updates
                // System_switch_reading for them, so the value stays current while hidden.
                case RobotType.RX:
                    Background_image_path = @"/SystemView Background/RX System Switch.png";
                    System_switch_reading_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RK:
                    Background_image_path = @"/SystemView Background/RK System Switch.png";
                    System_switch_reading_visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        #region TelemetryResponseEvent handlers

        /// <summary>
        /// Maps the robot telemetry message to the switch fields. A missing dictionary key or an
        /// index out of range throws, and the catch below logs it, so none of the fields after the
        /// failing line change.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the event's response list into an indexable collection before reading it
                // by position.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);

                // The telemetry message id from the manager is used directly as a position in
                // response_info, so the code relies on the telemetry message sitting at that
                // index; a larger id throws.
                int api_index = Manager.Get_api_message_id("Telemetry", global::Server.GlobalVariables.DeviceType.Robot);

                // Maps parameter names to positions in api_parameters; both keys read below must
                // be present.
                Dictionary<string, int> dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Only a raw value of exactly 1 reads as "ON"; 0, 2 or any other value gives
                // "OFF".
                System_switch_state = response_info[api_index].api_parameters[dictionary["system_switch_on_off"]].parameter == 1 ? "ON" : "OFF";

                // Formatting of the raw voltage, including its units, is decided by
                // GlobalFunctions.
                System_switch_reading = GlobalFunctions.Convert_robot_voltage_to_string(response_info[api_index].api_parameters[dictionary["system_switch_voltage"]].parameter);

                // Repeats the test used for the text, so State is Enable exactly when the text is
                // "ON". For example, parameter 1 gives "ON" and Enable, and parameter 0 gives
                // "OFF" and Disable.
                if (response_info[api_index].api_parameters[dictionary["system_switch_on_off"]].parameter == 1)
                    State = GuiVariables.ComponentState.Enable;
                else
                    State = GuiVariables.ComponentState.Disable;
            }

            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a malformed event leaves the fields
                // it did not reach at their previous values.
                Manager.Catch_exception(exception, "Handle_telemetry_response_event", 302, "");
            }
        }

        #endregion

        #region RelayCommand Actions

        /// <summary>
        /// Toggles the height. A field holding "Auto" becomes GuiVariables.MIN_BORDER_HEIGHT, and
        /// anything else, including null, becomes "Auto". The name parameter is not read.
        /// </summary>
        private void Border_resize(object name)
        {
            if (system_switch_border_height == "Auto")
                System_switch_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                System_switch_border_height = "Auto";
        }
        #endregion

    }
}
