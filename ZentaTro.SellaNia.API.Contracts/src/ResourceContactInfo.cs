using System;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    /// <summary>
    /// A resource (driver) flattened for the app: the contact fields of its personal information
    /// and its work status. Also the body of a new resource, where ResourceID is Guid.Empty.
    /// </summary>
    public class ResourceContactInfo
    {
        public Guid ResourceID { get; set; }
        public string Description { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public byte[] Picture { get; set; }
        public WorkStatusEnum ResourceWorkStatus { get; set; }
    }
}
