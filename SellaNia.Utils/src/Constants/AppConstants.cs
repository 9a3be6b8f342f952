using System;

namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// Values fixed when the app is built: the brand, the application id each brand signs in with,
    /// and the ids of its store listings.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// The brand this build is for (the build's Brand property); PlatformModule registers its theme.
        /// </summary>
#if FCExpress
        public const ThemeType ThemeT = ThemeType.FCExpress;
#else
        public const ThemeType ThemeT = ThemeType.RalvadexFleetPanoroma;
#endif

        /// <summary>
        /// Application ids known to the authentication service; the signed-in application model
        /// carries the one the app signed in with.
        /// </summary>
        public static readonly Guid SellaNiaAppId = new Guid("b6f5d3a2-6c41-4e0b-9d7a-3f1e2c8b5a10");
        public static readonly Guid FCExpressAppId = new Guid("c2a9e7d4-1b3f-4a68-8e25-7d9c0f4b6e21");
        public static readonly Guid MelvirixFleetIQAppId = new Guid("d8e1b4c7-5a2f-4c93-b0d6-9e3a7f2c1d32");
        public static readonly Guid CaldeZaAppId = new Guid("e4c7a1f9-3d2b-4e85-a6f0-1b9d8c3e7a43");

        public const string SellaNiaAndroidPackageId = "com.example.sellania";
        public const string FcExpressAndroidPackageId = "com.example.fcexpress";
        public const string MelvirixFleetIQAndroidPackageId = "com.example.melvirixfleetiq";
        public const string SellaNiaItunesAppStoreId = "YOUR_SELLANIA_ITUNES_APP_STORE_ID";
        public const string FcExpressItunesAppStoreId = "YOUR_FCEXPRESS_ITUNES_APP_STORE_ID";
        public const string MelvirixFleetIQItunesAppStoreId = "YOUR_MELVIRIXFLEETIQ_ITUNES_APP_STORE_ID";

        public const string AppCenterAndroidApiKey = "YOUR_APPCENTER_ANDROID_API_KEY";

        /// <summary>
        /// User agent the dashboard web view sends, so the web pages can tell the app's view apart
        /// from a browser.
        /// </summary>
        public const string WebViewUserAgent = "SellaNia-Android-WebView";

        /// <summary>
        /// CCM survey settings and CCM version settings as last loaded from the service.
        /// </summary>
        public static CcmSettingsPackage CcmSurveyPackage { get; } = new CcmSettingsPackage();
        public static CcmSettingsPackage CcmVersionSettings { get; } = new CcmSettingsPackage();
    }
}
