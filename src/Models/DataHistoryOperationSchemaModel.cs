/*
 * Stores a flat set of bindable values for one entry: two Visibility flags and many strings, each
 * behind a property whose setter saves the value and then calls On_property_changed with that
 * property's name. There is no logic, validation or derived state, and every property is
 * independent of the others. Setters can therefore be called in any order, and a caller fills the
 * object field by field. By name prefix the strings fall into charging, depate, mowing, operation
 * and go-to-base sections, each mixing text values with image paths and tooltips.
 */
using System.Windows;

namespace ZALVEFEN.Models
{
    /// <summary>
    /// The class has no constructor, so every string property stays null until a caller sets it,
    /// and whatever reads an unset property receives null rather than text.
    /// </summary>
    public class DataHistoryOperationSchemaModel : ViewModelBase
    {
        /// <summary>
        /// Starts as Visibility.Visible because that member is the enum's default value, so the
        /// element tied to this flag shows until a caller sets Collapsed or Hidden.
        /// </summary>
        private Visibility operation_id_visibility;
        public Visibility Operation_id_visibility
        {
            get => operation_id_visibility;
            // Assigns first and notifies second, so anything reacting to the notification reads
            // the new value; no equality check is made, so assigning the same value again still
            // calls On_property_changed.
            set
            {
                operation_id_visibility = value;
                // The name is a string literal the compiler does not compare with the property
                // name, so renaming the property means editing this literal in step; the same
                // holds for every setter in the class.
                On_property_changed("Operation_id_visibility");
            }
        }

        /// <summary>
        /// Like the id flag, this defaults to Visibility.Visible, and the two flags are
        /// independent, so hiding one leaves the other as it was.
        /// </summary>
        private Visibility top_icon_visibility;
        public Visibility Top_icon_visibility
        {
            get => top_icon_visibility;
            set
            {
                top_icon_visibility = value;
                On_property_changed("Top_icon_visibility");
            }
        }

        /// <summary>
        /// Held as a string rather than a number, so any padding or prefix on the id is whatever
        /// the caller put there.
        /// </summary>
        private string operation_id;
        public string Operation_id
        {
            get => operation_id;
            set
            {
                operation_id = value;
                On_property_changed("Operation_id");
            }
        }

        /// <summary>
        /// A path or key for the status icon kept as plain text; nothing here checks that it
        /// resolves to an image.
        /// </summary>
        private string operation_status_icon;
        public string Operation_status_icon
        {
            get => operation_status_icon;
            set
            {
                operation_status_icon = value;
                On_property_changed("Operation_status_icon");
            }
        }

        /// <summary>
        /// Start time, date and day are three separate strings with no link between them; setting
        /// one leaves the other two unchanged, so a caller filling a new entry must set all three
        /// to keep them consistent.
        /// </summary>
        private string charging_start_time;
        public string Charging_start_time
        {
            get => charging_start_time;
            set
            {
                charging_start_time = value;
                On_property_changed("Charging_start_time");
            }
        }

        private string charging_start_date;
        public string Charging_start_date
        {
            get => charging_start_date;
            set
            {
                charging_start_date = value;
                On_property_changed("Charging_start_date");
            }
        }

        private string charging_start_day;
        public string Charging_start_day
        {
            get => charging_start_day;
            set
            {
                charging_start_day = value;
                On_property_changed("Charging_start_day");
            }
        }

        /// <summary>
        /// Capacity is text, not a number, so any unit or percent sign comes from the caller; the
        /// paired image path below is set separately and nothing here keeps the two in agreement.
        /// </summary>
        private string charging_start_battery_capacity;
        public string Charging_start_battery_capacity
        {
            get => charging_start_battery_capacity;
            set
            {
                charging_start_battery_capacity = value;
                On_property_changed("Charging_start_battery_capacity");
            }
        }

        private string charging_start_battery_capacity_image_path;
        public string Charging_start_battery_capacity_image_path
        {
            get => charging_start_battery_capacity_image_path;
            set
            {
                charging_start_battery_capacity_image_path = value;
                On_property_changed("Charging_start_battery_capacity_image_path");
            }
        }

        /// <summary>
        /// Independent of both the start and end capacities; no image is chosen here from their
        /// values.
        /// </summary>
        private string charging_arrow_image_path;
        public string Charging_arrow_image_path
        {
            get => charging_arrow_image_path;
            set
            {
                charging_arrow_image_path = value;
                On_property_changed("Charging_arrow_image_path");
            }
        }

