using System;
using GooglemapsClustering.Clustering.Data.Geometry;

namespace GooglemapsClustering.Clustering.Data.Json
{
    /// <summary>
    /// Turns the viewport settings of a marker request into the Boundary and the whole zoom level
    /// the clustering works with. A zoom below 0 counts as 0; a fractional zoom is rounded down.
    /// </summary>
    public class MapViewPortSettingsValidator
    {
        public MapViewPortSettingsValidator(MapViewPortSettings input)
        {
            Viewport = new Boundary
            {
                MinX = input.MinX,
                MaxX = input.MaxX,
                MinY = input.MinY,
                MaxY = input.MaxY
            };
            Zoomlevel = input.ZoomLevel > 0 ? (int)Math.Floor(input.ZoomLevel) : 0;
        }

        public Boundary Viewport { get; }

        public int Zoomlevel { get; }
    }
}
