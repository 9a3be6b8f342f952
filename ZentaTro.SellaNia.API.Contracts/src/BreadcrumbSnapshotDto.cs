/*
 * Carries one breadcrumb point on an asset's track. It holds position, local time, speed figures,
 * ignition and GPS flags, a status and a list of violations, an optional end time and end
 * position, and a status image as a name plus bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class BreadcrumbSnapshotDto
    {
        [DataMember]
        public long SnapshotID { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public double Longitude { get; set; }
        [DataMember]
        public DateTime LocalTimestamp { get; set; }
        /// <summary>
        /// The speed fields are bytes and hold 0 to 255. An unchecked cast from a larger int wraps,
        /// so 300 arrives as 44.
        /// </summary>
        [DataMember]
        public byte Speed { get; set; }
        [DataMember]
        public byte SpeedLimit { get; set; }
        [DataMember]
        public byte SpeedLimitMI { get; set; }
        [DataMember]
        public bool IsIgnitionON { get; set; }
        [DataMember]
        public bool IsValidGPS { get; set; }
        /// <summary>
        /// A string here, while Snapshot.ReasonCode is an int.
        /// </summary>
        [DataMember]
        public string ReasonCode { get; set; }
        [DataMember]
        public AssetStatusEnum AssetStatus { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public BreadcrumSnapshotStatusEnum Status { get; set; }
        /// <summary>
        /// Uses the same enum as Status, so one point can carry a main status plus a list of
        /// further ones. The list is not created here and may be null.
        /// </summary>
        [DataMember]
        public List<BreadcrumSnapshotStatusEnum> Violations { get; set; }
        [DataMember]
        public float Direction { get; set; }
        [DataMember]
        public TripTypeEnum TripType { get; set; }
        [DataMember]
        public DateTime? EndTimeStamp { get; set; }
        [DataMember]
        public double? EndLatitude { get; set; }
        [DataMember]
        public double? EndLongitude { get; set; }
        [DataMember]
        public string ResourceName { get; set; }
        [DataMember]
        public bool? IsPTO { get; set; }
        [DataMember]
        public string StatusImageName { get; set; }
        [DataMember]
        public byte[] StatusImageData { get; set; }
    }
}
