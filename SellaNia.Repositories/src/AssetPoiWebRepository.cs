/*
 * Loads map data: point icons and images from the map service, polygon items for the stored client
 * and user, and the full asset and point lists from the SellaNia API. Map service replies are
 * returned as raw bytes or mapped into local PolygonMapItemDbo objects. API replies are parsed
 * into DTO lists. Failures are logged and come back as null, or as (null, false) for the asset
 * list.
 */
using System.Diagnostics;
using System.Net;
using SellaNia.Data.DataObjects;
using SellaNia.Data.Providers;
using SellaNia.Data.Repositories;
using SellaNia.Utils;
using SellaNia.Utils.HttpClientCommon;
using SellaNia.Utils.LoggerBase;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Repositories;

public partial class AssetPoiWebRepository : BaseWebRepository, IAssetPoiWebRepository
{
    /// <summary>
    /// Supplies the client and user ids that the polygon request needs.
    /// </summary>
    private readonly PolygonDataRepository _polygonDataRepo;

    public AssetPoiWebRepository(
        ISellaNiaApi sellaNiaApi,
        IMapServiceApi mapServiceApi,
        IAppLoggerProxy loggerProxy,
        IOnlineSession onlineSession,
        PolygonDataRepository polygonDataRepo) : base(sellaNiaApi, loggerProxy, onlineSession, mapServiceApi)
    {
        _polygonDataRepo = polygonDataRepo;
    }

    public async Task<byte[]> GetMapItemIconByImageInfo(string imageInfo)
    {
        try
        {
            var response = await MapServiceApi.Images(imageInfo);

            var result = await response.Content.ReadAsByteArrayAsync();

            // The downloaded bytes pass through CutPixelCoundation, and its output is what gets
            // returned. Any failure along the way is logged and gives null.
            var halfResult = await CutPixelCoundation(result);

            return halfResult;
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    public async Task<List<PolygonMapItemDbo>> GetPolygonPoiMapItemList()
    {
        var clientId = await _polygonDataRepo.GetClientId();

        // Both ids are required; if either is missing, null is returned and the map service is not
        // called.
        if (clientId == null)
        {
            return null;
        }

        var userId = await _polygonDataRepo.GetUserId();

        if (userId == null)
        {
            return null;
        }

        var data = await MapServiceApi.GetPolygonItems(clientId, userId);

        // Each service item is copied field by field into a PolygonMapItemDbo, with the service Id
        // becoming PolygonId.
        return data.Select(x => new PolygonMapItemDbo
        {
            PolygonId = x.Id,
            PoiIconUrl = x.ImageUrl,
            Latitude = x.Latitude,
            Longitude = x.Longitude,
            PoiRadius = x.Radius,
            Description = x.Description,
            ColorRed = x.ColorRed,
            ColorBlue = x.ColorBlue,
            ColorGreen = x.ColorGreen,
            BackgroundColor = x.BackgroundColor
        }).ToList();
    }

    public async Task<byte[]> GetImage50(string imageName)
    {
        try
        {
            // Unlike the icon method, these bytes are returned unchanged.
            var response = await MapServiceApi.Image50(imageName);

            var result = await response.Content.ReadAsByteArrayAsync();

            return result;
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    public async Task<(List<AssetDto>, bool)> GetAllMapAssetListAsync()
    {
        var response = await SellaNiaApi.GetAllMapAssetListAsync();

        if (response != null && response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var sw = Stopwatch.StartNew();
                var result = await response.Content.ReadAsStringAsync();
                LoggerProxy.QuickProfiler(sw, $"---->read result4: AssetDto: {result.Length}");

                var assetListResult = result.DeserializeObject<UpdatedAssetList>();

                // The same stopwatch keeps running, so this second profiler entry shows the time
                // for reading and parsing together.
                LoggerProxy.QuickProfiler(sw, $"---->read result5: AssetDto: {assetListResult.Assets.Count()}");

                // The flag tells the caller whether the server sent every asset or only part of
                // the list.
                return (assetListResult.Assets, assetListResult.IsFullAssetsList);
            }
            catch (Exception ex)
            {
                LoggerProxy.QuickError(ex);
            }
        }

        return (null, false);
    }

    public async Task<List<PoiDto>> GetAllMapPoiListAsync()
    {
        var response = await SellaNiaApi.GetAllMapPoiListAsync();

        if (response != null && response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var result = await response.Content.ReadAsStringAsync();

                LoggerProxy.QuickDebug($"---->read result6: PoiDto result Length: {result.Length}");

                return result.DeserializeObject<List<PoiDto>>();
            }
            catch (Exception ex)
            {
                LoggerProxy.QuickError(ex);
            }
        }

        return null;
    }
}
