// Stand-in for the Plugin.Geolocator package (not served here). This machine has no GPS: the
// position is the one in the environment variable SELLANIA_GPS ("latitude,longitude", invariant
// culture, e.g. "45.50,-73.57"); without it no position is available.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    internal sealed class GeolocatorImplementation : IGeolocator
    {
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var setting = Environment.GetEnvironmentVariable("SELLANIA_GPS");
            var parts = setting?.Split(',');
            if (parts?.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return Task.FromResult(new Position(latitude, longitude));
            return Task.FromException<Position>(new GeolocationException("Position unavailable: no location provider (set SELLANIA_GPS=\"latitude,longitude\")."));
        }
    }
}
