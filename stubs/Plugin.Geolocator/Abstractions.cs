// Stand-in for the Plugin.Geolocator package's abstractions (not served here): the geolocator
// contract, a position, and the error raised when no position can be had.
using System;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        /// <summary>The current position; fails with GeolocationException when none is available.</summary>
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }
}
