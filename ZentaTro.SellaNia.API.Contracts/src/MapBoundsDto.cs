/*
 * Describes a map area by its SouthWest and NorthEst corner positions; either may be null.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class MapBoundsDto
    {
        [DataMember]
        public GpsPosition SouthWest { get; set; }
        [DataMember]
        public GpsPosition NorthEst { get; set; }
    }
}
