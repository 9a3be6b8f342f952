/*
 * Describes an asset's current state: position, speed and heading, status, address, an image as a
 * name plus bytes, odometer and engine readings, and its sensors. Address, OdometerEngine and
 * Sensors are not created here, so they stay null until set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetDto
    {
        [DataMember]
        public Guid AssetId { get; set; }
        /// <summary>
        /// Nullable, so an asset with no known position can be sent without coordinates.
        /// </summary>
        [DataMember]
        public double? LastKnownLongitude { get; set; }
        [DataMember]
        public double? LastKnownLatitude { get; set; }
        [DataMember]
        public string Description { get; set; } = string.Empty;
        [DataMember]
        public string ResourceDescription { get; set; }
        /// <summary>
        /// DateTime.MinValue here and Guid.Empty below equal the types' own defaults, so these two
        /// initializers change nothing; only Description gets a non-null default.
        /// </summary>
        [DataMember]
        public DateTime LastUpdated { get; set; } = DateTime.MinValue;
        [DataMember]
        public Guid ResourceId { get; set; } = Guid.Empty;
        [DataMember]
        public AssetStatusEnum Status { get; set; }
        [DataMember]
        public double SpeedMI { get; set; }
        [DataMember]
        public double Direction { get; set; }
        [DataMember]
        public AddressDto Address { get; set; }
        [DataMember]
        public string ImageName { get; set; }
        [DataMember]
        public byte[] ImageData { get; set; }
        [DataMember]
        public string TypeDescription { get; set; }
        [DataMember]
        public AssetOdometerEngineHoursDto OdometerEngine { get; set; }
        [DataMember]
        public List<Sensor> Sensors { get; set; }
        [DataMember]
        public int OperatingHours { get; set; }
        [DataMember]
        public long GPSOdometer { get; set; }
        [DataMember]
        public int DeviceType { get; set; }
    }
}
