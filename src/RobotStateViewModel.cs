/*
 * Turns the robot's sensor state list into color strings and caption text for a status view.
 * Process_event_core receives every event raised by the shared Publisher and passes only a
 * RobotStateEvent on to Handle_robot_state_event. That handler reads
 * GlobalVariables.RobotState.Robot_sensors_state by position rather than reading values from the
 * event itself. Each position is split into flags with GlobalFunctions.dec_to_bitmap, compared
 * with fixed codes, or printed as a number. Every property setter stores into a static field and
 * raises a change notification by name, so the view updates as soon as the handler assigns.
 */
using Server;
using Server.Events;
using System.Collections.Generic;
using System.Linq;

namespace ZALVEFEN {
    /// <summary>
    /// The backing fields below are static while the properties are instance members, so every
    /// instance of this view model reads and writes the same values. Only the instance whose setter
    /// runs raises the change notification for its own bindings.
    /// </summary>
    class RobotStateViewModel : ViewModelBase {
        int count = 0;
        /// <summary>
        /// Each color field holds either "#FF0071BC", when its sensor condition holds, or
        /// "#FFFFFFFF" otherwise, as written by Handle_robot_state_event. These fields stay null
        /// until the first event arrives.
        /// </summary>
        static string front_bumper_color;
        static string left_bumper_color;
        static string right_bumper_color;
        static string rear_bumper_color;
        static string wire_in_in;
        static string wire_in_out;
        static string wire_out_in;
        static string wire_out_out;
        static string lift_front_left;
        static string lift_front_right;
        static string lift_rear;
        static string lift_state;
        static string lift_press_front_left;
        static string lift_press_front_right;
        static string lift_press_rear;
        static string tilt_state;
        static string slope_state;
        static string battery_dead;
        static string battery_low;
        static string battery_recharge;
        static string battery_ok;
        static string mow_overcuurent_left;
        static string mow_overcuurent_right;
        static string ds_search;
        static string system_mode_idle;
        static string system_mode_charge;
        static string system_mode_automatic;
        static string system_mode_bit;
        /// <summary>
        /// These four hold caption text followed by a value; the constructor sets their first
        /// values.
        /// </summary>
        static string local_state_cur;
        static string global_state_cur;
        static string automatic_state_cur;
        static string button_press_bit_map;

        /// <summary>
        /// Subscribing here makes the handler run for every raised event from the moment the view
        /// model exists, and the Publisher keeps a reference to this instance through the delegate.
        /// The four captions are preset so the view shows them before the first RobotStateEvent
        /// arrives; the color properties stay null until then.
        /// </summary>
        public RobotStateViewModel() {
            // register event to publisher
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Local_state_cur = "Local State cur:";
            Global_state_cur = "Global State cur:";
            Automatic_state_cur = "Automatic State cur:";
            Button_press_bit_map = "Button Press:";
        }

