using System.Collections.Generic;
using System.Linq;
using GooglemapsClustering.Clustering.Contract;
using GooglemapsClustering.Clustering.Data.Geometry;
using SellaNia.Data.DataObjects;

namespace GooglemapsClustering.Clustering.Data.Repository
{
    /// <summary>
    /// Holds the assets and POIs of one map refresh as single map items. An item without a known
    /// position is left out. The parameterless constructor gives an empty cache.
    /// </summary>
    public class MapItemCache : IMapItemCache
    {
        private readonly IList<MapItem> _points;

        public MapItemCache() : this(new List<MapItemDetailDbo>())
        {
        }

        /// <summary>
        /// MapItemType Asset (2) becomes an asset marker; every other type (the POI kinds) a POI
        /// marker.
        /// </summary>
        public MapItemCache(List<MapItemDetailDbo> mapItemDetails)
        {
            _points = mapItemDetails
                .Where(x => x.LastKnownLatitude.HasValue && x.LastKnownLongitude.HasValue)
                .Select(x => new MapItem
                {
                    MarkerId = x.ID,
                    Lat = x.LastKnownLatitude.Value,
                    Lon = x.LastKnownLongitude.Value,
                    MapItemDetail = x,
                    MarkerType = x.MapItemType == (int)MapItemTypeDbo.Asset ? MarkerTypeEnum.Asset : MarkerTypeEnum.Poi
                })
                .ToList();
        }

        public IList<MapItem> GetPoints() => _points;
    }
}
