/*
 * Asset position snapshot filled from a trip node record. FromAssetSnapshotDto copies position,
 * icon name, time, address and speeds. It sets AssetId to empty and SnapshotIcon to null.
 */
using ZentaTro.SellaNia.API.Contracts;
using System;

namespace SellaNia.Models
{
    public class FCAssetSnapshot : AbstractSnapshot
    {
        public Guid AssetId { get; set; }
        public byte[] SnapshotIcon { get; set; }
        public string SnapshotIconName { get; set; }
        public DateTime Timestamp { get; set; }
        public DateTime LocalTimeStamp { get; set; }

        public void FromAssetSnapshotDto(TripNodeDto tripNodeDto)
        {
            // new Guid(string) throws if Name is null or not in a GUID format.
            SnapshotId = new Guid(tripNodeDto.Name);
            Longitude = tripNodeDto.Longitude;
            Latitude = tripNodeDto.Latitude;
            AssetId = Guid.Empty;
            SnapshotIcon = null;
            SnapshotIconName = tripNodeDto.Icon;
            Timestamp = tripNodeDto.Timestamp;
            // Both timestamps get the same node value, with no time zone conversion.
            LocalTimeStamp = tripNodeDto.Timestamp;
            Address = tripNodeDto.Address;
            Speed = tripNodeDto.Speed;
            SpeedLimit = tripNodeDto.SpeedLimit;
        }
    }
}
