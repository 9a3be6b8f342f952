using ZentaTro.SellaNia.API.Contracts.Enums;
using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Shape and its coordinates for a new geofence; the format of the GeoData string is not
    /// defined here.
    /// </summary>
    public class AddPoiGeoData
    {
        /// <summary>
        /// Geo data field
        /// </summary>
        public string GeoData { get; set; }
        /// <summary>
        /// Zone shape field
        /// </summary>
        public ZoneShapeEnum ZoneShape { get; set; }
        /// <summary>
        /// Buffer field
        /// </summary>
        public int Buffer { get; set; }
        /// <summary>
        /// Is buffer metric
        /// </summary>
        public bool IsBufferMetric { get; set; }
    }
}
