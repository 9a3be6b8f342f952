/*
 * Wraps the SellaNia API calls for single assets and points of interest: lookups by id, device or
 * description, paged searches, resource assignment, creating points and checking the point limit.
 * Each method makes one API call and turns the reply into a DTO or a plain value. Failures never
 * reach the caller as exceptions from parsing. They come back as null, false, true or Guid.Empty,
 * depending on the method. The assign and create calls also re-hook the SignalR resource and group
 * handlers when the server answers 404. The logger, the API client and the cancellation token come
 * from the shared base repository.
 */
using System.Diagnostics;
using System.Net;
using SellaNia.Data.Providers;
using SellaNia.Utils;
using SellaNia.Utils.HttpClientCommon;
using SellaNia.Utils.LoggerBase;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Repositories;

public partial class AssetPoiDetailWebRepo : BaseWebRepository, IAssetPoiDetailWebRepo
{
    public AssetPoiDetailWebRepo(ISellaNiaApi sellaNiaApi, IAppLoggerProxy loggerProxy, IOnlineSession onlineSession) : base(sellaNiaApi, loggerProxy, onlineSession)
    {
    }

    /// <summary>
    /// Any exception from the call is logged and the method falls through to return true, so a
    /// failed check reports the asset as active.
    /// </summary>
    public async Task<bool> GetIsActiveAssetStatusByDeviceId(string deviceId)
    {
        try
        {
            var result = await SellaNiaApi.IsAssetActive(deviceId);

            return result;
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return true;
    }

    /// <summary>
    /// The request is sent even for Guid.Empty. The empty id is only checked afterwards, when it
    /// forces a null result alongside a null or empty list.
    /// </summary>
    public async Task<AssetDto> GetAssetDetailByAssetId(Guid id)
    {
        List<AssetDto> assets = await GetAssetsListById(new List<Guid>() { id });

        return assets == null || assets.Count == 0 || id == Guid.Empty ? null : assets.First();
    }

    public async Task<AssetDto> GetAssetDetailByDeviceId(string deviceId)
    {
        // A cancellation already requested returns null before any request is made. A cancellation
        // requested later does not stop the call.
        if (CurrentCancelToken.IsCancellationRequested)
        {
            return null;
        }

        var assetDetail = await SellaNiaApi.AssetByDevice(deviceId);
        return assetDetail;
    }

    /// <summary>
    /// With the defaults (empty filter, page 0, 15 elements) this asks for the first unfiltered
    /// page. A null or non-OK response returns null without logging.
    /// </summary>
    public async Task<RequestResultList<AssetDto>> GetAssetsForSearch(string filter = "", int pageNr = 0, int eleNr = 15)
    {
        var response = await SellaNiaApi.GetAssetsFilteredAsync(filter, pageNr, eleNr);

        if (response == null || response.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        try
        {
            var sw = Stopwatch.StartNew();

            var page = await JsonSerializerUtility.DeserializeObject<Page<AssetDto>>(await response.Content.ReadAsStringAsync());

            LoggerProxy.QuickProfiler(sw, $"Deserialized {page.items.Count} AssetDto items.");

            // EleCount carries the server's total count, not the number of items on this page, so
            // callers can work out how many pages there are.
            return new RequestResultList<AssetDto>
            {
                EleCount = page.totalCount,
                Items = page.items
            };
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    public async Task<AssetDto> AssignResourcetoAssetAsync(AssetDto assetDetail)
    {
        // The serialized text is only used for the debug log; the API call takes the DTO itself.
        var jsonData = assetDetail.SerializeObject();

        LoggerProxy.QuickDebug("Post assignments: " + jsonData);

        var response = await SellaNiaApi.AssignResourceToAssetAsync(assetDetail);

        if (response.IsSuccessStatusCode)
        {
            var result = await response.Content.ReadAsStringAsync();

            LoggerProxy.QuickDebug("Assign assignments result: " + result);

            return result.DeserializeObject<AssetDto>();
        }

        // A 404 re-hooks the SignalR resources and groups handler before returning null. Any other
        // failure status returns null with no further action.
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            AppConstants.SignalRService.HookupResourcesAndGroupsListhandler();
            return null;
        }

        return null;
    }

    /// <summary>
    /// Removal is the same request as assignment. What changes is carried entirely in the
    /// assetDetail passed in.
    /// </summary>
    public async Task<AssetDto> RemoveResourceFromAssetAsync(AssetDto assetDetail)
    {
        return await AssignResourcetoAssetAsync(assetDetail);
    }

    public async Task<PoiDto> GetPoiDetailByPoiId(Guid poiId)
    {
        var response = await SellaNiaApi.Poi(poiId.ToString());

        if (response == null || response.StatusCode != HttpStatusCode.OK)
        {
            // The null-conditional operator keeps this log line from throwing when the response
            // itself is null; the status then prints as empty.
            LoggerProxy.QuickError($"Error when deserializing PoiDto for Id {poiId}. Received status code '{response?.StatusCode}'.");

            return null;
        }

        try
        {
            var data = await response.Content.ReadAsStringAsync();
            var dto = await JsonSerializerUtility.DeserializeObject<PoiDto>(data);
            return dto;
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    public async Task<PoiDto> GetPoiDetailByDescriptionAsync(string description)
    {
        // The description is sent wrapped in a request object rather than as a query value.
        var poiDescription = new PoiCheckDescription
        {
            Description = description
        };

        var response = await SellaNiaApi.GetPoiByDescriptionAsync(poiDescription);

        if (response == null || response.StatusCode != HttpStatusCode.OK)
        {
            LoggerProxy.QuickError($"Error when deserializing PoiDto for description {description}. Received status code '{response?.StatusCode}'.");

            return null;
        }

        try
        {
            return await JsonSerializerUtility.DeserializeObject<PoiDto>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    /// <summary>
    /// Works like the asset search, but a bad status is logged with the filter and paging values
    /// before null is returned.
    /// </summary>
    public async Task<RequestResultList<PoiDto>> GetPoisForSearch(string filter = "", int pageNr = 0, int eleNr = 15)
    {
        var response = await SellaNiaApi.GetPoisFilteredAsync(filter, pageNr, eleNr);

        if (response == null || response.StatusCode != HttpStatusCode.OK)
        {
            LoggerProxy.QuickError($"Error when deserializing PoiDto list with filter '{filter}' pageNr={pageNr} eleNr={eleNr}. Received status code '{response?.StatusCode}'.");

            return null;
        }

        try
        {
            var sw = Stopwatch.StartNew();
            var page = await JsonSerializerUtility.DeserializeObject<Page<PoiDto>>(await response.Content.ReadAsStringAsync());

            LoggerProxy.QuickProfiler(sw, $"Deserialized {page.items.Count} PoiDto items.");

            return new RequestResultList<PoiDto>
            {
                EleCount = page.totalCount,
                Items = page.items
            };
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }

    /// <summary>
    /// Returns the new point's id parsed from the body. Guid.Empty signals failure to the caller,
    /// and a 404 also re-hooks the SignalR handlers.
    /// </summary>
    public async Task<Guid> SetNewPoiDetailAsync(PoiDto newPoiDetailObj)
    {
        var response = await SellaNiaApi.SetNewPoiAsync(newPoiDetailObj);

        if (response.IsSuccessStatusCode)
        {
            return await JsonSerializerUtility.DeserializeObject<Guid>(await response.Content.ReadAsStringAsync());
        }

        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            AppConstants.SignalRService.HookupResourcesAndGroupsListhandler();
        }
        return  Guid.Empty;
    }

    /// <summary>
    /// Null means the limit could not be determined, as opposed to a result saying the limit is or
    /// is not exceeded.
    /// </summary>
    public async Task<LimitResult> DidExceedPoiLimitAsync()
    {
        var response = await SellaNiaApi.DidExceedPoiLimitAsync();

        if (response == null || response.StatusCode != HttpStatusCode.OK)
        {
            LoggerProxy.QuickError($"Error when calling {nameof(DidExceedPoiLimitAsync)}. Received status code '{response?.StatusCode}'.");

            return null;
        }

        try
        {
            return await JsonSerializerUtility.DeserializeObject<LimitResult>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }
        return null;
    }

    /// <summary>
    /// Unlike the asset-active check, an exception here yields false, so a failed check denies the
    /// assignment.
    /// </summary>
    public async Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId)
    {
        try
        {
            return await SellaNiaApi.CanAssignResourceToAsset(assetId, resourceId);
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);

            return false;
        }
    }
}
