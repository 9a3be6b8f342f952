/*
 * Declares a synchronous store of PoiDbo records keyed by Guid, which can be read singly or all
 * together, and written singly, in bulk or through an initial list load.
 */
using SellaNia.Data.DataObjects;
using System;
using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public interface IPoiRepository
    {
        PoiDbo GetPoi(Guid id);
        IEnumerable<PoiDbo> GetItems();
        void SaveOrUpdate(PoiDbo item);
        void Update(PoiDbo item);
        void SaveAll(IEnumerable<PoiDbo> items);
        bool Exists(Guid id);
        void InitializePois(List<PoiDbo> poiDbos);
    }
}
