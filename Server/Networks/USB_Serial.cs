using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace Server.Networks
{
    /// <summary>
    /// The robot on a serial port (USB cable): a port name such as COM3, or a device path.
    /// </summary>
    public class USB_Serial : Robot_link
    {
        public const int BAUD_RATE = 115200;

        private SerialPort serial_port;

        public override List<string> Get_ports()
        {
            return SerialPort.GetPortNames().OrderBy(name => name).ToList();
        }

        public override Stream Open(string port)
        {
            Close();
            try
            {
                serial_port = new SerialPort(port, BAUD_RATE, Parity.None, 8, StopBits.One);
                serial_port.Open();
                return serial_port.BaseStream;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is InvalidOperationException)
            {
                Manager.Catch_exception(exception, "USB_Serial.Open", 0, port);
                Close();
                return null;
            }
        }

        public override void Close()
        {
            try
            {
                serial_port?.Close();
            }
            catch (IOException)
            {
                // A port that went away is closed already.
            }
            serial_port = null;
        }
    }
}
