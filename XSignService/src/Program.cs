using Serilog;
using System.Configuration;
using System.Threading;
using WebSocketSharp.Server;

namespace XSignService
{
    public class Program
    {
        /// <summary>
        /// Starts the WebSocket server on url and serves SignWS at path.
        /// </summary>
        public static WebSocketServer Start(string url, string path)
        {
            WebSocketServer server = new WebSocketServer(url);
            server.AddWebSocketService<SignWS>(path);
            server.Start();
            Log.Information("XSignService listening on {0}{1}", url, path);
            return server;
        }

        public static void Main(string[] args)
        {
            // Set before Start, whose startup message would otherwise go to Serilog's default
            // logger, which discards everything.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Console().CreateLogger();
            Start(ConfigurationManager.AppSettings["Url"], ConfigurationManager.AppSettings["Path"]);
            // Keeps the process alive while the server runs, because nothing here ever stops it.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
