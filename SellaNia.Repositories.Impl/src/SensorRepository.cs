/*
 * Stores sensor readings for assets in a Realm database, converting between the SensorDbo objects
 * callers use and the string-keyed SensorDb records Realm holds. Guids are stored as strings and
 * parsed back on every read, and the sensor type is kept as an int. Construction starts a
 * background task that removes every stored sensor. Each write method opens its own Realm
 * instance, writes in one transaction and disposes the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories.Impl.LocalDbObjects;
using Realms;

namespace SellaNia.Repositories.Impl
{
    public class SensorRepository: BaseRepository<SensorDb>, ISensorRepository
    {
        public SensorRepository()
        {
            // Not awaited, so the constructor returns before the table is cleared.
            Task.Run(() => InvalidateRepository());
        }
       public IEnumerable<SensorDbo> GetItemsForAssetId(Guid assetId)
        {
            // Filtering is by parsed Guid, so each stored AssetId string must be a valid Guid.
            var assetSersors = All().Where(x => new Guid(x.AssetId) == assetId);
            return assetSersors.Select(a => ToViewModel(a));
        }

        public void SaveAll(IEnumerable<SensorDbo> items)
        {
            var realm = RealmGetInstance();

            using (var transaction = realm.BeginWrite())
            {
                foreach(var item in items)
                {
                    // All items are added in one transaction, committed once after the loop.
                    realm.Add(ToModel(item));
                }

                transaction.Commit();
            }

            realm.Dispose();
        }

        public void DeleteAllByAssetId(Guid assetId)
        {
            var realm = RealmGetInstance();

            using (var transaction = realm.BeginWrite())
            {
                // AsEnumerable makes the Guid comparison run in memory over every sensor record,
                // inside the write transaction.
                var itemsToDelete = realm.All<SensorDb>()
                                        .AsEnumerable()
                                        .Where(x => new Guid(x.AssetId) == assetId);

                foreach (var itemTodelete in itemsToDelete)
                    realm.Remove(itemTodelete);

                transaction.Commit();
            }

            realm.Dispose();
        }

        /// <summary>
        /// True when any stored record's ID parses to the given Guid.
        /// </summary>
        public bool Exists(Guid id)
        {
            return All()
                .Where(d => new Guid(d.ID) == id)
                .Any();
        }

        public void InvalidateRepository()
        {
            var realm = RealmGetInstance();

            using (var transaction = realm.BeginWrite())
            {
                realm.RemoveAll<SensorDb>();
                transaction.Commit();
            }

            realm.Dispose();
        }

        /// <summary>
        /// Type is stored through Convert.ToInt32, and ToViewModel casts the int back to
        /// SensorTypeEnum.
        /// </summary>
        private SensorDb ToModel(SensorDbo sensor)
        {
            return new SensorDb
            {
                ID = sensor.ID.ToString(),
                AssetId = sensor.AssetId.ToString(),
                Description = sensor.Description,
                Type = Convert.ToInt32(sensor.Type),
                SensorValue = sensor.SensorValue,
                SensorUnitID = sensor.SensorUnitID.ToString(),
                SensorValueDescription = sensor.SensorValueDescription,
                SensorValueDescriptionImperial = sensor.SensorValueDescriptionImperial
            };
        }

        private SensorDbo ToViewModel(SensorDb sensor)
        {
            return new SensorDbo
            {
                ID = new Guid(sensor.ID),
                AssetId = new Guid(sensor.AssetId),
                Description = sensor.Description,
                Type = (ZentaTro.SellaNia.API.Contracts.Enums.SensorTypeEnum)sensor.Type,
                SensorValue = sensor.SensorValue,
                SensorUnitID = new Guid(sensor.SensorUnitID),
                SensorValueDescription = sensor.SensorValueDescription,
                SensorValueDescriptionImperial = sensor.SensorValueDescriptionImperial
            };
        }
    }
}
