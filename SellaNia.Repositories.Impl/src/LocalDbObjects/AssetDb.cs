/*
 * Realm-stored local copy of one asset: its identifiers, description, last known position, speed
 * and heading, ignition and status values, address parts, an optional image and odometer reading.
 * As a RealmObject subclass, its public properties are persisted by Realm.
 */
using Realms;
using System;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    [Preserve(AllMembers = true)]
    public class AssetDb : RealmObject
    {
        public string ID { get; set; }

        public string MapItemId { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null when the object is constructed.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so an asset can be stored without a known position.
        /// </summary>
        public double? LastKnownLongitude { get; set; }

        public double? LastKnownLatitude { get; set; }

        public int IconSize { get; set; }

        /// <summary>
        /// Starts at -1 when no type is assigned.
        /// </summary>
        public int MapItemType { get; set; } = -1;

        public DateTimeOffset LastUpdated { get; set; }

        public string ResourceDescription { get; set; }

        public string ResourceId { get; set; }

        public bool IgnitionState { get; set; }

        public int Status { get; set; }

        public double SpeedMI { get; set; }

        public double Direction { get; set; }

        public string ImageName { get; set; }

        /// <summary>
        /// Raw image bytes are stored inline in the record alongside ImageName.
        /// </summary>
        public byte[] ImageData { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        public string Country { get; set; }

        public string TypeDescription { get; set; }

        public long Odometer { get; set; }

        public bool IsOdometerMetric { get; set; }
    }
}
