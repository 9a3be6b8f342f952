/*
 * Contract for loading assets and points of interest. It covers details by id singly or in lists,
 * paged search with a text filter, full map lists and image bytes by name. It also assigns or
 * removes a resource on an asset and checks whether an assignment is allowed. The two list lookups
 * by id are synchronous; the other calls return tasks.
 */
using SellaNia.Data.DataObjects;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SellaNia.Services
{
    public interface IAssetPoiService
    {
        Task<AssetDbo> GetAssetDetail(Guid assetId);

        List<AssetDbo> GetAssetsDetailsById(List<Guid> assetIdList);

        List<PoiDbo> GetPoisDetailsById(List<Guid> poiIdList);

        Task<AssetDbo> AssignResourcetoAssetAsync(AssetDto asset);

        Task<AssetDbo> RemoveResourceFromAssetAsync(AssetDto asset);

        Task<PoiDbo> GetPoiDetail(Guid poiId);

        Task<RequestResultList<AssetDbo>> GetAssetsForSearch(String filter = "", int pageNr = 0);

        Task<RequestResultList<PoiDbo>> GetPoisForSearch(String filter = "", int pageNr = 0);

        Task<List<AssetDbo>> GetAllMapAssetListAsync();

        Task<List<PoiDbo>> GetAllMapPoiListAsync();

        Task<PoiDbo> GetMapPoiByIdAsync(Guid id);

        Task<byte[]> GetImageDataFor(string imageName, bool isMapImage);

        Task GetAllMapItems();

        Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId);

    }
}
