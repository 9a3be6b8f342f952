/*
 * Holds branch defaults: five flags that choose metric or imperial units for departure radius,
 * weight, dimensions, distance and temperature, a default time zone and country code, and two
 * route settings in whole minutes.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class BranchOptionsDto
    {
        [DataMember]
        public bool IsDepartureRadiusMetric { get; set; }
        [DataMember]
        public bool IsDefaultWeightMetric { get; set; }
        [DataMember]
        public bool IsDefaultDimensionMetric { get; set; }
        [DataMember]
        public bool IsDefaultDistanceMetric { get; set; }
        [DataMember]
        public bool IsDefaultTemperatureMetric { get; set; }
        [DataMember]
        public string DefaultTimeZone { get; set; }
        [DataMember]
        public string DefaultCountryCode { get; set; }
        [DataMember]
        public int RouteLateInMinutes { get; set; }
        [DataMember]
        public int RouteRepeatLateInMinutes { get; set; }
    }
}
