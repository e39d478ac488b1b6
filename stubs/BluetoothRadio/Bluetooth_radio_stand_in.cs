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

        public List<string> Scan()
        {
            return new List<string> { device_name };
        }

        public Stream Connect(string name)
        {
            if (name != device_name)
                return null;
            var client = new TcpClient { NoDelay = true };
            client.Connect(tcp_host, tcp_port);
            return client.GetStream();
        }
    }
}
