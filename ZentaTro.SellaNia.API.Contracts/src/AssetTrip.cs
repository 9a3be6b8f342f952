/*
 * Defines trip summaries. AssetTripDetails holds one trip's identity, speeds, fuel figures, totals
 * and time zones, plus its start, end and per-snapshot points. AssetTrip extends it with counts of
 * driving events. StartPoint and EndPoint use SnapshotCoreInfo, while Snapshots uses the richer
 * Snapshot subclass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetTrip : AssetTripDetails
    {
        /// <summary>
        /// Five of these counts share names with the violation flags on Snapshot, but
        /// NumberOfCrashes has no matching flag there. Nothing here derives the counts from those
        /// flags.
        /// </summary>
        [DataMember]
        public int NumberOfCrashes { get; set; }
        [DataMember]
        public int NumberOfHarshBreakings { get; set; }
        [DataMember]
        public int NumberOfHarshCornerings { get; set; }
        [DataMember]
        public int NumberOfRacings { get; set; }
        [DataMember]
        public int NumberOfRapidAccelerations { get; set; }
        [DataMember]
        public int NumberOfSpeedings { get; set; }
    }

    [DataContract()]
    public class AssetTripDetails
    {
        [DataMember]
        public Guid TripId { get; set; }
        [DataMember]
        public Guid AssetId { get; set; }
        [DataMember]
        public float AverageSpeed { get; set; }
        [DataMember]
        public string BranchTimeZone { get; set; }
        [DataMember]
        public SnapshotCoreInfo StartPoint { get; set; }
        [DataMember]
        public SnapshotCoreInfo EndPoint { get; set; }
        /// <summary>
        /// Nullable, unlike the other fuel values, so a trip can carry no fuel economy.
        /// </summary>
        [DataMember]
        public decimal? FuelEconomy { get; set; }
        [DataMember]
        public float MaxSpeed { get; set; }
        [DataMember]
        public TripTypeEnum TripType { get; set; }
        /// <summary>
        /// Virtual, so a derived type could override it, but AssetTrip does not. No collection is
        /// created here, so the property may be null.
        /// </summary>
        [DataMember]
        public virtual IEnumerable<Snapshot> Snapshots { get; set; }
        [DataMember]
        public string TimeZone { get; set; }
        [DataMember]
        public int TotalDistanceInMeters { get; set; }
        [DataMember]
        public int TotalDurationInSeconds { get; set; }
        [DataMember]
        public float TotalFuelConsumption { get; set; }
        [DataMember]
        public int TotalIdlingTimeInSeconds { get; set; }
        [DataMember]
        public int TotalMovingTimeInSeconds { get; set; }
        [DataMember]
        public decimal FuelConsumptionMultiplierFactor { get; set; }
    }
}
