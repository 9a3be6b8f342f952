namespace SellaNia.Utils.Helpers
{
    /// <summary>
    /// Tells battery-powered asset trackers, which report less often and have no engine data,
    /// from vehicle devices.
    /// </summary>
    public class AssetTrackerHelper
    {
        /// <summary>
        /// The device type the service gives asset trackers (vehicle devices are 1).
        /// </summary>
        private const int AssetTrackerDeviceType = 2;

        public bool IsDeviceTypeAssetTracker(int deviceType)
        {
            return deviceType == AssetTrackerDeviceType;
        }
    }
}
