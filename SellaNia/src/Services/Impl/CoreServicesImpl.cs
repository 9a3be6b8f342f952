/*
 * Holds the app's shared services, repositories and settings as getter-only properties, each
 * filled once from a matching constructor argument and never changed afterwards. There are forty
 * properties and forty parameters, matched one to one, and no methods, so the object only passes
 * references through. It does no work, keeps no other state and needs no call order beyond
 * construction. No argument is checked, so a null passed in is stored as it is and only shows up
 * when a caller reads that property. Because every property is read-only, a dependency cannot be
 * swapped at run time; a new instance must be built instead.
 */
using DK.SlidingPanel.Interface;
using Acr.UserDialogs;
using SellaNia.Localization;
using SellaNia.Repositories;
using SellaNia.Settings;
using SellaNia.Themes;
using SellaNia.ViewTasks;
using SellaNia.Identity;
using ZENLANIX.Auth;
using SellaNia.Services.AppCenter;
using SellaNia.Services.MapData;
using SellaNia.Services.Navigation;
using ZENLANIX.Auth.Repositories;
using SellaNia.StateServices;
using SellaNia.Utils.UtilsHelpers;
using ZENLANIX.Auth.ViewModels;

namespace SellaNia.Services.Impl
{
    /// <summary>
    /// Bundles the shared app services, repositories and settings into one object, so view models
    /// can take one dependency in place of about forty. It holds references only and creates
    /// nothing itself.
    /// </summary>
    public class CoreServicesImpl : ICoreServices
    {
        public IUser User { get; }

        public IUserDialogs Dialogs { get; }

        public IAppSettings AppSettings { get; }

        public IUserSettings UserSettings { get; }

        public IUserLocalInfoService UserLocalInfoService { get; }

        public IAuthManager AuthManager { get; }

        public IViewModelNavigator ViewModelNavigator { get; }

        public ISellaNiaStrings Strings { get; }

        /// <summary>
        /// ImageService is the only member typed as a class rather than an interface, so a concrete
        /// instance must be registered for it.
        /// </summary>
        public ImageService ImageService { get; }

        public IBaseUrl BaseUrl { get; }

        public IDriverContactTask DriverContactTask { get; }

        /// <summary>
        /// AssetPoiService uses this same interface for the whole-map asset and poi lists and for
        /// map icons and 50-size images. Calling it directly returns raw server data, without the
        /// conversion, saving or caching that the service adds.
        /// </summary>
        public IAssetPoiWebRepository AssetPoiWebRepository { get; }

        /// <summary>
        /// Carries the detail, search, assign and remove calls that AssetPoiService wraps. The
        /// service always asks for search pages of 15 items, while direct callers pass their own
        /// page size.
        /// </summary>
        public IAssetPoiDetailWebRepo AssetDetailWebRepository { get; }

        public IBreadcrumbTrailWebRepo BreadcrumbTrailWebRepo { get; }

        public ISyncWebRepo SyncWebRepo { get; }

        public IResourceWebRepo ResourceWebRepository { get; }

        public ICcmWebRepository CcmWebRepository { get; }

        public ITripReplayWebRepo TripReplayWebRepo { get; }

        /// <summary>
        /// These local repositories are the same kind AssetPoiService writes to, so if the
        /// container hands out shared instances, reads here see the data that service saved.
        /// </summary>
        public IAssetRepository AssetRepository { get; }

        public IPoiRepository PoiRepository { get; }

        /// <summary>
        /// AssetPoiService replaces an asset's stored sensors by deleting all of them for that
        /// asset id and then saving the new set. It does this only when the fetched asset has
        /// sensors, so reads here may still show older sensors for an asset whose new data had
        /// none.
        /// </summary>
        public ISensorRepository SensorRepository { get; }

        /// <summary>
        /// Exposes the service as well as the repositories it uses, so callers can either go
        /// through the service or use those repositories directly.
        /// </summary>
        public IAssetPoiService AssetPoiService { get; }

        public ITripReplayService TripReplayService { get; }

        public IProvisioningWebRepoImpl ProvisioningWebRepository { get; }

        public IUserWebRepo UserWebRepo { get; }

        public ISystemOptionsWebRepo SystemOptionsWebRepository { get; }

        public IUserRepo UserRepo { get; }

        public IPatchMapsWebRepo PatchMapsWebRepo { get; }

        public IBreadcrumbTrailService BreadcrumbTrailService { get; }

        public IMapClusterService MapClusterService { get; }

        public IGoogleMapsWebRepository GoogleMapsWebRepository { get; }

        public IRedirectPageWebRepo RedirectWebRepo { get; }

        public IMapDataProvider MapDataProvider { get; }

        public ICommonStateService CommonStateService { get; }

        public IUIAlertService UIAlertService { get; }

