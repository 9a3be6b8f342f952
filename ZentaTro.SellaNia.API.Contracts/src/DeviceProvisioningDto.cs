using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    /// <summary>
    /// Links a device id to its provisioning status.
    /// </summary>
    [DataContract]
    public class DeviceProvisioningDto
    {
        [DataMember]
        public string DeviceId { get; set; }
        [DataMember]
        public DeviceStatusEnum Status { get; set; }
    }
}
