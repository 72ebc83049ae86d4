using Serilog;
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace XSignService
{
    /// <summary>
    /// Sign Web Socket
    /// </summary>
    public class SignWS : WebSocketBehavior
    {
        protected override void OnMessage(MessageEventArgs e)
        {
            try
            {
                Serilog.Log.Debug("WS In    {0}", e.Data);
                // A new handler per message, so no state carries between requests.
                SignApi api = new SignApi();
                string data = api.Handle(e.Data);
                Serilog.Log.Debug("WS Out   {0}", data);
                this.Send(data);
            }
            catch (Exception ex)
            {
                // A request that cannot be read is logged with its stack, and the caller gets no reply.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
