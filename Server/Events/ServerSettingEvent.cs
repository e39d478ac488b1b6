using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// The link settings changed or were asked for: the link type, and the ports (or BLE devices) on it.
    /// </summary>
    public class ServerSettingEvent : BaseEventArgs
    {
        public ConnectionType? Connection_type { get; set; }
        public List<string> Server_com_ports { get; set; }
        public List<string> Ble_devices { get; set; }
    }
}
