// Stands in for the robot (a device): starts the robot stand-in from the command line.
//   dotnet run --project stubs/RobotStandIn -- --model RS --tcp 5050 [--serial /path/of/pty] [--serial-number RS00001234]
using System;
using System.Threading;
using static Server.GlobalVariables;

namespace RobotStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            RobotType model = RobotType.RS;
            int tcp_port = 5050;
            string serial_path = null, serial_number = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--model": model = (RobotType)Enum.Parse(typeof(RobotType), args[i + 1]); break;
                    case "--tcp": tcp_port = int.Parse(args[i + 1]); break;
                    case "--serial": serial_path = args[i + 1]; break;
                    case "--serial-number": serial_number = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            using (var robot = new Robot_stand_in(new Robot_state(model, serial_number)))
            {
                robot.Start_tcp(tcp_port);
                if (serial_path != null)
                    robot.Start_serial(serial_path);
                Console.WriteLine($"Robot {model} {robot.State.Robot_serial_number} on 127.0.0.1:{robot.Tcp_port}" + (serial_path != null ? " and " + serial_path : ""));
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
