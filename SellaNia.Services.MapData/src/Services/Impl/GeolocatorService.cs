/*
 * Reads the device location after checking the location permission, requesting it only while a
 * shared static flag allows, then querying the geolocator with a ten-second timeout.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;

namespace SellaNia.Services.MapData.Services.Impl
{
    public class GeolocatorService : IGeolocatorService
    {
        private IPermissions _permissions { get; }
        private IGeolocator _geoLocator { get; }

        /// <summary>
        /// Static, so every instance shares it: after any call has asked once, later calls only
        /// check the status.
        /// </summary>
        public static bool askPermissionAgain = true;

        public GeolocatorService(
            IPermissions permissions,
            IGeolocator geoLocator)
        {
            _permissions = permissions;
            _geoLocator = geoLocator;
        }

        public async Task<Position> GetCurrentLocationAsync()
        {
            try
            {
                var status = await _permissions.CheckPermissionStatusAsync(Permission.Location);
                if (status != PermissionStatus.Granted && askPermissionAgain)
                {
                    // Cleared before the request is awaited, so a request that throws is not
                    // repeated either.
                    askPermissionAgain = false;
                    var results = await _permissions.RequestPermissionsAsync(Permission.Location);
                    // Without a location entry, status keeps its non-granted value and the method
                    // returns (0, 0).
                    if (results.ContainsKey(Permission.Location))
                        status = results[Permission.Location];
                }

                if (status == PermissionStatus.Granted)
                {
                    return await _geoLocator.GetPositionAsync(TimeSpan.FromSeconds(10));
                }
            }
            catch (Exception)
            {
            }

            // Reached when permission is not granted or any step threw, since the catch discards
            // the exception.
            return new Position(0, 0);
        }
    }
}
