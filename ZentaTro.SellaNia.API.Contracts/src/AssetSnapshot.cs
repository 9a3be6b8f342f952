/*
 * Records one position of an asset at one moment, with both Timestamp and LocalTimeStamp and an
 * icon given as a name plus raw bytes.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetSnapshot
    {
        [DataMember]
        public Guid SnapshotId { get; set; }
        [DataMember]
        public Guid AssetId { get; set; }
        [DataMember]
        public DateTime Timestamp { get; set; }
        [DataMember]
        public DateTime LocalTimeStamp { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public double Longitude { get; set; }
        [DataMember]
        public byte[] SnapshotIcon { get; set; }
        [DataMember]
        public string SnapshotIconName { get; set; }
    }
}
