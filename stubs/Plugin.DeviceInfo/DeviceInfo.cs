// Stand-in for the DeviceInfo plugin (namespace Plugin.DeviceInfo): the app's version, from its
// manifest, and the device's network, answered from this machine.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reactive.Linq;
using System.Xml.Linq;

namespace Plugin.DeviceInfo
{
    public enum NetworkType
    {
        NotSet,
        None,
        Wired,
        Wifi,
        Mobile
    }

    public interface IApp
    {
        /// <summary>The version name shown to the user, e.g. "1.2.3".</summary>
        string Version { get; }

        /// <summary>The build number (Android's version code): an integer, as text.</summary>
        string ShortVersion { get; }

        IObservable<CultureInfo> WhenCultureChanged();
    }

    public interface INetwork
    {
        NetworkType InternetNetworkType { get; }

        bool IsConnected();

        /// <summary>Emits the new network type each time the machine's network availability changes.</summary>
        IObservable<NetworkType> WhenNetworkTypeChanged();
    }

    public static class CrossDevice
    {
        public static IApp App { get; } = new DeviceApp();

        public static INetwork Network { get; } = new DeviceNetwork();
    }

    /// <summary>
    /// The app package's version, as Android's package manager reads it from the app's manifest:
    /// AndroidManifest.xml beside the program, where the app's build puts it.
    /// </summary>
    class DeviceApp : IApp
    {
        static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        readonly Lazy<XElement> _manifest = new Lazy<XElement>(() => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root);

        public string Version => (string)_manifest.Value.Attribute(Android + "versionName");

        public string ShortVersion => (string)_manifest.Value.Attribute(Android + "versionCode");

        /// <summary>This host never changes the device language while the app runs.</summary>
        public IObservable<CultureInfo> WhenCultureChanged() => Observable.Never<CultureInfo>();
    }

    /// <summary>
    /// An operational interface means a connection. Loopback counts too, as the servers the app
    /// talks to may run on this machine (the server stand-in).
    /// </summary>
    class DeviceNetwork : INetwork
    {
        public NetworkType InternetNetworkType
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up || x.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    .ToList();
                if (up.Any(x => x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                    return NetworkType.Wifi;
                return up.Count > 0 ? NetworkType.Wired : NetworkType.None;
            }
        }

        public bool IsConnected() => InternetNetworkType != NetworkType.None;

        public IObservable<NetworkType> WhenNetworkTypeChanged() =>
            Observable.FromEventPattern<NetworkAvailabilityChangedEventHandler, NetworkAvailabilityEventArgs>(
                    h => NetworkChange.NetworkAvailabilityChanged += h,
                    h => NetworkChange.NetworkAvailabilityChanged -= h)
                .Select(_ => InternetNetworkType);
    }
}
