// Stand-in for Xamarin.Forms.GoogleMaps' Android part (assembly Xamarin.Forms.GoogleMaps.Android):
// Init, called from the activity after Forms.Init, gives the maps their platform geocoder. There
// is no map to draw here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Android;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) => GeocoderBackend.Register();
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    /// <summary>
    /// Android's geocoder, played by the server stand-in's ($SELLANIA_SERVER/maps/api/geocode/json):
    /// the addresses at a position, best first. With SELLANIA_SERVER unset there is no geocoder.
    /// </summary>
    static class GeocoderBackend
    {
        static readonly HttpClient Http = new HttpClient();

        public static void Register()
        {
            var server = Environment.GetEnvironmentVariable("SELLANIA_SERVER");
            if (!string.IsNullOrEmpty(server))
                Geocoder.GetAddressesForPositionFuncAsync = position => GetAddressesForPositionAsync(server.TrimEnd('/'), position);
        }

        static async Task<IEnumerable<string>> GetAddressesForPositionAsync(string server, Position position)
        {
            var url = string.Format(CultureInfo.InvariantCulture, "{0}/maps/api/geocode/json?latlng={1},{2}", server, position.Latitude, position.Longitude);
            using (var answer = JsonDocument.Parse(await Http.GetStringAsync(url)))
                return answer.RootElement.GetProperty("results").EnumerateArray().Select(r => r.GetProperty("formatted_address").GetString()).ToList();
        }
    }
}
