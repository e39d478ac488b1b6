/*
 * A plain data model with no logic of its own: the history answer is filled into it as one
 * HistoryPatametersType per operation, plus two lookup lists of id and text pairs. Every list and
 * string property starts non-null, so an answer that omits one leaves an empty list or empty text
 * instead of null. The nested types hold only properties, and readers decide what their numbers
 * and texts mean.
 */
using System;
using System.Collections.Generic;

namespace Server.Data_History
{
    /// <summary>
    /// A robot's operation history as the remote server's history service sends it: one record per
    /// operation (charge, depart, mow, go to base) and the reason tables the records refer to.
    /// </summary>
    public class DataHistoryAPI
    {
        #region Answer

        /// <summary> The history service did not answer in time (or could not be reached). </summary>
        public bool Timeout_expired { get; set; }
        /// <summary> The service holds records for the robot; History_parameters is then not empty. </summary>
        public bool Robot_data_exist { get; set; }
        /// <summary>
        /// Holds the enum's zero value when the answer does not set it.
        /// </summary>
        public GlobalVariables.RobotType Robot_type { get; set; }
        /// <summary>
        /// Starts empty, so a reader can iterate it even when no records were filled in.
        /// </summary>
        public List<HistoryPatametersType> History_parameters { get; set; } = new List<HistoryPatametersType>();
        /// <summary>
        /// A plain list of id and text pairs; nothing here keeps the ids unique or sorted, so a
        /// lookup by Reason_id must handle duplicates or a missing id.
        /// </summary>
        public List<HistoryDataDepartureDisableReasonsType> Departure_disable_reasons { get; set; } = new List<HistoryDataDepartureDisableReasonsType>();
        /// <summary>
        /// Same shape and rules as Departure_disable_reasons, but a separate table with its own
        /// ids.
        /// </summary>
        public List<HistoryDataNearWireEndReasonsType> Near_wire_end_reasons { get; set; } = new List<HistoryDataNearWireEndReasonsType>();

        #endregion

        #region Types

        /// <summary>
        /// Why the robot did not leave its base.
        /// </summary>
        public class HistoryDataDepartureDisableReasonsType
        {
            /// <summary>
            /// Identifies the reason within Departure_disable_reasons; the type does not check it
            /// against anything.
            /// </summary>
            public int Reason_id { get; set; }
            public string Reason { get; set; } = "";
        }

        /// <summary>
        /// Why the robot stopped following the wire near its end.
        /// </summary>
        public class HistoryDataNearWireEndReasonsType
        {
            /// <summary>
            /// Identifies the reason within Near_wire_end_reasons; the same number can mean
            /// something else in the departure table.
            /// </summary>
            public int Reason_id { get; set; }
            public string Reason { get; set; } = "";
        }

