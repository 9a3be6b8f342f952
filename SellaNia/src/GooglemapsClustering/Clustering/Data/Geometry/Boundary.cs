using System;

namespace GooglemapsClustering.Clustering.Data.Geometry
{
    /// <summary>
    /// A map viewport in degrees: X is the longitude (MinX west, MaxX east), Y the latitude (MinY
    /// south, MaxY north). After Normalize, MinX greater than MaxX means the viewport crosses the
    /// antimeridian.
    /// </summary>
    public class Boundary
    {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }

        /// <summary>
        /// Keeps the latitudes within -90..90, and widens a viewport that spans 360 longitude
        /// degrees or more to the whole world (-180..180).
        /// </summary>
        public void ValidateLatLon()
        {
            MinY = Math.Clamp(MinY, -90, 90);
            MaxY = Math.Clamp(MaxY, -90, 90);
            if (MaxX - MinX >= 360)
            {
                MinX = -180;
                MaxX = 180;
            }
        }

        /// <summary>
        /// Wraps both longitudes into -180..180, e.g. MinX 170, MaxX 190 becomes 170, -170.
        /// </summary>
        public void Normalize()
        {
            MinX = NormalizeLongitude(MinX);
            MaxX = NormalizeLongitude(MaxX);
        }

        private static double NormalizeLongitude(double lon)
        {
            if (lon >= -180 && lon <= 180)
            {
                return lon;
            }
            var wrapped = (lon + 180) % 360;
            return (wrapped < 0 ? wrapped + 360 : wrapped) - 180;
        }
    }
}