        /// <summary>
        /// Pattern matching filters the shared event stream. Any other BaseEventArgs subtype falls
        /// to default and is ignored, and so does a null event, because null never matches a type
        /// pattern.
        /// </summary>
        void Process_event_core(object sender, BaseEventArgs event_to_process) {
            // check event type it should be(RobotStateEvent)
            switch (event_to_process) {
                case RobotStateEvent robot_state_event:
                    // The as cast repeats the pattern's conversion and cannot yield null here,
                    // because this case is reached only when the event is a RobotStateEvent.
                    Handle_robot_state_event(event_to_process as RobotStateEvent);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The robot_state_event argument only triggers the refresh. Every value comes from the
        /// global Robot_sensors_state list, read at positions 0 through 14 in order, and an empty
        /// list takes the else branch.
        /// </summary>
        public void Handle_robot_state_event(RobotStateEvent robot_state_event) {
            // With an empty list only the four bumper colors are reset. All other properties keep
            // whatever the last non-empty update gave them.
            if (GlobalVariables.RobotState.Robot_sensors_state.Count > 0) {
                // Position 0 is cast to int and split into flags. Entries 0 to 3 of the resulting
                // list drive the left, right, front and rear bumpers, in that order.
                List<bool> bumper_sensor_bit_map = GlobalFunctions.dec_to_bitmap((int)GlobalVariables.RobotState.Robot_sensors_state[0]).ToList();
                // Each Count check turns a missing entry into the plain color instead of an index
                // error. For example, a flag list with only two entries leaves front and rear
                // unhighlighted.
                Left_bumper_color = (bumper_sensor_bit_map.Count > 0 && bumper_sensor_bit_map[0] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Right_bumper_color = (bumper_sensor_bit_map.Count > 1 && bumper_sensor_bit_map[1] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Front_bumper_color = (bumper_sensor_bit_map.Count > 2 && bumper_sensor_bit_map[2] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Rear_bumper_color = (bumper_sensor_bit_map.Count > 3 && bumper_sensor_bit_map[3] == true) ? "#FF0071BC" : "#FFFFFFFF";

                // Position 1 is a single code, not a bit map, so at most one of the four wire
                // properties gets the highlight color, for codes 0 to 3. A value of 2 highlights
                // Wire_out_in and sets the other three plain; any value outside 0 to 3 leaves all
                // four plain.
                Wire_in_in = GlobalVariables.RobotState.Robot_sensors_state[1] == 0 ? "#FF0071BC" : "#FFFFFFFF";
                Wire_in_out = GlobalVariables.RobotState.Robot_sensors_state[1] == 1 ? "#FF0071BC" : "#FFFFFFFF";
                Wire_out_in = GlobalVariables.RobotState.Robot_sensors_state[1] == 2 ? "#FF0071BC" : "#FFFFFFFF";
                Wire_out_out = GlobalVariables.RobotState.Robot_sensors_state[1] == 3 ? "#FF0071BC" : "#FFFFFFFF";

                // Position 2 is split the same way as the bumpers, but only entries 0 to 2 are
                // read, for front-left, front-right and rear.
                List<bool> lift_sensor_bit_map = GlobalFunctions.dec_to_bitmap((int)GlobalVariables.RobotState.Robot_sensors_state[2]).ToList();
                Lift_front_left = (lift_sensor_bit_map.Count > 0 && lift_sensor_bit_map[0] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Lift_front_right = (lift_sensor_bit_map.Count > 1 && lift_sensor_bit_map[1] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Lift_rear = (lift_sensor_bit_map.Count > 2 && lift_sensor_bit_map[2] == true) ? "#FF0071BC" : "#FFFFFFFF";

                // Position 3 feeds the three press properties, using the same entry order as the
                // lift flags above.
                List<bool> press_sensor_bit_map = GlobalFunctions.dec_to_bitmap((int)GlobalVariables.RobotState.Robot_sensors_state[3]).ToList();
                Lift_press_front_left = (press_sensor_bit_map.Count > 0 && press_sensor_bit_map[0] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Lift_press_front_right = (press_sensor_bit_map.Count > 1 && press_sensor_bit_map[1] == true) ? "#FF0071BC" : "#FFFFFFFF";
                Lift_press_rear = (press_sensor_bit_map.Count > 2 && press_sensor_bit_map[2] == true) ? "#FF0071BC" : "#FFFFFFFF";

                // Tilt and slope each highlight only on a value of exactly 1. A 0 or any other
                // number shows the plain color.
                Tilt_state = GlobalVariables.RobotState.Robot_sensors_state[4] == 1 ? "#FF0071BC" : "#FFFFFFFF";
                Slope_state = GlobalVariables.RobotState.Robot_sensors_state[5] == 1 ? "#FF0071BC" : "#FFFFFFFF";

                // Position 6 selects one of four battery properties by code 0 to 3, as the wire
                // codes do. A value of 3 highlights Battery_ok alone.
                Battery_dead = GlobalVariables.RobotState.Robot_sensors_state[6] == 0 ? "#FF0071BC" : "#FFFFFFFF";
                Battery_low = GlobalVariables.RobotState.Robot_sensors_state[6] == 1 ? "#FF0071BC" : "#FFFFFFFF";
                Battery_recharge = GlobalVariables.RobotState.Robot_sensors_state[6] == 2 ? "#FF0071BC" : "#FFFFFFFF";
                Battery_ok = GlobalVariables.RobotState.Robot_sensors_state[6] == 3 ? "#FF0071BC" : "#FFFFFFFF";

                // Left and right overcurrent come from separate positions, 7 and 8, and each is
                // highlighted only when its value equals 1.
                Mow_overcuurent_left = GlobalVariables.RobotState.Robot_sensors_state[7] == 1 ? "#FF0071BC" : "#FFFFFFFF";
                Mow_overcuurent_right = GlobalVariables.RobotState.Robot_sensors_state[8] == 1 ? "#FF0071BC" : "#FFFFFFFF";

                // Positions 9 to 11 are not mapped to colors. Their numbers are appended to the
                // same captions the constructor preset, so a value of 4 at position 9 shows as
                // "Local State cur: 4".
                Local_state_cur = "Local State cur: " + GlobalVariables.RobotState.Robot_sensors_state[9].ToString();
                Global_state_cur = "Global State cur: " + GlobalVariables.RobotState.Robot_sensors_state[10].ToString();
                Automatic_state_cur = "Automatic State cur: " + GlobalVariables.RobotState.Robot_sensors_state[11].ToString();

                // Position 12 highlights DS_search only when its value equals 1.
                DS_search = GlobalVariables.RobotState.Robot_sensors_state[12] == 1 ? "#FF0071BC" : "#FFFFFFFF";

                // Position 13 is checked against codes 1, 2, 3 and 5. A value such as 0 or 4
                // matches none of them and leaves all four mode properties plain.
                System_mode_idle = GlobalVariables.RobotState.Robot_sensors_state[13] == 1 ? "#FF0071BC" : "#FFFFFFFF";
                System_mode_charge = GlobalVariables.RobotState.Robot_sensors_state[13] == 2 ? "#FF0071BC" : "#FFFFFFFF";
                System_mode_automatic = GlobalVariables.RobotState.Robot_sensors_state[13] == 3 ? "#FF0071BC" : "#FFFFFFFF";
                System_mode_bit = GlobalVariables.RobotState.Robot_sensors_state[13] == 5 ? "#FF0071BC" : "#FFFFFFFF";

                // Position 14 is shown after the caption as its raw number; it is not split into
                // bits.
                Button_press_bit_map = $"Button Press: {GlobalVariables.RobotState.Robot_sensors_state[14]}";
            } else {
                Left_bumper_color = "#FFFFFFFF";
                Right_bumper_color = "#FFFFFFFF";
                Front_bumper_color = "#FFFFFFFF";
                Rear_bumper_color = "#FFFFFFFF";
            }
        }

        /// <summary>
        /// Every setter below follows one pattern: store into the static field, then notify using
        /// nameof, so the notified name always matches the property name. No setter compares the
        /// old and new values, so each assignment in the handler raises a notification even when
        /// nothing changed.
        /// </summary>
        public string Front_bumper_color {
            set {
                front_bumper_color = value;
                On_property_changed(nameof(Front_bumper_color));
            }
            get {
                return front_bumper_color;
            }
        }

        public string Left_bumper_color {
            set {
                left_bumper_color = value;
                On_property_changed(nameof(Left_bumper_color));
            }
            get {
                return left_bumper_color;
            }
        }

        public string Right_bumper_color {
            set {
                right_bumper_color = value;
                On_property_changed(nameof(Right_bumper_color));
            }
            get {
                return right_bumper_color;
            }
        }

        public string Rear_bumper_color {
            set {
                rear_bumper_color = value;
                On_property_changed(nameof(Rear_bumper_color));
            }
            get {
                return rear_bumper_color;
            }
        }

        public string Wire_in_in {
            set {
                wire_in_in = value;
                On_property_changed(nameof(Wire_in_in));
            }
            get {
                return wire_in_in;
            }
        }

        public string Wire_in_out {
            set {
                wire_in_out = value;
                On_property_changed(nameof(Wire_in_out));
            }
            get {
                return wire_in_out;
            }
        }

        public string Wire_out_in {
            set {
                wire_out_in = value;
                On_property_changed(nameof(Wire_out_in));
            }
            get {
                return wire_out_in;
            }
        }

        public string Wire_out_out {
            set {
                wire_out_out = value;
                On_property_changed(nameof(Wire_out_out));
            }
            get {
                return wire_out_out;
            }
        }

        public string Lift_front_left {
            set {
                lift_front_left = value;
                On_property_changed(nameof(Lift_front_left));
            }
            get {
                return lift_front_left;
            }
        }

        public string Lift_front_right {
            set {
                lift_front_right = value;
                On_property_changed(nameof(Lift_front_right));
            }
            get {
                return lift_front_right;
            }
        }

        public string Lift_rear {
            set {
                lift_rear = value;
                On_property_changed(nameof(Lift_rear));
            }
            get {
                return lift_rear;
            }
        }

        public string Lift_state {
            set {
                lift_state = value;
                On_property_changed(nameof(Lift_state));
            }
            get {
                return lift_state;
            }
        }

        public string Lift_press_front_left {
            set {
                lift_press_front_left = value;
                On_property_changed(nameof(Lift_press_front_left));
            }
            get {
                return lift_press_front_left;
            }
        }

        public string Lift_press_front_right {
            set {
                lift_press_front_right = value;
                On_property_changed(nameof(Lift_press_front_right));
            }
            get {
                return lift_press_front_right;
            }
        }

        public string Lift_press_rear {
            set {
                lift_press_rear = value;
                On_property_changed(nameof(Lift_press_rear));
            }
            get {
                return lift_press_rear;
            }
        }

        public string Tilt_state {
            set {
                tilt_state = value;
                On_property_changed(nameof(Tilt_state));
            }
            get {
                return tilt_state;
            }
        }

        public string Slope_state {
            set {
                slope_state = value;
                On_property_changed(nameof(Slope_state));
            }
            get {
                return slope_state;
            }
        }

        public string Battery_dead {
            set {
                battery_dead = value;
                On_property_changed(nameof(Battery_dead));
            }
            get {
                return battery_dead;
            }
        }

        public string Battery_low {
            set {
                battery_low = value;
                On_property_changed(nameof(Battery_low));
            }
            get {
                return battery_low;
            }
        }

        public string Battery_recharge {
            set {
                battery_recharge = value;
                On_property_changed(nameof(Battery_recharge));
            }
            get {
                return battery_recharge;
            }
        }

        public string Battery_ok {
            set {
                battery_ok = value;
                On_property_changed(nameof(Battery_ok));
            }
            get {
                return battery_ok;
            }
        }

        public string Mow_overcuurent_left {
            set {
                mow_overcuurent_left = value;
                On_property_changed(nameof(Mow_overcuurent_left));
            }
            get {
                return mow_overcuurent_left;
            }
        }

        public string Mow_overcuurent_right {
            set {
                mow_overcuurent_right = value;
                On_property_changed(nameof(Mow_overcuurent_right));
            }
            get {
                return mow_overcuurent_right;
            }
        }

        public string DS_search {
            set {
                ds_search = value;
                On_property_changed(nameof(DS_search));
            }
            get {
                return ds_search;
            }
        }

        public string System_mode_idle {
            set {
                system_mode_idle = value;
                On_property_changed(nameof(System_mode_idle));
            }
            get {
                return system_mode_idle;
            }
        }

        public string System_mode_charge {
            set {
                system_mode_charge = value;
                On_property_changed(nameof(System_mode_charge));
            }
            get {
                return system_mode_charge;
            }
        }

        public string System_mode_automatic {
            set {
                system_mode_automatic = value;
                On_property_changed(nameof(System_mode_automatic));
            }
            get {
                return system_mode_automatic;
            }
        }

        public string System_mode_bit {
            set {
                system_mode_bit = value;
                On_property_changed(nameof(System_mode_bit));
            }
            get {
                return system_mode_bit;
            }
        }

        /// <summary>
        /// The three state captions and Button_press_bit_map carry display text rather than color
        /// strings.
        /// </summary>
        public string Local_state_cur {
            set {
                local_state_cur = value;
                On_property_changed(nameof(Local_state_cur));
            }
            get {
                return local_state_cur;
            }
        }

        public string Global_state_cur {
            set {
                global_state_cur = value;
                On_property_changed(nameof(Global_state_cur));
            }
            get {
                return global_state_cur;
            }
        }

        public string Automatic_state_cur {
            set {
                automatic_state_cur = value;
                On_property_changed(nameof(Automatic_state_cur));
            }
            get {
                return automatic_state_cur;
            }
        }

        public string Button_press_bit_map {
            set {
                button_press_bit_map = value;
                On_property_changed(nameof(Button_press_bit_map));
            }
            get {
                return button_press_bit_map;
            }
        }
    }
}