        /// <summary>
        /// Mirrors the start capacity: a text value plus a separate image path, each with its own
        /// notification.
        /// </summary>
        private string charging_end_battery_capacity;
        public string Charging_end_battery_capacity
        {
            get => charging_end_battery_capacity;
            set
            {
                charging_end_battery_capacity = value;
                On_property_changed("Charging_end_battery_capacity");
            }
        }

        private string charging_end_battery_capacity_image_path;
        public string Charging_end_battery_capacity_image_path
        {
            get => charging_end_battery_capacity_image_path;
            set
            {
                charging_end_battery_capacity_image_path = value;
                On_property_changed("Charging_end_battery_capacity_image_path");
            }
        }

        /// <summary>
        /// Stored as given; it is not computed from or checked against Charging_start_time and
        /// Charging_end_time, so all three must be set together for them to match.
        /// </summary>
        private string charging_duration;
        public string Charging_duration
        {
            get => charging_duration;
            set
            {
                charging_duration = value;
                On_property_changed("Charging_duration");
            }
        }

        private string charging_duration_image_path;
        public string Charging_duration_image_path
        {
            get => charging_duration_image_path;
            set
            {
                charging_duration_image_path = value;
                On_property_changed("Charging_duration_image_path");
            }
        }

        /// <summary>
        /// Current is kept as text alongside its own image path, with the same independence as the
        /// other value and image pairs.
        /// </summary>
        private string charging_current;
        public string Charging_current
        {
            get => charging_current;
            set
            {
                charging_current = value;
                On_property_changed("Charging_current");
            }
        }

        private string charging_current_image_path;
        public string Charging_current_image_path
        {
            get => charging_current_image_path;
            set
            {
                charging_current_image_path = value;
                On_property_changed("Charging_current_image_path");
            }
        }

        /// <summary>
        /// The end side has time and date but no day property, unlike the start side.
        /// </summary>
        private string charging_end_time;
        public string Charging_end_time
        {
            get => charging_end_time;
            set
            {
                charging_end_time = value;
                On_property_changed("Charging_end_time");
            }
        }

        private string charging_end_date;
        public string Charging_end_date
        {
            get => charging_end_date;
            set
            {
                charging_end_date = value;
                On_property_changed("Charging_end_date");
            }
        }

        /// <summary>
        /// The end image and its tooltip are separate properties, so changing the image leaves the
        /// old tooltip text in place until it is set too.
        /// </summary>
        private string charging_end_image_path;
        public string Charging_end_image_path
        {
            get => charging_end_image_path;
            set
            {
                charging_end_image_path = value;
                On_property_changed("Charging_end_image_path");
            }
        }

        private string charging_end_state_tooltip;
        public string Charging_end_state_tooltip
        {
            get => charging_end_state_tooltip;
            set
            {
                charging_end_state_tooltip = value;
                On_property_changed("Charging_end_state_tooltip");
            }
        }

        /// <summary>
        /// The names in this section are used exactly as spelled, and each setter literal repeats
        /// that spelling.
        /// </summary>
        private string no_depate_stop_image_path;
        public string No_depate_stop_image_path
        {
            get => no_depate_stop_image_path;
            set
            {
                no_depate_stop_image_path = value;
                On_property_changed("No_depate_stop_image_path");
            }
        }

        /// <summary>
        /// The stop reason sits beside No_depate_reason further down; the two are distinct
        /// properties and setting one does not touch the other.
        /// </summary>
        private string no_depate_stop_reason;
        public string No_depate_stop_reason
        {
            get => no_depate_stop_reason;
            set
            {
                no_depate_stop_reason = value;
                On_property_changed("No_depate_stop_reason");
            }
        }

        /// <summary>
        /// Image path and tooltip for the depate icon, set and notified separately.
        /// </summary>
        private string depate_image_path;
        public string Depate_image_path
        {
            get => depate_image_path;
            set
            {
                depate_image_path = value;
                On_property_changed("Depate_image_path");
            }
        }

        private string depate_icon_tooltip;
        public string Depate_icon_tooltip
        {
            get => depate_icon_tooltip;
            set
            {
                depate_icon_tooltip = value;
                On_property_changed("Depate_icon_tooltip");
            }
        }

        private string no_depate_reason;
        public string No_depate_reason
        {
            get => no_depate_reason;
            set
            {
                no_depate_reason = value;
                On_property_changed("No_depate_reason");
            }
        }

