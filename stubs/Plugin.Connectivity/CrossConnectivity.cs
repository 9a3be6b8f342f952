// Stand-in for the Plugin.Connectivity package (not served here): reachability is checked with a
// real TCP connection from this machine.
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public interface IConnectivity
    {
        /// <summary>
        /// Whether a TCP connection to host:port opens within msTimeout milliseconds. host is a
        /// host name or address, or a URL whose host is taken.
        /// </summary>
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }

    internal sealed class ConnectivityImplementation : IConnectivity
    {
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host))
                throw new ArgumentNullException(nameof(host));
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                host = uri.Host;
            try
            {
                using (var timeout = new CancellationTokenSource(msTimeout))
                using (var client = new TcpClient())
                {
                    await client.ConnectAsync(host, port, timeout.Token);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
