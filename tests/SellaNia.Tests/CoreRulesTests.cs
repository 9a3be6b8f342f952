/*
 * Tests SellaNia's own rule classes without the UI: MapClusterService over a MapItemCache for
 * grouping markers by viewport and zoom, BreadcrumbHelper for the distance, fuel and idling texts
 * of a trip row, and GeolocatorService for the phone's position. Each test builds its inputs
 * directly and checks the outputs. The location test sets the permission and GPS answers through
 * the SELLANIA_PERMISSIONS and SELLANIA_GPS environment variables and clears both in its finally
 * block.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using GooglemapsClustering.Clustering.Data.Repository;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using SellaNia.Localization.Impl;
using Plugin.Geolocator;
using Plugin.Permissions;
using SellaNia.Services.Impl;
using SellaNia.Services.MapData.Services.Impl;
using SellaNia.Utils.UtilsHelpers;
using Xunit;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Tests
{
    /// <summary>
    /// Rules of SellaNia that the map, trip and form screens rest on, through its own classes: the
    /// marker clustering, the trip row figures and the lists of the address forms.
    /// </summary>
    public class CoreRulesTests
    {
        /// <summary>
        /// Builds a map item with a new id at the given position; the type defaults to Asset and is
        /// stored as its int value.
        /// </summary>
        static MapItemDetailDbo Item(double lat, double lon, MapItemTypeDbo type = MapItemTypeDbo.Asset) =>
            new MapItemDetailDbo { ID = Guid.NewGuid(), LastKnownLatitude = lat, LastKnownLongitude = lon, MapItemType = (int)type };

        [Fact]
        public void NearbyItemsBecomeOneClusterFoundAgainByItsIdAndADistantOneStaysSingle()
        {
            var near = new[] { Item(45.5017, -73.5673), Item(45.5020, -73.5680, MapItemTypeDbo.Poi), Item(45.5010, -73.5660) };
            var far = Item(46.8139, -71.2080);
            // The extra item keeps its default 0,0 position, which lies outside the viewport, so
            // it adds no marker.
            var service = new MapClusterService(new MapItemCache(near.Append(far).Append(new MapItemDetailDbo { ID = Guid.NewGuid() }).ToList()));

            // At zoom 9, the three items within 0.002 degrees of each other form one cluster, and
            // the item more than a degree away stays a single marker.
            var markers = service.GetMarkers(new MapViewPortSettings { MinX = -75, MaxX = -70, MinY = 44, MaxY = 48, ZoomLevel = 9 });

            Assert.Equal(2, markers.Count);
            var cluster = Assert.Single(markers, m => m.Count > 1);
            Assert.Equal(3, cluster.Count);
            Assert.Equal(near.Select(x => x.ID).OrderBy(x => x), cluster.childNodes.Select(x => x.MarkerId).OrderBy(x => x));
            // Child marker types follow the item types, giving two assets and one point of
            // interest, sorted by enum value.
            Assert.Equal(new[] { MarkerTypeEnum.Asset, MarkerTypeEnum.Asset, MarkerTypeEnum.Poi }, cluster.childNodes.Select(x => x.MarkerType).OrderBy(x => x));
            Assert.Equal(far.ID, Assert.Single(markers, m => m.Count == 1).MarkerId);
            // The cluster screen finds the tapped cluster again by its id.
            Assert.Equal(3, service.GetMapMarkerById(cluster.MarkerId).Count);
        }

        [Fact]
        public void AtStreetLevelEveryItemInTheViewportIsItsOwnMarkerAcrossTheAntimeridianToo()
        {
            var fiji = new[] { Item(-17.70, 178.00), Item(-17.7001, 178.0001), Item(-17.70, -179.90) };
            // Of the two extra items, one at longitude 0 and one at latitude 10 fall outside the
            // viewport, so only the first three are expected.
            var service = new MapClusterService(new MapItemCache(fiji.Append(Item(-17.70, 0)).Append(Item(10, 178)).ToList()));

            // 175 to 185 degrees east, i.e. to -175 past the antimeridian.
            var markers = service.GetMarkers(new MapViewPortSettings { MinX = 175, MaxX = 185, MinY = -20, MaxY = -15, ZoomLevel = 15 });

            // At zoom 15, even the two items 0.0001 degrees apart stay separate, and the item at
            // -179.90 counts as inside a viewport whose MaxX is 185.
            Assert.Equal(fiji.Select(x => x.ID).OrderBy(x => x), markers.Select(x => x.MarkerId).OrderBy(x => x));
            Assert.All(markers, m => Assert.Equal(1, m.Count));
        }

        [Fact]
        public void TripRowFiguresFollowTheUsersUnits()
        {
            var culture = CultureInfo.CurrentCulture;
            // The culture is fixed to en-US so decimals are written with a dot; the finally block
            // restores the previous culture.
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

                // 12345 m gives 12.35 km, and 12.345 km / 1.609 gives about 7.67 mi, both to two
                // decimals.
                Assert.Equal("12.35" + strings.Km, BreadcrumbHelper.GetDistanceValueText(trip, true, strings));
                Assert.Equal("7.67" + strings.Mi, BreadcrumbHelper.GetDistanceValueText(trip, false, strings));
                // A FuelEconomy of 12.5 gives 8.0 for the metric text, matching 100 / 12.5, and
                // 29.4 mpg, matching 12.5 × 2.352.
                Assert.Equal("8.0" + strings.FuelEconomyMetricUnit, BreadcrumbHelper.GetFuelValueText(trip, true, strings));
                Assert.Equal("29.4" + strings.Mpg, BreadcrumbHelper.GetFuelValueText(trip, false, strings));
                // 300 s of idling in a trip of 20 minutes (1200 s) gives 25%.
                Assert.Equal("25%", BreadcrumbHelper.GetIdlingValueText(trip));
                trip.FuelEconomy = 0;
                // A fuel economy of zero shows the not-available text instead of a figure.
                Assert.Equal(strings.NA, BreadcrumbHelper.GetFuelValueText(trip, true, strings));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    /// <summary>The phone's position, which the search and the map's start use: SellaNia.Services.MapData's geolocator service.</summary>
    [Collection(TestDataDir.Collection)]
    public class LocationTests
    {
        [Fact]
        public async Task CurrentLocationIsZeroWithoutPermissionOrFixAndPermissionIsAskedOnce()
        {
            var service = new GeolocatorService(CrossPermissions.Current, CrossGeolocator.Current);
            try
            {
                // The flag is static, so setting it here lets this first call ask for permission,
                // whatever ran before.
                GeolocatorService.askPermissionAgain = true;
                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", null);
                Environment.SetEnvironmentVariable("SELLANIA_GPS", "45.50,-73.57");
                var position = await service.GetCurrentLocationAsync();
                // Without permission, the position is 0,0 even though a GPS value is set, and the
                // flag is cleared so permission is not asked for again.
                Assert.Equal((0d, 0d), (position.Latitude, position.Longitude));
                Assert.False(GeolocatorService.askPermissionAgain);

                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", "granted");
                Environment.SetEnvironmentVariable("SELLANIA_GPS", null);
                position = await service.GetCurrentLocationAsync();
                // Permission without a fix also gives 0,0.
                Assert.Equal((0d, 0d), (position.Latitude, position.Longitude));

                Environment.SetEnvironmentVariable("SELLANIA_GPS", "45.50,-73.57");
                position = await service.GetCurrentLocationAsync();
                // With both permission and a fix, the set position comes back.
                Assert.Equal((45.50, -73.57), (position.Latitude, position.Longitude));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", null);
                Environment.SetEnvironmentVariable("SELLANIA_GPS", null);
            }
        }
    }
}
