/*
 * Holds one sensor reading, linked to its asset through AssetId, with its type, unit and display
 * texts.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;
using System;

namespace SellaNia.Data.DataObjects
{
    public class SensorDbo
    {
        public Guid ID { get; set; } = Guid.Empty;
        public Guid AssetId { get; set; }
        public string Description { get; set; }
        public SensorTypeEnum Type { get; set; }
        /// <summary>
        /// This is nullable, so a sensor with no reading stays distinct from a reading of zero.
        /// </summary>
        public float? SensorValue { get; set; }
        public Guid SensorUnitID { get; set; }
        public string SensorValueDescription { get; set; }
        public string SensorValueDescriptionImperial { get; set; }
        public string Unit { get; set; }
    }
}
