/*
 * Carries a postal address as street lines, city, postal code and province and country codes. No
 * property has a default, so any property that is not set is null.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AddressDto
    {
        [DataMember]
        public string Street { get; set; }
        [DataMember]
        public string Street2 { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string PostalCode { get; set; }
        [DataMember]
        public string ProvinceCode { get; set; }
        [DataMember]
        public string CountryCode { get; set; }
    }
}
