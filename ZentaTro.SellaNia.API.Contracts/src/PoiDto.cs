/*
 * Describes a point of interest: position, address parts, contact details, descriptive text, an
 * image as a name plus bytes, and a buffer with its unit flag, fill colour and line weight.
 * FullAddress and ShortAddress build display strings from the address parts. They have no
 * DataMember attribute, so DataContractSerializer does not write them.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class PoiDto
    {
        [DataMember]
        public Guid PoiId { get; set; }
        [DataMember]
        public double Longitude { get; set; }
        [DataMember]
        public double Latitude { get; set; }
        [DataMember]
        public DateTime LastUpdated { get; set; }
        [DataMember]
        public string GeoData { get; set; }
        [DataMember]
        public string Street { get; set; }
        [DataMember]
        public string Street2 { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string ProvinceCode { get; set; }
        [DataMember]
        public string CountryCode { get; set; }
        [DataMember]
        public string County { get; set; }
        [DataMember]
        public string PostalCode { get; set; }
        [DataMember]
        public string Phone { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string ContactName { get; set; }
        [DataMember]
        public string TypeDescription { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Unit { get; set; }
        [DataMember]
        public string Description { get; set; } = string.Empty;
        [DataMember]
        public string ImageName { get; set; }
        [DataMember]
        public byte[] ImageData { get; set; }
        /// <summary>
        /// A plain int; IsBufferMetric below is the only indication of its unit.
        /// </summary>
        [DataMember]
        public int Buffer { get; set; }
        [DataMember]
        public bool IsBufferMetric { get; set; }
        [DataMember]
        public int BufferFillColor { get; set; }
        [DataMember]
        public int BufferLineWeight { get; set; }

        public string FullAddress
        {
            get
            {
                // Joins Street, Street2, City, ProvinceCode and CountryCode with ", ", adding a
                // separator only when the text so far and the next part are both non-blank. A null
                // part adds nothing, and the result is never null. For example, Street "12 Main",
                // Street2 null, City "Leeds", ProvinceCode "" and CountryCode "GB" give "12 Main,
                // Leeds, GB". A whitespace-only part gets no separator before it but is still
                // appended as it is. County, Unit and Title are left out.
                var address = Street;
                address += (!string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(Street2)) ? ", " : string.Empty;
                address += Street2;
                address += (!string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(City)) ? ", " : string.Empty;
                address += City;
                address += (!string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(ProvinceCode)) ? ", " : string.Empty;
                address += ProvinceCode;
                address += (!string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(CountryCode)) ? ", " : string.Empty;
                address += CountryCode;

                return address;
            }
        }

        public string ShortAddress
        {
            get
            {
                // Applies the same rule to City and ProvinceCode alone: "Leeds" and "WY" give
                // "Leeds, WY", a null City with "WY" gives "WY", and two nulls give an empty
                // string.
                var address = City;
                address += (!string.IsNullOrWhiteSpace(City) && !string.IsNullOrWhiteSpace(ProvinceCode)) ? ", " : string.Empty;
                address += ProvinceCode;

                return address;
            }
        }
    }
}
