/*
 * Describes a geofence's geometry for JSON: its id, a buffer size with a metric flag, the raw
 * geodata string under the key Geodata, and coordinates.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public class FCGeoData
    {
        [JsonProperty("GeofenceId")]
        public Guid GeofenceId { get; set; }

        [JsonProperty("Buffer")]
        public int Buffer { get; set; }

        [JsonProperty("IsBufferMetric")]
        public bool IsBufferMetric { get; set; }

        [JsonProperty("Geodata")]
        public string GeodataString { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET keys it by its property name.
        /// </summary>
        public List<FCCoordinate> Coordinates
        {
            get;
            set;
        }
    }
}
