/*
 * Marks a trip type for one asset across the window from StartTimeStamp to EndTimeStamp. Nothing
 * here checks the order of the two times.
 */
using System;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetTripTypeChange
    {
        [DataMember]
        public Guid AssetId { get; set; }
        [DataMember]
        public DateTime StartTimeStamp { get; set; }
        [DataMember]
        public DateTime EndTimeStamp { get; set; }
        [DataMember]
        public TripTypeEnum TripType { get; set; }
    }
}
