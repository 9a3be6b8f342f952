/*
 * Declares three service contracts. ICoreServices is one read-only aggregate that exposes the
 * user, dialogs, settings, navigation, web and local repositories, state, theme, image and logging
 * objects through getters. ISyncAuthService covers asynchronous auth refresh, with an observable
 * re-authentication flag and local password access. ITripReplayService fetches one trip replay by
 * id. A consumer that holds an ICoreServices reaches each listed service through a single
 * reference.
 */
using System;
using Acr.UserDialogs;
using ZENLANIX.Auth;
using SellaNia.Identity;
using SellaNia.Localization;
using SellaNia.Repositories;
using SellaNia.Services.AppCenter;
using SellaNia.Services.MapData;
using SellaNia.Services.Navigation;
using SellaNia.Services.Impl;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Utils;
using SellaNia.Themes;
using ZENLANIX.Auth.Repositories;
using ZENLANIX.Auth.Repositories.Impl;
using System.Threading.Tasks;
using SellaNia.ViewTasks;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Services
{
    public interface ICoreServices
    {
        IUser User { get; }
        IUserDialogs Dialogs { get; }
        IAppSettings AppSettings { get; }
        IUserSettings UserSettings { get; }
        IUserLocalInfoService UserLocalInfoService { get; }
        IAuthManager AuthManager { get; }
        IViewModelNavigator ViewModelNavigator { get; }
        ISellaNiaStrings Strings { get; }
        IAssetPoiDetailWebRepo AssetDetailWebRepository { get; }
        IResourceWebRepo ResourceWebRepository { get; }
        IAssetPoiWebRepository AssetPoiWebRepository { get; }
        IProvisioningWebRepoImpl ProvisioningWebRepository { get; }
        IBreadcrumbTrailWebRepo BreadcrumbTrailWebRepo { get; }
        ISyncWebRepo SyncWebRepo { get; }
        IUserWebRepo UserWebRepo { get; }
        ISystemOptionsWebRepo SystemOptionsWebRepository { get; }
        IUserRepo UserRepo { get; }
        ICcmWebRepository CcmWebRepository { get; }
        ITripReplayWebRepo TripReplayWebRepo { get; }
        IAssetRepository AssetRepository { get; }
        IPoiRepository PoiRepository { get; }
        ISensorRepository SensorRepository { get; }
        IAssetPoiService AssetPoiService { get; }
        ITripReplayService TripReplayService { get; }
        IUIAlertService UIAlertService { get; }
        IGoogleMapsWebRepository GoogleMapsWebRepository { get; }
        IRedirectPageWebRepo RedirectWebRepo { get; }
        IMapDataProvider MapDataProvider { get; }
        IDriverContactTask DriverContactTask { get; }
        ICommonStateService CommonStateService { get; }
        ITheme Theme { get; }
        ImageService ImageService { get; }
        IBaseUrl BaseUrl { get; }
        IUserDetailRepository UserDetailRepository { get;  }
        IAppCenter AppCenter { get; }
        IPatchMapsWebRepo PatchMapsWebRepo { get; }
        IBreadcrumbTrailService BreadcrumbTrailService { get; }
        IMapClusterService MapClusterService { get; }
        IImageCacheService ImageCacheService { get; }
        IFeatureFlageRepository FeatureFlageRepository { get;  }
    }

    public interface ISyncAuthService
    {
        /// <summary>
        /// Both refresh methods default isForceSignIn to false, so callers that omit it get the
        /// non-forced path.
        /// </summary>
        Task CheckAndRefreshAuthDataAsync(bool isForceSignIn = false);
        Task RefreshAuthDataAsync(bool isForceSignIn = false);
        /// <summary>
        /// This is the push side of the flag that WhenReAuthenticationStatusChanged below exposes
        /// as an observable; the bool argument is named inProgress.
        /// </summary>
        void OnReAuthenticationStatusChanged(bool inProgress);
        IObservable<bool> WhenReAuthenticationStatusChanged { get; }
        void StoreSecretsPasswordInDatabase(string email = null);
        /// <summary>
        /// Returns a System.Security.SecureString rather than a plain string. SecureString is
        /// IDisposable, so callers own its disposal.
        /// </summary>
        System.Security.SecureString GetLocalPassword();

    }

    /// <summary>
    /// A single asynchronous lookup keyed by the trip's Guid, returning the TripReplayDto from the
    /// API contracts namespace.
    /// </summary>
    public interface ITripReplayService
    {
        Task<TripReplayDto> GetTripReplayDto(Guid tripId);
    }
}
