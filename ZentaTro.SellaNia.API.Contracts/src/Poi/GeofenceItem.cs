using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Read model for a listed geofence; unlike AddPoiDto nothing is initialised, so Contact and
    /// Address may be null.
    /// </summary>
    public class GeofenceItem
    {
        /// <summary>
        /// Geofence Id field
        /// </summary>
        public Guid GeofenceId { get; set; }
        /// <summary>
        /// Description field
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Latitude fiel
        /// </summary>
        public Double Latitude { get; set; }
        /// <summary>
        /// Longitude field
        /// </summary>
        public Double Longitude { get; set; }
        /// <summary>
        /// Contact field
        /// </summary>
        public ContactInfo Contact { get; set; }
        /// <summary>
        /// Geofence Type Description field
        /// </summary>
        public String GeofenceTypeDescription { get; set; }
        /// <summary>
        /// Geofence Type Id field
        /// </summary>
        public Guid GeofenceTypeId { get; set; }
        /// <summary>
        /// Map Image field
        /// </summary>
        public String MapImage { get; set; }
        /// <summary>
        /// Last updated timestamp field
        /// </summary>
        public DateTime LastUpdatedTimeStamp { get; set; }
        /// <summary>
        /// Address field
        /// </summary>
        public PoiAddress Address { get; set; }
        /// <summary>
        /// Buffer in Meters field
        /// </summary>
        public string BufferInMeters { get; set; }
        /// <summary>
        /// Geodata field
        /// </summary>
        public string GeoData { get; set; }
    }
}
