/*
 * Summarises one asset's trip: ids, start and end points, speeds, distance and time totals, fuel
 * figures and two time zone strings. The start and end points use the core snapshot type, while
 * the Snapshots sequence holds full Snapshot records that add position, speed and violation flags.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;

using System;
using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public class AssetTripResult
    {
        public Guid AssetId { get; set; }

        public float AverageSpeed { get; set; }

        public string BranchTimeZone { get; set; }

        public SnapshotCoreInfo EndPoint { get; set; }

        /// <summary>
        /// Nullable, so a trip can carry no fuel economy value at all.
        /// </summary>
        public decimal? FuelEconomy { get; set; }

        public float MaxSpeed { get; set; }

        public TripTypeEnum TripType { get; set; }

        /// <summary>
        /// Virtual, so a derived class such as the list item may override it.
        /// </summary>
        public virtual IEnumerable<Snapshot> Snapshots { get; set; }

        public SnapshotCoreInfo StartPoint { get; set; }

        public string TimeZone { get; set; }

        public int TotalDistanceInMeters { get; set; }

        public int TotalDurationInSeconds { get; set; }

        public float TotalFuelConsumption { get; set; }

        public int TotalIdlingTimeInSeconds { get; set; }

        public int TotalMovingTimeInSeconds { get; set; }

        public Guid TripId { get; set; }
    
        public decimal FuelConsumptionMultiplierFactor { get; set; }
    }
}
