namespace Server.Data_History
{
    /// <summary>
    /// How an operation (charge, depart, mow, go to base) went. The modes up to No_start always show
    /// their charging stage.
    /// </summary>
    public enum OperationMode
    {
        Full_operation = 0,
        No_start = 1,
        Base_to_lawn_start = 2,
        Manual_stop = 3,
        Alarms_or_warnings = 4,
    }

    /// <summary>
    /// The last stage an operation reached; below Operation_start the robot never left the base.
    /// </summary>
    public enum ContinueStage
    {
        Charging = 0,
        Departure = 1,
        Operation_start = 2,
        Go_to_base = 3,
        Operation_end = 4,
    }

    public enum OperationStopReason
    {
        None = 0,
        Manual_stop = 1,
        Rain = 2,
        Low_battery = 3,
        Alarm = 4,
    }

    /// <summary>
    /// The verdict on an operation. The four kinds are numbered one after the other.
    /// </summary>
    public enum DataHistoryAlertsType
    {
        none = 0,
        good_operation = 1,
        follow_up_operation = 2,
        analysis_operation = 3,
        pause_operation = 4,
    }
}
