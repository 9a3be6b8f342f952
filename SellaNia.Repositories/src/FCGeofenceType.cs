using System;

namespace SellaNia.Repositories
{
    /// <summary>
    /// This type has two Guid identifiers, GeofenceTypeId and ID, which are distinct properties and
    /// must not be confused.
    /// </summary>
    public class FCGeofenceType
    {
        /// <summary>
        /// Gets or sets the geofence type id.
        /// </summary>
        /// <value>The geofence type id.</value>
        public Guid GeofenceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        /// <value>The fill color.</value>
        public int FillColor { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the poi color.
        /// </summary>
        /// <value>The poi color.</value>
        public string POIColor { get; set; }

        /// <summary>
        /// Gets or sets the poi count.
        /// </summary>
        /// <value>The poi count.</value>
        public int POICount { get; set; }

        /// <summary>
        /// Gets or sets the map image.
        /// </summary>
        /// <value>The map image.</value>
        public string MapImage { get; set; }

        /// <summary>
        /// Gets or sets the width of the line.
        /// </summary>
        /// <value>The width of the line.</value>
        public int LineWeight { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
    }
}
