/*
 * Defines the Realm-persisted form of an asset. As a RealmObject, its public properties become
 * stored columns, and records are matched through the primary key. The defaults below mark fields
 * that have not been filled yet.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;
using System;
using Realms;

namespace SellaNia.Data.DataObjects
{
    /// <summary>
    /// Flat data object for one tracked vehicle, combining position, status, address, odometer and
    /// its map-item fields in a single record. Kept in the local store by ID.
    /// </summary>
    public class AssetDbo : RealmObject
    {
        /// <summary>
        /// This starts as Guid.Empty, so a caller must give each record its own ID before adding
        /// it, or the records will collide on the key.
        /// </summary>
        [PrimaryKey]
        public Guid ID { get; set; } = Guid.Empty;
        /// <summary>
        /// Both coordinates are nullable, so an unknown position stays distinct from latitude or
        /// longitude 0.
        /// </summary>
        public double? LastKnownLongitude { get; set; }
        public double? LastKnownLatitude { get; set; }
        public int IconSize { get; set; }
        public string ResourceDescription { get; set; }
        public bool IgnitionState { get; set; }
        public AssetStatusEnum Status { get; set; }
        public double SpeedMI { get; set; }
        public double Direction { get; set; }
        public string ImageName { get; set; }
        public byte[] ImageData { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string TypeDescription { get; set; }
        public long Odometer { get; set; }
        public long GPSOdometer { get; set; }
        public bool IsOdometerMetric { get; set; }
        public int OperatingHours { get; set; }
        public int DeviceType { get; set; }
        public Guid MapItemId { get; set; } = Guid.Empty;
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// This starts at -1 until a real map item type is assigned.
        /// </summary>
        public int MapItemType { get; set; } = -1;
        /// <summary>
        /// DateTime.MinValue is the value before any update time is set.
        /// </summary>
        public DateTime LastUpdated { get; set; } = DateTime.MinValue;
        public Guid ResourceId { get; set; } = Guid.Empty;
    }
}
