// Stands in for the e-seal server: starts it on http://127.0.0.1:PORT/ (port from the first argument, default 8090).
using System;
using System.Threading;

namespace ESealServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            Server server = Server.Start(port, null);
            Console.WriteLine("ESealServer listening on " + server.Url + " (Enter or kill to stop)");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
        }
    }
}
