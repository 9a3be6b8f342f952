using System.Collections.Generic;
using System.Linq;
using GooglemapsClustering.Clustering.Data.Geometry;

namespace GooglemapsClustering.Clustering.Utility
{
    /// <summary>
    /// Selects the map items that lie inside a viewport.
    /// </summary>
    public static class FilterUtil
    {
        /// <summary>
        /// Edges count as inside. A normalized viewport whose MinX is greater than its MaxX crosses
        /// the antimeridian: it holds the longitudes from MinX to 180 and from -180 to MaxX.
        /// </summary>
        public static IList<MapItem> FilterDataByViewport(IList<MapItem> data, Boundary viewport)
        {
            return data.Where(p => p.Lat >= viewport.MinY && p.Lat <= viewport.MaxY &&
                                   (viewport.MinX <= viewport.MaxX
                                       ? p.Lon >= viewport.MinX && p.Lon <= viewport.MaxX
                                       : p.Lon >= viewport.MinX || p.Lon <= viewport.MaxX))
                       .ToList();
        }
    }
}
