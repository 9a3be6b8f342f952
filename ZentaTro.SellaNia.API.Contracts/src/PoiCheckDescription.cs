/*
 * Wraps a single description string as its own data contract.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class PoiCheckDescription
    {
        [DataMember]
        public string Description { get; set; }
    }
}
