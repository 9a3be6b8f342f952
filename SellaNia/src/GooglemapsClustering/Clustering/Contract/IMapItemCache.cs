using System.Collections.Generic;
using GooglemapsClustering.Clustering.Data.Geometry;

namespace GooglemapsClustering.Clustering.Contract
{
    /// <summary>
    /// The source of the single map items that the clustering works on.
    /// </summary>
    public interface IMapItemCache
    {
        IList<MapItem> GetPoints();
    }
}
