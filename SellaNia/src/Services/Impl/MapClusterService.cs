/*
 * Produces map markers for a viewport from a point source that can be replaced. When the
 * configured cluster-stop zoom level is above the viewport's zoom, points are grid-clustered;
 * otherwise the raw points inside the viewport are returned. GetMarkers remembers the last
 * settings so that later lookups recompute against the same viewport. No results are cached, so
 * every call reruns the work.
 */
using GooglemapsClustering.Clustering.Contract;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using GooglemapsClustering.Clustering.Utility;
using GooglemapsClustering.Clustering.Algorithm;
using GooglemapsClustering.Clustering.Data.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.GoogleMaps;
using SellaNia.Utils;

namespace SellaNia.Services.Impl
{
    public class MapClusterService : IMapClusterService
    {
        private IMapItemCache _pointsDatabase;

        private MapViewPortSettings _currentViewPortSettings;

        public MapClusterService(IMapItemCache pointsDatabase)
        {
            this._pointsDatabase = pointsDatabase;
        }

        /// <summary>
        /// Only swaps the point source; clusters are computed on the next GetMarkers call.
        /// </summary>
        public void SetMapItemCache(IMapItemCache pointsDatabase)
        {
            this._pointsDatabase = pointsDatabase;
        }

        public IList<MapItem> GetMarkers(MapViewPortSettings input)
        {
            // The settings are stored before computing, so GetCurrentMapMarkers and
            // GetMapMarkerById reuse this viewport even if this call fails.
            _currentViewPortSettings = input;
            return GetMarkersHelper(input);
        }

        public MapItem GetMapMarkerById(Guid clusterId)
        {
            var allMarkers = GetCurrentMapMarkers();
            if (allMarkers == null) return null;

            // Searches a freshly recomputed marker list, so an id matches only if the current
            // point source and viewport still produce that marker.
            return allMarkers.FirstOrDefault(x => x.MarkerId == clusterId);
        }

        public IList<MapItem> GetCurrentMapMarkers() => GetMarkersHelper(_currentViewPortSettings);

        public MapViewPortSettings GetCurrentViewPortSettings() => _currentViewPortSettings;

        public IList<MapItem> GetMarkersHelper(MapViewPortSettings input)
        {
            try
            {
                var MapViewPortSettingsValidator = new MapViewPortSettingsValidator(input);
                MapViewPortSettingsValidator.Viewport.ValidateLatLon();
                MapViewPortSettingsValidator.Viewport.Normalize();

                var data = this._pointsDatabase.GetPoints();
                GridCluster gridCluster = new GridCluster(data, MapViewPortSettingsValidator);
                // Example: with a stop level of 15, zoom 12 is clustered, while zoom 15 or higher
                // returns individual points.
                if (ClusterAlgorithmConfig.Get.ZoomlevelClusterStop > MapViewPortSettingsValidator.Zoomlevel)
                {
                    return gridCluster.RunCluster();
                }
                return FilterUtil.FilterDataByViewport(data, MapViewPortSettingsValidator.Viewport).ToList();
            }
            catch (Exception ex)
            {
                // Any failure yields null instead of an exception, so callers must check for null.
                return null;
            }
        }
    }
}
