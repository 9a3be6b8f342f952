using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using GooglemapsClustering.Clustering.Data.Repository;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using SellaNia.Localization.Impl;
using SellaNia.Services.Impl;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Utils.UtilsServices;
using Xunit;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Tests
{
    /// <summary>
    /// Rules of 008 that the map, trip and form screens rest on, through its own classes: the
    /// marker clustering, the trip row figures and the lists of the address forms.
    /// </summary>
    public class CoreRulesTests
    {
        static MapItemDetailDbo Item(double lat, double lon, MapItemTypeDbo type = MapItemTypeDbo.Asset) =>
            new MapItemDetailDbo { ID = Guid.NewGuid(), LastKnownLatitude = lat, LastKnownLongitude = lon, MapItemType = (int)type };

        [Fact]
        public void NearbyItemsBecomeOneClusterFoundAgainByItsIdAndADistantOneStaysSingle()
        {
            var near = new[] { Item(45.5017, -73.5673), Item(45.5020, -73.5680, MapItemTypeDbo.Poi), Item(45.5010, -73.5660) };
            var far = Item(46.8139, -71.2080);
            var service = new MapClusterService(new MapItemCache(near.Append(far).Append(new MapItemDetailDbo { ID = Guid.NewGuid() }).ToList()));

            var markers = service.GetMarkers(new MapViewPortSettings { MinX = -75, MaxX = -70, MinY = 44, MaxY = 48, ZoomLevel = 9 });

            Assert.Equal(2, markers.Count);
            var cluster = Assert.Single(markers, m => m.Count > 1);
            Assert.Equal(3, cluster.Count);
            Assert.Equal(near.Select(x => x.ID).OrderBy(x => x), cluster.childNodes.Select(x => x.MarkerId).OrderBy(x => x));
            Assert.Equal(new[] { MarkerTypeEnum.Asset, MarkerTypeEnum.Asset, MarkerTypeEnum.Poi }, cluster.childNodes.Select(x => x.MarkerType).OrderBy(x => x));
            Assert.Equal(far.ID, Assert.Single(markers, m => m.Count == 1).MarkerId);
            // The cluster screen finds the tapped cluster again by its id.
            Assert.Equal(3, service.GetMapMarkerById(cluster.MarkerId).Count);
        }

        [Fact]
        public void AtStreetLevelEveryItemInTheViewportIsItsOwnMarkerAcrossTheAntimeridianToo()
        {
            var fiji = new[] { Item(-17.70, 178.00), Item(-17.7001, 178.0001), Item(-17.70, -179.90) };
            var service = new MapClusterService(new MapItemCache(fiji.Append(Item(-17.70, 0)).Append(Item(10, 178)).ToList()));

            // 175 to 185 degrees east, i.e. to -175 past the antimeridian.
            var markers = service.GetMarkers(new MapViewPortSettings { MinX = 175, MaxX = 185, MinY = -20, MaxY = -15, ZoomLevel = 15 });

            Assert.Equal(fiji.Select(x => x.ID).OrderBy(x => x), markers.Select(x => x.MarkerId).OrderBy(x => x));
            Assert.All(markers, m => Assert.Equal(1, m.Count));
        }

        [Fact]
        public void TripRowFiguresFollowTheUsersUnits()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            try
            {
                ISellaNiaStrings strings = new SellaNiaStrings();
                new SellaNiaResourceLocalizationImpl($"{typeof(SellaNiaStrings).Namespace}.Resources.SellaNiaStrings", typeof(SellaNiaStrings).Assembly)
                    .Bind(strings, null, CultureInfo.GetCultureInfo("en-US"), true);
                var start = new DateTime(2024, 5, 6, 8, 0, 0);
                var trip = new AssetTrip
                {
                    TotalDistanceInMeters = 12345, FuelEconomy = 12.5m, FuelConsumptionMultiplierFactor = 1, TotalIdlingTimeInSeconds = 300,
                    StartPoint = new SnapshotCoreInfo { LocalTimeStamp = start }, EndPoint = new SnapshotCoreInfo { LocalTimeStamp = start.AddMinutes(20) }
                };

                Assert.Equal("12.35" + strings.Km, BreadcrumbHelper.GetDistanceValueText(trip, true, strings));
                Assert.Equal("7.67" + strings.Mi, BreadcrumbHelper.GetDistanceValueText(trip, false, strings));
                Assert.Equal("8.0" + strings.FuelEconomyMetricUnit, BreadcrumbHelper.GetFuelValueText(trip, true, strings));
                Assert.Equal("29.4" + strings.Mpg, BreadcrumbHelper.GetFuelValueText(trip, false, strings));
                Assert.Equal("25%", BreadcrumbHelper.GetIdlingValueText(trip));
                trip.FuelEconomy = 0;
                Assert.Equal(strings.NA, BreadcrumbHelper.GetFuelValueText(trip, true, strings));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task AddressFormsGetTheirCountriesProvincesAndGeocoderCodesFromTheShippedLists()
        {
            // The POI form turns the geocoder's two-letter code into the list's key, and the
            // sign-up form the chosen name into it.
            var codes = await UtilsFileHelper.GetAddressHelperFromFileAsync();
            var countries = await UtilsFileHelper.GetCitiesFromJsonAsync();
            Assert.Equal(("CAN", "USA", "MEX"), (codes["CA"], codes["US"], codes["MX"]));
            Assert.All(codes.Values, code => Assert.Contains(countries, c => c.Key == code));
            Assert.Equal("CAN", await UtilsFileHelper.GetCountryCodeAsync("Canada"));
            Assert.Equal("USA", await UtilsFileHelper.GetCountryCodeAsync("United States"));

            var states = await UtilsFileHelper.GetUSAStateFromJsonAsync();
            var provinces = await UtilsFileHelper.GetCanadaProvinceFromJsonAsync();
            Assert.Equal((51, 13), (states.Count, provinces.Count));
            Assert.Contains(states, s => s.Key == "IL" && s.Value == "Illinois");
            Assert.Contains(provinces, p => p.Key == "QC" && p.Value == "Quebec");
            Assert.Equal(64, (await UtilsFileHelper.GetProvinceStateFromJsonAsync()).Count);
        }
    }
}