        /// <summary>
        /// Holds images in named folders. AssetPoiService reads and writes SellaNiaMapImages for
        /// map icons and SellaNiaAssetImages for asset and poi images, so a direct read must use
        /// the same folder name to find them. A direct read also gets no server fallback on a miss.
        /// </summary>
        public IImageCacheService ImageCacheService { get; }

        public ITheme Theme { get; }

        public IUserDetailRepository UserDetailRepository { get; }

        public IAppCenter AppCenter { get; }

        public IFeatureFlageRepository FeatureFlageRepository { get; }

        /// <summary>
        /// Every dependency must be resolvable when this object is built. Adding a member means
        /// adding a constructor parameter and an assignment, or the property stays null.
        /// </summary>
        public CoreServicesImpl(IUser user,
                                IProvisioningWebRepoImpl provisioningWebRepo,
                                IUserWebRepo userWebRepo,
                                ISystemOptionsWebRepo systemOptionsWebRepo,
                                IUserRepo userRepo,
                                IAppSettings settings,
                                IUserSettings userSettings,
                                IAuthManager authManager,
                                IUserDialogs dialogs,
                                ISellaNiaStrings strings,
                                IViewModelNavigator viewModelNavigator,
                                IDriverContactTask driverContactTask,
                                IAssetPoiWebRepository assetPoiWebRepository,
                                IAssetPoiDetailWebRepo assetDetailWebRepository,
                                IBreadcrumbTrailWebRepo breadcrumbTrailWebRepo,
                                ISyncWebRepo syncWebRepo,
                                IResourceWebRepo resourceWebRepository,
                                ICcmWebRepository ccmWebRepository,
                                ITripReplayWebRepo tripReplayWebRepo,
                                IAssetRepository assetRepository,
                                IPoiRepository poiRepository,
                                ISensorRepository sensorRepository,
                                IAssetPoiService assetPoiService,
                                ITripReplayService tripReplayService,
                                IGoogleMapsWebRepository googleMapsWebRepository,
                                IRedirectPageWebRepo redirectPageWebRepo,
                                IMapDataProvider mapDataProvider,
                                ICommonStateService commonStateService,
                                IUIAlertService uiAlertService,
                                ITheme theme,
                                ImageService imageService,
                                IBaseUrl baseUrl,
                                IUserDetailRepository userDetailRepository,
                                IUserLocalInfoService userLocalInfoService,
                                IAppCenter appCenter,
                                IPatchMapsWebRepo patchMapsWebRepo,
                                IBreadcrumbTrailService breadcrumbTrailService,
                                IMapClusterService mapClusterService,
                                IImageCacheService imageCacheService,
                                IFeatureFlageRepository featureFlageRepository)
        {
            // Assignments follow no set order; each getter-only property can be set only here.
            User = user;
            // The parameter is named settings rather than appSettings, so it will not turn up when
            // searching the parameter list by the property name.
            AppSettings = settings;
            UserSettings = userSettings;
            AuthManager = authManager;
            Dialogs = dialogs;
            Strings = strings;
            ViewModelNavigator = viewModelNavigator;
            DriverContactTask = driverContactTask;
            AssetPoiWebRepository = assetPoiWebRepository;
            AssetDetailWebRepository = assetDetailWebRepository;
            ResourceWebRepository = resourceWebRepository;
            CcmWebRepository = ccmWebRepository;
            TripReplayWebRepo = tripReplayWebRepo;
            AssetRepository = assetRepository;
            PoiRepository = poiRepository;
            // The service and the repositories it writes to arrive as separate arguments, and
            // nothing here ties them together or checks that they match.
            AssetPoiService = assetPoiService;
            TripReplayService = tripReplayService;
            ProvisioningWebRepository = provisioningWebRepo;
            UserWebRepo = userWebRepo;
            SystemOptionsWebRepository = systemOptionsWebRepo;
            UserRepo = userRepo;
            GoogleMapsWebRepository = googleMapsWebRepository;
            BreadcrumbTrailWebRepo = breadcrumbTrailWebRepo;
            SyncWebRepo = syncWebRepo;
            // The property is called RedirectWebRepo, while its type and parameter say
            // RedirectPage; all three refer to the same object.
            RedirectWebRepo = redirectPageWebRepo;
            SensorRepository = sensorRepository;
            MapDataProvider = mapDataProvider;
            CommonStateService = commonStateService;
            UIAlertService = uiAlertService;
            // ImageService and ImageCacheService are separate objects, and the cached image
            // folders AssetPoiService relies on belong to ImageCacheService.
            ImageService = imageService;
            BaseUrl = baseUrl;
            Theme = theme;
            UserDetailRepository = userDetailRepository;
            UserLocalInfoService = userLocalInfoService;
            AppCenter = appCenter;
            PatchMapsWebRepo = patchMapsWebRepo;
            BreadcrumbTrailService = breadcrumbTrailService;
            MapClusterService = mapClusterService;
            ImageCacheService = imageCacheService;
            FeatureFlageRepository = featureFlageRepository;
        }
    }
}
