// Stand-in for the robot's side of the connection check: it echoes the check's sequence number,
// unless it is made to hang (Hung), as a robot whose firmware stopped answering.
using System.Collections.Generic;

namespace RobotStandIn
{
    public partial class Robot_state
    {
        /// <summary> True while the robot answers nothing on its link (its link stays open). </summary>
        public bool Hung { get; set; }

        private IEnumerable<byte[]> Answer_check_connection(byte[] payload, Link_streams streams)
        {
            return Hung ? null : Reply("Check_connection", name => payload.Length > 0 ? payload[0] : 0);
        }
    }
}
