using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = ESealServer.Server.Start(port, null);
        ServerUrl = Server.Url;

        // Mono keeps the configuration it loaded and ignores RefreshSection, so ServerUrl is changed in that loaded configuration.
        object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
        config.AppSettings.Settings["ServerUrl"].Value = ServerUrl;

        UKeyDir = Path.Combine(Path.GetTempPath(), "ukey-" + Guid.NewGuid().ToString("N"));
        SoftToken.Create(UKeyDir, KeySerial, KeyPin, "CN=Test Seal, O=Test Corp");
        Environment.SetEnvironmentVariable("UKEY_DIR", UKeyDir);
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

[CollectionDefinition("env")]
public class TestEnvCollection : ICollectionFixture<TestEnv>
{
}
