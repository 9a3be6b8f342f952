namespace GooglemapsClustering.Clustering.Data.Json
{
    /// <summary>
    /// The visible map area and zoom level a marker request is for: X is the longitude, Y the
    /// latitude, in degrees.
    /// </summary>
    public class MapViewPortSettings
    {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
        public double ZoomLevel { get; set; }
    }
}
