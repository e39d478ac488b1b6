/*
 * Holds the wire telemetry of the connected robot as bindable string properties, together with the
 * layout and visibility settings of the wire panel. The shared Instance subscribes to the
 * publisher's custom event in its constructor, and Process_event_core routes each event by its
 * type. A connected-robot change picks the background image and which groups of values are shown.
 * A configuration event decides whether RS and RC gains are read from the red-2 keys, and a
 * telemetry response fills the properties. Until a configuration event arrives, the telemetry
 * handler reads gains from the non-red-2 keys.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using static ZALVEFEN.GuiVariables;

namespace ZALVEFEN
{
    /// <summary>
    /// The view model of the wire view, showing the wire telemetry of the connected robot
    /// </summary>
    public class WireViewViewModel : ViewModelBase
    {   /// <summary>
        ///     singelton fields
        /// </summary>
        private static volatile WireViewViewModel instance;
        /// <summary>
        /// Guards only the creation of the instance in the getter below; it is static so every
        /// caller locks the same object.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        ///     The singleton instance.
        /// </summary>
        public static WireViewViewModel Instance
        {
            get
            {
                // This first test runs without the lock, so reads after creation pay no locking
                // cost; the volatile field makes a finished assignment visible to threads taking
                // this path.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The second test inside the lock stops two threads that both saw null
                        // above from each building an object, which would make two constructor
                        // runs and two event subscriptions.
                        if (instance == null)
                            instance = new WireViewViewModel();
                    }
                }
                // Every call after the first returns the same object, so all code reading Instance
                // sees the same values and the single subscription that object made.
                return instance;
            }
        }

        #region Public Properties

        /// <summary>
        ///     The border double click command.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        #region Wire fields

        /// <summary>
        /// Static, unlike most backing fields here, so this value is shared by every object of this
        /// class rather than kept per instance.
        /// </summary>
        private static string wire_left_state;
        /// <summary>
        ///     the wire state.
        /// </summary>
        public string Wire_left_state
        {
            get { return wire_left_state; }
            set
            {
                wire_left_state = value;
                // Assigning null still clears the field but raises no change, so a bound view
                // keeps showing the previous text until a non-null value arrives; every front wire
                // property below follows the same rule.
                if (value != null) On_property_changed("Wire_left_state");
            }
        }

        /// <summary>
        /// Filled on every telemetry event from the parameter named "wire_left_amplitude"; the
        /// string passed to On_property_changed must match the property name exactly, including its
        /// spelling, for bindings to refresh.
        /// </summary>
        private string wire_left_amlitude;
        /// <summary>
        ///     the wire amplitude.
        /// </summary>
        public string Wire_left_amlitude
        {
            get { return wire_left_amlitude; }
            set
            {
                wire_left_amlitude = value;
                if (value != null) On_property_changed("Wire_left_amlitude");
            }
        }

        /// <summary>
        /// Filled only when the connected robot type is RS or RC; for other types it keeps whatever
        /// it last held.
        /// </summary>
        private string wire_left_relative_amplitude;

        /// <summary>
        ///     the wire relative amplitude.
        /// </summary>
        public string Wire_left_relative_amplitude
        {
            get { return wire_left_relative_amplitude; }
            set
            {
                wire_left_relative_amplitude = value;
                if (value != null) On_property_changed("Wire_left_relative_amplitude");
            }
        }
        /// <summary>
        /// Among the first values the telemetry handler assigns, so it is updated even when a later
        /// lookup in the same event throws.
        /// </summary>
        private string wire_left_linear_amplitude;

        /// <summary>
        ///     the wire linear amplitude.
        /// </summary>
        public string Wire_left_linear_amplitude
        {
            get { return wire_left_linear_amplitude; }
            set
            {
                wire_left_linear_amplitude = value;
                if (value != null) On_property_changed("Wire_left_linear_amplitude");
            }
        }

        /// <summary>
        /// For RS and RC the telemetry key depends on the red-2 flag: "wire_gain_left" when set,
        /// "wire_left_gain" otherwise; RX and RK always use "wire_left_gain".
        /// </summary>
        private string wire_left_gain;
        /// <summary>
        ///     the Wire gain .
        /// </summary>
        public string Wire_left_gain
        {
            get { return wire_left_gain; }
            set
            {
                wire_left_gain = value;
                if (value != null) On_property_changed("Wire_left_gain");
            }
        }
        /// <summary>
        /// Filled from the parameter named "wire_left_in_out_count" on every telemetry event.
        /// </summary>
        private string wire_left_count;
        /// <summary>
        ///     the wire count.
        /// </summary>
        public string Wire_left_count
        {
            get { return wire_left_count; }
            set
            {
                wire_left_count = value;
                if (value != null) On_property_changed("Wire_left_count");
            }
        }
        /// <summary>
        /// Converted from the same raw Wire_state parameter as the left state, with 1 instead of 0
        /// as the second argument.
        /// </summary>
        private string wire_right_state;
        /// <summary>
        ///     the wire state.
        /// </summary>
        public string Wire_right_state
        {
            get { return wire_right_state; }
            set
            {
                wire_right_state = value;
                if (value != null) On_property_changed("Wire_right_state");
            }
        }

        /// <summary>
        /// Right-side counterpart of Wire_left_amlitude, read from "wire_right_amplitude".
        /// </summary>
        private string wire_right_amplitude;
        /// <summary>
        ///     the wire amplitude.
        /// </summary>
        public string Wire_right_amplitude
        {
            get { return wire_right_amplitude; }
            set
            {
                wire_right_amplitude = value;
                if (value != null) On_property_changed("Wire_right_amplitude");
            }
        }

        /// <summary>
        /// Like the left relative amplitude, filled only for RS and RC robots.
        /// </summary>
        private string wire_right_relative_amplitude;

        /// <summary>
        ///     the wire relative amplitude.
        /// </summary>
        public string Wire_right_relative_amplitude
        {
            get { return wire_right_relative_amplitude; }
            set
            {
                wire_right_relative_amplitude = value;
                if (value != null) On_property_changed("Wire_right_relative_amplitude");
            }
        }
        /// <summary>
        /// Read from "wire_right_linear_amplitude", the second value assigned in each telemetry
        /// event.
        /// </summary>
        private string wire_right_linear_amplitude;

        /// <summary>
        ///     the wire linear amplitude.
        /// </summary>
        public string Wire_right_linear_amplitude
        {
            get { return wire_right_linear_amplitude; }
            set
            {
                wire_right_linear_amplitude = value;
                if (value != null) On_property_changed("Wire_right_linear_amplitude");
            }
        }

        /// <summary>
        /// Uses "wire_gain_right" for red-2 RS or RC robots and "wire_right_gain" in every other
        /// filled case.
        /// </summary>
        private string wire_right_gain;
        /// <summary>
        ///     the Wire gain .
        /// </summary>
        public string Wire_right_gain
        {
            get { return wire_right_gain; }
            set
            {
                wire_right_gain = value;
                if (value != null) On_property_changed("Wire_right_gain");
            }
        }
        /// <summary>
        /// Read from "wire_right_in_out_count" on every telemetry event.
        /// </summary>
        private string wire_right_count;
        /// <summary>
        ///     the wire count.
        /// </summary>
        public string Wire_right_count
        {
            get { return wire_right_count; }
            set
            {
                wire_right_count = value;
                if (value != null) On_property_changed("Wire_right_count");
            }
        }
        /// <summary>
        /// Read from "wire_left_frequency_magnitude" for every robot type.
        /// </summary>
        private string wire_left_frequency_magnitude;
        /// <summary>
        ///     the wire frequency magnitude.
        /// </summary>
        public string Wire_left_frequency_magnitude
        {
            get { return wire_left_frequency_magnitude; }
            set
            {
                wire_left_frequency_magnitude = value;
                if (value != null) On_property_changed("Wire_left_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "wire_right_frequency_magnitude" for every robot type.
        /// </summary>
        private string wire_right_frequency_magnitude;
        /// <summary>
        ///     the wire frequency magnitude.
        /// </summary>
        public string Wire_right_frequency_magnitude
        {
            get { return wire_right_frequency_magnitude; }
            set
            {
                wire_right_frequency_magnitude = value;
                if (value != null) On_property_changed("Wire_right_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "wire_left_double_frequency_magnitude" for every robot type.
        /// </summary>
        private string wire_left_double_frequency_magnitude;
        /// <summary>
        ///     the wire double frequency magnitude.
        /// </summary>
        public string Wire_left_double_frequency_magnitude
        {
            get { return wire_left_double_frequency_magnitude; }
            set
            {
                wire_left_double_frequency_magnitude = value;
                if (value != null) On_property_changed("Wire_left_double_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "wire_right_double_frequency_magnitude" for every robot type.
        /// </summary>
        private string wire_right_double_frequency_magnitude;
        /// <summary>
        ///     the wire double frequency magnitude.
        /// </summary>
        public string Wire_right_double_frequency_magnitude
        {
            get { return wire_right_double_frequency_magnitude; }
            set
            {
                wire_right_double_frequency_magnitude = value;
                if (value != null) On_property_changed("Wire_right_double_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "wire_left_phase_shift", the last front value assigned before State is
        /// derived.
        /// </summary>
        private string wire_left_phase_shift;
        /// <summary>
        ///     the wire phase shift.
        /// </summary>
        public string Wire_left_phase_shift
        {
            get { return wire_left_phase_shift; }
            set
            {
                wire_left_phase_shift = value;
                if (value != null) On_property_changed("Wire_left_phase_shift");
            }
        }
        /// <summary>
        /// Read from "wire_right_phase_shift"; a failure here leaves State and all type-specific
        /// values from the previous event.
        /// </summary>
        private string wire_right_phase_shift;
        /// <summary>
        ///     the wire phase shift.
        /// </summary>
        public string Wire_right_phase_shift
        {
            get { return wire_right_phase_shift; }
            set
            {
                wire_right_phase_shift = value;
                if (value != null) On_property_changed("Wire_right_phase_shift");
            }
        }
        /// <summary>
        /// Filled only for RX and RK robots; Wire_agc_volltage_visibility is made Visible only for
        /// RX by the robot change handler, although RK telemetry also fills this value.
        /// </summary>
        private string wire_left_agc_voltage;
        /// <summary>
        ///     the wire agc voltage.
        /// </summary>
        public string Wire_left_agc_voltage
        {
            get { return wire_left_agc_voltage; }
            set
            {
                wire_left_agc_voltage = value;
                if (value != null) On_property_changed("Wire_left_agc_voltage");
            }
        }
        /// <summary>
        /// Right-side AGC value, filled under the same RX and RK cases as the left one.
        /// </summary>
        private string wire_right_agc_voltage;
        /// <summary>
        ///     the wire agc voltage.
        /// </summary>
        public string Wire_right_agc_voltage
        {
            get { return wire_right_agc_voltage; }
            set
            {
                wire_right_agc_voltage = value;
                if (value != null) On_property_changed("Wire_right_agc_voltage");
            }
        }
        #endregion

        #region Rear WIRE fields

        /// <summary>
        /// Static and shared across objects like the front left state; filled only for RK robots
        /// from the "rear_wire_state" parameter.
        /// </summary>
        private static string rear_wire_left_state;
                                             
        /// <summary>
        /// Unlike the front wire properties, the rear ones raise a change even when null is
        /// assigned, so a binding refreshes to empty text.
        /// </summary>
        public string Rear_wire_left_state
        {
            get { return rear_wire_left_state; }
            set
            {
                rear_wire_left_state = value;
                On_property_changed("Rear_wire_left_state");
            }
        }
        /// <summary>
        /// Converted from the same raw "rear_wire_state" parameter as the left rear state, with 1
        /// as the second argument.
        /// </summary>
        private string rear_wire_right_state;

        public string Rear_wire_right_state
        {
            get { return rear_wire_right_state; }
            set
            {
                rear_wire_right_state = value;
                On_property_changed("Rear_wire_right_state");
            }
        }

        /// <summary>
        /// Read from "rear_wire_left_amplitude" only while an RK robot is connected.
        /// </summary>
        private string rear_wire_left_amlitude;
        public string Rear_wire_left_amlitude
        {
            get { return rear_wire_left_amlitude; }
            set
            {
                rear_wire_left_amlitude = value;
                On_property_changed("Rear_wire_left_amlitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_amplitude" only for RK.
        /// </summary>
        private string rear_wire_right_amplitude;
        public string Rear_wire_right_amplitude
        {
            get { return rear_wire_right_amplitude; }
            set
            {
                rear_wire_right_amplitude = value;
                On_property_changed("Rear_wire_right_amplitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_left_linear_amplitude" only for RK.
        /// </summary>
        private string rear_wire_left_linear_amplitude;

      
        public string Rear_wire_left_linear_amplitude
        {
            get { return rear_wire_left_linear_amplitude; }
            set
            {
                rear_wire_left_linear_amplitude = value;
                On_property_changed("Rear_wire_left_linear_amplitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_linear_amplitude" only for RK.
        /// </summary>
        private string rear_wire_right_linear_amplitude;

        public string Rear_wire_right_linear_amplitude
        {
            get { return rear_wire_right_linear_amplitude; }
            set
            {
                rear_wire_right_linear_amplitude = value;
                On_property_changed("Rear_wire_right_linear_amplitude");
            }
        }
        /// <summary>
        /// RK rear gains have their own keys and do not depend on the red-2 flag.
        /// </summary>
        private string rear_wire_left_gain;

        public string Rear_wire_left_gain
        {
            get { return rear_wire_left_gain; }
            set
            {
                rear_wire_left_gain = value;
                On_property_changed("Rear_wire_left_gain");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_gain" only for RK.
        /// </summary>
        private string rear_wire_right_gain;

        public string Rear_wire_right_gain
        {
            get { return rear_wire_right_gain; }
            set
            {
                rear_wire_right_gain = value;
                On_property_changed("Rear_wire_right_gain");
            }
        }
        private string rear_wire_left_count;
        /// <summary>
        ///     the Rear wire In/Out count.
        /// </summary>
        public string Rear_wire_left_count
        {
            get { return rear_wire_left_count; }
            set
            {
                rear_wire_left_count = value;
                // The one rear property that skips the change for null, matching the front wire
                // rule.
                if(value != null)
                    On_property_changed("Rear_wire_left_count");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_count" only for RK; notifies even on null, unlike its left
        /// counterpart.
        /// </summary>
        private string rear_wire_right_count;

        public string Rear_wire_right_count
        {
            get { return rear_wire_right_count; }
            set
            {
                rear_wire_right_count = value;
                On_property_changed("Rear_wire_right_count");
            }
        }
        /// <summary>
        /// Read from "rear_wire_left_frequency_magnitude" only for RK.
        /// </summary>
        private string rear_wire_left_frequency_magnitude;
        public string Rear_wire_left_frequency_magnitude
        {
            get { return rear_wire_left_frequency_magnitude; }
            set
            {
                rear_wire_left_frequency_magnitude = value;
                On_property_changed("Rear_wire_left_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_frequency_magnitude" only for RK.
        /// </summary>
        private string rear_wire_right_frequency_magnitude;
        public string Rear_wire_right_frequency_magnitude
        {
            get { return rear_wire_right_frequency_magnitude; }
            set
            {
                rear_wire_right_frequency_magnitude = value;
                On_property_changed("Rear_wire_right_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_left_double_frequency_magnitude" only for RK.
        /// </summary>
        private string rear_wire_left_double_frequency_magnitude;

        public string Rear_wire_left_double_frequency_magnitude
        {
            get { return rear_wire_left_double_frequency_magnitude; }
            set
            {
                rear_wire_left_double_frequency_magnitude = value;
                On_property_changed("Rear_wire_left_double_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_right_double_frequency_magnitude" only for RK.
        /// </summary>
        private string rear_wire_right_double_frequency_magnitude;

        public string Rear_wire_right_double_frequency_magnitude
        {
            get { return rear_wire_right_double_frequency_magnitude; }
            set
            {
                rear_wire_right_double_frequency_magnitude = value;
                On_property_changed("Rear_wire_right_double_frequency_magnitude");
            }
        }
        /// <summary>
        /// Read from "rear_wire_left_phase_shift" only for RK.
        /// </summary>
        private string rear_wire_left_phase_shift;

        public string Rear_wire_left_phase_shift
        {
            get { return rear_wire_left_phase_shift; }
            set
            {
                rear_wire_left_phase_shift = value;
                On_property_changed("Rear_wire_left_phase_shift");
            }
        }
        /// <summary>
        /// The last value the RK branch assigns, so any lookup failure earlier in that branch
        /// leaves it unchanged.
        /// </summary>
        private string rear_wire_right_phase_shift;

        public string Rear_wire_right_phase_shift
        {
            get { return rear_wire_right_phase_shift; }
            set
            {
                rear_wire_right_phase_shift = value;
                On_property_changed("Rear_wire_right_phase_shift");
            }
        }
        #endregion
        /// <summary>
        /// Holds either "Auto" or MIN_BORDER_HEIGHT once Border_resize has run; Border_resize
        /// compares this field directly rather than the getter.
        /// </summary>
        private string wire_border_height;
        public string Wire_border_height
        {
            get
            {
                // A null field is reported as "Auto", so a binding never receives null even before
                // the constructor sets the value.
                if (wire_border_height == null)
                    return "Auto";
                return wire_border_height;
            }
            set
            {
                wire_border_height = value;
                On_property_changed("Wire_border_height");
            }
        }
       
        private int text_boxes_min_width;

 

        /// <summary>
        /// The getter ignores the stored field and always returns TEXT_BOXES_DEFAULT_MIN_WIDTH plus Slider_size_added_value,
        /// so setting this property only raises a change and the next read recomputes the width.
        /// </summary>
        public int Text_boxes_min_width
        {
            get { return TEXT_BOXES_DEFAULT_MIN_WIDTH+Slider_size_added_value; }
            set
            {
                text_boxes_min_width = value;
                On_property_changed("Text_boxes_min_width");
            }
        }

        /// <summary>
        /// Starts as ComponentState.Disable from the constructor; telemetry moves it to Enable or
        /// Work, and nothing in this class sets Disable again.
        /// </summary>
        private ComponentState state;
        /// <summary>
        ///     the channel state.
        /// </summary>
        public ComponentState State
        {
            get { return state; }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }
        /// <summary>
        /// Made Visible only when an RX robot is selected; the constructor and every other robot
        /// case collapse it.
        /// </summary>
        private Visibility wire_agc_volltage_visibility;
        public Visibility Wire_agc_volltage_visibility
        {
            get { return wire_agc_volltage_visibility; }
            set
            {
                wire_agc_volltage_visibility = value;
                On_property_changed("Wire_agc_volltage_visibility");
            }
        }

        /// <summary>
        /// Static and shared across objects; kept in step with Wire_relative_amplitude_visibility
        /// by that property's setter rather than set on its own here.
        /// </summary>
        private static bool wire_relative_amplitude_is_visible;
        public bool Wire_relative_amplitude_is_visible
        {
            get { return wire_relative_amplitude_is_visible; }
            set
            {
                wire_relative_amplitude_is_visible = value;
                On_property_changed("Wire_relative_amplitude_is_visible");
            }
        }

        private Visibility wire_relative_amplitude_visibility;
        public Visibility Wire_relative_amplitude_visibility
        {
            get { return wire_relative_amplitude_visibility; }
            set
            {
                wire_relative_amplitude_visibility = value;
                // Only Visible maps to true; Hidden and Collapsed both map to false. Because the
                // bool is set first, its change is raised before the visibility change.
                if (value == Visibility.Visible) Wire_relative_amplitude_is_visible = true;
                else Wire_relative_amplitude_is_visible = false;
                On_property_changed("Wire_relative_amplitude_visibility");
            }
        }

        /// <summary>
        /// The constructor does not set this, so it keeps the default WPF Visibility value,
        /// Visible, until the first robot configuration event decides it.
        /// </summary>
        private Visibility wire_red_2_parameters_visibility;
        public Visibility Wire_red_2_parameters_visibility
        {
            get { return wire_red_2_parameters_visibility; }
            set
            {
                wire_red_2_parameters_visibility = value;
                On_property_changed("Wire_red_2_parameters_visibility");
            }
        }
        /// <summary>
        /// Made Visible only for RK robots, the only type whose telemetry fills the rear wire
        /// values.
        /// </summary>
        private Visibility rear_wire_visibility;
        public Visibility Rear_wire_visibility
        {
            get { return rear_wire_visibility; }
            set
            {
                rear_wire_visibility = value;
                On_property_changed("Rear_wire_visibility");
            }
        }
        #region Background
        private string background_image_path;

        public string Background_image_path
        {
            get { return background_image_path; }
            set
            {
                background_image_path = value;
                // A null path is stored but not announced, so the view keeps the previous image.
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }
        /// <summary>
        /// This and the other grid background fields are static, so a value set through any object
        /// of this class is seen by all of them.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get { return grid_default_background_image_alignment_x; }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }
        private static AlignmentY grid_default_background_image_alignment_y;
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get { return grid_default_background_image_alignment_y; }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }
        private static Stretch grid_default_background_image_stretch;
        public Stretch Grid_default_background_image_stretch
        {
            get { return grid_default_background_image_stretch; }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }
        private static TileMode grid_default_background_tile_mode;
        public TileMode Grid_default_background_image_tile_mode
        {
            get { return grid_default_background_tile_mode; }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }
        /// <summary>
        /// Set from GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY in the constructor and not changed
        /// elsewhere in this class.
        /// </summary>
        private static double grid_default_background_opacity;
        public double Grid_default_background_image_opacity
        {
            get { return grid_default_background_opacity; }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        #endregion

        #endregion

        /// <summary>
        ///     Instantiates a new instance of the <see cref="WireViewViewModel" /> class.
        /// </summary>
        public WireViewViewModel()
        {
            // Subscribes the instance method, so the publisher holds a reference to this object
            // while the subscription stands and every custom event reaches Process_event_core.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            
            // The panel stays disabled until the first telemetry response sets Enable or Work.
            State = ComponentState.Disable;
            // The command passes its parameter to Border_resize, which ignores it.
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Wire_agc_volltage_visibility = Visibility.Collapsed;
            Rear_wire_visibility = Visibility.Collapsed;
            // Going through the property also sets Wire_relative_amplitude_is_visible to false.
            Wire_relative_amplitude_visibility = Visibility.Collapsed;
            // Same image the RS case of the robot change handler chooses, though that handler also
            // makes the relative amplitude Visible while this constructor collapses it.
            Background_image_path = "/SystemView Background/RS Wire.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Resets the shared static configuration to 0 on every construction;
            // Is_robot_have_red_2_system is not reset here and keeps its last value.
            Robot_configuration = 0;
            // Stores the literal "Auto" in the field so the first Border_resize call switches to
            // MIN_BORDER_HEIGHT.
            Wire_border_height = "Auto";
        }

        #region Robot dependent fields
        /// <summary>
        /// Static, written only by Handle_robot_configuration_event; a missing robot info gives 0.
        /// </summary>
        private static int Robot_configuration;
        /// <summary>
        /// Static and false until a configuration event sets it; the telemetry handler reads it to
        /// choose the RS and RC gain keys.
        /// </summary>
        private static bool Is_robot_have_red_2_system;
        #endregion
        ///<summary>
        /// Digest the published custom events
        ///</summary>
        ///<param name="sender"> event sender</param>
        ///<param name="event_to_process"> event to digest</param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Handle telemetry response event received
            if (event_to_process is TelemetryResponseEvent)
            {
                // The cast cannot produce null after the is test, and events of any type not
                // matched here are ignored.
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
                
            // Handle selected robot change event received
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                // Changes only backgrounds and visibilities; it does not clear values left from a
                // previously connected robot.
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            //handle robot configuration event
            else if (event_to_process is RobotConfigurationEvent)
            {
                // Recomputes the red-2 flag, which decides the gain keys the next telemetry event
                // reads.
                Handle_robot_configuration_event(event_to_process as RobotConfigurationEvent);
            }
        }

        #region Process Handlers
        /// <summary>
        ///     Handle the <see cref="TelemetryResponseEvent" />
        /// </summary>
        /// <param name="telemetry_response_event"> telemetry response event </param>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the response list into a new collection; an out-of-range telemetry index
                // throws and is handled by the catch below.
                var response_info_list = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                
                //find the telemetry message index and fill list with the params
                var telemetry_index = Manager.Get_api_message_id("Telemetry", DeviceType.Robot);
                // Used as a lookup from parameter name to position in api_parameters; a name it
                // lacks throws KeyNotFoundException and ends the update at that line.
                var telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Each assignment picks the telemetry message, finds the parameter position by
                // name, and converts the raw value with ToString. Assignments run one at a time,
                // so a failure part-way leaves earlier properties updated and later ones holding
                // values from the previous event.
                Wire_left_linear_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_linear_amplitude"]].parameter.ToString();
                Wire_right_linear_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_linear_amplitude"]].parameter.ToString();
   
                // The same raw Wire_state value is converted twice, with 0 and then 1 as the
                // second argument; the third argument 0 is the value the rear wire calls replace
                // with 1.
                Wire_left_state = GlobalFunctions.Convert_robot_wire_state_to_string(response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["Wire_state"]].parameter, 0, 0);
                Wire_right_state = GlobalFunctions.Convert_robot_wire_state_to_string(response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["Wire_state"]].parameter, 1, 0);

                Wire_left_amlitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_amplitude"]].parameter.ToString();
                Wire_left_count = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_in_out_count"]].parameter.ToString();

                Wire_right_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_amplitude"]].parameter.ToString();
                Wire_right_count = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_in_out_count"]].parameter.ToString();

                Wire_left_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_frequency_magnitude"]].parameter.ToString();
                Wire_right_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_frequency_magnitude"]].parameter.ToString();

                Wire_left_double_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_double_frequency_magnitude"]].parameter.ToString();
                Wire_right_double_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_double_frequency_magnitude"]].parameter.ToString();

                Wire_left_phase_shift = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_phase_shift"]].parameter.ToString();
                Wire_right_phase_shift = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_phase_shift"]].parameter.ToString();

                // State is derived from the raw Wire_state value: for example 3 gives Enable,
                // while 0, 1 or any other value gives Work.
                if (response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["Wire_state"]].parameter == 3) State = ComponentState.Enable;
                else State = ComponentState.Work;

                // The robot type is read from state outside this class, not from the event, so it
                // follows the last robot known there. Any type other than the four listed fills
                // none of the type-specific values.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                    case RobotType.RC:
                        Wire_left_relative_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_relative_amplitude"]].parameter.ToString();
                        Wire_right_relative_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_relative_amplitude"]].parameter.ToString();
                        // Set by the last robot configuration event: for example an RS robot with
                        // configuration 3 reads "wire_gain_left" and "wire_gain_right", while
                        // configuration 2 reads "wire_left_gain" and "wire_right_gain".
                        if (Is_robot_have_red_2_system)
                        {
                            Wire_left_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_gain_left"]].parameter.ToString();
                            Wire_right_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_gain_right"]].parameter.ToString();
                        }
                        else
                        {
                            Wire_left_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_gain"]].parameter.ToString();
                            Wire_right_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_gain"]].parameter.ToString();
                        }
                        break;
                    // RX fills AGC voltage and gain but no relative amplitude and no rear values.
                    case RobotType.RX:
                        Wire_left_agc_voltage = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_agc_voltage"]].parameter.ToString();
                        Wire_right_agc_voltage = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_agc_voltage"]].parameter.ToString();
                        Wire_left_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_gain"]].parameter.ToString();
                        Wire_right_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_gain"]].parameter.ToString();
                        break;
                    // RK fills the same AGC voltage and gain as RX, then every rear wire value.
                    case RobotType.RK:
                        Wire_left_agc_voltage = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_agc_voltage"]].parameter.ToString();
                        Wire_right_agc_voltage = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_agc_voltage"]].parameter.ToString();
                        Wire_left_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_left_gain"]].parameter.ToString();
                        Wire_right_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["wire_right_gain"]].parameter.ToString();

                        // The rear state uses its own raw parameter with 1 as the third argument;
                        // 0 and 1 as the second argument again feed the left and right properties.
                        Rear_wire_left_state = GlobalFunctions.Convert_robot_wire_state_to_string(response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_state"]].parameter, 0, 1);
                        Rear_wire_right_state = GlobalFunctions.Convert_robot_wire_state_to_string(response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_state"]].parameter, 1, 1);

                        Rear_wire_left_amlitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_amplitude"]].parameter.ToString();
                        Rear_wire_right_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_amplitude"]].parameter.ToString();

                        Rear_wire_left_linear_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_linear_amplitude"]].parameter.ToString();
                        Rear_wire_right_linear_amplitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_linear_amplitude"]].parameter.ToString();

                        Rear_wire_left_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_gain"]].parameter.ToString();
                        Rear_wire_right_gain = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_gain"]].parameter.ToString();

                        Rear_wire_left_count = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_count"]].parameter.ToString();
                        Rear_wire_right_count = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_count"]].parameter.ToString();

                        Rear_wire_left_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_frequency_magnitude"]].parameter.ToString();
                        Rear_wire_right_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_frequency_magnitude"]].parameter.ToString();

                        Rear_wire_left_double_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_double_frequency_magnitude"]].parameter.ToString();
                        Rear_wire_right_double_frequency_magnitude = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_double_frequency_magnitude"]].parameter.ToString();

                        Rear_wire_left_phase_shift = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_left_phase_shift"]].parameter.ToString();
                        Rear_wire_right_phase_shift = response_info_list[telemetry_index].api_parameters[telemetry_data_dictionary["rear_wire_right_phase_shift"]].parameter.ToString();

                        break;
                }

            }
            catch (Exception e)
            {
                // Any exception in the block above, including a missing key or a bad index, is
                // passed to Manager.Catch_exception with the method name instead of leaving this
                // handler.
                Manager.Catch_exception(e, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        ///     Handle the <see cref="ConnectedRobotChangeEvent" />
        /// </summary>
        /// <param name="selected_robot_change_event"> selected robot change event </param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Robot types outside these four cases leave the background and all visibilities as
            // they were.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = "/SystemView Background/RS Wire.png";
                    Wire_agc_volltage_visibility = Visibility.Collapsed;
                    Rear_wire_visibility = Visibility.Collapsed;
                    // RS and RC differ only in their background image; both show relative
                    // amplitude and hide AGC and rear values.
                    Wire_relative_amplitude_visibility = Visibility.Visible;
                    break;
                case RobotType.RC:
                    Background_image_path = "/SystemView Background/RC Wire.png";
                    Wire_agc_volltage_visibility = Visibility.Collapsed;
                    Rear_wire_visibility = Visibility.Collapsed;
                    Wire_relative_amplitude_visibility = Visibility.Visible;
                    break;
                case RobotType.RX:
                    Background_image_path = "/SystemView Background/RX Wire.png";
                    // RX is the only type that shows the AGC voltage values.
                    Wire_agc_volltage_visibility = Visibility.Visible;
                    Rear_wire_visibility = Visibility.Collapsed;
                    Wire_relative_amplitude_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RK:
                    Background_image_path = "/SystemView Background/RK Wire.png";
                    Wire_agc_volltage_visibility = Visibility.Collapsed;
                    // RK is the only type that shows the rear wire group; its relative amplitude
                    // is hidden because its telemetry does not fill it.
                    Rear_wire_visibility = Visibility.Visible;
                    Wire_relative_amplitude_visibility = Visibility.Collapsed;
                    break;
            }
        }
        /// <summary>
        ///     Handles the <see cref="RobotConfigurationEvent" />
        /// </summary>
        /// <param name="robot_configuration_event"> the robot configuration event </param>
        private void Handle_robot_configuration_event(RobotConfigurationEvent robot_configuration_event)
        {
            // The configuration comes from the manager, not from the event; a null robot info
            // gives 0, which puts RS and RC below the red-2 thresholds.
            Robot_configuration = Manager.Get_robot_info()?.Robot_configuration ?? 0;
            // Reset first so a robot type outside the four cases always ends without red-2.
            Is_robot_have_red_2_system = false;
            switch (robot_configuration_event.Robot_type)
            {
                case RobotType.RS:
                    // RS counts as red-2 from configuration 3 upward: for example 3 or 5 gives
                    // true and 2 gives false.
                    if (Robot_configuration >= 3)
                        Is_robot_have_red_2_system = true;
                    else
                        Is_robot_have_red_2_system = false;
                    break;
                case RobotType.RC:
                    // RC needs a higher configuration than RS: 3 gives false here while 4 gives
                    // true.
                    if (Robot_configuration >= 4)
                        Is_robot_have_red_2_system = true;
                    else
                        Is_robot_have_red_2_system = false;
                    break;
                case RobotType.RX:
                    // RX and RK are always red-2 regardless of configuration, which does not
                    // affect their gain keys in the telemetry handler.
                    Is_robot_have_red_2_system = true;
                    break;
                case RobotType.RK:
                    Is_robot_have_red_2_system = true;
                    break;
            }
            // Keeps the red-2 parameter group's visibility in step with the flag just computed.
            if (Is_robot_have_red_2_system) Wire_red_2_parameters_visibility = Visibility.Visible;
            else Wire_red_2_parameters_visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Toggles the border height on double-click and ignores its parameter. It compares the
        /// stored field, not the getter: "Auto" becomes MIN_BORDER_HEIGHT, and any other value,
        /// null included, becomes "Auto". A null field is already reported as "Auto", so that click
        /// changes nothing visible.
        /// </summary>
        private void Border_resize(object name)
        {
            if (wire_border_height == "Auto")
                Wire_border_height = MIN_BORDER_HEIGHT;
            else
                Wire_border_height = "Auto";
        }
    }
}
