/*
 * One recorded trip point, adding heading, distance, GPS position, speed and speed limit, a reason
 * code, a time stamp and per-event violation flags to the core snapshot info.
 */
using System;

namespace SellaNia.Repositories
{
    public class Snapshot : SnapshotCoreInfo
    {
        public float Direction { get; set; }

        public float Distance { get; set; }

        public GpsPosition GPSPosition { get; set; }

        public bool IsHarshBreakingViolated { get; set; }

        public bool IsHarshCorneringViolated { get; set; }

        public bool IsInWorkingHours { get; set; }

        public bool IsRacingViolated { get; set; }

        public bool IsRapidAccelerationViolated { get; set; }

        public bool IsSpeedingViolated { get; set; }

        public bool IsValidGPS { get; set; }

        public int ReasonCode { get; set; }

        public int Speed { get; set; }

        public int SpeedLimit { get; set; }

        /// <summary>
        /// Nullable, and separate from the branch and local time stamps inherited from the base
        /// type.
        /// </summary>
        public DateTime? TimeStamp { get; set; }
    }
}
