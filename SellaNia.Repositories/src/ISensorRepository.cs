/*
 * Declares a synchronous store of SensorDbo records that are read and deleted per asset Guid,
 * saved in bulk, checked by id, and invalidated as a whole.
 */
using SellaNia.Data.DataObjects;
using System;
using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public interface ISensorRepository
    {
        IEnumerable<SensorDbo> GetItemsForAssetId(Guid assetId);
        void SaveAll(IEnumerable<SensorDbo> items);
        void DeleteAllByAssetId(Guid assetId);
        bool Exists(Guid id);
        void InvalidateRepository();
    }
}
