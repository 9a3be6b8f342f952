/*
 * Turns a free-text description into a point-of-interest record through Google geocoding, and
 * converts map bounds and geolocator positions into the types the map control and the app use.
 * GetPoiDetailFromGeocodingAsync sends the description, takes the first result, and hands it to
 * GetPoiFromGeocodeResult. That method fills each address field from the result's address
 * components, and GetStreet joins the street number and the route. The two extension methods stand
 * alone and copy coordinates one to one.
 */
using ZentaTro.SellaNia.API.Contracts;
using GeocodeSharp.Google;
using AddressComponent = GeocodeSharp.Google.AddressComponent;
using Plugin.Geolocator.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class GeocodingHelper
    {
        /// <summary>
        /// Uses only the first geocoding match. No match yields no POI (null).
        /// </summary>
        public static async Task<PoiDto> GetPoiDetailFromGeocodingAsync(string description)
        {
            var client = new GeocodeClient("YOUR_GOOGLE_MAPS_API_KEY");
            var response = await client.GeocodeAddress(description);

            return GetPoiFromGeocodeResult(response.Results.FirstOrDefault(), description);
        }

        /// <summary>
        /// The description stored on the record is the caller's input, not the address text the
        /// geocoder returned.
        /// </summary>
        private static PoiDto GetPoiFromGeocodeResult(GeocodeResult result, string description)
        {
            if (result == null)
                return null;
            var addressComponents = result.AddressComponents;
            // Components are matched only on their first type tag, so a component that lists the
            // wanted tag later is skipped and that field stays null. A component with an empty
            // Types list makes First throw.
            var poiToSend = new PoiDto
            {
                Description = description,
                Street = GetStreet(addressComponents),
                Street2 = string.Empty,
                City = addressComponents.Where(x => x.Types.First() == "locality")?.FirstOrDefault()?.LongName,
                ProvinceCode = addressComponents.Where(x => x.Types.First() == "administrative_area_level_1")?.FirstOrDefault()?.ShortName,
                CountryCode = addressComponents.Where(x => x.Types.First() == "country")?.FirstOrDefault()?.ShortName,
                County = addressComponents.Where(x => x.Types.First() == "country")?.FirstOrDefault()?.LongName,
                PostalCode = addressComponents.Where(x => x.Types.First() == "postal_code")?.FirstOrDefault()?.LongName,
                Phone = string.Empty,
                Email = string.Empty,
                ContactName = string.Empty,
                Title = string.Empty,
                Latitude = result.Geometry.Location.Latitude,
                Longitude = result.Geometry.Location.Longitude
            };
            return poiToSend;
        }

        /// <summary>
        /// For example, number "12" and route "Main St" give "12 Main St". A number alone gives "12
        /// " with a trailing space, and neither part gives an empty string.
        /// </summary>
        private static string GetStreet(AddressComponent[] addressObj)
        {
            var street0 = addressObj.Where(x => x.Types.First() == "street_number")?.FirstOrDefault()?.LongName;
            // The space is added only when a street number exists, so a route alone has no leading
            // space.
            street0 = string.IsNullOrWhiteSpace(street0) ? string.Empty : $"{street0} ";
            var street1 = addressObj.Where(x => x.Types.First() == "route")?.FirstOrDefault()?.LongName;

            return $"{street0}{street1}";
        }

        public static Xamarin.Forms.GoogleMaps.Bounds ToGoogleMapsBounds(this MapBoundsDto mapBounds)
        {
            var southWest = new Xamarin.Forms.GoogleMaps.Position(mapBounds.SouthWest.Latitude, mapBounds.SouthWest.Longitude);
            // The corner order is southwest then northeast, as the Bounds constructor expects.
            var northEst = new Xamarin.Forms.GoogleMaps.Position(mapBounds.NorthEst.Latitude, mapBounds.NorthEst.Longitude);
            return new Xamarin.Forms.GoogleMaps.Bounds(southWest, northEst);
        }

        /// <summary>
        /// Only latitude and longitude are copied from the geolocator position.
        /// </summary>
        public static GpsPosition ToGpsPositionObj(this Position position)
        {
            return new GpsPosition()
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude,
            };
        }
    }
}
