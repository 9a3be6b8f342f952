/*
 * Carries an odometer reading, a flag saying whether that reading is metric, and operating time as
 * a count of seconds.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetOdometerEngineHoursDto
    {
        [DataMember]
        public bool IsOdometerMetric { get; set; }
        [DataMember]
        public long Odometer { get; set; }
        [DataMember]
        public long OperatingSeconds { get; set; }
    }
}
