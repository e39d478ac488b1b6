using System.Collections.Generic;

namespace Server.Events
{
    /// <summary>
    /// The calibrations the robot holds: indication id to passed (true) or failed (false).
    /// </summary>
    public class CalibrationStateEvent : BaseEventArgs
    {
        public Dictionary<int, bool> Calibrations_state { get; set; } = new Dictionary<int, bool>();
    }
}
