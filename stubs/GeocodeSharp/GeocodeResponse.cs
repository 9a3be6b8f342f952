// Stand-in for GeocodeSharp's response types (see GeocodeClient.cs), read from the Google
// Geocoding JSON: { "results": [ { "address_components": [...], "geometry": { "location" } } ] }.
using Newtonsoft.Json;

namespace GeocodeSharp.Google
{
    public class GeocodeResponse
    {
        [JsonProperty("results")]
        public GeocodeResult[] Results { get; set; }
    }

    public class GeocodeResult
    {
        [JsonProperty("address_components")]
        public AddressComponent[] AddressComponents { get; set; }

        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }

        [JsonProperty("short_name")]
        public string ShortName { get; set; }

        /// <summary>E.g. "street_number", "route", "locality", "administrative_area_level_1", "country", "postal_code".</summary>
        [JsonProperty("types")]
        public string[] Types { get; set; }
    }

    public class Geometry
    {
        [JsonProperty("location")]
        public GeoCoordinate Location { get; set; }
    }

    public class GeoCoordinate
    {
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