        /// <summary>
        /// One operation. Times of day and durations are "HH:mm" texts, the System_view_ readings are
        /// numbers as text (empty when not measured).
        /// </summary>
        public class HistoryPatametersType
        {
            public int Sort_id { get; set; }
            public int Operation_id { get; set; }
            public int Alert_id { get; set; }
            public int Operation_mode_id { get; set; }
            public int Charge_time_sort_id { get; set; }
            public int Continue_stage { get; set; }
            public int Operation_stop_reason_id { get; set; }
            public int Edge_mow_time { get; set; }
            public int Active_zone_id { get; set; }
            public int Near_wire_following_distance { get; set; }
            public int Searching_base_laps { get; set; }
            /// <summary>
            /// These are doubles, unlike the text readings below, so they have no empty form for
            /// not measured: an absent value reads as 0.
            /// </summary>
            public double Charge_stage1_capacity_start { get; set; }
            public double Charge_stage2_capacity_start { get; set; }
            public double Mowing_duration_without_conditions { get; set; }
            public double Average_operation_current { get; set; }
            /// <summary>
            /// DateTime fields have no not-set value of their own: one missing from the answer
            /// stays DateTime.MinValue, which readers must tell apart from a real time.
            /// </summary>
            public DateTime Operation_start_date_date_time { get; set; }
            public DateTime Charge_stage1_start_time_date_time { get; set; }
            public DateTime Charge_ready_for_operation_date_time { get; set; }
            public DateTime Operation_start_time_date_time { get; set; }
            public DateTime Mow_stop_time { get; set; }
            public DateTime Go_to_base_start_time_date_time { get; set; }
            public DateTime Operation_stop_time { get; set; }
            /// <summary>
            /// Text fields start empty so a missing field does not become null; an explicit null in
            /// the answer still sets them to null, since Json.NET includes nulls by default.
            /// </summary>
            public string Operation_id_number { get; set; } = "";
            public string Alert_image_path { get; set; } = "";
            public string Stop_cause { get; set; } = "";
            public string Operation_start_from_base { get; set; } = "";
            public string Operation_start_automatic { get; set; } = "";
            public string Charging_duration_without_conditions { get; set; } = "";
            public string Charging_current { get; set; } = "";
            public string Operation_timeline_stop_time { get; set; } = "";
            public string Stop_information_stop_reason { get; set; } = "";
            public string Base_depart_disable_short_reason { get; set; } = "";
            /// <summary>
            /// Time-of-day text in the HH:mm form next to Operation_start_time_date_time; the two
            /// are separate properties and nothing here keeps them in step.
            /// </summary>
            public string Operation_start_time { get; set; } = "";
            public string Go_to_base_start_time { get; set; } = "";
            public string Go_to_base_reason { get; set; } = "";
            public string Settings_zones_islands_main { get; set; } = "";
            /// <summary>
            /// Duration texts must be parsed before any arithmetic, e.g. "01:30" is one hour thirty
            /// minutes, 90 minutes in all.
            /// </summary>
            public string Go_to_base_duration { get; set; } = "";
            public string Mowing_duration { get; set; } = "";
            public string Charging_duration { get; set; } = "";
            public string Stop_information_temporary_stop_duration { get; set; } = "";
            public string Operation_timeline_searching_base_duration_on_wire { get; set; } = "";
            public string Operation_timeline_searching_base_duration_to_wire { get; set; } = "";
            /// <summary>
            /// The System_view_ readings stay text so that an empty string can mean not measured; a
            /// reader must keep "" apart from "0" when parsing them.
            /// </summary>
            public string System_view_temperature_charging { get; set; } = "";
            public string System_view_temperature_battery { get; set; } = "";
            public string System_view_temperature_mowing_left { get; set; } = "";
            public string System_view_temperature_mowing_right { get; set; } = "";
            public string System_view_drive_over_current_event_total { get; set; } = "";
            public string System_view_drive_over_current_event_left { get; set; } = "";
            public string System_view_drive_over_current_event_right { get; set; } = "";
            public string System_view_drive_over_heat_event { get; set; } = "";
            public string System_view_mowing_over_current_event_total { get; set; } = "";
            public string System_view_mowing_over_current_event_left { get; set; } = "";
            public string System_view_mowing_over_current_event_right { get; set; } = "";
            public string System_view_mowing_over_heat_event_total { get; set; } = "";
            public string System_view_mowing_over_heat_event_left { get; set; } = "";
            public string System_view_mowing_over_heat_event_right { get; set; } = "";
            public string System_view_front_wheel_drop_off_event_count { get; set; } = "";
            public string System_view_front_wheel_slippage_event_count { get; set; } = "";
            public string System_view_bumper_front_event_count { get; set; } = "";
            public string System_view_mowing_mow_current_left { get; set; } = "";
            public string System_view_mowing_mow_current_right { get; set; } = "";
            public string System_view_mowing_speed_left { get; set; } = "";
            public string System_view_mowing_speed_right { get; set; } = "";
            public string System_view_drive_current_left { get; set; } = "";
            public string System_view_drive_current_right { get; set; } = "";
            public string System_view_tilt_abs_angle_vertical { get; set; } = "";
            public string System_view_tilt_abs_angle_horizontal { get; set; } = "";
        }

        #endregion
    }
}
