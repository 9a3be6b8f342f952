/*
 * One breadcrumb point of an asset's trail. It is built from a breadcrumb snapshot record plus a
 * status icon and asset id from the caller. FromAssetSnapshotDto copies positions, times, speeds,
 * status, direction and trip type. It builds reason code and PTO text from the localized strings
 * of the services passed in, so those services must be non-null.
 */
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class FCBreadcrumbTrailSnapshot : AbstractSnapshot
    {
        public Guid AssetId { get; set; }
        public long SnapshotIdOriginal { get; set; }
        public byte[] MapIconData { get; set; }
        public ImageSource StatusIconName { get; set; }
        public DateTime Timestamp { get; set; }
        public DateTime LocalTimeStamp { get; set; }
        public DateTime EndTimestamp { get; set; }
        /// <summary>
        /// FromAssetSnapshotDto stores a missing end time as DateTime.MinValue, so this is false
        /// for such records.
        /// </summary>
        public bool IsEndDateAvailable => EndTimestamp != DateTime.MinValue;
        public BreadcrumSnapshotStatusEnum Status { get; set; }
        public string ReasonCode { get; set; }
        public string PTO { get; set; }
        public TripTypeEnum TripType { get; set; }
        public float DirectionDegree { get; set; }
        public bool IsPTO { get; set; }
        /// <summary>
        /// The address is hidden only for private trips.
        /// </summary>
        public bool IsAddressVisible => TripType != TripTypeEnum.Private;

        private ICoreServices _services { get; set; }

        public void FromAssetSnapshotDto(BreadcrumbSnapshotDto snapshot, ICoreServices services, ImageSource statusIconImage, Guid assetId)
        {
            _services = services;
            // Each call makes a fresh Guid, so loading the same record twice gives distinct ids.
            // The record's own id is kept in SnapshotIdOriginal.
            SnapshotId = Guid.NewGuid();
            Longitude = snapshot.Longitude;
            Latitude = snapshot.Latitude;
            EndLongitude = snapshot.EndLongitude;
            EndLatitude = snapshot.EndLatitude;
            AssetId = assetId;
            SnapshotIdOriginal = snapshot.SnapshotID;
            MapIconData = snapshot.StatusImageData;
            StatusIconName = statusIconImage;
            // Both Timestamp and LocalTimeStamp take the record's local time.
            Timestamp = snapshot.LocalTimestamp;
            LocalTimeStamp = snapshot.LocalTimestamp;
            EndTimestamp = snapshot.EndTimeStamp ?? DateTime.MinValue;
            Address = snapshot.Address;
            Speed = snapshot.Speed;
            SpeedLimit = snapshot.SpeedLimit;
            Status = snapshot.Status;
            // The localized label, a colon and the code. A null code leaves only the label and ":
            // ".
            ReasonCode = _services.Strings.ReasonCode + ": " + snapshot.ReasonCode;
            PTO = BreadcrumbHelper.GetPTODescription(snapshot.IsPTO, _services.Strings);
            // A null IsPTO counts as false.
            IsPTO = snapshot.IsPTO != null && (bool)snapshot.IsPTO == true;
            DirectionDegree = snapshot.Direction;
            TripType = snapshot.TripType;
        }
    }
}
