/*
 * Persists per-user map and search state through ISettingsService with one storage key per
 * property. Each getter reads the store and each setter writes it directly, with no cached field.
 * Dictionary properties fall back to an empty dictionary and let read errors propagate. The double
 * properties use TryGet and return double.MinValue when a value is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using SellaNia.Settings.Base;

namespace SellaNia.Settings.Impl
{
    public class UserLocalInfoServiceImpl : IUserLocalInfoService
    {
        /// <summary>
        /// These strings are the persisted identifiers, so renaming one leaves values saved under
        /// the old key unread.
        /// </summary>
        private static readonly string SearchedLocationsKey = "SearchedLocationsKey";
        private static readonly string LatestVisibleRegionLatitudeDegreesKey = "LatestVisibleRegionLatitudeDegreesKey";
        private static readonly string LatestVisibleRegionLongitudeDegreesKey = "LatestVisibleRegionLongitudeDegreesKey";
        private static readonly string LatestCameraLatKey = "LatestCameraLatKey";
        private static readonly string LatestCameraLngKey = "LatestCameraLngKey";
        private static readonly string LatestCameraZoomKey = "LatestCameraZoomKey";

        private static readonly string MapRefreshRateIntervalKey = "MapRefreshRateIntervalKey";

        private readonly ISettingsService _settingsProvider;

        public UserLocalInfoServiceImpl(ISettingsService settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public Dictionary<Guid, List<ZentaTro.SellaNia.API.Contracts.Location>> SearchedLocations
        {
            set => _settingsProvider.Set(SearchedLocationsKey, value);
            // When nothing is stored, a new empty dictionary is returned on each call. Entries
            // added to it are not persisted unless the whole dictionary is assigned back through
            // the setter.
            get => _settingsProvider.Get(SearchedLocationsKey, new Dictionary<Guid, List<ZentaTro.SellaNia.API.Contracts.Location>>());
        }

        public Dictionary<Guid, int> MapRefreshRateInterval
        {
            set => _settingsProvider.Set(MapRefreshRateIntervalKey, value);
            get => _settingsProvider.Get(MapRefreshRateIntervalKey, new Dictionary<Guid, int>());
        }

        public double LatestVisibleRegionLatitudeDegrees
        {
            // double.MinValue marks "no value". For example, on first run, or if the stored entry
            // cannot be read as a double, this returns double.MinValue rather than 0, which is a
            // valid latitude.
            get => _settingsProvider.TryGet<double>(LatestVisibleRegionLatitudeDegreesKey, double.MinValue);
            set => _settingsProvider.Set(LatestVisibleRegionLatitudeDegreesKey, value);
        }

        public double LatestVisibleRegionLongitudeDegrees
        {
            get => _settingsProvider.TryGet<double>(LatestVisibleRegionLongitudeDegreesKey, double.MinValue);
            set => _settingsProvider.Set(LatestVisibleRegionLongitudeDegreesKey, value);
        }

        public double LatestCameraLat
        {
            get => _settingsProvider.TryGet<double>(LatestCameraLatKey, double.MinValue);
            set => _settingsProvider.Set(LatestCameraLatKey, value);
        }

        public double LatestCameraLng
        {
            get => _settingsProvider.TryGet<double>(LatestCameraLngKey, double.MinValue);
            set => _settingsProvider.Set(LatestCameraLngKey, value);
        }

        public double LatestCameraZoom
        {
            get => _settingsProvider.TryGet<double>(LatestCameraZoomKey, double.MinValue);
            set => _settingsProvider.Set(LatestCameraZoomKey, value);
        }
    }
}
