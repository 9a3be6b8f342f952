/*
 * Keeps the user's map settings in memory and copies them into IUserSettings.
 * GetAndSaveMapSettingsAsync fetches the current user's settings through IUserWebRepo and passes
 * them to SaveLocalMapSettings, which caches them and copies them into the settings store.
 * GetLocalMapSettings overlays the values the user may have changed locally onto the cache before
 * returning it. Defaults are used when nothing has been cached yet.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Repositories;
using SellaNia.Settings;
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Models;

namespace SellaNia.Repositories.Impl
{
    public class UserRepoImpl : IUserRepo
    {
        private readonly IUserSettings _userSettings;
        private readonly IUserWebRepo _userWebRepo;
        /// <summary>
        /// Null until a save stores server values or defaults; GetLocalMapSettings mutates and
        /// returns this same instance.
        /// </summary>
        private MapSettingsResultDto _localMapSettings { get; set; }

        public UserRepoImpl(IUserSettings userSettings, IUserWebRepo userWebRepo)
        {
            _userSettings = userSettings;
            _userWebRepo = userWebRepo;
            // The sync flag is reset whenever a repository instance is created.
            _userSettings.IsMapSettingsSynced = false;
        }

        public async Task GetAndSaveMapSettingsAsync()
        {
            var userId = _userSettings.AppModel.ApplicationUserId;
            var serverMapSettings = await _userWebRepo.GetMapSettingsAsync(userId);

            // A null result from an offline device or a failed request still reaches
            // SaveLocalMapSettings, which falls back to defaults only if nothing is cached.
            SaveLocalMapSettings(serverMapSettings, null);
        }

        public async Task UpdateMapSettingsAsync()
        {
            var userId = _userSettings.AppModel.ApplicationUserId;
        }

        /// <summary>
        /// There are three cases. With no input and no cache, defaults are stored and only the
        /// branch location is written. With no input and an existing cache, the cache is kept and
        /// branchLocation is ignored. Otherwise the server values replace the cache and are copied
        /// to the settings store.
        /// </summary>
        public void SaveLocalMapSettings(MapSettingsResultDto mapSettings, GeoLocation branchLocation)
        {
            if (mapSettings == null && _localMapSettings == null)
            {
                _localMapSettings = GetDefaultMapSettings();
                if (branchLocation != null)
                {
                    _userSettings.BranchLocation = new ZentaTro.SellaNia.API.Contracts.GpsPosition()
                    {
                        Longitude = branchLocation.Longitude,
                        Latitude = branchLocation.Latitude
                    };
                }

                return;
            }

            if (mapSettings == null)
            {
                return;
            }

            _localMapSettings = mapSettings;
            // ShowLabels and ShowAssetsLabels both take the server's asset-label flag.
            _userSettings.ShowLabels = mapSettings.ShowAssetsLabels;
            _userSettings.ShowAssetsLabels = mapSettings.ShowAssetsLabels;
            _userSettings.MapType = mapSettings.MapType;
            _userSettings.ShowAssetAsResourceNameFirst = mapSettings.ShowAssetAsResourceNameFirst;
            _userSettings.ShowPois = mapSettings.ShowPois;
            _userSettings.ShowPatchMaps = mapSettings.ShowPatchMap;
            _userSettings.IsMetric = mapSettings.IsDefaultDistanceMetric;
            if (branchLocation != null)
            {
                _userSettings.BranchLocation = new ZentaTro.SellaNia.API.Contracts.GpsPosition()
                {
                    Longitude = branchLocation.Longitude,
                    Latitude = branchLocation.Latitude
                };
            }
        }

        public MapSettingsResultDto GetLocalMapSettings()
        {
            if (_localMapSettings == null)
            {
                // This builds a fresh default object on each call and does not cache it.
                return GetDefaultMapSettings();
            }

            // these map properties will be saved after in the map settings page
            // avoiding to send request to refresh this settings again in main page (80ms x 10 update questions per day)
            _localMapSettings.ShowPoisLabels = _userSettings.ShowLabels;
            // Both label flags come from the single ShowLabels setting.
            _localMapSettings.ShowAssetsLabels = _userSettings.ShowLabels;
            _localMapSettings.MapType = _userSettings.MapType;
            _localMapSettings.ShowAssetAsResourceNameFirst = _userSettings.ShowAssetAsResourceNameFirst;
            _localMapSettings.ShowPois = _userSettings.ShowPois;

            return _localMapSettings;
        }

        /// <summary>
        /// Every flag is off, the map type is a road map, and the alert check time is the UTC time
        /// at the moment the defaults are built.
        /// </summary>
        private MapSettingsResultDto GetDefaultMapSettings()
        {
            return new MapSettingsResultDto()
            {
                UseDirectionIconsForAssetsOnMap = false,
                ShowPois = false,
                ShowPoisLabels = false,
                ShowAssetsLabels = false,
                MapType = "ROADMAP",
                IsListPinned = false,
                ShowTraffic = false,
                LastAlertCheckTime = DateTime.UtcNow,
                ShowAllAssets = false,
                IsDefaultDistanceMetric = false,
                ShowAssetAsResourceNameFirst = false,
            };
        }
    }
}
