/*
 * Each test starts XSignService on a new free port at /sign and connects a client that queues
 * every incoming message into replies. The tests send JSON sign requests built from a one-page PDF
 * and check the replies. Dispose closes the client before stopping the server.
 */
using System;
using System.Collections.Concurrent;
using AYYESignSDK;
using iTextSharp.Prinera.Common;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

// XSignService: its start serves SignWS, which signs a PDF with the UKey over a WebSocket.
[Collection("env")]
public class XSignServiceTests : IDisposable
{
    private readonly WebSocketServer server;
    private readonly WebSocket client;
    private readonly BlockingCollection<string> replies = new BlockingCollection<string>();

    /// <summary>
    /// env is not read here, but taking it makes xUnit start the shared server and token first.
    /// </summary>
    public XSignServiceTests(TestEnv env)
    {
        int port = TestEnv.FreePort();
        server = XSignService.Program.Start("ws://127.0.0.1:" + port, "/sign");
        client = new WebSocket("ws://127.0.0.1:" + port + "/sign");
        client.OnMessage += (s, e) => replies.Add(e.Data);
        client.Connect();
    }

    private string Send(string message)
    {
        client.Send(message);
        string reply;
        // Waits up to 30 seconds for the next reply, and on timeout returns null, which makes
        // JObject.Parse in the tests throw.
        return replies.TryTake(out reply, TimeSpan.FromSeconds(30)) ? reply : null;
    }

    private static string Request(string pin)
    {
        // Page 1 and x 50, y 60 are the values SignsWithTheUKey checks against SignPage, Rect[0]
        // and Rect[1].
        return new JObject { { "pdf", Convert.ToBase64String(TestEnv.MinimalPdf()) }, { "pin", pin }, { "page", 1 }, { "x", 50 }, { "y", 60 } }.ToString();
    }

    [Fact]
    public void SignsWithTheUKey()
    {
        JObject reply = JObject.Parse(Send(Request(TestEnv.KeyPin)));
        Assert.Equal(0, (int)reply["code"]);
        VerifyPDFResult result = new AYYESignSDKAPI().VerifyPDF(new MemoryTributary(Convert.FromBase64String((string)reply["pdf"])));
        PDFSignetInfo info = Assert.Single(result.PDFSignetInfos);
        Assert.True(info.isVerify);
        Assert.Equal(1, info.SignPage);
        // The third argument is a precision of 0 decimal places, so small rounding in the
        // rectangle still passes.
        Assert.Equal(50, info.Rect[0], 0);
        Assert.Equal(60, info.Rect[1], 0);
        Assert.Contains("CN=Test Seal", info.SubjectDN);
    }

    [Fact]
    public void WrongPinGetsAnErrorAndBadJsonNoReply()
    {
        JObject reply = JObject.Parse(Send(Request("000000")));
        Assert.NotEqual(0, (int)reply["code"]);
        Assert.Null((string)reply["pdf"]);
        // A request that was read but fails in signing (its pdf is not base64) still gets an error.
        JObject request = JObject.Parse(Request(TestEnv.KeyPin));
        request["pdf"] = "not base64";
        reply = JObject.Parse(Send(request.ToString()));
        Assert.NotEqual(0, (int)reply["code"]);
        Assert.Null((string)reply["pdf"]);
        string none;
        client.Send("not json");
        // Unparseable JSON must produce no message at all, so the test passes only when the
        // 2-second wait finds the queue empty.
        Assert.False(replies.TryTake(out none, TimeSpan.FromSeconds(2)));
    }

    public void Dispose()
    {
        client.Close();
        server.Stop();
    }
}
