using System;

namespace SellaNia.Models
{
    /// <summary>
    /// This class contains the common properties of asset and breadcrumb snapshots
    /// </summary>
    public abstract class AbstractSnapshot
    {
        public Guid SnapshotId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// End coordinates are null when a snapshot has no end point. The start pair is always set.
        /// </summary>
        public double? EndLatitude { get; set; }
        public double? EndLongitude { get; set; }
        public string Address { get; set; }
        public int Speed { get; set; }
        public int SpeedLimit { get; set; }
    }
}
