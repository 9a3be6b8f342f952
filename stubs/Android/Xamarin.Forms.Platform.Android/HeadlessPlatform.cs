// Stand-in for Xamarin.Forms.Platform.Android's platform services, device info, ticker and system
// resources: a headless platform with no renderer and no drawing. Its main thread is the main
// Looper's: BeginInvokeOnMainThread posts to it, StartTimer and the animation ticker schedule on it.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Looper _looper;

        public HeadlessPlatformServices(Looper looper)
        {
            _looper = looper;
        }

        public bool IsInvokeRequired => !_looper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _looper.Post(action);

        /// <summary>Calls back on the main thread after each interval for as long as it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                    _looper.PostDelayed(Tick, interval);
            }

            _looper.PostDelayed(Tick, interval);
        }

        public Ticker CreateTicker() => new LooperTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>Android's text sizes in dp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// No renderer measures the view: a view with text gets a rough size from its text and
        /// font size (one line, a character half the font size wide), any other view none.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = view.GetType().GetProperty("Text")?.GetValue(view) as string ?? "";
            var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) as double? ?? GetNamedSize(NamedSize.Default, view.GetType(), false);
            if (text.Length == 0)
                return new SizeRequest(Size.Zero);
            return new SizeRequest(new Size(Math.Min(text.Length * fontSize / 2, widthConstraint), Math.Min(fontSize * 1.3, heightConstraint)));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        /// <summary>The app's isolated storage (where Forms caches downloaded images): its data folder.</summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new DataFolderStorage(global::Android.App.Application.Context.FilesDir.AbsolutePath);

        /// <summary>Device.OpenUri: this host has no browser or other app to open the link in.</summary>
        public void OpenUriAction(Uri uri)
        {
        }

        /// <summary>Ends the main loop, as the app's process would end.</summary>
        public void QuitApplication() => _looper.Quit();

        /// <summary>Sends the animation signals about 60 times a second while enabled.</summary>
        sealed class LooperTicker : Ticker
        {
            readonly HeadlessPlatformServices _services;
            object _run;

            public LooperTicker(HeadlessPlatformServices services)
            {
                _services = services;
            }

            protected override void EnableTimer()
            {
                var run = _run = new object();
                _services.StartTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (run != _run)
                        return false;
                    SendSignals();
                    return true;
                });
            }

            protected override void DisableTimer() => _run = null;
        }
    }

    /// <summary>Isolated storage as files and folders under one folder.</summary>
    sealed class DataFolderStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public DataFolderStorage(string root)
        {
            _root = root;
        }

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>A phone screen: 1080 x 1920 pixels at three pixels a dp, in portrait.</summary>
    class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's own resources: none on this host.</summary>
    class HeadlessSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
