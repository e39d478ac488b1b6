// Stands in for the Bluetooth (BLE) radio of the machine: finds the robot stand-in and connects to it over TCP.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Server.Networks;

namespace BluetoothRadio
{
    public class Bluetooth_radio_stand_in : Bluetooth.IBluetooth_radio
    {
        private readonly string device_name;
        private readonly string tcp_host;
        private readonly int tcp_port;

        public Bluetooth_radio_stand_in(string device_name, string tcp_host, int tcp_port)
        {
            this.device_name = device_name;
            this.tcp_host = tcp_host;
            this.tcp_port = tcp_port;
        }

        /// <summary>
        /// The robot is in range while its stand-in takes a connection.
        /// </summary>
        public List<string> Scan()
        {
            var devices = new List<string>();
            using (Stream stream = Connect(device_name))
                if (stream != null)
                    devices.Add(device_name);
            return devices;
        }

        public Stream Connect(string name)
        {
            if (name != device_name)
                return null;
            var client = new TcpClient { NoDelay = true };
            try
            {
                client.Connect(tcp_host, tcp_port);
                return client.GetStream();
            }
            catch (SocketException)
            {
                client.Dispose();
                return null;
            }
        }
    }
}
