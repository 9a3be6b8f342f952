/*
 * Declares the Refit client for the SellaNia web API, grouped into regions by area, plus a
 * short-backed WorkStatusEnum. Refit builds the implementation from the route attributes. Methods
 * with a typed result get the response body deserialized. Methods returning HttpResponseMessage
 * hand back the raw response, so the calling repository must check the status and read the content
 * itself.
 */
using SellaNia.Models;
using SellaNia.Utils;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    /// <summary>
    /// Route tokens and parameter names must match. If a token in braces has no parameter with the
    /// same name, Refit throws instead of producing a request.
    /// </summary>
    public interface ISellaNiaApi
    {
        #region Settings
        /// <summary>
        /// The settings come back as plain string-to-string dictionaries, so callers parse any
        /// typed values themselves.
        /// </summary>
        [Get("/settings")]
        Task<Dictionary<string, string>> GetCcmSettings();

        [Get("/settings/version")]
        Task<Dictionary<string, string>> GetCcmVersionSettings();

        /// <summary>
        /// Parameters not named in the route, such as tenantId and key here, go out as query-string
        /// values named after the C# parameters, so renaming a parameter changes the query key.
        /// </summary>
        [Get("/featureFlag/getFeatureFlagByTenantAndKey")]
        Task<bool> GetFeatureFlagByTenantAndKey(Guid tenantId, string key);
        #endregion

        #region Assets

        [Put("/geoService/isAddressValid")]
        Task<bool> CheckIfAddressValid(FCAddress address);

        /// <summary>
        /// With a typed return such as AssetDto, a non-success status makes Refit throw an
        /// ApiException rather than return a value.
        /// </summary>
        [Get("/asset/detail/{assetId}")]    
        Task<AssetDto> Asset(Guid assetId);

        /// <summary>
        /// [Body] sends the Guid list as the serialized request body instead of putting it in the
        /// URL.
        /// </summary>
        [Post("/asset/detail/byAssetIdList")]
        Task<List<AssetDto>> AssetsByIdList([Body]List<Guid> assetIdList);

        [Get("/asset/detail/byDevice/{deviceId}")]
        Task<AssetDto> AssetByDevice(string deviceId);

        /// <summary>
        /// filter, pageNr and eleNr become query values.
        /// </summary>
        [Get("/asset/detail/search")]
        Task<HttpResponseMessage> GetAssetsFilteredAsync(string filter, int pageNr, int eleNr);

        [Post("/asset/assignResourceToAsset")]
        Task<HttpResponseMessage> AssignResourceToAssetAsync(AssetDto asset);

        [Get("/asset/canAssignResourceToAsset")]
        Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId);
        #endregion

        #region Map

        [Get("/asset/map")]
        Task<HttpResponseMessage> GetAllMapAssetListAsync();

        #endregion

        #region Resources

        /// <summary>
        /// The token is spelled resouceId to match the parameter name, so renaming one without the
        /// other breaks the binding.
        /// </summary>
        [Get("/resource/contact/{resouceId}")]
        Task<ResourceContactInfoResult> GetContactInfo(string resouceId);

        [Get("/resources")]
        Task<HttpResponseMessage> GetResourcesAsync(string byFilterText = "");

        [Get("/resources/checklimit")]
        Task<HttpResponseMessage> DidExceedUsersAndResourcesLimitAsync();

        [Post("/resource/newResource")]
        Task<HttpResponseMessage> SetContactInfo(ResourceContactInfo resourceContactInfo);
        #endregion

        #region Trips

        /// <summary>
        /// Both dates travel as strings, so whoever builds them before the call sets their format.
        /// </summary>
        [Get("/trips")]
        Task<HttpResponseMessage> GetTripsAsync(string assetId, string startDate, string endDate);

        [Get("/trip/detail/{tripId}")]
        Task<AssetTripResult> GetTripDetails(string tripId);

        #endregion

        #region Provisioning
        [Get("/prov/isFcUser/{email}")]
        Task<UserAccountStatus> IsFcUser(string email);

        [Get("/prov/isValidDevice/{deviceId}")]
        Task<DeviceValidity> IsDeviceValid(string deviceId);

        [Get("/prov/devices/{clientId}")]
        Task<HttpResponseMessage> GetAllDevicesAsync(string clientId);

        /// <summary>
        /// The device id and then the client id are both path segments.
        /// </summary>
        [Get("/prov/deleteDevice/{deviceId}/{clientId}")]
        Task<HttpResponseMessage> DeleteDeviceAsync(string deviceId, string clientId);

        [Get("/prov/addDevice/{deviceId}/{clientId}")]
        Task<HttpResponseMessage> AddDeviceAsync(string deviceId, string clientId);

        [Post("/prov/createExpressAccount/")]
        Task<AccountCreationResponse> CreateExpressAccount(AccountCreationParameters input);
        #endregion

        #region Pois

        [Get("/poi/detail/{poiId}")]
        Task<HttpResponseMessage> Poi(string poiId);

        [Get("/poi/map")]
        Task<HttpResponseMessage> GetAllMapPoiListAsync();

        [Get("/poi/detail/search")]
        Task<HttpResponseMessage> GetPoisFilteredAsync(string filter, int pageNr, int eleNr);

        /// <summary>
        /// Posts the PoiCheckDescription as the body and returns the raw response.
        /// </summary>
        [Post("/poi/detail/checkdescription")]
        Task<HttpResponseMessage> GetPoiByDescriptionAsync([Body]PoiCheckDescription poiDescription);

        [Get("/poi/detail/checkpoilimit")]
        Task<HttpResponseMessage> DidExceedPoiLimitAsync();

        [Post("/poi/detail/newPoi")]
        Task<HttpResponseMessage> SetNewPoiAsync(PoiDto poiDetailObj);
        #endregion

        #region Utilities

        [Get("/asset/status/{deviceId}")]
        Task<bool> IsAssetActive(string deviceId);

        /// <summary>
        /// The enum value and the flag are sent as query values, and the capitalized parameter name
        /// IsFCExpress is used as the query key.
        /// </summary>
        [Get("/redirect/page")]
        Task<HttpResponseMessage> GetRedirectPageAsync(RedirectPageEnum redirectEnum, bool IsFCExpress);
        #endregion

        #region User

        [Get("/user/detail/{userId}")]
        Task<UserDetailDto> GetUserDetailAsync(Guid userId);

        [Put("/trips/changetriptype")]
        Task<HttpResponseMessage> ChangeTripType(AssetTripTypeChange change);

        /// <summary>
        /// The query string is written out in the template, so each token must match a parameter
        /// name. Refit formats the Guid and int values into it.
        /// </summary>
        [Get("/breadcrumb?assetId={assetId}&startDate={startDate}&endDate={endDate}&eleNr={eleNr}&pageNr={pageNr}")]
        Task<HttpResponseMessage> GetAllBreadcrumbSnapshotsAsync(Guid assetId, string startDate, string endDate, int eleNr, int pageNr);

        [Get("/user/mapsettings")]
        Task<HttpResponseMessage> GetMapSettings(Guid userId);

        [Post("/user/mapsettings/update")]
        Task<HttpResponseMessage> SetMapSettings(IEnumerable<UserSettingDto> mapSettings);
        

        [Get("/user/branchOptions")]
        Task<HttpResponseMessage> GetBranchOptions();

        [Get("/user/branchLocation")]
        Task<HttpResponseMessage> GetBranchLocation();
        #endregion

        #region Sync

        [Get("/sync/initial")]
        Task<HttpResponseMessage> GetInitialSyncStateAsync(Guid userId);
        #endregion


        #region SystemOptions
        [Get("/systemoptions")]
        Task<HttpResponseMessage> GetSystemOptions();
        #endregion

        #region PatchMaps

        /// <summary>
        /// zoom, y and x go as query values, while appVersion is sent as an HTTP header named
        /// appVersion and not in the URL.
        /// </summary>
        [Get("/patchmaps/tile")]
        Task<HttpResponseMessage> GetPatchMapsTile(int zoom, int y, int x, [Header("appVersion")]string appVersion);
        #endregion
    }

    /// <summary>
    /// The values run from 1 to 4, so the default value 0 matches no named member.
    /// </summary>
    public enum WorkStatusEnum : short
    {
        LoggedIn = 1,
        LoggedOut = 2,
        OnBreak = 3,
        OffBreak = 4
    }
}
