// Stand-in for the phone's platform: the services Xamarin.Forms asks the platform for, and the
// device services the app asks DependencyService for. No Xamarin.Forms platform runs here.
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ixtaTro.DependecyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost;

sealed class PlatformServices : IPlatformServices
{
    readonly PhoneContext context;

    public PlatformServices(PhoneContext context) => this.context = context;

    public bool IsInvokeRequired => !context.IsMainThread;
    public string RuntimePlatform => Device.Android;
    /// <summary>
    /// Always Light in this stub, whereas a real Android platform reports the phone's system theme.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => context.Post(_ => action(), null);

    public Ticker CreateTicker() => new StillTicker();

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    public string GetHash(string input) => GetMD5Hash(input);

    public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium => 16,
        NamedSize.Large => 20, NamedSize.Subtitle => 18, NamedSize.Title => 22, NamedSize.Header => 24, _ => 14
    };

    public Color GetNamedColor(string name) => Color.Default;

    // Nothing is drawn, so no image is ever fetched.
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

    public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

    public void OpenUriAction(Uri uri) => Console.Out.WriteLine("** the phone opens " + uri);

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => context.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
    }

    /// <summary>
    /// Does nothing in this stub, whereas a real platform closes the app.
    /// </summary>
    public void QuitApplication() { }

    /// <summary>
    /// Every view measures 100 by 20 here, whatever the view or its constraints, whereas a real
    /// platform measures the native control.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new(new Size(100, 20));

    // Nothing is drawn, so animations have no frames to wait for.
    sealed class StillTicker : Ticker
    {
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }
}

/// <summary>The app's own storage (Xamarin.Forms keeps its image cache there), in a temporary folder.</summary>
sealed class AppStore : IIsolatedStorageFile
{
    static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PhoneHost")).FullName;

    static string Full(string path) => Path.Combine(root, path);

    public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
    public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
    public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
    public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
        OpenFileAsync(path, mode, access, FileShare.Read);

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
        Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
}

sealed class PhoneInfo : Xamarin.Forms.Internals.DeviceInfo
{
    public override Size PixelScreenSize => new(1080, 1920);
    public override Size ScaledScreenSize => new(360, 640);
    public override double ScalingFactor => 3;
}

public sealed class SystemResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
}

/// <summary>Connected while any network interface is up; the loopback counts.</summary>
public sealed class NetworkConnection : INetworkConnection
{
    public bool IsConnected { get; private set; }

    public void CheckNetworkConnection() =>
        IsConnected = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            n.OperationalStatus == OperationalStatus.Up ||
            (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Unknown));
}

/// <summary>The stand-in camera has autofocus.</summary>
public sealed class AutoFocus : IAutoFocus
{
    public bool hasAutoFocus { get; private set; }

    public void checkAutoFocus() => hasAutoFocus = true;
}
