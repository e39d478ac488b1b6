/*
 * Holds the latest analog sensor readings of a connected robot as strings, plus the labels and
 * Visibility values a WPF view can bind to. One shared object is created lazily through Instance,
 * and its constructor subscribes Process_event_core to the publisher's custom event. That handler
 * passes each connected-robot change event to Handle_selected_robot_change_event, which rewrites
 * labels and which reading groups are shown. It passes each analog data response to
 * Handle_analog_data_response_event, which copies values out of the response using keys chosen by
 * Connected_robot_type. Every setter raises On_property_changed, most of them only for non-null
 * values, so bound controls refresh on each write.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using Server;
using Server.Events;

namespace ZALVEFEN
{
    /// <summary>
    /// On_property_changed is not declared here, so it comes from ViewModelBase or one of its
    /// bases. Readings, labels and visibilities are plain properties with no validation. Nothing
    /// clears the readings when the model changes, so a value written for one model stays in its
    /// field after a switch. It drops out of view only where that model's branch collapses the
    /// matching visibility.
    /// </summary>
    public class AnalogReadingViewModel : ViewModelBase
    {
        /// <summary>
        /// This lock guards only the creation of instance inside the Instance getter. No setter or
        /// event handler takes it, so concurrent writes to the readings are not serialized by it.
        /// </summary>
        private static readonly object lockObj = new object();

        ///This is a singleton cause I dont want two class will hold this data

        public static AnalogReadingViewModel Instance 
        {
        // Double-checked lazy creation. The constructor is private, so this getter is the only way
        // to obtain an object, and every caller shares the one it returns.
        get
          {
            // This first check runs without the lock, so once the object exists each later call
            // returns it without waiting on lockObj.
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock. If two threads both saw null at the outer
                    // check, the second one to enter finds the object already built and does not
                    // create another. That second subscription to the publisher never happens.
                    if (instance == null)
                    {
                        // Building the object here also runs the constructor's subscription to
                        // Publisher.Instance, so event handling starts the first time any code
                        // reads Instance.
                        instance = new AnalogReadingViewModel();
                    }
                }
            }
            return instance;
          }
        }

        /// <summary>
        /// volatile gives reads and writes of this reference acquire and release ordering, so the
        /// unlocked outer check sees the reference published under the lock rather than a stale
        /// null.
        /// </summary>
        private static volatile AnalogReadingViewModel instance;

        #region analog_properties

        private string battery_cell1_volltage;
        /// <summary>
        /// All reading setters follow one pattern: store the value, then notify only if it is
        /// non-null. A repeated equal value still notifies, so writing "12" twice raises two change
        /// notifications. The RS/RC path fills this with the cell 1 voltage, while RX and RK fill
        /// it with the whole battery voltage from the "battery_volt" key.
        /// </summary>
        public string Battery_cell1_volltage
        {
            get
            {
                return battery_cell1_volltage;
            }
            set
            {
                battery_cell1_volltage = value;
                // A null write still overwrites the field but raises no notification. A bound view
                // then keeps showing the earlier text until another non-null value arrives.
                if (value != null) { On_property_changed("Battery_cell1_volltage"); }
            }
        }
        private string battery_cell_1_to_2_volltage;

        /// <summary>
        /// This property and the cell 1 to 3 through cell 1 to 8 properties below are written only
        /// on the RS/RC path, from the keys "battery_cell_1_2_voltage" through
        /// "battery_cell_1_8_voltage". Robot change events make the battery group visible only for
        /// RS and RC.
        /// </summary>
        public string Battery_cell_1_to_2_volltage
        {
            get
            {
                return battery_cell_1_to_2_volltage;
            }
            set
            {
                battery_cell_1_to_2_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_2_volltage"); }
            }
        }
        private string battery_cell_1_to_3_volltage;

        public string Battery_cell_1_to_3_volltage
        {
            get
            {
                return battery_cell_1_to_3_volltage;
            }
            set
            {
                battery_cell_1_to_3_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_3_volltage"); }
            }
        }

        private string battery_cell_1_to_4_volltage;

        public string Battery_cell_1_to_4_volltage
        {
            get
            {
                return battery_cell_1_to_4_volltage;
            }
            set
            {
                battery_cell_1_to_4_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_4_volltage"); }
            }
        }
        private string battery_cell_1_to_5_volltage;

        public string Battery_cell_1_to_5_volltage
        {
            get
            {
                return battery_cell_1_to_5_volltage;
            }
            set
            {
                battery_cell_1_to_5_volltage = value;
                if (value != null) {  On_property_changed("Battery_cell_1_to_5_volltage"); }
            }
        }
        private string battery_cell_1_to_6_volltage;
        public string Battery_cell_1_to_6_volltage
        {
            get
            {
                return battery_cell_1_to_6_volltage;
            }
            set
            {
                battery_cell_1_to_6_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_6_volltage"); }
            }
        }

        private string battery_cell_1_to_7_volltage;
        public string Battery_cell_1_to_7_volltage
        {
            get
            {
                return battery_cell_1_to_7_volltage;
            }
            set
            {
                battery_cell_1_to_7_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_7_volltage"); }
            }
        }

        private string battery_cell_1_to_8_volltage;
        public string Battery_cell_1_to_8_volltage
        {
            get
            {
                return battery_cell_1_to_8_volltage;
            }

            set
            {
                battery_cell_1_to_8_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_8_volltage"); }
            }
        }

        private string battery_high_current;
        /// <summary>
        /// Written only on the RS/RC path, from the "battery_high_current" key.
        /// </summary>
        public string Battery_high_current
        {
            get
            {
                return battery_high_current;
            }
            set
            {
                battery_high_current = value;
                if (value != null) { On_property_changed("Battery_high_current"); }
            }
        }
        private string battery_low_current;

        /// <summary>
        /// Filled by three different keys: "battery_low_current" on RS and RC, "system_current_low"
        /// on RX and "battery_current" on RK. Battery_low_current_name supplies the matching label
        /// for each model.
        /// </summary>
        public string Battery_low_current
        {
            get
            {
                return battery_low_current;
            }
            set
            {
                battery_low_current = value;
                if (value != null) { On_property_changed("Battery_low_current"); }
            }
        }

        private string battery_temperature;

        /// <summary>
        /// Written only on the RS/RC path. No visibility property in this class is named for it.
        /// </summary>
        public string Battery_temperature
        {
            get
            {
                return battery_temperature;
            }
            set
            {
                battery_temperature = value;
                if (value != null) {  On_property_changed("Battery_temperature"); }
            }
        }
        private string mow_right_current;

        /// <summary>
        /// Written for RS from "mow_right_current" and for RK from "mow_motor_r_current". RC and RX
        /// never write it and collapse Mow_right_current_visibility, so any old value stays hidden.
        /// </summary>
        public string Mow_right_current
        {
            get
            {
                return mow_right_current;
            }
            set
            {
                mow_right_current = value;
                if (value != null) { On_property_changed("Mow_right_current"); }
            }
        }

        private string mow_left_current;
        /// <summary>
        /// All four known models write this property, each from its own key: "mow_left_current" for
        /// RS, "mow_current" for RC, "mow_motor_current" for RX and "mow_motor_l_current" for RK.
        /// </summary>
        public string Mow_left_current
        {
            get
            {
                return mow_left_current;
            }
            set
            {
                mow_left_current = value;
                if (value != null) { On_property_changed("Mow_left_current"); }
            }
        }
        private string mow_right_temperature;
        /// <summary>
        /// Written only for RS and RK. Mow_right_temperature_visibility is Visible for exactly
        /// those two models.
        /// </summary>
        public string Mow_right_temperature
        {
            get
            {
                return mow_right_temperature;
            }
            set
            {
                mow_right_temperature = value;
                if (value != null) { On_property_changed("Mow_right_temperature"); }
            }
        }
        private string mow_left_temperature;
        /// <summary>
        /// Written for RS, RC and RK, but not RX. RX collapses Mow_left_temperature_visibility, so
        /// a value left over from an earlier model is not shown.
        /// </summary>
        public string Mow_left_temperature
        {
            get
            {
                return mow_left_temperature;
            }
            set
            {
                mow_left_temperature = value;
                if (value != null) { On_property_changed("Mow_left_temperature"); }
            }
        }
        private string front_wheel_drop_off;

        /// <summary>
        /// Front_wheel_drop_off and Front_wheel_odometer are written only on the RS/RC path.
        /// Front_wheel_visibility is Visible for those two models only.
        /// </summary>
        public string Front_wheel_drop_off
        {
            get
            {
                return front_wheel_drop_off;
            }
            set
            {
                front_wheel_drop_off = value;
                if (value != null) { On_property_changed("Front_wheel_drop_off"); }
            }
        }
        private string front_wheel_odometer;

        public string Front_wheel_odometer
        {
            get
            {
                return front_wheel_odometer;
            }
            set
            {
                front_wheel_odometer = value;
                if (value != null) { On_property_changed("Front_wheel_odometer"); }
            }
        }
        private string drive_right_current;
        /// <summary>
        /// Written by all four models. RX maps "drive_motor_2_current" here and
        /// "drive_motor_1_current" to Drive_left_current, while RK uses the "_r_" and "_l_" keys.
        /// </summary>
        public string Drive_right_current
        {
            get
            {
                return drive_right_current;
            }
            set
            {
                drive_right_current = value;
                if (value != null) { On_property_changed("Drive_right_current"); }
            }
        }
        private string drive_left_current;
        public string Drive_left_current
        {
            get
            {
                return drive_left_current;
            }
            set
            {
                drive_left_current = value;
                if (value != null) { On_property_changed("Drive_left_current"); }
            }
        }

        private string drive_left_version;
        /// <summary>
        /// Unlike most readings, this setter and Drive_right_version notify even for null. Both are
        /// written only for RC, the only model whose branch shows Drive_motors_version_visibility.
        /// </summary>
        public string Drive_left_version
        {
            get
            {
                return drive_left_version;
            }
            set
            {
                drive_left_version = value;
                 On_property_changed("Drive_left_version"); 
            }
        }
        private string drive_right_version;
        public string Drive_right_version
        {
            get
            {
                return drive_right_version;
            }
            set
            {
                drive_right_version = value;
                On_property_changed("Drive_right_version");
            }
        }


        private string drive_temperature;

        /// <summary>
        /// Written only on the RK path, from "drive_motor_temperature_out".
        /// Drive_motors_temp_visibility is Visible only for RK.
        /// </summary>
        public string Drive_temperature
        {
            get
            {
                return drive_temperature;
            }
            set
            {
                drive_temperature = value;
                // Notifies even for null. Drive_temperature is only written for RK.
                On_property_changed("Drive_temperature");
            }
        }


        private string mainboard_temperature;

        /// <summary>
        /// Written for RS, RC and RX. RK never writes it and collapses
        /// Mainboard_temperature_visibility.
        /// </summary>
        public string Mainboard_temperature
        {
            get
            {
                return mainboard_temperature;
            }
            set
            {
                mainboard_temperature = value;
                if (value != null) { On_property_changed("Mainboard_temperature"); }
            }
        }


        private string mainboard_version;
        /// <summary>
        /// The one reading set on every successful response, whatever Connected_robot_type is,
        /// because it is read before the model switch.
        /// </summary>
        public string Mainboard_version
        {
            get
            {
                return mainboard_version;
            }
            set
            {
                mainboard_version = value;
                if (value != null) { On_property_changed("Mainboard_version"); }
            }
        }
        private string multiplexter4;

        /// <summary>
        /// Multiplexter4, Multiplexter5 and Handle_state are written only for RS, from
        /// "multiplexer_4", "multiplexer_5" and "handle_state". Their visibility groups are Visible
        /// only in the RS branch.
        /// </summary>
        public string Multiplexter4
        {
            get
            {
                return multiplexter4;
            }
            set
            {
                multiplexter4 = value;
                if (value != null) { On_property_changed("Multiplexter4"); }
            }
        }

        private string multiplexter5;

        public string Multiplexter5
        {
            get
            {
                return multiplexter5;
            }
            set
            {
                multiplexter5 = value;
                if (value != null) { On_property_changed("Multiplexter5"); }
            }
        }
        private string wire_amplitude;

        /// <summary>
        /// Written for RS, RC and RX from the same "wire_amplitude" key. Only RK collapses
        /// Wire_amplitude_visibility.
        /// </summary>
        public string Wire_amplitude
        {
            get
            {
                return wire_amplitude;
            }
            set
            {
                wire_amplitude = value;
                if (value != null) { On_property_changed("Wire_amplitude"); }
            }
        }
        private string wire_gain;

        /// <summary>
        /// Written only for RX. Wire_gain_visibility is Visible only in the RX branch.
        /// </summary>
        public string Wire_gain
        {
            get
            {
                return wire_gain;
            }
            set
            {
                wire_gain = value;
                if (value != null) { On_property_changed("Wire_gain"); }
            }
        }
        private string handle_state;

        public string Handle_state
        {
            get
            {
                return handle_state;
            }
            set
            {
                handle_state = value;
                if (value != null) { On_property_changed("Handle_state"); }
            }
        }
        private string system_switch_voltage;

        /// <summary>
        /// System_switch_voltage and Humidity are written only on the RS/RC path.
        /// </summary>
        public string System_switch_voltage
        {
            get
            {
                return system_switch_voltage;
            }
            set
            {
                system_switch_voltage = value;
                if (value != null) { On_property_changed("System_switch_voltage"); }
            }
        }
        private string humidity;

        public string Humidity
        {
            get
            {
                return humidity;
            }
            set
            {
                humidity = value;
                if (value != null) { On_property_changed("Humidity"); }
            }
        }
        private string charge_voltage;

        /// <summary>
        /// Written by all four models, from "charge_voltage" for RS and RC and from "charge_volt"
        /// for RX and RK.
        /// </summary>
        public string Charge_voltage
        {
            get
            {
                return charge_voltage;
            }
            set
            {
                charge_voltage = value;
                if (value != null) {  On_property_changed("Charge_voltage"); }
            }
        }
        private string charge_current;

        /// <summary>
        /// Written only for RX, the only model whose branch shows Charge_current_visibility.
        /// </summary>
        public string Charge_current
        {
            get
            {
                return charge_current;
            }
            set
            {
                charge_current = value;
                if (value != null) { On_property_changed("Charge_current"); }
            }
        }
        private string lift_value;
        /// <summary>
        /// A single lift value written only for RX from the "lift" key. It is separate from the
        /// four RK lift readings further down.
        /// </summary>
        public string Lift_value
        {
            get
            {
                return lift_value;
            }
            set
            {
                lift_value = value;
                if (value != null) { On_property_changed("Lift_value"); }
            }
        }
        private string stop_button_value;

        /// <summary>
        /// Written for RC from "robot_button_stop_disconnect" and for RX from "robot_button_stop".
        /// Robot_stop_button_visibility is Visible for exactly those two models.
        /// </summary>
        public string Stop_button_value
        {
            get
            {
                return stop_button_value;
            }
            set
            {
                stop_button_value = value;
                if (value != null) { On_property_changed("Stop_button_value"); }
            }
        }

        private string setting_button_value;

        /// <summary>
        /// Written only for RC. Robot_button_setting_visibility is Visible only for RC.
        /// </summary>
        public string Setting_button_value
        {
            get
            {
                return setting_button_value;
            }
            set
            {
                setting_button_value = value;
                if (value != null) { On_property_changed("Setting_button_value"); }
            }
        }
        private string system_disable_device;

        /// <summary>
        /// Written only for RX, from the "system_disable_device" key.
        /// </summary>
        public string System_disable_device
        {
            get
            {
                return system_disable_device;
            }
            set
            {
                system_disable_device = value;
                if (value != null) { On_property_changed("System_disable_device"); }
            }
        }

        private string slippage_reading;

        public string Slippage_reading
        {
            get
            {
                return slippage_reading;
            }
            set
            {
                slippage_reading = value;
                // Notifies even for null, as do Ambient_temperature, System_current and the four
                // lift readings below. These are all RK-only values.
                On_property_changed("Slippage_reading");
            }
        }

        private string ambient_temperature;

        /// <summary>
        /// Written only on the RK path, from "temperature_ambient".
        /// </summary>
        public string Ambient_temperature
        {
            get
            {
                return ambient_temperature;
            }
            set
            {
                ambient_temperature = value;
                On_property_changed("Ambient_temperature");
            }
        }

        private string system_current;

        /// <summary>
        /// Written only on the RK path, from "system_current". RX's low current goes to
        /// Battery_low_current instead.
        /// </summary>
        public string System_current
        {
            get
            {
                return system_current;
            }
            set
            {
                system_current = value;
                On_property_changed("System_current");
            }
        }

        private string bumper_left;

        /// <summary>
        /// Bumper_left and Bumper_right are written only for RS, the only model whose branch shows
        /// Bumper_visibility.
        /// </summary>
        public string Bumper_left
        {
            get
            {
                return bumper_left;
            }
            set
            {
                bumper_left = value;
                if (value != null) { On_property_changed("Bumper_left"); }
            }
        }
        private string bumper_right;

        public string Bumper_right
        {
            get
            {
                return bumper_right;
            }
            set
            {
                bumper_right = value;
                if (value != null) { On_property_changed("Bumper_right"); }
            }
        }

        private string lift_rear_right_reading;

        /// <summary>
        /// This property and the three lift readings after it are written only on the RK path. Each
        /// takes its value from the key of the same name with "_reading" dropped.
        /// </summary>
        public string Lift_rear_right_reading
        {
            get
            {
                return lift_rear_right_reading;
            }
            set
            {
                lift_rear_right_reading = value;
                On_property_changed("Lift_rear_right_reading");
            }
        }

        private string lift_rear_left_reading;

        public string Lift_rear_left_reading
        {
            get
            {
                return lift_rear_left_reading;
            }
            set
            {
                lift_rear_left_reading = value;
                On_property_changed("Lift_rear_left_reading");
            }
        }

        private string lift_front_l_reading;

        public string Lift_front_l_reading
        {
            get
            {
                return lift_front_l_reading;
            }
            set
            {
                lift_front_l_reading = value;
                On_property_changed("Lift_front_l_reading");
            }
        }

        private string lift_front_r_reading;
        public string Lift_front_r_reading
        {
            get
            {
                return lift_front_r_reading;
            }
            set
            {
                lift_front_r_reading = value;
                On_property_changed("Lift_front_r_reading");
            }
        }
       
        #endregion
        #region ui_props

        /// <summary>
        /// The visibility and label backing fields are static, while their properties are instance
        /// members, so each value is held once per type. The default of Visibility is Visible, so
        /// until the first known robot change event every visibility not set in the constructor
        /// reads Visible. These setters notify unconditionally, even when the value does not
        /// change.
        /// </summary>
        private static Visibility battery_visibility;
        /// <summary>
        /// Visible only for RS and RC. RX and RK collapse it and show their whole-battery reading
        /// through Battery_cell1_volltage instead.
        /// </summary>
        public Visibility Battery_visibility
        {
            get
            {
                return battery_visibility;
            }
            set
            {
                battery_visibility = value;
                On_property_changed("Battery_visibility");
            }
        }

        private static Visibility lift_visibility;
        /// <summary>
        /// Visible only in the RK branch. Every other known model collapses it.
        /// </summary>
        public Visibility Lift_visibility
        {
            get
            {
                return lift_visibility;
            }
            set
            {
                lift_visibility = value;
                On_property_changed("Lift_visibility");
            }
        }

        private static Visibility mainboard_temperature_visibility;
        /// <summary>
        /// Visible for RS, RC and RX. Collapsed for RK, which never writes Mainboard_temperature.
        /// </summary>
        public Visibility Mainboard_temperature_visibility
        {
            get
            {
                return mainboard_temperature_visibility;
            }
            set
            {
                mainboard_temperature_visibility = value;
                On_property_changed("Mainboard_temperature_visibility");
            }
        }

        private static Visibility mow_right_current_visibility;
        /// <summary>
        /// Collapsed for RC and RX, which have a single mow reading that lands in the left
        /// properties. Visible for RS and RK.
        /// </summary>
        public Visibility Mow_right_current_visibility
        {
            get
            {
                return mow_right_current_visibility;
            }
            set
            {
                mow_right_current_visibility = value;
                On_property_changed("Mow_right_current_visibility");
            }
        }

        private static Visibility mow_left_temperature_visibility;
        public Visibility Mow_left_temperature_visibility
        {
            get
            {
                return mow_left_temperature_visibility;
            }
            set
            {
                mow_left_temperature_visibility = value;
                On_property_changed("Mow_left_temperature_visibility");
            }
        }

        private static Visibility mow_right_temperature_visibility;
        public Visibility Mow_right_temperature_visibility
        {
            get
            {
                return mow_right_temperature_visibility;
            }
            set
            {
                mow_right_temperature_visibility = value;
                On_property_changed("Mow_right_temperature_visibility");
            }
        }

        private static Visibility front_wheel_visibility;
        /// <summary>
        /// Visible only for RS and RC, which are the models that write the front wheel readings.
        /// </summary>
        public Visibility Front_wheel_visibility
        {
            get
            {
                return front_wheel_visibility;
            }
            set
            {
                front_wheel_visibility = value;
                On_property_changed("Front_wheel_visibility");
            }
        }

        private static Visibility general_a2d_visibility;
        /// <summary>
        /// Visible for RS and RC, collapsed for RX and RK.
        /// </summary>
        public Visibility General_a2d_visibility
        {
            get
            {
                return general_a2d_visibility;
            }
            set
            {
                general_a2d_visibility = value;
                On_property_changed("General_a2d_visibility");
            }
        }

        private static Visibility handle_visibility;
        /// <summary>
        /// Handle_visibility, Multiplexter_visibility and Bumper_visibility are Visible only in the
        /// RS branch. They match the RS-only readings.
        /// </summary>
        public Visibility Handle_visibility
        {
            get
            {
                return handle_visibility;
            }
            set
            {
                handle_visibility = value;
                On_property_changed("Handle_visibility");
            }
        }

        private static Visibility multiplexter_visibility;
        public Visibility Multiplexter_visibility
        {
            get
            {
                return multiplexter_visibility;
            }
            set
            {
                multiplexter_visibility = value;
                On_property_changed("Multiplexter_visibility");
            }
        }

        private static Visibility bumper_visibility;
        public Visibility Bumper_visibility
        {
            get
            {
                return bumper_visibility;
            }
            set
            {
                bumper_visibility = value;
                On_property_changed("Bumper_visibility");
            }
        }

        private static Visibility system_disable_device_visibility;
        /// <summary>
        /// Visible only for RX. It is the counterpart of the RX-only System_disable_device reading.
        /// </summary>
        public Visibility System_disable_device_visibility
        {
            get
            {
                return system_disable_device_visibility;
            }
            set
            {
                system_disable_device_visibility = value;
                On_property_changed("System_disable_device_visibility");
            }
        }

        private static Visibility robot_stop_button_visibility;
        /// <summary>
        /// Visible for RC and RX, which are the two models that write Stop_button_value.
        /// </summary>
        public Visibility Robot_stop_button_visibility
        {
            get
            {
                return robot_stop_button_visibility;
            }
            set
            {
                robot_stop_button_visibility = value;
                On_property_changed("Robot_stop_button_visibility");
            }
        }

        private static Visibility robot_button_setting_visibility;

        public Visibility Robot_button_setting_visibility
        {
            get
            {
                return robot_button_setting_visibility;
            }
            set
            {
                robot_button_setting_visibility = value;
                On_property_changed("Robot_button_setting_visibility");
            }
        }

        private static Visibility wire_amplitude_visibility;

        /// <summary>
        /// Collapsed only for RK. RS, RC and RX all write Wire_amplitude.
        /// </summary>
        public Visibility Wire_amplitude_visibility
        {
            get
            {
                return wire_amplitude_visibility;
            }
            set
            {
                wire_amplitude_visibility = value;
                On_property_changed("Wire_amplitude_visibility");
            }
        }
        private static Visibility wire_gain_visibility;

        public Visibility Wire_gain_visibility
        {
            get
            {
                return wire_gain_visibility;
            }
            set
            {
                wire_gain_visibility = value;
                On_property_changed("Wire_gain_visibility");
            }
        }


        private static Visibility charge_current_visibility;
        public Visibility Charge_current_visibility
        {
            get
            {
                return charge_current_visibility;
            }
            set
            {
                charge_current_visibility = value;
                On_property_changed("Charge_current_visibility");
            }
        }

        private static Visibility drive_motors_version_visibility;
        /// <summary>
        /// Visible only for RC. The RC branch of the data handler is the only place
        /// Drive_left_version and Drive_right_version are written.
        /// </summary>
        public Visibility Drive_motors_version_visibility
        {
            get
            {
                return drive_motors_version_visibility;
            }
            set
            {
                drive_motors_version_visibility = value;
                On_property_changed("Drive_motors_version_visibility");
            }
        }

        private static Visibility drive_motors_temp_visibility;
        /// <summary>
        /// Drive_motors_temp_visibility, Slippage_visibility, Ambient_temperature_visibility and
        /// System_current_visibility are Visible only in the RK branch. They match the RK-only
        /// readings.
        /// </summary>
        public Visibility Drive_motors_temp_visibility
        {
            get
            {
                return drive_motors_temp_visibility;
            }
            set
            {
                drive_motors_temp_visibility = value;
                On_property_changed("Drive_motors_temp_visibility");
            }
        }

        private static Visibility slippage_visibility;
        public Visibility Slippage_visibility
        {
            get
            {
                return slippage_visibility;
            }
            set
            {
                slippage_visibility = value;
                On_property_changed("Slippage_visibility");
            }
        }

        private static Visibility ambient_temperature_visibility;
        public Visibility Ambient_temperature_visibility
        {
            get
            {
                return ambient_temperature_visibility;
            }
            set
            {
                ambient_temperature_visibility = value;
                On_property_changed("Ambient_temperature_visibility");
            }
        }

        private static Visibility system_current_visibility;
        public Visibility System_current_visibility
        {
            get
            {
                return system_current_visibility;
            }
            set
            {
                system_current_visibility = value;
                On_property_changed("System_current_visibility");
            }
        }


        private static string battery_cell1_name;

        /// <summary>
        /// The label varies by model. It is "Cell 1 voltage:" for RS and RC, "Battery voltage:" for
        /// RX and "Battery voltage" for RK. Before any robot change it holds the constructor's
        /// default.
        /// </summary>
        public string Battery_cell1_name
        {
            get
            {
                return battery_cell1_name;
            }

            set
            {
                battery_cell1_name = value;
                On_property_changed("Battery_cell1_name");
            }
        }

        private static string battery_low_current_name;

        /// <summary>
        /// The constructor does not set this label, so it stays null until the first RS, RC, RX or
        /// RK change event. It then becomes "Low current:" for RS, RC and RX, or "Battery current:"
        /// for RK.
        /// </summary>
        public string Battery_low_current_name
        {
            get
            {
                return battery_low_current_name;
            }
            set
            {
                battery_low_current_name = value;
                On_property_changed("Battery_low_current_name");
            }
        }

        private static string mow_left_current_name;

        /// <summary>
        /// Set by every known model: "Left current:" for RS, "Current:" for RC and RX, "Left
        /// Current:" for RK.
        /// </summary>
        public string Mow_left_current_name
        {
            get
            {
                return mow_left_current_name;
            }
            set
            {
                mow_left_current_name = value;
                On_property_changed("Mow_left_current_name");
            }
        }

        private static string mow_right_current_name;
        /// <summary>
        /// Only the constructor and the RK branch set this label and Mow_right_temperature_name,
        /// both to the same text. It therefore keeps the constructor's value however the models
        /// switch.
        /// </summary>
        public string Mow_right_current_name
        {
            get
            {
                return mow_right_current_name;
            }
            set
            {
                mow_right_current_name = value;
                On_property_changed("Mow_right_current_name");
            }
        }

        private static string mow_left_temperature_name;

        /// <summary>
        /// Set by the constructor, RS, RC and RK, but not RX. For example, switching from RC to RX
        /// leaves "Temperature:" here, while RX collapses the matching panel.
        /// </summary>
        public string Mow_left_temperature_name
        {
            get
            {
                return mow_left_temperature_name;
            }
            set
            {
                mow_left_temperature_name = value;
                On_property_changed("Mow_left_temperature_name");
            }
        }

        private static string mow_right_temperature_name;

        public string Mow_right_temperature_name
        {
            get
            {
                return mow_right_temperature_name;
            }
            set
            {
                mow_right_temperature_name = value;
                On_property_changed("Mow_right_temperature_name");
            }
        }
        #endregion

        /// <summary>
        /// Runs once, reached only through Instance under the lock. It first subscribes to the
        /// publisher and then sets default labels and three visibilities. Each assignment goes
        /// through a setter and so raises a change notification. The handler is never removed in
        /// this class, so the publisher's event keeps a reference to this object.
        /// </summary>
        private AnalogReadingViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core; //new listener to publisher!
            Battery_cell1_name = "Cell 1 Volltage:";
            Mow_left_current_name = "Left Current:";
            Mow_right_current_name = "Right Current:";
            Mow_left_temperature_name = "Left Temperature:";
            Mow_right_temperature_name = "Right Temperature:";

            // Visible is already the default of these static fields, so these three writes do not
            // change the value. They only raise notifications.
            Mow_right_current_visibility = Visibility.Visible;
            Mow_left_temperature_visibility = Visibility.Visible;
            Mow_right_temperature_visibility = Visibility.Visible;
        }

        /// <summary>
        /// Each event raised by the publisher arrives here. Only two event types are handled, and
        /// any other BaseEventArgs, or null, fails both type tests and is ignored. After a
        /// successful is test, the as cast cannot yield null.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is AnalogDataResponseEvent)
            {
                Handle_analog_data_response_event(event_to_process as AnalogDataResponseEvent);
            }
            else if(event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }
        /// <summary>
        /// Sets labels and visibilities for the connected model. A property a branch does not
        /// assign keeps whatever the previously connected model left. For example, RX never sets
        /// Mow_left_temperature_name. Switching models can therefore carry these over.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // The layout follows the event's Robot_type, while readings are decoded by
            // Connected_robot_type, which this method never assigns. Each of the four known
            // branches assigns all 22 visibility properties, so only the labels can carry over
            // between models. Example: after RC, switching to RS leaves Mow_right_current_name at
            // its earlier text.
            switch (selected_robot_change_event.Robot_type)
            {
                // RS shows the broadest set of groups: battery, mainboard temperature, both mow
                // sides, front wheel, general, handle, multiplexer, bumper and wire amplitude. It
                // collapses the lift, button, disable-device, charge-current, wire-gain,
                // drive-motor and RK-only groups.
                case GlobalVariables.RobotType.RS:
                    // RS keeps separate left and right mow readings, so the left labels carry the
                    // side.
                    Battery_cell1_name = "Cell 1 voltage:";
                    Battery_low_current_name = "Low current:";
                    Mow_left_current_name = "Left current:";
                    Mow_left_temperature_name = "Left temperature:";

                    Battery_visibility = Visibility.Visible;
                    Lift_visibility = Visibility.Collapsed;
                    Mainboard_temperature_visibility = Visibility.Visible;
                    Mow_right_current_visibility = Visibility.Visible;
                    Mow_left_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Visible;
                    Front_wheel_visibility = Visibility.Visible;
                    General_a2d_visibility = Visibility.Visible;
                    Handle_visibility = Visibility.Visible;
                    Multiplexter_visibility = Visibility.Visible;
                    Bumper_visibility = Visibility.Visible;
                    Robot_stop_button_visibility = Visibility.Collapsed;
                    Robot_button_setting_visibility = Visibility.Collapsed;
                    System_disable_device_visibility = Visibility.Collapsed;
                    Charge_current_visibility = Visibility.Collapsed;

                    Wire_amplitude_visibility = Visibility.Visible;
                    Wire_gain_visibility = Visibility.Collapsed;
                    Drive_motors_version_visibility = Visibility.Collapsed;
                    Drive_motors_temp_visibility = Visibility.Collapsed;
                    Slippage_visibility = Visibility.Collapsed;
                    Ambient_temperature_visibility = Visibility.Collapsed;
                    System_current_visibility = Visibility.Collapsed;
                    break;
                // RC differs from RS by collapsing the right mow fields, handle, multiplexer and
                // bumper groups. In their place it shows both button groups and the drive motor
                // versions.
                case GlobalVariables.RobotType.RC:
                    Battery_cell1_name = "Cell 1 voltage:";
                    Battery_low_current_name = "Low current:";
                    // RC has a single mow motor. Its reading goes into the Mow_left_* properties
                    // (see Handle_analog_data_response_event), so the side is dropped from the
                    // label and the right-side fields are collapsed.
                    Mow_left_current_name = "Current:";
                    Mow_left_temperature_name = "Temperature:";

                    Battery_visibility = Visibility.Visible;
                    Lift_visibility = Visibility.Collapsed;
                    Mainboard_temperature_visibility = Visibility.Visible;
                    Mow_right_current_visibility = Visibility.Collapsed;
                    Mow_left_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    Front_wheel_visibility = Visibility.Visible;
                    General_a2d_visibility = Visibility.Visible;
                    Handle_visibility = Visibility.Collapsed;
                    Multiplexter_visibility = Visibility.Collapsed;
                    Bumper_visibility = Visibility.Collapsed;
                    Robot_stop_button_visibility = Visibility.Visible;
                    Robot_button_setting_visibility = Visibility.Visible;
                    System_disable_device_visibility = Visibility.Collapsed;
                    Charge_current_visibility = Visibility.Collapsed;
                    // The order of these two differs from the RS branch, which has no effect
                    // because each setter is independent.
                    Wire_gain_visibility = Visibility.Collapsed;
                    Wire_amplitude_visibility = Visibility.Visible;
                    Drive_motors_version_visibility = Visibility.Visible;
                    Drive_motors_temp_visibility = Visibility.Collapsed;
                    Slippage_visibility = Visibility.Collapsed;
                    Ambient_temperature_visibility = Visibility.Collapsed;
                    System_current_visibility = Visibility.Collapsed;
                    break;
               
                // RX shows only mainboard temperature, stop button, disable device, charge
                // current, wire gain and wire amplitude. It also relies on the always-visible
                // readings such as mow left current under the "Current:" label.
                case GlobalVariables.RobotType.RX:
                    // RX shows its battery reading through Battery_cell1_volltage with a
                    // whole-battery label, while the per-cell Battery_visibility group is
                    // collapsed.
                    Battery_cell1_name = "Battery voltage:";
                    Battery_low_current_name = "Low current:";
                    Mow_left_current_name = "Current:";

                    Battery_visibility = Visibility.Collapsed;
                    Lift_visibility = Visibility.Collapsed;
                    Mainboard_temperature_visibility = Visibility.Visible;
                    Mow_right_current_visibility = Visibility.Collapsed;
                    Mow_left_temperature_visibility = Visibility.Collapsed;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    Front_wheel_visibility = Visibility.Collapsed;
                    General_a2d_visibility = Visibility.Collapsed;
                    Handle_visibility = Visibility.Collapsed;
                    Multiplexter_visibility = Visibility.Collapsed;
                    Bumper_visibility = Visibility.Collapsed;
                    Robot_stop_button_visibility = Visibility.Visible;
                    Robot_button_setting_visibility = Visibility.Collapsed;
                    System_disable_device_visibility = Visibility.Visible;
                    Charge_current_visibility = Visibility.Visible;
                    Wire_gain_visibility = Visibility.Visible;
                    Wire_amplitude_visibility = Visibility.Visible;
                    Drive_motors_version_visibility = Visibility.Collapsed;
                    Drive_motors_temp_visibility = Visibility.Collapsed;
                    Slippage_visibility = Visibility.Collapsed;
                    Ambient_temperature_visibility = Visibility.Collapsed;
                    System_current_visibility = Visibility.Collapsed;
                    break;

                // RK is the only branch that sets all six labels, and its mow labels equal the
                // constructor defaults. It shows lift, drive motor temperature, slippage, ambient
                // temperature and system current, and collapses the battery and mainboard groups.
                case GlobalVariables.RobotType.RK:
                    Battery_cell1_name = "Battery voltage";
                    Battery_low_current_name = "Battery current:";
                    Mow_left_current_name = "Left Current:";
                    Mow_right_current_name = "Right Current:";
                    Mow_left_temperature_name = "Left Temperature:";
                    Mow_right_temperature_name = "Right Temperature:";

                    Mow_right_current_visibility = Visibility.Visible;
                    Mow_left_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Visible;
                    Bumper_visibility = Visibility.Collapsed;
                    Front_wheel_visibility = Visibility.Collapsed;
                    Wire_gain_visibility = Visibility.Collapsed;
                    Wire_amplitude_visibility = Visibility.Collapsed;
                    General_a2d_visibility = Visibility.Collapsed;
                    Multiplexter_visibility = Visibility.Collapsed;
                    Handle_visibility = Visibility.Collapsed;
                    Robot_stop_button_visibility = Visibility.Collapsed;
                    Robot_button_setting_visibility = Visibility.Collapsed;
                    System_disable_device_visibility = Visibility.Collapsed;
                    Charge_current_visibility = Visibility.Collapsed;
                    Battery_visibility = Visibility.Collapsed;
                    Lift_visibility = Visibility.Visible;
                    Mainboard_temperature_visibility = Visibility.Collapsed;
                    Drive_motors_version_visibility = Visibility.Collapsed;
                    Drive_motors_temp_visibility = Visibility.Visible;
                    Slippage_visibility = Visibility.Visible;
                    Ambient_temperature_visibility = Visibility.Visible;
                    System_current_visibility = Visibility.Visible;

                    break;
                // Unknown types change nothing, so the layout of the previous model
                // stays on screen.
                case GlobalVariables.RobotType.Unknown:
                   
                    break;
               
                // Values outside the listed enum members also leave every label and visibility as
                // it was.
                default:
                    break;
            }
        }

        /// <summary>
        /// Public, so it can be called directly as well as through Process_event_core. It runs on
        /// the caller's thread. Each value is found in two steps: the dictionary gives a position,
        /// and that position indexes api_parameters of response_info[1]. For example, if
        /// response_dictionary["humidity"] were 7, Humidity would become
        /// response_info[1].api_parameters[7].parameter.ToString().
        /// </summary>
        public void Handle_analog_data_response_event(AnalogDataResponseEvent analog_data_response_event)
        {
            try
            {
                // The ObservableCollection constructor copies the elements of Response_info into a
                // new collection, which is used here only for indexing. A null Response_info makes
                // that constructor throw ArgumentNullException, which the catch below handles.
                var response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(analog_data_response_event.Response_info);
                int index = 1; //0 the index of the analog_data_response_started api, the values starts from 1!!
                // The dictionary maps a parameter name to its position in api_parameters. A name
                // missing from it throws KeyNotFoundException. A position past the end of
                // api_parameters, or a response with fewer than two entries, throws an
                // out-of-range exception. Either way the catch ends processing at that line.
                Dictionary<string, int> response_dictionary = analog_data_response_event.Analog_data_dictionary;
                
                // Read before the model switch, so every model, unknown types included,
                // needs a "mainboard_version" entry or nothing else is updated.
                Mainboard_version = response_info[index].api_parameters[response_dictionary["mainboard_version"]].parameter.ToString();

                // Only RS, RC, RX and RK read more values. Each model expects its own key names,
                // so the dictionary has to match the model in Connected_robot_type.
                switch (Connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                    case GlobalVariables.RobotType.RC:
                        // RS and RC share this path. Their differences are the RC / RS checks
                        // inside it.
                        Battery_cell1_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_voltage"]].parameter.ToString();
                        Battery_cell_1_to_2_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_2_voltage"]].parameter.ToString();
                        Battery_cell_1_to_3_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_3_voltage"]].parameter.ToString();
                        Battery_cell_1_to_4_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_4_voltage"]].parameter.ToString();
                        Battery_cell_1_to_5_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_5_voltage"]].parameter.ToString();
                        Battery_cell_1_to_6_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_6_voltage"]].parameter.ToString();
                        Battery_cell_1_to_7_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_7_voltage"]].parameter.ToString();
                        Battery_cell_1_to_8_volltage = response_info[index].api_parameters[response_dictionary["battery_cell_1_8_voltage"]].parameter.ToString();
                        // The battery and current values on this path use the same key names for
                        // RS and RC, so one sequence of lookups serves both models.
                        Battery_high_current = response_info[index].api_parameters[response_dictionary["battery_high_current"]].parameter.ToString();
                        Battery_low_current = response_info[index].api_parameters[response_dictionary["battery_low_current"]].parameter.ToString();
                        Battery_temperature = response_info[index].api_parameters[response_dictionary["battery_temperature"]].parameter.ToString();

                        // RC's single mow motor is written into the left properties, matching the
                        // "Current:" and "Temperature:" labels set for RC. The right-side mow
                        // properties are not touched and keep any earlier values.
                        if (Connected_robot_type == GlobalVariables.RobotType.RC)
                        {
                            Mow_left_current = response_info[index].api_parameters[response_dictionary["mow_current"]].parameter.ToString();
                            Mow_left_temperature = response_info[index].api_parameters[response_dictionary["mow_temperature"]].parameter.ToString();
                        }
                        else
                        {
                            Mow_right_current = response_info[index].api_parameters[response_dictionary["mow_right_current"]].parameter.ToString();
                            Mow_left_current = response_info[index].api_parameters[response_dictionary["mow_left_current"]].parameter.ToString();
                            Mow_right_temperature = response_info[index].api_parameters[response_dictionary["mow_right_temperature"]].parameter.ToString();
                            Mow_left_temperature = response_info[index].api_parameters[response_dictionary["mow_left_temperature"]].parameter.ToString();
                        }

                        // The front wheel and drive current readings are shared by RS and RC, with
                        // no model check.
                        Front_wheel_drop_off = response_info[index].api_parameters[response_dictionary["front_wheel_dropoff"]].parameter.ToString();
                        Front_wheel_odometer = response_info[index].api_parameters[response_dictionary["front_wheel_odometer"]].parameter.ToString();
                        Drive_right_current = response_info[index].api_parameters[response_dictionary["drive_right_current"]].parameter.ToString();
                        Drive_left_current = response_info[index].api_parameters[response_dictionary["drive_left_current"]].parameter.ToString();

                        // Only RC sends drive motor versions. For RS they are left unchanged,
                        // and their panel is collapsed for RS.
                        if(Connected_robot_type == GlobalVariables.RobotType.RC)
                        {
                            Drive_left_version = response_info[index].api_parameters[response_dictionary["drive_motor_left_version"]].parameter.ToString();
                            Drive_right_version = response_info[index].api_parameters[response_dictionary["drive_motor_right_version"]].parameter.ToString();
                        }

                        // These five keys are looked up for both RS and RC, so the dictionary must
                        // contain all of them for either model.
                        System_switch_voltage = response_info[index].api_parameters[response_dictionary["system_switch_voltage"]].parameter.ToString();
                        Humidity = response_info[index].api_parameters[response_dictionary["humidity"]].parameter.ToString();
                        Charge_voltage = response_info[index].api_parameters[response_dictionary["charge_voltage"]].parameter.ToString();
                        Mainboard_temperature = response_info[index].api_parameters[response_dictionary["mainboard_temperature"]].parameter.ToString();
                        Wire_amplitude = response_info[index].api_parameters[response_dictionary["wire_amplitude"]].parameter.ToString();

                        // RC reports buttons. RS reports multiplexer and handle values. A
                        // mismatched model would throw here on the missing key.
                        if(Connected_robot_type == GlobalVariables.RobotType.RC)
                        {
                            Stop_button_value = response_info[index].api_parameters[response_dictionary["robot_button_stop_disconnect"]].parameter.ToString();
                            Setting_button_value = response_info[index].api_parameters[response_dictionary["robot_button_setting"]].parameter.ToString();
                        }
                        else if (Connected_robot_type == GlobalVariables.RobotType.RS)
                        {
                            Multiplexter4 = response_info[index].api_parameters[response_dictionary["multiplexer_4"]].parameter.ToString();
                            Multiplexter5 = response_info[index].api_parameters[response_dictionary["multiplexer_5"]].parameter.ToString();
                            Handle_state = response_info[index].api_parameters[response_dictionary["handle_state"]].parameter.ToString();    
                        }

                        // This is a separate RS check that follows the multiplexer and handle
                        // block. It reads the two bumper keys only when the model is RS.
                        if (Connected_robot_type == GlobalVariables.RobotType.RS)
                        {
                            Bumper_left = response_info[index].api_parameters[response_dictionary["bumper_left"]].parameter.ToString();
                            Bumper_right = response_info[index].api_parameters[response_dictionary["bumper_right"]].parameter.ToString();
                        }
                       
                        break;
                    case GlobalVariables.RobotType.RX:
                        // RX reuses the cell 1 and low-current properties for its whole-battery
                        // voltage and system low current. This matches the "Battery voltage:"
                        // label set for RX.
                        Battery_cell1_volltage = response_info[index].api_parameters[response_dictionary["battery_volt"]].parameter.ToString();
                        Battery_low_current = response_info[index].api_parameters[response_dictionary["system_current_low"]].parameter.ToString();
                        // RX's single mow motor reading goes to the left property, matching the
                        // "Current:" label set for RX.
                        Mow_left_current = response_info[index].api_parameters[response_dictionary["mow_motor_current"]].parameter.ToString();
                        Drive_right_current = response_info[index].api_parameters[response_dictionary["drive_motor_2_current"]].parameter.ToString();
                        Drive_left_current = response_info[index].api_parameters[response_dictionary["drive_motor_1_current"]].parameter.ToString();
                        Wire_amplitude = response_info[index].api_parameters[response_dictionary["wire_amplitude"]].parameter.ToString();
                        Mainboard_temperature = response_info[index].api_parameters[response_dictionary["mainboard_temperature"]].parameter.ToString();
                        Charge_voltage = response_info[index].api_parameters[response_dictionary["charge_volt"]].parameter.ToString();
                        Charge_current = response_info[index].api_parameters[response_dictionary["charge_current"]].parameter.ToString();
                        // RX is the only model that writes Lift_value, Charge_current, Wire_gain
                        // and System_disable_device.
                        Lift_value = response_info[index].api_parameters[response_dictionary["lift"]].parameter.ToString();
                        Stop_button_value = response_info[index].api_parameters[response_dictionary["robot_button_stop"]].parameter.ToString();
                        Wire_gain = response_info[index].api_parameters[response_dictionary["wire_gain"]].parameter.ToString();
                        System_disable_device = response_info[index].api_parameters[response_dictionary["system_disable_device"]].parameter.ToString();
                        break;

                    case GlobalVariables.RobotType.RK:
                        // RK also reuses the cell 1 and low-current properties for battery
                        // voltage and battery current, matching the RK labels.
                        Battery_cell1_volltage = response_info[index].api_parameters[response_dictionary["battery_volt"]].parameter.ToString();
                        Battery_low_current = response_info[index].api_parameters[response_dictionary["battery_current"]].parameter.ToString();
                        Drive_right_current = response_info[index].api_parameters[response_dictionary["drive_motor_r_current"]].parameter.ToString();
                        Drive_left_current = response_info[index].api_parameters[response_dictionary["drive_motor_l_current"]].parameter.ToString();
                        // Drive_temperature, Slippage_reading, Ambient_temperature, System_current
                        // and the four lift readings are written only in this RK branch.
                        Drive_temperature = response_info[index].api_parameters[response_dictionary["drive_motor_temperature_out"]].parameter.ToString();
                        Lift_rear_right_reading = response_info[index].api_parameters[response_dictionary["lift_rear_right"]].parameter.ToString();
                        Lift_rear_left_reading = response_info[index].api_parameters[response_dictionary["lift_rear_left"]].parameter.ToString();
                        Lift_front_l_reading = response_info[index].api_parameters[response_dictionary["lift_front_l"]].parameter.ToString();
                        Lift_front_r_reading = response_info[index].api_parameters[response_dictionary["lift_front_r"]].parameter.ToString();
                        // RK writes both mow sides and both mow temperatures, using "_r" and "_l"
                        // keys that differ from the RS names.
                        Mow_right_current = response_info[index].api_parameters[response_dictionary["mow_motor_r_current"]].parameter.ToString();
                        Mow_left_current = response_info[index].api_parameters[response_dictionary["mow_motor_l_current"]].parameter.ToString();
                        Mow_right_temperature = response_info[index].api_parameters[response_dictionary["mow_motor_temperature_r"]].parameter.ToString();
                        Mow_left_temperature = response_info[index].api_parameters[response_dictionary["mow_motor_temperature_l"]].parameter.ToString();
                        Slippage_reading = response_info[index].api_parameters[response_dictionary["slippage"]].parameter.ToString();
                        Ambient_temperature = response_info[index].api_parameters[response_dictionary["temperature_ambient"]].parameter.ToString();
                        Charge_voltage = response_info[index].api_parameters[response_dictionary["charge_volt"]].parameter.ToString();
                        System_current = response_info[index].api_parameters[response_dictionary["system_current"]].parameter.ToString();
                        break;
                    // Unknown types update only Mainboard_version.
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Any exception in the body lands here, including a missing key or an out-of-range
                // index. Properties assigned before the failing line keep their new values, and
                // the rest keep their old ones, so one failed response can leave a mix. The method
                // name, 1452 and an empty string are passed on unchanged.
                Manager.Catch_exception(e, "Handle_analog_data_response_event", 1452, "");
            }
        }
    }
    
}
