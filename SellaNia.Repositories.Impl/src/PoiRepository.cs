/*
 * Stores points of interest in Realm with string IDs and converts them to and from data objects
 * keyed by Guid. Lookups parse each stored ID with new Guid while scanning, so a stored ID that is
 * not a valid Guid makes them throw. SaveOrUpdate and Update replace a record by removing and
 * re-adding it. SaveAll merges a server list into the local store by LastUpdatedServer, and
 * InitializePois wipes the store and reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories.Impl.LocalDbObjects;
using Realms;

namespace SellaNia.Repositories.Impl
{
    public class PoiRepository : BaseRepository<PoiDb>, IPoiRepository
    {
        public PoiDbo GetPoi(System.Guid id)
        {
            var poi = All().Where(d=> new Guid(d.ID) == id).FirstOrDefault();
            if (poi == null)
                return null;
            return ToViewModel(poi);
        }

        public IEnumerable<PoiDbo> GetItems()
        {
            return All().Select(m => ToViewModel(m)).ToList();
        }

        public void SaveOrUpdate(PoiDbo item)
        {
            using (var realm = RealmGetInstance())
            using(var transaction = realm.BeginWrite())
            {  
                    // A missing record is simply added, so this method either inserts or replaces,
                    // all within the write transaction.
                    var existingItem = realm.All<PoiDb>().AsEnumerable().Where(i => new Guid(i.ID) == item.ID).FirstOrDefault();
                    if (existingItem != null)
                    {
                        realm.Remove(existingItem);
                    }

                    realm.Add(ToModel(item), false);

                    transaction.Commit();
                
            }
        }


        public void Update(PoiDbo item)
        {
            using (var realm = RealmGetInstance())
            {
                // The lookup runs outside any transaction, and unlike SaveOrUpdate nothing is
                // written when no record has the item's ID.
                var existingItem = realm.All<PoiDb>().AsEnumerable().Where(i => new Guid(i.ID) == item.ID).FirstOrDefault();

                if (existingItem!=null)
                {
                    using (var transaction = realm.BeginWrite())
                    {
                        realm.Remove(existingItem);
                        realm.Add(ToModel(item), false);
                        transaction.Commit();
                    }
                }
            }
        }

        public void SaveAll(IEnumerable<PoiDbo> items)
        {
            using (var realm = RealmGetInstance())
            using (var transaction = realm.BeginWrite())
            {
                // updateExisting collects local records to delete and addNew collects incoming
                // records to insert; both lists are applied after the comparison passes.
                var updateExisting = new List<PoiDbo>();
                var addNew = new List<PoiDbo>();
                var itemsInLocalDb = realm.All<PoiDb>().AsEnumerable().Select(m => ToViewModel(m)).ToList();
                foreach ( var newItem in items)
                {
                    var matching = itemsInLocalDb.Where(i => i.ID == newItem.ID).FirstOrDefault();
                    if (matching != null)
                    {
                        // Only a strictly newer server timestamp replaces a local record; an equal
                        // or older one leaves it as is. Example: a local A at 10:00 with an
                        // incoming A at 10:05 queues the old A for removal and the new A for
                        // insertion, while an incoming A at 10:00 changes nothing.
                        if (newItem.LastUpdatedServer > matching.LastUpdatedServer)
                        {
                            updateExisting.Add(matching);
                            addNew.Add(newItem);
                        }
                    }
                    else
                    {
                        addNew.Add(newItem);
                    }
                }
                // Local records whose ID is absent from the incoming list are deleted, so after
                // commit the store holds only IDs found in items. Example: local {A, B} with
                // incoming {B, C} deletes A and adds C.
                foreach(var oItem in itemsInLocalDb)
                {
                    if (items.Where(i => i.ID == oItem.ID).FirstOrDefault() == null)
                    {
                        updateExisting.Add(oItem);
                    }
                }
                    // Each queued object is mapped back to a model only to get its string ID,
                    // which is then looked up in the live Realm; ToList collects the matches
                    // before any is removed.
                    foreach (var item in updateExisting.Select(i => ToModel(i)).Select(item1 => realm.All<PoiDb>().FirstOrDefault(item2 => item2.ID == item1.ID)).Where(item => item != null).ToList())
                    {
                        realm.Remove(item);
                    }
                foreach (var item in addNew)
                {
                    realm.Add(ToModel(item), false);
                }

                // Removals and additions commit together in this one transaction.
                transaction.Commit();
            }


        }

        public bool Exists(Guid id)
        {
            return All().Where(d=> new Guid(d.ID) == id).Any();
        }

        public void InitializePois(List<PoiDbo> poiDbos)
        {
            using (var realm = RealmGetInstance())
            using(var transaction = realm.BeginWrite())
            {
                // Deleting and reloading share one transaction, so at commit the store switches
                // from the old set to exactly poiDbos.
                realm.RemoveAll<PoiDb>();
                foreach (var p in poiDbos)
                    realm.Add(ToModel(p), false);
                transaction.Commit();
            }
        }

        /// <summary>
        /// SpecifyKind relabels the timestamp as UTC without shifting it, so a 10:00 value of any
        /// kind is stored as 10:00 UTC; ToViewModel reads it back through UtcDateTime.
        /// </summary>
        public PoiDb ToModel(PoiDbo poi) =>
            new PoiDb
            {
                ID = poi.ID.ToString(),
                TypeId = poi.TypeId.ToString(),
                Description= poi.Description,
                TypeDescription = poi.TypeDescription,
                Longitude = poi.Longitude,
                Latitude = poi.Latitude,
                LastUpdatedServer = DateTime.SpecifyKind(poi.LastUpdatedServer, DateTimeKind.Utc),
                Street = poi.Street,
                Street2 = poi.Street2,
                City = poi.City,
                ProvinceCode = poi.ProvinceCode,
                CountryCode = poi.CountryCode,
                Country = poi.Country,
                PostalCode = poi.PostalCode,
                Phone = poi.Phone,
                Email = poi.Email,
                ContactName = poi.ContactName,
                Title = poi.Title,
                Unit = poi.Unit,
                Buffer = poi.Buffer,
                IsBufferMetric = poi.IsBufferMetric,
                BufferFillColorInt = poi.BufferFillColorInt,
                BufferLineWeight = poi.BufferLineWeight,
                ImageName = poi.ImageName,
                ImageData = poi.ImageData,
                FullAddress = poi.FullAddress,
                ShortAddress = poi.ShortAddress,
                Coordinates = poi.Coordinates,
                GeoData = poi.GeoData,
            };

        /// <summary>
        /// Throws if the stored ID or TypeId is not a valid Guid string.
        /// </summary>
        public PoiDbo ToViewModel(PoiDb poi) =>
            new PoiDbo
            {
                ID = new Guid(poi.ID),
                TypeId = new Guid(poi.TypeId),
                Description = poi.Description,
                TypeDescription = poi.TypeDescription,
                Longitude = poi.Longitude,
                Latitude = poi.Latitude,
                LastUpdatedServer = poi.LastUpdatedServer.UtcDateTime,
                Street = poi.Street,
                Street2 = poi.Street2,
                City = poi.City,
                ProvinceCode = poi.ProvinceCode,
                CountryCode = poi.CountryCode,
                Country = poi.Country,
                PostalCode = poi.PostalCode,
                Phone = poi.Phone,
                Email = poi.Email,
                ContactName = poi.ContactName,
                Title = poi.Title,
                Unit = poi.Unit,
                Buffer = poi.Buffer,
                IsBufferMetric = poi.IsBufferMetric,
                BufferFillColorInt = poi.BufferFillColorInt,
                BufferLineWeight = poi.BufferLineWeight,
                ImageName = poi.ImageName,
                ImageData = poi.ImageData,
                FullAddress = poi.FullAddress,
                ShortAddress = poi.ShortAddress,
                Coordinates = poi.Coordinates,
                GeoData = poi.GeoData
            };
    }
}
