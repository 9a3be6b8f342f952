// Stand-in server: a geocoder in the shape of Google's Geocoding API (/maps/api/geocode/json),
// over the seeded places, for GeocodeSharp's client and the app's address search.
using System.Globalization;
using System.Text;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Server
{
    public static class Geocoder
    {
        /// <summary>
        /// address=...: the places whose address holds every word of the query (accents and case
        /// ignored), nearest first when a location=lat,lng is given. latlng=lat,lng: the nearest place.
        /// </summary>
        public static GoogleGeoCodeClass Answer(Store store, string address, string latlng, string location)
        {
            var answer = new GoogleGeoCodeClass();
            lock (store)
            {
                IEnumerable<Place> places;
                // A latlng that parses yields exactly one result, the nearest seeded place however
                // far away it is, where Google's reverse geocoding can return several results.
                if (TryPoint(latlng, out var lat, out var lng))
                    places = new[] { store.NearestPlace(lat, lng) };
                else
                {
                    var words = Fold(address).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    places = words.Length == 0 ? Enumerable.Empty<Place>()
                        : store.Places.Where(p => words.All(w => Fold($"{p.Formatted} {p.Province} {p.CountryCode}").Contains(w)));
                    if (TryPoint(location, out lat, out lng))
                        places = places.OrderBy(p => Geo.Meters(lat, lng, p.Latitude, p.Longitude));
                }
                answer.results = places.Take(10).Select(ToResult).ToList();
            }
            // An empty or unmatched query gives ZERO_RESULTS here, and no API key is checked.
            // Google answers INVALID_REQUEST when neither address nor latlng is given, and
            // REQUEST_DENIED without a valid key.
            answer.status = answer.results.Count > 0 ? "OK" : "ZERO_RESULTS";
            return answer;
        }

        static bool TryPoint(string text, out double lat, out double lng)
        {
            lat = lng = 0;
            var parts = (text ?? "").Split(',');
            return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                                     && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng);
        }

        /// <summary>Lower case, accents dropped, punctuation as spaces.</summary>
        static string Fold(string text)
        {
            var folded = new StringBuilder();
            foreach (var ch in (text ?? "").Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                    folded.Append(char.IsLetterOrDigit(ch) ? char.ToLowerInvariant(ch) : ' ');
            return folded.ToString();
        }

        static Result ToResult(Place p) => new Result
        {
            formatted_address = p.Formatted,
            address_components = new List<AddressComponent>
            {
                Component(p.Number, p.Number, "street_number"),
                Component(p.Street, p.Street, "route"),
                Component(p.City, p.City, "locality", "political"),
                Component(p.Province, p.ProvinceCode, "administrative_area_level_1", "political"),
                Component(p.Country, p.CountryCode, "country", "political"),
                Component(p.PostalCode, p.PostalCode, "postal_code")
            },
            geometry = new Geometry { location = new Location { lat = p.Latitude, lng = p.Longitude, Address = p.Formatted }, location_type = "ROOFTOP" }
        };

        static AddressComponent Component(string longName, string shortName, params string[] types) =>
            new AddressComponent { long_name = longName, short_name = shortName, types = types.ToList() };
    }
}
