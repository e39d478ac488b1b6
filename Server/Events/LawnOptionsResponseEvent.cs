using System.Data;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The robot's mowing program: the standard layout (from its EEPROM), the per-day layout and
    /// a table of the per-day program; a part the robot did not answer is null.
    /// </summary>
    public class LawnOptionsResponseEvent : BaseEventArgs
    {
        public DataTable Lawn_options_table { get; set; }
        public LawnOptionsInfo Lawn_options_info { get; set; }
        public LawnOptionsAlternativeInfo Lawn_options_alternative_info { get; set; }
    }
}
