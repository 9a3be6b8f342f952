/*
 * Describes one sensor: its identity, description, type and unit, and a nullable reading that can
 * be absent. The reading's description is given in two forms, the second named Imperial.
 */
using System;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class Sensor
    {
        [DataMember]
        public Guid SensorId { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public SensorTypeEnum Type { get; set; }
        [DataMember]
        public float? SensorValue { get; set; }
        [DataMember]
        public Guid SensorUnitID { get; set; }
        [DataMember]
        public string SensorValueDescription { get; set; }
        [DataMember]
        public string SensorValueDescriptionImperial { get; set; }
        [DataMember]
        public string Unit { get; set; }
    }
}
