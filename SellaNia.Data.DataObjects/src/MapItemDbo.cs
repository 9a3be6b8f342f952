/*
 * Base record for a map marker: position, icon size, text, image info, type and last update.
 */
using System;

namespace SellaNia.Data.DataObjects
{
    public class MapItemDbo
    {
        public Guid ID { get; set; }
        /// <summary>
        /// The coordinates are nullable, so a missing position is kept apart from 0.
        /// </summary>
        public double? LastKnownLongitude { get; set; }
        public double? LastKnownLatitude { get; set; }
        public int IconSize { get; set; }
        public string Description { get; set; } = string.Empty;
        public string ImageInfo { get; set; } = string.Empty;
        /// <summary>
        /// This starts at -1 until a type is assigned.
        /// </summary>
        public int MapItemType { get; set; } = -1;
        public DateTime LastUpdated { get; set; } = DateTime.MinValue;
    }
}
