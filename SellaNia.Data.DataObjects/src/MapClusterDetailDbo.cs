/*
 * Extends a map-item detail with its own ID and a nested list of child map-item details.
 */
using System;
using System.Collections.Generic;

namespace SellaNia.Data.DataObjects
{
    public class MapClusterDetailDbo : MapItemDetailDbo
    {
        public Guid ID { get; set; } = Guid.Empty;
        public List<MapItemDetailDbo> MapItemList { get; set; }
    }
}
