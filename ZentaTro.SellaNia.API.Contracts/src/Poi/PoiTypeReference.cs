using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Base of GeofenceType; shares GeofenceTypeId and Description with it.
    /// </summary>
    public class PoiTypeReference
    {
        /// <summary>
        /// Geofence type id field.
        /// </summary>
        public Guid GeofenceTypeId { get; set; }
        /// <summary>
        /// Description field.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Integer representation of 3-tuple color.
        /// </summary>
        public int FillColor { get; set; }
        /// <summary>
        /// Line weight field.
        /// </summary>
        public Int32 LineWeight { get; set; }
        /// <summary>
        /// Map image field.
        /// </summary>
        public string MapImage { get; set; }
    }
}
