/*
 * Declares the web calls for asset and POI details: reading an asset by id or device id, paged
 * searches of assets and POIs, assigning or removing an asset's resource, reading and creating
 * POIs, and checking the POI limit.
 */
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Repositories;

/// <summary>
/// Numbered from 1, so a default zero value matches none of the members.
/// </summary>
public enum CommunicationMethodEnum
{
    Handheld = 1,
    MDT = 2,
    Fax = 3,
    Email = 4,
    ApplePush = 5
}

public interface IAssetPoiDetailWebRepo : IBaseWebRepository
{
    Task<bool> GetIsActiveAssetStatusByDeviceId(string deviceId);

    Task<AssetDto> GetAssetDetailByAssetId(Guid id);

    Task<AssetDto> GetAssetDetailByDeviceId(string deviceId);

    Task<RequestResultList<AssetDto>> GetAssetsForSearch(string filter = "", int pageNr = 0, int eleNr = 15);

    Task<AssetDto> AssignResourcetoAssetAsync(AssetDto assetDetail);

    Task<AssetDto> RemoveResourceFromAssetAsync(AssetDto assetDetail);

    Task<PoiDto> GetPoiDetailByPoiId(Guid poiId);

    Task<PoiDto> GetPoiDetailByDescriptionAsync(string description);

    Task<RequestResultList<PoiDto>> GetPoisForSearch(string filter = "", int pageNr = 0, int eleNr = 15);

    Task<Guid> SetNewPoiDetailAsync(PoiDto newPoiDetailObj);

    Task<LimitResult> DidExceedPoiLimitAsync();

    Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId);
}
