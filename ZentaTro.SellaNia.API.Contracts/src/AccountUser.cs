/*
 * Carries an account holder's name, contact details and postal address as plain strings. Every
 * property starts as an empty string, so an instance built in code reads empty rather than null
 * until it is set. Unlike AddressDto, the region fields here are named Province and Country, not
 * codes.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AccountUser
    {
        [DataMember]
        public string Name { get; set; } = string.Empty;
        [DataMember]
        public string ContactName { get; set; } = string.Empty;
        [DataMember]
        public string Email { get; set; } = string.Empty;
        [DataMember]
        public string Phone { get; set; } = string.Empty;
        [DataMember]
        public string Street { get; set; } = string.Empty;
        [DataMember]
        public string Street2 { get; set; } = string.Empty;
        [DataMember]
        public string City { get; set; } = string.Empty;
        [DataMember]
        public string Province { get; set; } = string.Empty;
        [DataMember]
        public string Country { get; set; } = string.Empty;
        [DataMember]
        public string PostalCode { get; set; } = string.Empty;
    }
}
