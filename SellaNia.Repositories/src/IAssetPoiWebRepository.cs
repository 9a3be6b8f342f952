/*
 * Declares the map's web reads: icons and images as bytes, polygon POIs, the asset list paired
 * with a flag, and the POI list.
 */
using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Repositories;

public interface IAssetPoiWebRepository
{
    Task<byte[]> GetMapItemIconByImageInfo(string imageInfo);

    Task<List<PolygonMapItemDbo>> GetPolygonPoiMapItemList();

    Task<byte[]> GetImage50(string imageName);

    Task<(List<AssetDto>, bool)> GetAllMapAssetListAsync();

    Task<List<PoiDto>> GetAllMapPoiListAsync();
}
