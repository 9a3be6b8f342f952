using System;
using System.Collections.Generic;
using SellaNia.Data.DataObjects;

namespace GooglemapsClustering.Clustering.Data.Geometry
{
    /// <summary>
    /// One marker for the map. A single item (Count 1) carries its asset or POI in MapItemDetail
    /// and uses that item's ID as MarkerId; a cluster carries the items it groups in childNodes,
    /// their number in Count and their centroid in Lat/Lon.
    /// </summary>
    public class MapItem
    {
        public Guid MarkerId { get; set; }
        public int Count { get; set; } = 1;
        public double Lat { get; set; }
        public double Lon { get; set; }
        public MarkerTypeEnum MarkerType { get; set; }
        public MapItemDetailDbo MapItemDetail { get; set; }
        /// <summary>
        /// The single items inside a cluster; empty for a single item.
        /// </summary>
        public IList<MapItem> childNodes { get; set; } = new List<MapItem>();
    }
}
