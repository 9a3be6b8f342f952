using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// DataContract opts each member in explicitly; properties without DataMember are not
    /// serialized.
    /// </summary>
    [DataContract]
    public class PoiAddress
    {
        /// <summary>
        /// Street
        /// </summary>
        [DataMember]
        public string Street { get; set; }
        /// <summary>
        /// Street2
        /// </summary>
        [DataMember]
        public string Street2 { get; set; }
        /// <summary>
        /// City
        /// </summary>
        [DataMember]
        public string City { get; set; }
        /// <summary>
        /// County
        /// </summary>
        [DataMember]
        public string County { get; set; }
        /// <summary>
        /// PostalCode
        /// </summary>
        [DataMember]
        public string PostalCode { get; set; }
        /// <summary>
        /// ProvinceCode
        /// </summary>
        [DataMember]
        public string ProvinceCode { get; set; }
        /// <summary>
        /// CountryCode
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }
        /// <summary>
        /// AddressInfo
        /// </summary>
        [DataMember]
        public string AddressInfo { get; set; }
        /// <summary>
        /// Complete address in one line
        /// </summary>
        [DataMember]
        public string OneLineAddressText { get; set; }

        /// <summary>
        /// Every part except OneLineAddressText starts empty so address parts can be joined without
        /// null checks.
        /// </summary>
        public PoiAddress()
        {
            Street = string.Empty;
            Street2 = string.Empty;
            City = string.Empty;
            County = string.Empty;
            PostalCode = string.Empty;
            ProvinceCode = string.Empty;
            CountryCode = string.Empty;
            AddressInfo = string.Empty;
        }
    }
}