        /// <summary>
        /// Mowing start follows the charging pattern of separate time, date and day strings with no
        /// link among them.
        /// </summary>
        private string mowing_start_time;
        public string Mowing_start_time
        {
            get => mowing_start_time;
            set
            {
                mowing_start_time = value;
                On_property_changed("Mowing_start_time");
            }
        }

        private string mowing_start_date;
        public string Mowing_start_date
        {
            get => mowing_start_date;
            set
            {
                mowing_start_date = value;
                On_property_changed("Mowing_start_date");
            }
        }

        private string mowing_start_day;
        public string Mowing_start_day
        {
            get => mowing_start_day;
            set
            {
                mowing_start_day = value;
                On_property_changed("Mowing_start_day");
            }
        }

        /// <summary>
        /// Start mode, scan mode and start zone each have two paths, one for the icon and one for
        /// its tooltip image; all six are set and notified one by one.
        /// </summary>
        private string operation_start_mode_image_path;
        public string Operation_start_mode_image_path
        {
            get => operation_start_mode_image_path;
            set
            {
                operation_start_mode_image_path = value;
                On_property_changed("Operation_start_mode_image_path");
            }
        }

        private string operation_start_mode_tooltip_image_path;
        public string Operation_start_mode_tooltip_image_path
        {
            get => operation_start_mode_tooltip_image_path;
            set
            {
                operation_start_mode_tooltip_image_path = value;
                On_property_changed("Operation_start_mode_tooltip_image_path");
            }
        }

        private string operation_scan_mode_image_path;
        public string Operation_scan_mode_image_path
        {
            get => operation_scan_mode_image_path;
            set
            {
                operation_scan_mode_image_path = value;
                On_property_changed("Operation_scan_mode_image_path");
            }
        }

        private string operation_scan_mode_tooltip_image_path;
        public string Operation_scan_mode_tooltip_image_path
        {
            get => operation_scan_mode_tooltip_image_path;
            set
            {
                operation_scan_mode_tooltip_image_path = value;
                On_property_changed("Operation_scan_mode_tooltip_image_path");
            }
        }

        private string operation_start_zone_image_path;
        public string Operation_start_zone_image_path
        {
            get => operation_start_zone_image_path;
            set
            {
                operation_start_zone_image_path = value;
                On_property_changed("Operation_start_zone_image_path");
            }
        }

        private string operation_start_zone_tooltip_image_path;
        public string Operation_start_zone_tooltip_image_path
        {
            get => operation_start_zone_tooltip_image_path;
            set
            {
                operation_start_zone_tooltip_image_path = value;
                On_property_changed("Operation_start_zone_tooltip_image_path");
            }
        }

        /// <summary>
        /// Stored as given; it is not derived from Mowing_start_time or Operation_end_time.
        /// </summary>
        private string operation_duration;
        public string Operation_duration
        {
            get => operation_duration;
            set
            {
                operation_duration = value;
                On_property_changed("Operation_duration");
            }
        }

        /// <summary>
        /// Image path for the duration value above, independent of it.
        /// </summary>
        private string operation_time_image_path;
        public string Operation_time_image_path
        {
            get => operation_time_image_path;
            set
            {
                operation_time_image_path = value;
                On_property_changed("Operation_time_image_path");
            }
        }

        /// <summary>
        /// Current as text with its own image path below, matching the charging pair.
        /// </summary>
        private string operation_current;
        public string Operation_current
        {
            get => operation_current;
            set
            {
                operation_current = value;
                On_property_changed("Operation_current");
            }
        }

        private string operation_current_image_path;
        public string Operation_current_image_path
        {
            get => operation_current_image_path;
            set
            {
                operation_current_image_path = value;
                On_property_changed("Operation_current_image_path");
            }
        }

        /// <summary>
        /// The name is used exactly as spelled, and the setter literal repeats that spelling.
        /// </summary>
        private string operation_stop_durring_mowing_image_path;
        public string Operation_stop_durring_mowing_image_path
        {
            get => operation_stop_durring_mowing_image_path;
            set
            {
                operation_stop_durring_mowing_image_path = value;
                On_property_changed("Operation_stop_durring_mowing_image_path");
            }
        }

        /// <summary>
        /// The operation section has an end time but no end date or day, unlike its start fields.
        /// </summary>
        private string operation_end_time;
        public string Operation_end_time
        {
            get => operation_end_time;
            set
            {
                operation_end_time = value;
                On_property_changed("Operation_end_time");
            }
        }

