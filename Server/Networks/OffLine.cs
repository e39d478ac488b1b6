using System.Collections.Generic;
using System.IO;

namespace Server.Networks
{
    /// <summary>
    /// No live link: the program works without a robot.
    /// </summary>
    public class OffLine : Robot_link
    {
        public override List<string> Get_ports()
        {
            return new List<string>();
        }

        public override Stream Open(string port)
        {
            return null;
        }

        public override void Close()
        {
        }
    }
}
