/*
 * Returns, as a single value, the DeviceStatusEnum status that a newly added device has.
 */
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract()]
    public class NewDeviceResult
    {
        [DataMember]
        public DeviceStatusEnum NewDeviceStatus { get; set; }
    }
}
