using System.Collections.Generic;
using System.IO;

namespace Server.Networks
{
    /// <summary>
    /// The Bluetooth (BLE) radio: a device of the machine that finds robots and connects to one.
    /// The program sets the radio it has; without one no robot is found over BLE.
    /// </summary>
    public static class Bluetooth
    {
        public interface IBluetooth_radio
        {
            /// <summary>
            /// The names of the robots in range.
            /// </summary>
            List<string> Scan();

            /// <summary>
            /// A stream to the named robot; null when it does not answer.
            /// </summary>
            Stream Connect(string device_name);
        }

        public static IBluetooth_radio Radio { get; set; }
    }

    /// <summary>
    /// The robot over BLE, through the Bluetooth radio.
    /// </summary>
    public class BLE : Robot_link
    {
        private Stream stream;

        public override List<string> Get_ports()
        {
            return Bluetooth.Radio?.Scan() ?? new List<string>();
        }

        public override Stream Open(string port)
        {
            Close();
            stream = Bluetooth.Radio?.Connect(port);
            return stream;
        }

        public override void Close()
        {
            stream?.Dispose();
            stream = null;
        }
    }
}
