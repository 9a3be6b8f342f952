/*
 * A Realm-persisted record of one sensor reading tied to an asset, holding its value, unit and
 * descriptions. Each property carries Preserve so the linker keeps it for Realm's mapping.
 */
using Realms;
using System;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    public class SensorDb: RealmObject
    {
        [Preserve]
        public string ID { get; set; }
        [Preserve]
        public string AssetId { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public int Type { get; set; }
        /// <summary>
        /// This is nullable, so a sensor with no reading is stored as null rather than zero.
        /// </summary>
        [Preserve]
        public float? SensorValue { get; set; }
        [Preserve]
        public string SensorUnitID { get; set; }
        [Preserve]
        public string SensorValueDescription { get; set; }
        [Preserve]
        public string SensorValueDescriptionImperial { get; set; }
        [Preserve]
        public string Unit { get; set; }

    }
}
