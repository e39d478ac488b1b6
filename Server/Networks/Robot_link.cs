using System.Collections.Generic;
using System.IO;

namespace Server.Networks
{
    /// <summary>
    /// A link to the robot: opens a port as a stream that RobotAPI reads and writes.
    /// </summary>
    public abstract class Robot_link
    {
        /// <summary>
        /// The ports where a robot may be found on this link.
        /// </summary>
        public abstract List<string> Get_ports();

        /// <summary>
        /// Opens the port; null when it cannot be opened.
        /// </summary>
        public abstract Stream Open(string port);

        public abstract void Close();
    }
}
