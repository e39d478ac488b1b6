// Stands in for the company's remote server: starts RemoteServer on 127.0.0.1 until Ctrl+C.
// Usage: RemoteServerStandIn [--port 5080] [--data <data folder>] [--received <folder for received files>]
namespace RemoteServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Option(string name, string default_value)
            {
                int index = Array.IndexOf(args, name);
                return index >= 0 && index + 1 < args.Length ? args[index + 1] : default_value;
            }
            string data_folder = Option("--data", Path.Combine(AppContext.BaseDirectory, "RemoteServerData"));
            string received_folder = Option("--received", Path.Combine(Directory.GetCurrentDirectory(), "Received"));
            var server = new RemoteServer(data_folder, received_folder);
            int port = server.Start(int.Parse(Option("--port", "5080")));
            Console.WriteLine("Remote server stand-in on http://127.0.0.1:" + port + "/ (data " + data_folder + ", received files in " + received_folder + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
        }
    }
}