        /// <summary>
        /// Distinct from Go_to_base_stop_reason at the end of the class; both are stored and
        /// notified separately.
        /// </summary>
        private string go_to_base_reason;
        public string Go_to_base_reason
        {
            get => go_to_base_reason;
            set
            {
                go_to_base_reason = value;
                On_property_changed("Go_to_base_reason");
            }
        }

        /// <summary>
        /// Go-to-base start repeats the time, date and day triple, again with no link between the
        /// three.
        /// </summary>
        private string go_to_base_start_time;
        public string Go_to_base_start_time
        {
            get => go_to_base_start_time;
            set
            {
                go_to_base_start_time = value;
                On_property_changed("Go_to_base_start_time");
            }
        }

        private string go_to_base_start_date;
        public string Go_to_base_start_date
        {
            get => go_to_base_start_date;
            set
            {
                go_to_base_start_date = value;
                On_property_changed("Go_to_base_start_date");
            }
        }

        private string go_to_base_start_day;
        public string Go_to_base_start_day
        {
            get => go_to_base_start_day;
            set
            {
                go_to_base_start_day = value;
                On_property_changed("Go_to_base_start_day");
            }
        }

        /// <summary>
        /// Only an image path exists for wire distance; there is no matching text property.
        /// </summary>
        private string go_to_base_wire_distance_image_path;
        public string Go_to_base_wire_distance_image_path
        {
            get => go_to_base_wire_distance_image_path;
            set
            {
                go_to_base_wire_distance_image_path = value;
                On_property_changed("Go_to_base_wire_distance_image_path");
            }
        }

        /// <summary>
        /// Image path and text value for the perimeter islands setting are kept separately and can
        /// disagree.
        /// </summary>
        private string perimeter_islands_on_off_image_path;
        public string Perimeter_islands_on_off_image_path
        {
            get => perimeter_islands_on_off_image_path;
            set
            {
                perimeter_islands_on_off_image_path = value;
                On_property_changed("Perimeter_islands_on_off_image_path");
            }
        }

        private string perimeter_islands_on_off;
        public string Perimeter_islands_on_off
        {
            get => perimeter_islands_on_off;
            set
            {
                perimeter_islands_on_off = value;
                On_property_changed("Perimeter_islands_on_off");
            }
        }

        private string go_to_base_laps_image_path;
        public string Go_to_base_laps_image_path
        {
            get => go_to_base_laps_image_path;
            set
            {
                go_to_base_laps_image_path = value;
                On_property_changed("Go_to_base_laps_image_path");
            }
        }

        /// <summary>
        /// Lap count is text, so no arithmetic is done on it here.
        /// </summary>
        private string go_to_base_laps;
        public string Go_to_base_laps
        {
            get => go_to_base_laps;
            set
            {
                go_to_base_laps = value;
                On_property_changed("Go_to_base_laps");
            }
        }

        /// <summary>
        /// Stored as given; it is not computed from Go_to_base_start_time and Go_to_base_end_time.
        /// </summary>
        private string go_to_base_duration;
        public string Go_to_base_duration
        {
            get => go_to_base_duration;
            set
            {
                go_to_base_duration = value;
                On_property_changed("Go_to_base_duration");
            }
        }

        private string go_to_base_duration_image_path;
        public string Go_to_base_duration_image_path
        {
            get => go_to_base_duration_image_path;
            set
            {
                go_to_base_duration_image_path = value;
                On_property_changed("Go_to_base_duration_image_path");
            }
        }

        private string go_to_base_end_time;
        public string Go_to_base_end_time
        {
            get => go_to_base_end_time;
            set
            {
                go_to_base_end_time = value;
                On_property_changed("Go_to_base_end_time");
            }
        }

        /// <summary>
        /// Image path for the end of the whole operation, separate from every section's own end
        /// image.
        /// </summary>
        private string end_operation_image_path;
        public string End_operation_image_path
        {
            get => end_operation_image_path;
            set
            {
                end_operation_image_path = value;
                On_property_changed("End_operation_image_path");
            }
        }

        private string go_to_base_stop_reason;
        public string Go_to_base_stop_reason
        {
            get => go_to_base_stop_reason;
            set
            {
                go_to_base_stop_reason = value;
                On_property_changed("Go_to_base_stop_reason");
            }
        }
    }
}
