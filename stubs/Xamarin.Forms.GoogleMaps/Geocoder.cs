// Stand-in for Xamarin.Forms.GoogleMaps' Geocoder: reverse geocoding through the platform's
// geocoder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class Geocoder
    {
        /// <summary>
        /// The platform's reverse geocoder; the platform part sets it when it starts. While it is
        /// not set there is no geocoder, and no address is found for any position.
        /// </summary>
        public static Func<Position, Task<IEnumerable<string>>> GetAddressesForPositionFuncAsync { get; set; }

        /// <summary>The addresses known for the position, best first, each possibly over several lines.</summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var geocode = GetAddressesForPositionFuncAsync;
            return geocode == null ? Task.FromResult(Enumerable.Empty<string>()) : geocode(position);
        }
    }
}
