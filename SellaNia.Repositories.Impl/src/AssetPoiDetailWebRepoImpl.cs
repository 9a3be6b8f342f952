/*
 * Fetches asset and POI details from the SellaNia API through Refit clients built on the shared
 * client and settings of the base repository. Most methods first check that the HTTP client exists
 * and the device has internet, and return null, false, Guid.Empty or an empty result if not. Most
 * failures become those same default values, and some are logged with the method name. The assign
 * and remove calls rethrow, CanAssignResourceToAsset and DidExceedPoiLimitAsync have no catch, and
 * a bad request from the remove call that reports a resource on a trip becomes an exception. The
 * two search methods wrap their results in RequestResultList and mark cancelled requests so
 * callers can tell them apart from empty results.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SellaNia.Settings;
using SellaNia.Services.Navigation;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;
using Wkx;

namespace SellaNia.Repositories.Impl
{
    public class AssetPoiDetailWebRepoImpl : BaseWebRepository, IAssetPoiDetailWebRepo, IBaseWebRepository
    {
        private readonly IAppSettings _appSettings;

        public AssetPoiDetailWebRepoImpl(IAppSettings appSettings, HttpClientProvider httpClientProvider,
            IUIAlertService uiAlertService, INetwork connectivity) : base(httpClientProvider, uiAlertService,
            connectivity)
        {
            _appSettings = appSettings;
        }

        /// <summary>
        /// Skips the client and connectivity checks that the other methods make. Any exception
        /// gives false, so an unreachable API looks the same as an inactive asset.
        /// </summary>
        public async Task<Boolean> GetIsActiveAssetStatusByDeviceId(string deviceId)
        {
            try
            {
                return await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).IsAssetActive(deviceId);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when offline or on any exception, which is logged with the method name.
        /// </summary>
        public async Task<AssetDto> GetAssetDetailByAssetId(Guid assetId)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                return await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).Asset(assetId);
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetAssetDetailByAssetId" }
                });

                return null;
            }
        }

        public async Task<AssetDto> GetAssetDetailByDeviceId(string deviceId)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                return await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).AssetByDevice(deviceId);
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetAssetDetailByDeviceId" }
                });

                return null;
            }
        }

        /// <summary>
        /// Returns null on a non-success status or a body that deserializes to null. Exceptions
        /// from the call or the parsing reach the caller.
        /// </summary>
        public async Task<AssetDto> AssignResourcetoAssetAsync(AssetDto asset)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .AssignResourceToAssetAsync(asset);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var result = JsonConvert.DeserializeObject<AssetDto>(await response.Content.ReadAsStringAsync());
                if (result == null)
                {
                    return null;
                }

                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Has no try block, so network and API exceptions reach the caller; only a missing client
        /// or no internet gives false.
        /// </summary>
        public async Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return false;
            }
            return await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                .CanAssignResourceToAsset(assetId, resourceId);
        }

        public async Task<AssetDto> RemoveResourceFromAssetAsync(AssetDto asset)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .AssignResourceToAssetAsync(asset);

                // The body is read before the status checks because the bad-request case below
                // needs its text.
                var content = await response.Content.ReadAsStringAsync();

                // A 400 whose body contains "AssetResourceOnTrip" is turned into an exception with
                // that message. Callers can then tell this case apart from other failures, which
                // return null.
                if (response.StatusCode == HttpStatusCode.BadRequest && content.Contains("AssetResourceOnTrip"))
                {
                    throw new Exception("AssetResourceOnTrip");
                }

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var result = JsonConvert.DeserializeObject<AssetDto>(await response.Content.ReadAsStringAsync());
                if (result == null)
                {
                    return null;
                }

                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns null when offline or when the API gives a non-success status. Clients that are
        /// not express get a default LimitResult without any request being made.
        /// </summary>
        public async Task<LimitResult> DidExceedPoiLimitAsync()
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            if (!_appSettings.IsFcExpress)
            {
                //for client that are not express return false for exceeded limit
                return new LimitResult();
            }

            var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).DidExceedPoiLimitAsync();
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<LimitResult>(await response.Content.ReadAsStringAsync());
        }

        // throws no exception
        public async Task<PoiDto> GetPoiDetailByDescriptionAsync(string description)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .GetPoiByDescriptionAsync(
                        new PoiCheckDescription() { Description = description });
                return await GetObjectFor<PoiDto>(response);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<PoiDto> GetPoiDetailByPoiId(Guid poiId)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            try
            {
                CancelSellaNiaHttpClientRequest();

                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).Poi(poiId.ToString());
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var result = JsonConvert.DeserializeObject<PoiDto>(await response.Content.ReadAsStringAsync());

                // A POI stored only as geometry comes back with latitude 0. Its WKT in GeoData is
                // parsed, and the centre's Y becomes Latitude and X becomes Longitude. A POI whose
                // latitude really is 0 also has its coordinates replaced, as long as GeoData is
                // set.
                if (result.Latitude.Equals(0) && !String.IsNullOrEmpty(result.GeoData))
                {
                    var centroid = Wkx.Geometry.Deserialize<WktSerializer>(result.GeoData).GetCenter();

                    result.Latitude = Convert.ToDouble(centroid.Y);
                    result.Longitude = Convert.ToDouble(centroid.X);
                }

                if (result == null)
                {
                    return null;
                }

                return result;
            }
            catch (Exception e)
            {
                // Any failure, including invalid WKT, is logged and gives null.
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetPoiDetailByPoiId" }
                });
                
                return null;
            }
        }

        // throws no exception
        public async Task<Guid> SetNewPoiDetailAsync(PoiDto newPoiDetailObj)
        {
            // Guid.Empty is the failure value for no client, no internet or any exception. Callers
            // must check for it instead of catching errors.
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return Guid.Empty;
            }

            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .SetNewPoiAsync(newPoiDetailObj);
                return await GetObjectFor<Guid>(response);
            }
            catch (Exception e)
            {
                return Guid.Empty;
            }
        }

        // throws no exception
        public async Task<RequestResultList<AssetDto>> GetAssetsForSearch(string filter = "", int pageNr = 0,
            int eleNr = 15)
        {
            // One result object is returned on every path. Its Data is set only after a
            // successful, non-null parse, so failures come back with Data at its default.
            var result = new RequestResultList<AssetDto>();

            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                // An offline search is logged as a "Network Error" before the empty result is
                // returned.
                new Exception("Network Error").LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetAssetsForSearch" }
                });

                return result;
            }

            try
            {
                // Called before each search request. The catch below marks a TaskCanceledException
                // as a cancelled result.
                CancelSellaNiaHttpClientRequest();
                
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .GetAssetsFilteredAsync(filter, pageNr, eleNr);
                if (!response.IsSuccessStatusCode)
                {
                    // A non-success status is logged with the response's reason phrase and gives
                    // the empty result.
                    new Exception("Request Failed").LogException(new Dictionary<string, string>()
                    {
                        {"Method", "GetAssetsForSearch"},
                        {"ReasonPhrase", response.ReasonPhrase}
                    });
                    
                    return result;
                }

                var assets =
                    JsonConvert.DeserializeObject<List<AssetDto>>(await response.Content.ReadAsStringAsync());
                if (assets == null)
                {
                    return result;
                }

                result.Data = assets;
                return result;
            }
            catch (Exception e)
            {
                // A cancellation here usually means a newer search superseded this one, so it is
                // flagged for callers to ignore; Refit hands it on inside its request exception.
                if (e is TaskCanceledException || e.InnerException is TaskCanceledException)
                {
                    result.IsCanceled = true;
                }
                
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetAssetsForSearch" }
                });
                
                return result;
            }
        }

        /// <summary>
        /// Works like GetAssetsForSearch, but an offline check or a non-success status returns the
        /// empty result without logging.
        /// </summary>
        public async Task<RequestResultList<PoiDto>> GetPoisForSearch(string filter = "", int pageNr = 0, int eleNr = 15)
        {
            var result = new RequestResultList<PoiDto>();

            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return result;
            }

            try
            {
                CancelSellaNiaHttpClientRequest();
                
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings)
                    .GetPoisFilteredAsync(filter, pageNr, eleNr);
                if (!response.IsSuccessStatusCode)
                {
                    return result;
                }

                var pois = JsonConvert.DeserializeObject<List<PoiDto>>(await response.Content.ReadAsStringAsync());
                if (pois == null)
                {
                    return result;
                }

                result.Data = pois;
                return result;
            }
            catch (Exception e)
            {
                // Checks the exception and its inner exception, since a cancellation may arrive
                // wrapped in another exception. Cancelled searches are still logged, but
                // IsCanceled lets callers ignore them.
                if (e is TaskCanceledException || e.InnerException is TaskCanceledException)
                {
                    result.IsCanceled = true;
                }
                
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetPoisForSearch" }
                });
                
                return result;
            }
        }
    }
}
