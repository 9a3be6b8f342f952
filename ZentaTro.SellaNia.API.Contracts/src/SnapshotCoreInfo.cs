/*
 * Holds the fields shared by trip start and end points and by each Snapshot: address, two fuel
 * levels, a home-base flag, a reference id and two nullable timestamps.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract()]
    public class SnapshotCoreInfo
    {
        [DataMember]
        public AddressDto Address { get; set; }
        [DataMember]
        public DateTime? BranchTimeStamp { get; set; }
        [DataMember]
        public double FuelLevel { get; set; }
        [DataMember]
        public double FuelLevel2 { get; set; }
        [DataMember]
        public bool IsAtHomeBase { get; set; }
        [DataMember]
        public DateTime? LocalTimeStamp { get; set; }
        [DataMember]
        public string SnapshotRefId { get; set; }
    }
}
