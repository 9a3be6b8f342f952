using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Adds lifecycle flags to PoiTypeReference; IsDeleted marks a type rather than removing it, so
    /// lists may need to filter it out.
    /// </summary>
    public class GeofenceType : PoiTypeReference
    {
        /// <summary>
        /// Whether it is system field
        /// </summary>
        public bool IsSystem { get; set; }
        /// <summary>
        /// Is deleted field
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Last updated timestamp field
        /// </summary>
        public DateTime LastUpdatedTimeStamp { get; set; }
    }
}
