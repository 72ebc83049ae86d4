/*
 * Sets up what every test shares: the constructor starts the e-seal server on a port from
 * FreePort, writes its URL into the already-loaded appSettings, creates a soft token in a fresh
 * temp folder and exports that folder as UKEY_DIR. Dispose stops the server and deletes the
 * folder. MinimalPdf supplies signing input.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UKey;
using Xunit;

// Shared by every test: the e-seal server stand-in on a free 127.0.0.1 port (appSettings ServerUrl points at it)
// and a UKey soft token in a temp folder (UKEY_DIR).
public class TestEnv : IDisposable
{
    public const string AdminPhone = "13800000000";
    public const string ClientId = "EEB12A5B-4FD4-4B63-8C77-0FF701EAB66F";
    public const string KeySerial = "UK0001";
    public const string KeyPin = "123456";

    public TestEnv()
    {
        Server = ESealServer.Server.Start(FreePort(), null);
        ServerUrl = Server.Url;

        // Mono keeps the configuration it loaded and ignores RefreshSection, so ServerUrl is changed in that loaded configuration.
        object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
        // The appSettings must already hold a ServerUrl key, since the indexer gives null for a
        // missing key and this line would then throw.
        config.AppSettings.Settings["ServerUrl"].Value = ServerUrl;

        UKeyDir = Path.Combine(Path.GetTempPath(), "ukey-" + Guid.NewGuid().ToString("N"));
        SoftToken.Create(UKeyDir, KeySerial, KeyPin, "CN=Test Seal, O=Test Corp");
        Environment.SetEnvironmentVariable("UKEY_DIR", UKeyDir);
    }

    public static int FreePort()
    {
        // Port 0 makes the OS pick a free loopback port, and stopping the probe at once leaves
        // that port for the caller to bind.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // A PDF of 300 x 300 pages whose content draws a square, written with its cross-reference table.
    public static byte[] MinimalPdf(int pages = 1)
    {
        string content = "0 0 1 rg 10 10 50 50 re f";
        // Object n sits at list index n-1: the catalog is 1, the page tree is 2, and page i is
        // 3+2i with its content at 4+2i, so with two pages Kids is [3 0 R 5 0 R].
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(i => 3 + 2 * i + " 0 R")) + "] /Count " + pages + " >>"
        };
        for (int i = 0; i < pages; i++)
        {
            objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] /Contents " + (4 + 2 * i) + " 0 R >>");
            objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
        }
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Count; i++)
        {
            // The builder's length equals the byte offset, because each character is one ASCII
            // byte.
            offsets.Add(pdf.Length);
            pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
        // Each entry is exactly 20 bytes: a 10-digit offset, then " 00000 n " and a newline. The
        // earlier Size of objects+1 counts the free entry for object 0, so one page gives Size 5.
        offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
        pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    public ESealServer.Server Server { get; }

    public string ServerUrl { get; }

    public string UKeyDir { get; }

    public void Dispose()
    {
        Server.Stop();
        Directory.Delete(UKeyDir, true);
    }
}

/// <summary>
/// xUnit builds one TestEnv for the "env" collection, passes it to each class marked
/// [Collection("env")] and disposes it after they all finish.
/// </summary>
[CollectionDefinition("env")]
public class TestEnvCollection : ICollectionFixture<TestEnv>
{
}
