using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Plugin.Geolocator;
using Plugin.Permissions;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using SellaNia.Localization.Impl;
using SellaNia.Services.MapData.Services.Impl;
using SellaNia.Utils.Helpers;
using Xunit;

namespace SellaNia.Tests
{
    [Collection(TestDataDir.Collection)]
    public class SharedUtilsTests
    {
        [Fact]
        public void EveryAppTextIsBoundFromThePartsResources()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<LocalizationModule>();
            using var container = builder.Build();
            var strings = container.Resolve<ISellaNiaStrings>();

            // As the start task binds them: a key without a resource throws.
            container.Resolve<ISellaNiaLocalization>().Bind(strings, null, CultureInfo.InvariantCulture, true);

            Assert.Equal("Cancel", strings.Cancel);
            Assert.Contains("Truck 7", string.Format(strings.AssetResourceOnTripDialogTitle, "Truck 7"));
        }

        [Fact]
        public async Task CurrentLocationIsZeroWithoutPermissionOrFixAndPermissionIsAskedOnce()
        {
            var service = new GeolocatorService(CrossPermissions.Current, CrossGeolocator.Current);
            try
            {
                GeolocatorService.askPermissionAgain = true;
                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", null);
                Environment.SetEnvironmentVariable("SELLANIA_GPS", "45.50,-73.57");
                var position = await service.GetCurrentLocationAsync();
                Assert.Equal((0d, 0d), (position.Latitude, position.Longitude));
                Assert.False(GeolocatorService.askPermissionAgain);

                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", "granted");
                Environment.SetEnvironmentVariable("SELLANIA_GPS", null);
                position = await service.GetCurrentLocationAsync();
                Assert.Equal((0d, 0d), (position.Latitude, position.Longitude));

                Environment.SetEnvironmentVariable("SELLANIA_GPS", "45.50,-73.57");
                position = await service.GetCurrentLocationAsync();
                Assert.Equal((45.50, -73.57), (position.Latitude, position.Longitude));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELLANIA_PERMISSIONS", null);
                Environment.SetEnvironmentVariable("SELLANIA_GPS", null);
            }
        }

        [Fact]
        public void TenantIdIsReadFromTheGlobalTokensPayload()
        {
            var tenantId = Guid.NewGuid();
            string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var token = $"{Part("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")}.{Part("{\"sub\":\"dana\",\"TenantId\":\"" + tenantId + "\"}")}.c2lnbmF0dXJl";

            Assert.Equal(tenantId, token.GetTenantIdFromJwtToken());
            Assert.Equal(Guid.Empty, $"{Part("{}")}.{Part("{\"sub\":\"dana\"}")}.c2ln".GetTenantIdFromJwtToken());
            Assert.Equal(Guid.Empty, "not-a-token".GetTenantIdFromJwtToken());
        }

        [Fact]
        public void DistancesDurationsHeadingsAndAddressesAreFormattedForDisplay()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(62, ConverterHelper.GetMilesFromKm(100));
                Assert.Equal("1.50", (1500 / 1000d).GetDecimalValue(2));
                Assert.Equal("7.3", 7.25m.GetDecimalValue(1));
                Assert.Equal("1h 05m", FormatterHelper.GetTotalHoursAndMinutes(3959));

                var strings = new SellaNiaStrings { Direction = "Direction" };
                Assert.Equal("N", AssetPoiHelper.GetDirectionTextByDirection(350, strings));
                Assert.Equal("SE", AssetPoiHelper.GetDirectionTextByDirection(135, strings));
                Assert.Equal("Direction", AssetPoiHelper.GetDirectionTextByDirection(-1, strings));

                var asset = new AssetDbo { Street = "1 Main St", City = " ", Province = "ON", Country = "CA" };
                Assert.Equal("1 Main St, ON", AssetPoiHelper.GetSCPFormattedAddress(asset));
                Assert.Equal("ON, CA", AssetPoiHelper.GetCPCFormattedAddress(asset));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
