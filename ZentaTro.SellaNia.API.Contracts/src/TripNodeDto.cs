/*
 * Describes one node on a trip: identity, name, icon and status strings, time, position, speed and
 * limit, address, node type, and a SnapshotRefId of the same name as the one in SnapshotCoreInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class TripNodeDto
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Icon { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public DateTime Timestamp { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public double Longitude { get; set; }
        [DataMember]
        public int Speed { get; set; }
        [DataMember]
        public int SpeedLimit { get; set; }
        [DataMember]
        public string Address { get; set; }
        /// <summary>
        /// Starts as an empty list, so violations can be added without a null check. Unlike
        /// BreadcrumbSnapshotDto, the violations here are plain strings.
        /// </summary>
        [DataMember]
        public List<string> Violations { get; set; } = new List<string>();
        [DataMember]
        public TripNodeTypeEnum NodeType { get; set; }
        [DataMember]
        public string SnapshotRefId { get; set; }
    }
}
