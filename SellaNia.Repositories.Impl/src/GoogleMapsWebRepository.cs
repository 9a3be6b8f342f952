using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SellaNia.Services.Impl;
using SellaNia.Services.Navigation;
using ZentaTro.SellaNia.API.Contracts;
using Plugin.DeviceInfo;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Address search through Google's geocoding API, for the search screen's Locations tab.
    /// </summary>
    public class GoogleMapsWebRepository : BaseWebRepository, IGoogleMapsWebRepository
    {
        /// <summary>
        /// Google's geocoding API; with SELLANIA_SERVER set, the server stand-in's geocoder at the
        /// same path.
        /// </summary>
        public static readonly string GeocodeApiUrl = (AppEnvironment.Server ?? "https://maps.googleapis.com") + "/maps/api/geocode/json";

        private static readonly HttpClient GoogleHttpClient = new HttpClient();

        public GoogleMapsWebRepository(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            : base(httpClientProvider, uiAlertService, connectivity)
        {
        }

        /// <summary>
        /// The places matching the address, each with its formatted address and position, the
        /// nearest to the current position first when one is given; an empty list when offline or
        /// when the search fails.
        /// </summary>
        public async Task<List<Location>> SearchAddress(string address, double? currentLat, double? currentLng)
        {
            if (!HasInternet())
                return new List<Location>();

            try
            {
                var url = $"{GeocodeApiUrl}?address={Uri.EscapeDataString(address ?? string.Empty)}";
                if (currentLat.HasValue && currentLng.HasValue)
                    url += string.Format(CultureInfo.InvariantCulture, "&location={0},{1}", currentLat.Value, currentLng.Value);

                var geocode = await GetObjectFor<GoogleGeoCodeClass>(await GoogleHttpClient.GetAsync(url));
                return (geocode?.results ?? new List<Result>()).Select(result => new Location
                {
                    Address = result.formatted_address,
                    lat = result.geometry.location.lat,
                    lng = result.geometry.location.lng,
                    TimeStamp = DateTime.UtcNow
                }).ToList();
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>() { { "Method", "SearchAddress" } });
                return new List<Location>();
            }
        }
    }
}
