/*
 * Keeps AssetDbo objects in the local Realm database reached through LocalSettings. Reads go
 * through its shared RealmInstance. Bulk and single writes go through its write helpers, some of
 * which run on a new thread. InitializeAssets replaces the whole stored set. SaveAll upserts by
 * primary key, and SaveOrUpdate changes one asset that is already stored.
 */
using System.Collections.Generic;
using System.Linq;
using SellaNia.Data;
using SellaNia.Data.DataObjects;
using SellaNia.Utils.LoggerBase;

namespace SellaNia.Repositories
{
    public interface IAssetRepository
    {
        AssetDbo GetAsset(System.Guid id);

        IEnumerable<AssetDbo> GetAssets();

        void SaveOrUpdate(AssetDbo asset);

        void SaveAll(List<AssetDbo> items);

        bool Exists(System.Guid id);

        void InitializeAssets(List<AssetDbo> assetDbos);
    }

    public class AssetRepository : IAssetRepository
    {
        private readonly LocalSettings _localSettings;
        private readonly IAppLoggerProxy _loggerProxy;
        /// <summary>
        /// The private parameterless constructor means outside code can only build the repository
        /// with its settings and logger.
        /// </summary>
        private AssetRepository() { }

        public AssetRepository(LocalSettings localSettings, IAppLoggerProxy loggerProxy)
        {
            _localSettings = localSettings;
            _loggerProxy = loggerProxy;
        }

        public void InitializeAssets(List<AssetDbo> assetDbos)
        {
            // Removing and re-adding inside one write replaces the whole stored set at once.
            // Assets missing from the new list disappear.
            _localSettings.WriteRealm(r =>
            {
                r.RemoveAll<AssetDbo>();
                // With update set to true, Realm upserts by primary key, so duplicate ids in the
                // list overwrite rather than fail.
                r.Add(assetDbos, true);
            });
        }

        public AssetDbo GetAsset(System.Guid id)
        {
            // Realm's Find looks up by primary key and gives null when no asset has that id.
            return _localSettings.RealmInstance.Find<AssetDbo>(id);
        }

        public IEnumerable<AssetDbo> GetAssets()
        {
            // ToList materializes the results, so callers get a fixed list rather than a live
            // query.
            return _localSettings.RealmInstance.All<AssetDbo>().AsEnumerable().ToList();
        }

        public void SaveOrUpdate(AssetDbo asset)
        {
            // The write runs on a separate thread through WriteRealmInNewThread. An asset with the
            // same ID must already be stored, since the found object is written to directly.
            _localSettings.WriteRealmInNewThread((r) =>
            {
                var obj = r.Find<AssetDbo>(asset.ID);
                // The last report time is always copied; the other fields only when the objects
                // differ.
                obj.LastUpdated = asset.LastUpdated;

                if (!obj.Equals(asset))
                {
                    obj.Description = asset.Description;
                    obj.ResourceId = asset.ResourceId;
                    obj.ResourceDescription = asset.ResourceDescription;
                    obj.Status = asset.Status;
                    obj.SpeedMI = asset.SpeedMI;
                    obj.Direction = asset.Direction;
                    obj.TypeDescription = asset.TypeDescription;
                    obj.DeviceType = asset.DeviceType;
                    obj.Odometer = asset.Odometer;
                    obj.GPSOdometer = asset.GPSOdometer;
                    obj.IsOdometerMetric = asset.IsOdometerMetric;
                    obj.OperatingHours = asset.OperatingHours;
                    obj.Street = asset.Street;
                    obj.City = asset.City;
                    obj.Province = asset.Province;
                    obj.Country = asset.Country;
                    obj.ImageName = asset.ImageName;
                    obj.ImageData = asset.ImageData;
                    obj.LastKnownLatitude = asset.LastKnownLatitude;
                    obj.LastKnownLongitude = asset.LastKnownLongitude;
                }
            });
        }

        public void SaveAll(List<AssetDbo> items)
        {
            // A null or empty list is logged and skipped, so no write is started.
            if (items == null || items.Count == 0)
            {
                _loggerProxy.QuickDebug($"{nameof(AssetRepository)}.{nameof(SaveAll)} - Array is null or empty.");
                return;
            }
            
            // Like InitializeAssets this upserts, but it keeps stored assets that are not in the
            // list.
            _localSettings.WriteRealmInNewThread(r =>
            {
                r.Add(items, true);
            });
        }

        public bool Exists(System.Guid id)
        {
            return _localSettings.RealmInstance.Find<AssetDbo>(id) != null;
        }
    }
}
