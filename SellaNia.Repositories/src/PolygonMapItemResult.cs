/*
 * Describes a polygon geofence for a map: id, description, fill and stroke colours, line
 * thickness, raw geodata, x/y locations and a last-updated time. Each JsonProperty repeats its
 * property's name, so the JSON keys stay fixed if a property is renamed.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace SellaNia.Repositories
{
    public class PolygonMapItemResult
    {
        [JsonProperty("GeofenceId")]
        public Guid GeofenceId { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("FillColor")]
        public FCFillColor FillColor { get; set; }

        [JsonProperty("StrokeColor")]
        public FCStrokeColor StrokeColor { get; set; }

        [JsonProperty("Thickness")]
        public int Thickness { get; set; }

        [JsonProperty("GeoData")]
        public string GeoData { get; set; }

        [JsonProperty("Locations")]
        public List<FCLocation> Locations { get; set; }

        /// <summary>
        /// Not nullable, so JSON without this key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("LastUpdatedTimeStamp")]
        public DateTime LastUpdatedTimeStamp { get; set; }
    }
}
