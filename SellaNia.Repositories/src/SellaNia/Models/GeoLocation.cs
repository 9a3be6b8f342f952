/*
 * Holds a latitude and longitude pair; DataContract and DataMember mark both properties for data
 * contract serialization.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SellaNia.Models
{
    [DataContract]
    public class GeoLocation
    {
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }
    }
}
