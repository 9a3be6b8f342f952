// Stand-in for the GeocodeSharp package (not served here): a client of a Google-Geocoding-shaped
// service. It asks {SELLANIA_SERVER}/maps/api/geocode/json (the server stand-in's geocoder) when
// the environment variable SELLANIA_SERVER is set, else https://maps.googleapis.com.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GeocodeSharp.Google
{
    public class GeocodeClient
    {
        static readonly HttpClient Http = new HttpClient();

        readonly string _apiKey;

        public GeocodeClient(string apiKey)
        {
            _apiKey = apiKey;
        }

        /// <summary>
        /// Looks the address up. A failed HTTP request throws; an address with no match gives
        /// empty Results.
        /// </summary>
        public async Task<GeocodeResponse> GeocodeAddress(string address)
        {
            var server = Environment.GetEnvironmentVariable("SELLANIA_SERVER");
            var baseUrl = string.IsNullOrEmpty(server) ? "https://maps.googleapis.com" : server.TrimEnd('/');
            var url = $"{baseUrl}/maps/api/geocode/json?address={Uri.EscapeDataString(address ?? string.Empty)}&key={Uri.EscapeDataString(_apiKey ?? string.Empty)}";
            using (var response = await Http.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                var result = JsonConvert.DeserializeObject<GeocodeResponse>(await response.Content.ReadAsStringAsync());
                result.Results ??= new GeocodeResult[0];
                return result;
            }
        }
    }
}
