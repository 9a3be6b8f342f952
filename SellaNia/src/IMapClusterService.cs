/*
 * Contract for a map marker service: it returns map items for a viewport, the current markers and
 * one marker by cluster id, and it accepts a map item cache through a setter.
 */
using GooglemapsClustering.Clustering.Contract;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using System;
using System.Collections.Generic;

namespace SellaNia
{
    public interface IMapClusterService
    {
        IList<MapItem> GetMarkers(MapViewPortSettings input);
        IList<MapItem> GetCurrentMapMarkers();
        MapItem GetMapMarkerById (Guid clusterId);
        void SetMapItemCache(IMapItemCache pointsDatabase);
    }
}
