using System;
using System.Linq;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace SellaNia.Utils.Helpers
{
    /// <summary>
    /// Display texts of assets and POIs for the map panel and the search and cluster lists:
    /// addresses, update times, heading and status icon.
    /// </summary>
    public static class AssetPoiHelper
    {
        private const string DEFAULT_DATETIME_FORMAT = "hh:mm tt | MMM dd, yyyy";

        private static readonly string[] CompassPoints = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

        /// <summary>
        /// "Updated at" with the asset's last report time, or "Last update" for an offline asset,
        /// whose report is old; empty when the asset or its time is unknown.
        /// </summary>
        public static string GetFormattedDateByStatus(AssetDbo asset, ISellaNiaStrings strings)
        {
            if (asset == null || asset.LastUpdated == DateTime.MinValue)
            {
                return string.Empty;
            }

            var label = asset.Status == AssetStatusEnum.Offline ? strings.LastUpdate : strings.UpdatedAt;
            return $"{label} {FormatDate(asset.LastUpdated)}";
        }

        /// <summary>
        /// "Updated at" followed by the time, as the map panel shows it.
        /// </summary>
        public static string GetUpdatedAtFormat(DateTime dateTime, ISellaNiaStrings strings)
        {
            return $"{strings.UpdatedAt} {FormatDate(dateTime)}";
        }

        /// <summary>
        /// Street, city and province, the blank ones left out.
        /// </summary>
        public static string GetSCPFormattedAddress(AssetDbo asset)
        {
            return asset == null ? string.Empty : JoinAddress(asset.Street, asset.City, asset.Province);
        }

        /// <summary>
        /// Street, city, province and country, the blank ones left out.
        /// </summary>
        public static string GetSCPCFormattedAddress(AssetDbo asset)
        {
            return asset == null ? string.Empty : JoinAddress(asset.Street, asset.City, asset.Province, asset.Country);
        }

        /// <summary>
        /// City, province and country, the blank ones left out.
        /// </summary>
        public static string GetCPCFormattedAddress(AssetDbo asset)
        {
            return asset == null ? string.Empty : JoinAddress(asset.City, asset.Province, asset.Country);
        }

        public static string GetCPCFormattedAddress(PoiDbo poi)
        {
            return poi == null ? string.Empty : JoinAddress(poi.City, poi.ProvinceCode, poi.CountryCode);
        }

        /// <summary>
        /// The heading as one of the eight compass points (0 = north, clockwise); a heading outside
        /// 0-360 means none is known and gives the plain "Direction" label.
        /// </summary>
        public static string GetDirectionTextByDirection(double direction, ISellaNiaStrings strings)
        {
            if (double.IsNaN(direction) || direction < 0 || direction > 360)
            {
                return strings.Direction;
            }

            return CompassPoints[(int)Math.Round(direction / 45d) % CompassPoints.Length];
        }

        /// <summary>
        /// The file name of the status icon, the same icons as the asset details use.
        /// </summary>
        public static string GetStatusImage(AssetDbo asset)
        {
            switch (asset?.Status)
            {
                case AssetStatusEnum.Online:
                    return "ic_asset_online";
                case AssetStatusEnum.Offline:
                    return "ic_asset_status_offline";
                case AssetStatusEnum.Parked:
                    return "ic_asset_status_parked";
                case AssetStatusEnum.Crash:
                    return "ic_crash_red";
                case AssetStatusEnum.Panic:
                    return "ic_asset_status_panic";
                case AssetStatusEnum.Satellite:
                    return "ic_asset_status_satellite";
                case AssetStatusEnum.Private:
                    return "ic_contact_avatar";
                default:
                    return "ic_asset_status_unknown";
            }
        }

        /// <summary>
        /// The time is taken as UTC and shown on the local clock, as the last-update converter
        /// does.
        /// </summary>
        private static string FormatDate(DateTime dateTime)
        {
            return dateTime.Add(TimeZoneInfo.Local.GetUtcOffset(dateTime)).ToString(DEFAULT_DATETIME_FORMAT);
        }

        private static string JoinAddress(params string[] parts)
        {
            return string.Join(", ", parts.Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}
