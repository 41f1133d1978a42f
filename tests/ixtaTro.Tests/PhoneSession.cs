using System.Net;
using System.Net.Sockets;
using OpacServer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ixtaTro.Tests;

/// <summary>
/// Each test gets a fresh OPAC stand-in on a free port and its own local data folder, and drives
/// App through the stand-in phone as a user does: commands in, screens out.
/// </summary>
public abstract class PhoneSession : IDisposable
{
    protected readonly Server Opac;
    protected readonly string DataFolder = Directory.CreateTempSubdirectory("ixtaTro-tests").FullName;

    protected PhoneSession()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Opac = Server.Start(port);
        Environment.SetEnvironmentVariable("OPAC_URL", Opac.OpacUrl);
        Environment.SetEnvironmentVariable("RSS_URL", Opac.RssUrl);
        Environment.SetEnvironmentVariable("MONO_LIBRARY", null);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
    }

    /// <summary>Starts the app, types the lines in and gives back all that the phone showed.</summary>
    protected static string Phone(params string[] lines)
    {
        var screen = new StringWriter();
        PhoneHost.Phone.Run(new StringReader(string.Join("\n", lines) + "\n"), screen);
        Xunit.Assert.DoesNotContain("\n!! ", screen.ToString());
        return screen.ToString();
    }

    /// <summary>The last screen the phone showed.</summary>
    protected static string Last(string output) => output[output.LastIndexOf("\n== ", StringComparison.Ordinal)..];

    /// <summary>The lines to log in from the home page with a pickup library (multi-library mode).</summary>
    protected static string[] Login(string user, string password, int library = 1) =>
        new[] { "tap 2", "type 2 " + user, "type 4 " + password, "pick 6 " + library, "tap 7", "1" };

    public void Dispose()
    {
        Opac.Dispose();
        Directory.Delete(DataFolder, true);
    }
}
