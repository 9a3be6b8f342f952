using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SellaNia.Data.DataObjects;
using SellaNia.Settings;
using SellaNia.Services.Navigation;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Repository for map-wide asset and POI lists, polygon geofences and map icons.
    /// </summary>
    public class AssetPoiWebRepositoryImpl : BaseWebRepository, IAssetPoiWebRepository
    {
        /// <summary>
        /// Hash of the last asset list body, used to tell callers whether the list changed since
        /// the previous poll.
        /// </summary>
        private int _allMapAssetListHash;

        private IUserSettings _userSettings { get; }

        public AssetPoiWebRepositoryImpl(IUserSettings userSettings, HttpClientProvider httpClientProvider,
            IUIAlertService uiAlertService, INetwork connectivity) : base(httpClientProvider, uiAlertService,
            connectivity)
        {
            _userSettings = userSettings;
        }

        /// <summary>
        /// Returns null when there is no map client or the status is not 200; request exceptions
        /// propagate.
        /// </summary>
        public async Task<byte[]> GetMapItemIconByImageInfo(string imageInfo)
        {
            if (MapHttpClient == null)
            {
                return null;
            }

            byte[] image = null;
            var response = await MapHttpClient.GetAsync(MapHttpClient.BaseAddress?.ToString() + "/" + imageInfo);
            if (response?.StatusCode == System.Net.HttpStatusCode.OK)
            {
                image = await response?.Content.ReadAsByteArrayAsync();
            }

            return image;
        }

        /// <summary>
        /// Returns an empty list when there is no map client or the service returns null; service
        /// exceptions propagate.
        /// </summary>
        public async Task<List<PolygonMapItemDbo>> GetPolygonPoiMapItemList()
        {
            List<PolygonMapItemDbo> polygonList = new List<PolygonMapItemDbo>();

            if (MapHttpClient != null)
            {
                var clientId = _userSettings.AppModel.ClientId;
                var uid = _userSettings.AppModel.UserId.ToString();

                var polygonList3 =
                    await RestService.For<IMapServiceApi>(MapHttpClient, RefitSettings).GetPolygonItems(clientId, uid);
                if (polygonList3 != null)
                {
                    polygonList = polygonList3.Select(resultItem => new PolygonMapItemDbo()
                    {
                        ID = resultItem.GeofenceId,
                        Description = resultItem.Description,
                        FillColor = new RGBAColor()
                        {
                            a = resultItem.FillColor.aColor,
                            r = resultItem.FillColor.rColor,
                            g = resultItem.FillColor.gColor,
                            b = resultItem.FillColor.bColor
                        },
                        SelectedFillColor = new RGBAColor()
                        {
                            //add some opacity to selected item
                            a = resultItem.FillColor.aColor + 60,
                            r = resultItem.FillColor.rColor,
                            g = resultItem.FillColor.gColor,
                            b = resultItem.FillColor.bColor
                        },
                        StrokeColor = new RGBAColor()
                        {
                            a = resultItem.StrokeColor.aColor,
                            r = resultItem.StrokeColor.rColor,
                            g = resultItem.StrokeColor.gColor,
                            b = resultItem.StrokeColor.bColor
                        },
                        Thickness = resultItem.Thickness,
                        Geodata = resultItem.GeoData,
                        LastChanged = resultItem.LastUpdatedTimeStamp
                    }).ToList();
                }
            }

            return polygonList;
        }

        public async Task<byte[]> GetImage50(string imageName)
        {
            if (MapHttpClient == null)
            {
                return null;
            }

            byte[] image50 = null;
            var response = await RestService.For<IMapServiceApi>(MapHttpClient, RefitSettings).Image50(imageName);
            if (response?.StatusCode == System.Net.HttpStatusCode.OK)
            {
                image50 = await response?.Content.ReadAsByteArrayAsync();
            }

            return image50;
        }

        /// <summary>
        /// Cancelling pending requests may surface as TaskCanceledException, which is ignored here.
        /// </summary>
        private void CancelPendingRequests(HttpClient client)
        {
            //cancel pending requests to avoid multiple calls - and to prevent getting unused location responses
            try
            {
                client.CancelPendingRequests();
            }
            catch (TaskCanceledException ex)
            {
                //expected exception after pending requests are cancelled, safe to ignore
            }
        }

        //this is a couple of lines bigger because we need check for the content string hash code, since we don't know which asset does not have the current location info the required storage in each mobile client was necessary
        //and we can't rely that the list will always be in the same order
        public async Task<(List<AssetDto>, bool)> GetAllMapAssetListAsync()
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return (null, false);
            }

            var statusCode = System.Net.HttpStatusCode.Unused;
            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).GetAllMapAssetListAsync();
                //make sure we don't send in a null variable ex. http client timeout
                statusCode = response?.StatusCode ?? System.Net.HttpStatusCode.Unused;

                string contentString = await response?.Content.ReadAsStringAsync();
                //default value in cases where the content is null and content remains the same the result should be false (remain null)
                var contentHasChanged = false;
                // Comparing the whole body's hash detects any change regardless of item order; the
                // first non-null body always counts as changed because the stored hash starts at
                // 0.
                if (contentString != null && contentString.GetHashCode() != _allMapAssetListHash)
                {
                    //other wise a new item has been detected or an existing updated
                    contentHasChanged = true;

                    //save our new hash code for next time
                    _allMapAssetListHash = contentString.GetHashCode();
                }

                var serviceResult = JsonConvert.DeserializeObject<List<AssetDto>>(contentString);
                if (serviceResult == null)
                {
                    return (null, false);
                }

                //return our new list (anything from this point onwards is sure to return our list result)
                return (serviceResult, contentHasChanged);
            }
            catch (Exception ex)
            {
                ex.LogException(new Dictionary<string, string>()
                {
                    { "statusCode", statusCode.ToString() },
                    { "Method", "GetAllMapAssetListAsync" }
                });

                return (null, false);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when offline, on failure or when nothing deserializes;
        /// the status code is not checked before reading the body.
        /// </summary>
        public async Task<List<PoiDto>> GetAllMapPoiListAsync()
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            var serviceResult = new List<PoiDto>();
            try
            {
                var response = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).GetAllMapPoiListAsync();

                serviceResult = JsonConvert.DeserializeObject<List<PoiDto>>(await response.Content.ReadAsStringAsync());
                if (serviceResult == null)
                {
                    return null;
                }

                return serviceResult;
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>()
                {
                    { "Method", "GetAllMapPoiListAsync" }
                });

                return null;
            }
        }
    }
}
