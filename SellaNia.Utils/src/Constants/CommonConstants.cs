using System;

namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// Input lengths, refresh periods and update-check timings shared by the screens (XAML reads
    /// the limits through x:Static).
    /// </summary>
    public static class CommonConstants
    {
        public const int DefaultCharLimit = 50;
        public const int AddressFieldCharLimitMax = 100;
        public const int NameCharLimit = 50;
        public const int ContactNameCharLimit = 50;
        public const int PhoneCharLimit = 20;
        public const int EmailCharLimit = 100;
        public const int StreetCharLimit = 100;
        public const int UnitCharLimit = 10;
        public const int CityCharLimit = 50;
        public const int ProvinceCharLimit = 50;
        public const int PostalCodeCharLimit = 10;
        public const int DeviceIdCharLimit = 20;

        /// <summary>
        /// Seconds between asset refreshes of the map until the user picks another rate.
        /// </summary>
        public const int DefaultMapRefreshRate = 30;

        /// <summary>
        /// Seconds between POI refreshes of the map.
        /// </summary>
        public const int PoisRefreshRate = 300;

        public static readonly TimeSpan UpdateSupportCheckInterval = TimeSpan.FromHours(1);
        public static readonly TimeSpan PromptUpdateSuggestedDialogDelay = TimeSpan.FromDays(1);
    }
}
