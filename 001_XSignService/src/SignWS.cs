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
                Log.Debug("WS In    {0}", e.Data);
                // A new handler per message, so no state carries between requests.
                SignApi api = new SignApi();
                string data = api.Handle(e.Data);
                Log.Debug("WS Out   {0}", data);
                this.Send(data);
            }
            catch (Exception ex)
            {
                // On failure only the message is logged, and the caller gets no reply.
                Log.Error(ex.Message);
            }
        }
    }
}
