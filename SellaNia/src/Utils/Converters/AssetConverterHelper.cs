/*
 * Maps asset data between three shapes: server AssetDto contracts become local AssetDbo records
 * through ToModel, local records go back to AssetDto through the list ToContract, and records
 * become MapItemDetailDbo entries for the map through the single-item ToContract, which
 * ToContracts applies to each element. Every method builds a fresh list in input order and only
 * reads its input. An empty input gives an empty list, and a null one throws when the foreach
 * starts.
 */
using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;

namespace SellaNia.Utils.Converters
{
    /// <summary>
    /// Conversions between server asset contracts, local asset records and map items.
    /// </summary>
    public static class AssetConverterHelper
    {
        ///<summary>
        /// Converts IEnumerable<AssetDbo> to List<MapItemDetailDbo>
        /// </summary>
        public static List<MapItemDetailDbo> ToContracts(this IEnumerable<AssetDbo> assetList)
        {   
            // Every map item here uses the default description, so resource names are never
            // preferred in this overload.
            var listModel = new List<MapItemDetailDbo>();
            // Input order is kept, with one map item per asset.
            foreach (AssetDbo asset in assetList)
            {
                listModel.Add(asset.ToContract());
            }
            return listModel;
        }
        ///<summary>
        /// Converts AssetDbo to MapItemDetailDbo
        /// </summary>
        public static MapItemDetailDbo ToContract(this AssetDbo asset, bool showAssetAsResourceNameFirs = false)
        {   
            // The resource description is chosen only when the flag is true, ResourceId is not
            // Guid.Empty and ResourceDescription has text. For example, flag true with a set
            // ResourceId but an empty ResourceDescription still shows Description. MapItemType is
            // always stored as the integer of MapItemTypeDbo.Asset, not as the enum itself.
            return new MapItemDetailDbo()
            {
                ID = asset.ID,
                Description = showAssetAsResourceNameFirs && asset.ResourceId != Guid.Empty && !string.IsNullOrEmpty(asset.ResourceDescription) ? asset.ResourceDescription : asset.Description,
                LastKnownLatitude = asset.LastKnownLatitude,
                LastKnownLongitude = asset.LastKnownLongitude,
                ImageInfo = asset.ImageName,
                ImageStream= asset.ImageData,
                LastUpdated = asset.LastUpdated,
                MapItemType = (int)MapItemTypeDbo.Asset
            };
        }
        ///<summary>
        /// Converts List<AssetDto> to List<AssetDbo>
        /// </summary>
        public static List<AssetDbo> ToModel(this List<AssetDto> assetList)
        {   
            var listModel = new List<AssetDbo>();
            foreach (AssetDto asset in assetList)
            {
                // Address fields are read from asset.Address directly, so each incoming contract
                // needs an Address. OdometerEngine may be null, and then IsOdometerMetric becomes
                // false and Odometer becomes 0.
                var assetDbo = new AssetDbo()
                {
                    ID = asset.AssetId,
                    Description = asset.Description,
                    ResourceId = asset.ResourceId,
                    ResourceDescription = asset.ResourceDescription,
                    Street = asset.Address.Street,
                    Province = asset.Address.ProvinceCode,
                    Status = asset.Status,
                    City = asset.Address.City,
                    Country = asset.Address.CountryCode,
                    Direction = asset.Direction,
                    SpeedMI = asset.SpeedMI,
                    TypeDescription = asset.TypeDescription,
                    IsOdometerMetric = asset.OdometerEngine?.IsOdometerMetric ?? false,
                    Odometer = asset.OdometerEngine?.Odometer ?? 0,
                    LastKnownLatitude = asset.LastKnownLatitude,
                    LastKnownLongitude = asset.LastKnownLongitude,
                    ImageData = asset.ImageData,
                    ImageName = asset.ImageName,
                    LastUpdated = asset.LastUpdated
                };
                listModel.Add(assetDbo);
            }
            return listModel;
        }
        ///<summary>
        /// Converts List<AssetDbo> to List<AssetDto>
        /// </summary>
        public static List<AssetDto> ToContract(this List<AssetDbo> assetDboList)
        {   
            var listEntity = new List<AssetDto>();
            // Each record yields one contract in the same position, and the input records are not
            // changed.
            foreach (AssetDbo assetDbo in assetDboList)
            {
                // Only identity, position, image and timestamp are copied back; address, status,
                // speed and resource fields are dropped.
                var asset = new AssetDto()
                {
                    AssetId = assetDbo.ID,
                    Description = assetDbo.Description,
                    LastKnownLatitude = assetDbo.LastKnownLatitude,
                    LastKnownLongitude = assetDbo.LastKnownLongitude,
                    ImageData = assetDbo.ImageData,
                    ImageName = assetDbo.ImageName,
                    LastUpdated = assetDbo.LastUpdated
                };
                listEntity.Add(asset);
            }
            return listEntity;
        }
    }
}
