using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using GooglemapsClustering.Clustering.Data.Config;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using GooglemapsClustering.Clustering.Utility;

namespace GooglemapsClustering.Clustering.Algorithm
{
    /// <summary>
    /// Grid clustering of the items inside a viewport. The world map, as the map draws it (Web
    /// Mercator), is cut into square cells of ClusterAlgorithmConfig.GridCellPixels screen pixels,
    /// so a cell halves with each zoom level. The items of a cell form a group, and a group absorbs
    /// a neighbouring cell's group whose centroid lies within half a cell of its own. A group of one
    /// stays a single item; a bigger group becomes a cluster.
    /// </summary>
    public class GridCluster
    {
        private const double MaxMercatorLatitude = 85.05112878;

        private readonly IList<MapItem> _points;
        private readonly MapViewPortSettingsValidator _input;

        public GridCluster(IList<MapItem> points, MapViewPortSettingsValidator input)
        {
            _points = points;
            _input = input;
        }

        /// <summary>
        /// Returns the single items and clusters of the viewport, ordered by grid cell.
        /// </summary>
        public IList<MapItem> RunCluster()
        {
            // The world is 256 * 2^zoom pixels wide, so this is the cell size in degrees of
            // longitude (and in the same units of Mercator latitude).
            var cellSize = ClusterAlgorithmConfig.Get.GridCellPixels * 360.0 / (256 * Math.Pow(2, _input.Zoomlevel));

            var cells = new SortedDictionary<(long X, long Y), List<MapItem>>();
            foreach (var point in FilterUtil.FilterDataByViewport(_points, _input.Viewport))
            {
                var key = ((long)Math.Floor((point.Lon + 180) / cellSize), (long)Math.Floor((MercatorY(point.Lat) + 180) / cellSize));
                if (!cells.TryGetValue(key, out var group))
                {
                    group = new List<MapItem>();
                    cells[key] = group;
                }
                group.Add(point);
            }

            foreach (var key in cells.Keys.ToList())
            {
                if (!cells.TryGetValue(key, out var group))
                {
                    continue;
                }
                for (var dx = -1; dx <= 1; dx++)
                {
                    for (var dy = -1; dy <= 1; dy++)
                    {
                        var neighbourKey = (key.X + dx, key.Y + dy);
                        if ((dx != 0 || dy != 0) && cells.TryGetValue(neighbourKey, out var neighbour) &&
                            CentroidDistance(group, neighbour) < cellSize / 2)
                        {
                            group.AddRange(neighbour);
                            cells.Remove(neighbourKey);
                        }
                    }
                }
            }

            return cells.Values.Select(group => group.Count == 1 ? group[0] : ToCluster(group)).ToList();
        }

        /// <summary>
        /// The cluster sits at the mean position of its items. Its MarkerId is derived from the
        /// ids of its items, so the same items give the same id when the markers are computed
        /// again (GetMapMarkerById finds a cluster that way).
        /// </summary>
        private static MapItem ToCluster(List<MapItem> group)
        {
            var ids = group.Select(x => x.MarkerId).OrderBy(x => x).SelectMany(x => x.ToByteArray()).ToArray();
            return new MapItem
            {
                MarkerId = new Guid(MD5.HashData(ids)),
                Count = group.Count,
                Lat = group.Average(x => x.Lat),
                Lon = group.Average(x => x.Lon),
                childNodes = group
            };
        }

        private static double CentroidDistance(List<MapItem> a, List<MapItem> b)
        {
            var dx = a.Average(x => x.Lon) - b.Average(x => x.Lon);
            var dy = a.Average(x => MercatorY(x.Lat)) - b.Average(x => MercatorY(x.Lat));
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The latitude on the Mercator map, in the units of longitude degrees (-180..180).
        /// </summary>
        private static double MercatorY(double lat)
        {
            var radians = Math.Clamp(lat, -MaxMercatorLatitude, MaxMercatorLatitude) * Math.PI / 180;
            return Math.Log(Math.Tan(Math.PI / 4 + radians / 2)) * 180 / Math.PI;
        }
    }
}
