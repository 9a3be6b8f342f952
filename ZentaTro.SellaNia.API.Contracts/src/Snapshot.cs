/*
 * Extends SnapshotCoreInfo with motion and driving-event data for one point of a trip: direction,
 * distance, GPS position, speed and limit, five violation flags, a working-hours flag, a reason
 * code and a nullable timestamp.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class Snapshot : SnapshotCoreInfo
    {
        [DataMember]
        public float Direction { get; set; }
        [DataMember]
        public float Distance { get; set; }
        [DataMember]
        public GpsPosition GPSPosition { get; set; }
        [DataMember]
        public bool IsHarshBreakingViolated { get; set; }
        [DataMember]
        public bool IsHarshCorneringViolated { get; set; }
        [DataMember]
        public bool IsInWorkingHours { get; set; }
        [DataMember]
        public bool IsRacingViolated { get; set; }
        [DataMember]
        public bool IsRapidAccelerationViolated { get; set; }
        [DataMember]
        public bool IsSpeedingViolated { get; set; }
        [DataMember]
        public bool IsValidGPS { get; set; }
        /// <summary>
        /// An int here, whereas BreadcrumbSnapshotDto carries ReasonCode as a string, so mapping
        /// between the two needs a conversion.
        /// </summary>
        [DataMember]
        public int ReasonCode { get; set; }
        [DataMember]
        public int Speed { get; set; }
        [DataMember]
        public int SpeedLimit { get; set; }
        [DataMember]
        public DateTime? TimeStamp { get; set; }
    }
}
