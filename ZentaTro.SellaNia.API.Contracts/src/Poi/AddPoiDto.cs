using ZentaTro.SellaNia.API.Contracts.Enums;
using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Payload for creating a point of interest; the constructor fills every nested object so a
    /// fresh instance can be populated field by field.
    /// </summary>
    public class AddPoiDto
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
        /// Geofence type id
        /// </summary>
        public Guid GeofenceTypeId { get; set; }
        /// <summary>
        /// Category type field
        /// </summary>
        public CategoryTypeEnum CategoryType { get; set; }
        /// <summary>
        /// Address field initialization.
        /// </summary>
        public PoiAddress Address { get; set; }
        /// <summary>
        /// Geodata field initializtion.
        /// </summary>
        public AddPoiGeoData GeoData { get; set; }
        /// <summary>
        /// Contact field initialization.
        /// </summary>
        public AddPoiContactDto Contact { get; set; }
        /// <summary>
        /// Email updates field initialiation.
        /// </summary>
        public PoiEmailUpdates EmailUpdates { get; set; }

        /// <summary>
        /// Nested objects are created here; removing this makes Address, GeoData, Contact and
        /// EmailUpdates null on a new instance.
        /// </summary>
        public AddPoiDto()
        {
            Address = new PoiAddress();
            GeoData = new AddPoiGeoData();
            Contact = new AddPoiContactDto();
            EmailUpdates = new PoiEmailUpdates();
        }
    }
}
