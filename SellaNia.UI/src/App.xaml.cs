/*
 * Sets up the application shell: it resolves its services from the Autofac container, copies the
 * auth library's environment and data center into the app settings and configures the auth manager
 * for the branded variant in use. A stored e-mail decides whether startup goes to the login screen
 * or straight to the main page. Sign-in, impersonation and password-change events from the auth
 * manager all run the same path: fetch the initial sync state, decide the map's starting position
 * and build the first page. Reactive subscriptions keep the API base URLs tied to the active data
 * center and route the Android back button through the auth pages, custom page actions, the map's
 * sliding panel or the menu navigator.
 */
using Acr.UserDialogs;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Update;
using ZENLANIX.Auth.XamarinForms.Pages;
using SellaNia.Identity;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Repositories.Impl;
using SellaNia.Services;
using SellaNia.Services.MapData.Services;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Themes;
using SellaNia.UI.Pages;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.UI.Themes.ThemeConstants;
using SellaNia.UI.ValueConverters.Themes.ThemeConstants;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Utils.UtilsServices;
using SellaNia.ViewModels;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using Plugin.DeviceInfo;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SellaNia.Utils.Constants;
using Autofac;
using ZENLANIX.Auth.XamarinForms;
using System.Globalization;
using DK.SlidingPanel.Interface;

namespace SellaNia.UI
{
	public partial class App : Application
	{
        private readonly ICcmWebRepository ccmWebRepo;
        private readonly IUserSettings _settings;
		private readonly ISyncWebRepo _syncWebRepo;
		private readonly IUserRepo _userRepo;
		private readonly IUserDetailRepository _userDetailRepo;
		private readonly IUser _user;
		private readonly IGeolocatorService _geolocatorServ;
		private readonly IUserDialogs _userDialogs;
		private readonly ISellaNiaStrings _strings;
		private readonly IAuthManager _manager;
        private readonly IAuthServices _authServices;
        private readonly ICommonStateService _commonStateService;
        private readonly IViewModelNavigator _viewModelNavigator;
        private readonly IFCAuthNavigator _fcAuthNavigator;
        private readonly ICloseApplication _closeApplication;
        private readonly IUserWebRepo _userWebRepo;
        private readonly HttpClientProvider _httpClientProvider;
        private readonly IDefaultSettings _fcAuthUserSettings;
        private readonly ISyncAuthService _syncService;
        private readonly IMapClusterService _mapClusterService;
        private readonly IAppSettings _appSettings;
        private readonly ICoreServices _coreServices;
        private readonly AppDialogServices _appDialogServices;
        private readonly IUpdateSupportService _updateSupportService;
	    private readonly IAssetPoiService _assetPoiService;
        private readonly IImageCacheService _imageCacheService;
        private readonly IApp _app;
        private readonly IFeatureFlageRepository _featureFlagRepository;
        /// <summary>
        /// Holds the subscription to the Android back button stream, which is created once in
        /// SetupServiceSubscriptions.
        /// </summary>
        private IDisposable _androidButtonButtonPressedSubscription;
        /// <summary>
        /// Holds the one-shot subscription to the first CCM sync. The subscription's own handler
        /// disposes it after the first notification.
        /// </summary>
        private IDisposable _updateSupportServiceSub;
        /// <summary>
        /// Compared with Contains against the two-letter ISO language name, so a culture whose name
        /// is "es" counts as Spanish.
        /// </summary>
        private const string SPANISH_TWO_LETTER_ISO = "es";
        /// <summary>
        /// Static, so the value resolved in the constructor can be reached without an App instance.
        /// ApplyCustomerTheme replaces its CurrentTheme.
        /// </summary>
        public static ITheme MainTheme { get; set; }
        /// <summary>
        /// Read from AppConstants.ThemeT on each access. The variant checks therefore depend on a
        /// build-wide constant, not on the signed-in domain.
        /// </summary>
        public bool IsFcExpress => AppConstants.ThemeT == ThemeType.FCExpress;
        public bool IsMelvirixFleetIQ => AppConstants.ThemeT == ThemeType.MelvirixFleetIQ;

        /// <summary>
        /// Returns the Version part of the assembly's full name, or an empty string if it is
        /// missing or parsing throws.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                var version = string.Empty;

                try
                {
                    var appVersion = GetType().GetTypeInfo().Assembly.FullName?.Split(new[] {", "}, StringSplitOptions.None)
                        .Where(x => x.Contains("Version=")).ToList();

                    if (appVersion?.Count > 0)
                    {
                        var appVersionFirstObject = appVersion.First();

                        version = appVersionFirstObject.Substring(appVersionFirstObject.IndexOf("=", StringComparison.Ordinal) + 1);
                    }
                }
                catch (Exception exc)
                {
                    var properties = new Dictionary<string, string>
                    {
                        {"Method", nameof(AssemblyVersion)},
                        {"Info", $"Something went wrong when trying to get app version"}
                    };

                    // The exception is logged and swallowed, so callers get the empty string
                    // instead of a failure.
                    exc.LogException(properties);
                }

                return version;
            }
        }

        /// <summary>
        /// The order matters. The settings and URLs are copied before ConfigureAuthManager reads
        /// them, and the observables are subscribed before navigation so that sign-in events raised
        /// from the login screen are handled.
        /// </summary>
        public App(IContainer container)
        {
            InitializeComponent();
            _settings = container.Resolve<IUserSettings>();
            _syncWebRepo = container.Resolve<ISyncWebRepo>();
            _userRepo = container.Resolve<IUserRepo>();
            _user = container.Resolve<IUser>();
            _userDetailRepo = container.Resolve<IUserDetailRepository>();
            _geolocatorServ = container.Resolve<IGeolocatorService>();
            _userDialogs = container.Resolve<IUserDialogs>();
            _strings = container.Resolve<ISellaNiaStrings>();
            _manager = container.Resolve<IAuthManager>();
            _authServices = container.Resolve<IAuthServices>();
            _commonStateService = container.Resolve<ICommonStateService>();
            _viewModelNavigator = container.Resolve<IViewModelNavigator>();
            _fcAuthNavigator = container.Resolve<IFCAuthNavigator>();
            _closeApplication = container.Resolve<ICloseApplication>();
            _userWebRepo = container.Resolve<IUserWebRepo>();
            _httpClientProvider = container.Resolve<HttpClientProvider>();
            _fcAuthUserSettings = container.Resolve<IDefaultSettings>();
            _syncService = container.Resolve<ISyncAuthService>();
            _appSettings = container.Resolve<IAppSettings>();
            _mapClusterService = container.Resolve<IMapClusterService>();
            _coreServices = container.Resolve<ICoreServices>();
            _appDialogServices = container.Resolve<AppDialogServices>();
            _updateSupportService = container.Resolve<IUpdateSupportService>();
            _assetPoiService = container.Resolve<IAssetPoiService>();
            _imageCacheService = container.Resolve<IImageCacheService>();
            _app = container.Resolve<IApp>();
            _featureFlagRepository = container.Resolve<IFeatureFlageRepository>();
            MainTheme = container.Resolve<ITheme>();

            // These values are copied once here; SetupObservables keeps them in step afterwards.
            _fcAuthUserSettings.IsExtraPrivacy = true;
            _appSettings.Environment = _fcAuthUserSettings.EnvironmentDescription;
            // The data API, the map service and the auth API all use the active data center
            // value. If no data center is set, all become null.
            _appSettings.ApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;
            _appSettings.MapApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;
            _appSettings.AuthenticationApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;

            // Resolved only after the base URLs are set, so anything this repository reads while
            // being built already sees them.
            ccmWebRepo = container.Resolve<ICcmWebRepository>();

            // Has to run before any login navigation, because it sets the application ids,
            // features and terms that the auth screens use.
            ConfigureAuthManager(_manager, _appSettings, _app);

            SetupObservables(container);

            // An empty stored e-mail means nobody is signed in, so the user is sent to login.
            // Otherwise the last session is resumed without running the initial sync again.
            if (string.IsNullOrEmpty(_settings.Email))
            {
                SetupAuthAndGoToLogin(_manager, _appSettings, LoginReason.SignInNeeded);
            }
            else
            {
                // The auth refresh and the map item load below are started without being awaited,
                // so the main page is built while they are still running.
                _syncService.CheckAndRefreshAuthDataAsync();
                SetupMainPage(container);
                _assetPoiService.GetAllMapItems(); 
            }

            // Runs on both branches, so the back button is handled on the login screen as well as
            // on the main page.
            SetupServiceSubscriptions();
        }

        protected override async void OnStart()
        {
            // OnStart also refreshes the stored user detail. OnSleep and OnResume only flip the
            // background flag.
            _appSettings.IsAppInBackground = false;
            await UpdateUserDetail();
        }

        protected override void OnSleep()
        {
            _appSettings.IsAppInBackground = true;
        }

        protected override void OnResume()
        {
            _appSettings.IsAppInBackground = false;
        }

        /// <summary>
        /// Does nothing when there is no app model or the user id is Guid.Empty. A null result from
        /// the web call leaves the stored detail as it was.
        /// </summary>
        private async Task UpdateUserDetail()
        {
            Guid userId = _settings.AppModel?.ApplicationUserId ?? Guid.Empty;

            if (userId != Guid.Empty)
            {
                var userDetailDto = await _userWebRepo.GetUserDetail(userId);

                if(userDetailDto != null)
                {
                    _userDetailRepo.Save(UserDetailHelper.ToData(userDetailDto, userId));
                }
            }
        }

        #region Subscription Setup
        /// <summary>
        /// Wires the auth library's events to the app. Each sign-in-like event signs the local user
        /// in and then runs the same initial sync and first-page setup.
        /// </summary>
        private void SetupObservables(IContainer container)
        {
            // WhenAnyValue emits the current value when it is subscribed, so both handlers also
            // apply the present environment and data center straight away. A null data center sets
            // all three URLs to null.
            _fcAuthUserSettings
                .WhenAnyValue(x => x.EnvironmentDescription)
                .Subscribe(appEnvironment =>
                {
                    _appSettings.Environment = appEnvironment;
                    _appSettings.ApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;
                    _appSettings.MapApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;
                    _appSettings.AuthenticationApiBaseUrl = _fcAuthUserSettings.ActiveDataCenter?.Value;
                });

            _fcAuthUserSettings
                .WhenAnyValue(x => x.ActiveDataCenter)
                .Subscribe(activeDataCenter =>
                {
                    _appSettings.ApiBaseUrl = activeDataCenter?.Value;
                    _appSettings.MapApiBaseUrl = activeDataCenter?.Value;
                    _appSettings.AuthenticationApiBaseUrl = activeDataCenter?.Value;
                });

            // A normal sign-in stores the secrets password for the e-mail before the initial state
            // is loaded.
            _manager.WhenUserSignedIn().Subscribe(async userData =>
            {
                _user.SignIn(userData.AuthData?.Email, userData.AppModel, userData.AuthData.ToBridgeModel(), userData.RememberMe);
                _syncService.StoreSecretsPasswordInDatabase(userData.AuthData?.Email);
                await GetInitStateAndSetupFirstPageAsync(container);
            });

            // Impersonation signs in with the impersonation flag set and does not store the
            // secrets password.
            _manager.OnImpersonationStarted().Subscribe(async userData =>
            {
                _user.SignIn(userData.AuthData?.Email, userData.AppModel, userData.AuthData.ToBridgeModel(), userData.RememberMe, true);
                await GetInitStateAndSetupFirstPageAsync(container);
            });

            // A password change signs in again and keeps the impersonation state from the event
            // data, so an impersonated session stays impersonated.
            _manager.WhenPasswordChanged().Subscribe(async userData =>
            {
                _user.SignIn(userData.AuthData?.Email, userData.AppModel, userData.AuthData.ToBridgeModel(), userData.RememberMe, userData.IsImpersonatedUser);
                _syncService.StoreSecretsPasswordInDatabase(userData.AuthData?.Email);
                await GetInitStateAndSetupFirstPageAsync(container);
            });

            // Get started opens account entry inside a master-detail shell. Gestures are off
            // there, so the menu cannot be swiped open during sign-up.
            _manager.WhenGetStartedClicked += (sender, e) =>
            {
                var menuPage = new MenuPage
                {
                    BindingContext = container.Resolve<MenuViewModel>()
                };

                var navigationPage = new NavigationPage(new EnterAccountInfoPage
                {
                    BindingContext = container.Resolve<EnterAccountInfoViewModel>()
                });

                MainPage = new MasterDetailPage
                {
                    Master = menuPage,
                    Detail = navigationPage,
                    IsGestureEnabled = false
                };
            };

            // On sign-out the cached view models are dropped and the menu gesture is turned off
            // before returning to login, so the old session's pages are not reused.
            _user.SignedOut += (sender, e) =>
            {
                _viewModelNavigator.ResetNavigationCache();

                if(MainPage is MasterDetailPage masterDetailPage)
                {
                    masterDetailPage.IsGestureEnabled = false;
                }

                SetupAuthAndGoToLogin(_manager, _appSettings, LoginReason.SessionExpired);
            };

            // An environment change configures the auth manager again, which also sets up the
            // update service again.
            _manager.WhenDidChangeEnvironment().Subscribe(Dev =>
            {
                ConfigureAuthManager(_manager, _appSettings, _app);
            });
        }

        /// <summary>
        /// Without a tenant id nothing is fetched, and the feature flag keeps its earlier value.
        /// </summary>
        private async Task SetupAssetTrackerFeatureFlagSettings()
        {
            if (_settings.TenantId == Guid.Empty) return;
            _settings.IsAssetTrackerFeatureFlagEnabled = await _featureFlagRepository.GetFeatureFlagByTenantAndKey(_settings.TenantId, "assetTracker");
        }

        /// <summary>
        /// Fills the tenant id from the global token only when it is not set yet, so an id that is
        /// already stored is never overwritten.
        /// </summary>
        private void SetAppModelTenantId()
        {
            if (_settings != null && _settings.AppModel != null && _settings.TenantId == Guid.Empty)
            {
                _settings.TenantId = _settings.AppModel.GlobalToken.GetTenantIdFromJwtToken();
            }
        }

        private void SetupServiceSubscriptions()
        {
            // Each back press goes through a chain of handlers, and the first one that matches
            // wins. The auth pages are checked first, then the top page of the detail navigation
            // stack.
            _androidButtonButtonPressedSubscription = _commonStateService.WhenDidAndroidBackButtonPressed
                .Subscribe(backPressed =>
                {
                    #region ZENLANIX Auth Back Actions
                    // The auth screens are shown as a plain NavigationPage MainPage and not inside
                    // the master-detail shell, so they are checked before the detail stack is
                    // looked at.
                    if (HandleFcAuthBackAction())
                        return;
                    #endregion

                    // Any missing step in this chain (no master-detail page, no navigation detail,
                    // an empty stack) gives a null page, and the press is ignored.
                    var mainPageAsMaster = Current.MainPage as MasterDetailPage;

                    var mainNavigationPageDetail = mainPageAsMaster?.Detail as NavigationPage;

                    var currentPage = mainNavigationPageDetail?.Navigation.NavigationStack.LastOrDefault();

                    if (currentPage == null) return;

                    // A page-specific action wins over the view model checks, even on the map
                    // page.
                    if (currentPage is Pages.ContentPage content && content.CustomBackButtonAction != null)
                    {
                        content.CustomBackButtonAction();
                    }
                    else if (currentPage.BindingContext is TrackingMapViewModel trackingMapViewModel)
                    {
                        HandleSlidingPanelBackAction(trackingMapViewModel);
                    }
                    else
                    {
                        HandleMenuNavigationBackAction(mainPageAsMaster, currentPage);
                    }
                });
        }

        /// <summary>
        /// On the map, a first back press collapses an expanded sliding panel, and the next one
        /// closes the app.
        /// </summary>
        private void HandleSlidingPanelBackAction(TrackingMapViewModel trackingMapViewModel)
        {
            var slidingPanelView = trackingMapViewModel.SlidingPanel;

            if (slidingPanelView?.CurrentState == SlidingPanelState.Expanded)
            {
                // The argument is passed straight to the panel's collapse call.
                slidingPanelView.ShowCollapsedPanel(700);
            }
            else
            {
                _closeApplication.CloseApplication();
            }
        }

        /// <summary>
        /// A top-level menu page does not pop. It refreshes the menu and resets the root to the
        /// tracking map, because its stack has no earlier page to return to.
        /// </summary>
        private void HandleMenuNavigationBackAction(MasterDetailPage masterDetailPage, Page currentPage)
        {
            if (currentPage.BindingContext is IMenuItemViewModel)
            {
                var menuPage = (masterDetailPage?.Master as MenuPage)?.BindingContext as MenuViewModel;
                menuPage?.ReloadMenu();
                menuPage?.LoadMenuItemList();
                _viewModelNavigator.SetRoot<TrackingMapViewModel>();
            }
            else
            {
                _viewModelNavigator.Pop();
            }
        }

        /// <summary>
        /// Returns true when the press was used here: the login page closes the app and the
        /// forgot-password page goes back to login. Any other page falls through to the main-page
        /// handling.
        /// </summary>
        private bool HandleFcAuthBackAction()
        {
            var mainViewAsFcAuthNavigationPage = Current.MainPage as NavigationPage;

            if (mainViewAsFcAuthNavigationPage?.CurrentPage is LoginPage)
            {
                _closeApplication.CloseApplication();
                return true;
            }

            if (mainViewAsFcAuthNavigationPage?.CurrentPage is ForgotPasswordPage)
            {
                _fcAuthNavigator.Pop();
                return true;
            }

            return false;
        }
        #endregion

        #region Setup Methods
        /// <summary>
        /// The loading dialog is hidden before the result is checked, so it closes on success and
        /// on failure alike.
        /// </summary>
        private async Task GetInitStateAndSetupFirstPageAsync(IContainer container)
        {
            var loading = _userDialogs.ShowLoading(_strings.Loading, _appDialogServices);

            var isSucceed = await SetupInitialStateAsync();

            loading?.Hide();

            // A failed initial sync signs the user out, shows the sync failure alert and returns
            // to login, so no half-loaded main page is shown.
            if (!isSucceed)
            {
                await _user.SignOut(SignOutReason.Conflict);
                await _userDialogs.ShowAlertAsync(_strings.InitialSyncFail, _strings.SyncFailTitle, _strings.Ok, _appDialogServices);
                _manager.NavigateToLoginScreen(LoginReason.SignInNeeded);
                return;
            }

            // Only FCExpress can show the tutorial, and only if the demo has not been shown yet.
            var demoDisplayedOrNotFcExpress = !IsFcExpress || _settings.WasDemoDisplayed;

            if (!demoDisplayedOrNotFcExpress)
            {
                // Even then, a single active device is enough to skip the tutorial. For example,
                // an FCExpress user who has not seen the demo but has one running device goes
                // straight to the tracking map.
                demoDisplayedOrNotFcExpress = await HasActiveDevices(container);
            }

            if (demoDisplayedOrNotFcExpress)
            {
                SetupMainPage(container);
            }
            else
            {
                SetupMainPage(container, false);
            }
        }

        /// <summary>
        /// Checks the devices one after another and stops at the first active asset. A null or
        /// empty device list gives false.
        /// </summary>
        private async Task<bool> HasActiveDevices(IContainer container)
        {
            var provisioningWebRepo = container.Resolve<IProvisioningWebRepoImpl>();
            var assetPoiDetailWebRepo = container.Resolve<IAssetPoiDetailWebRepo>();

            var listDevices = await provisioningWebRepo.GetDevicesAsync();
            if (listDevices != null && listDevices.Count > 0)
            {
                foreach (var provisioningDetail in listDevices)
                {
                    var isRunningAsset = await assetPoiDetailWebRepo.GetIsActiveAssetStatusByDeviceId(provisioningDetail.DeviceId);
                    if (isRunningAsset) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs a non-null AppModel, because its ApplicationUserId is read without a null check.
        /// It returns false only when the sync state is null. Everything else ends in true after
        /// the starting map position is chosen.
        /// </summary>
        private async Task<bool> SetupInitialStateAsync()
        {
            var userId = _settings.AppModel.ApplicationUserId;

            var initialStateObj = await _syncWebRepo.GetInitialSyncStateAsync(userId);

            // The tenant id and the feature flag are set before the null check, so they are
            // updated even when the sync fails.
            SetAppModelTenantId();

            await SetupAssetTrackerFeatureFlagSettings();

            if(initialStateObj == null )
            {
                return false;
            }
            
            // The branch location is fetched and saved together with the map settings. Its result
            // is awaited inline.
            var branchLocationTask =  _userWebRepo.GetBranchLocation();

            _userRepo.SaveLocalMapSettings(initialStateObj.MapSettingsResult, await branchLocationTask);

            // User details are optional in the sync state. When present they go both to the
            // repository and to the settings.
            if (initialStateObj.UserDetails != null)
            {
                var userDetail = UserDetailHelper.ToData(initialStateObj.UserDetails, userId);
                _userDetailRepo.Save(userDetail);
                _settings.UserDetail = initialStateObj.UserDetails;
            }

            // Map items are awaited here, unlike the startup path, so they are loaded before the
            // first page is built.
            await _assetPoiService.GetAllMapItems();
            
            // The starting position is picked in this order: server bounds that are not all zero,
            // then a device location whose latitude is not zero, then the saved branch location,
            // and otherwise the initial bounds are cleared.
            var areDefaultMapBounds = AreDefaultMapBounds(initialStateObj.MapBounds);

            if (!areDefaultMapBounds)
            {
                _settings.InitialMapBounds = initialStateObj.MapBounds;

                return true;
            }

            // A latitude of zero is read as no usable fix, so the code falls back to the branch
            // location.
            var currentLocation = await _geolocatorServ.GetCurrentLocationAsync();

            if (currentLocation.Latitude != 0)
            {
                _settings.InitialPosition = currentLocation.ToGpsPositionObj();
                return true;
            }
            
            // Both the sync state's branch options and a stored branch location are needed.
            // Without them InitialMapBounds is set to null, so no starting area is stored.
            if (initialStateObj.BranchOptions != null && _settings.BranchLocation != null)
            {
                _settings.InitialPosition = _settings.BranchLocation;
            }
            else
            {
                _settings.InitialMapBounds = null;
            }

            return true;
        }

        /// <summary>
        /// With IsTrackingMap true the root is the tracking map; with false it is the tutorial.
        /// </summary>
        private void SetupMainPage(IContainer container, bool IsTrackingMap=true)
        {
            // The theme is applied before any page is created, so the new pages pick up the chosen
            // theme.
            ApplyCustomerTheme(_fcAuthUserSettings.LastDomain);

            var navigator = container.Resolve<IViewModelNavigator>();

            // When the settings page is the root of the detail, the existing shell is kept and
            // only a pop is done. No new navigation is built.
            if ((MainPage as MasterDetailPage)?.Detail is NavigationPage navigationPage && navigationPage.RootPage?.GetType() == typeof(SettingsPage))
            {
                navigator.Pop();
                return;
            }

            // The navigation cache is only cleared when a MainPage already exists, so pages from
            // an earlier session are not reused.
            if (MainPage != null)
            {
                navigator.ResetNavigationCache();
            }
            if(IsTrackingMap)
                MainPage = navigator.InitNavigation<TrackingMapViewModel>(new CustomNavArgs());
            else
                MainPage = navigator.InitNavigation<TutorialViewModel>(null, false);
        }

        /// <summary>
        /// Sets the auth error callback before showing login. The reason tells the login screen
        /// whether this is a first sign-in or an expired session.
        /// </summary>
        private void SetupAuthAndGoToLogin(IAuthManager manager, IAppSettings appSettings, LoginReason loginReason)
        {
            manager.ActionOnErrorOccurred = OnFCAuthError;
            manager.NavigateToLoginScreen(loginReason);
        }

        /// <summary>
        /// Called from the constructor and again on every environment change. It sets the variant
        /// flag, version data, store ids, features and a terms factory on the auth manager, then
        /// sets up update checks.
        /// </summary>
        private void ConfigureAuthManager(IAuthManager manager, IAppSettings appSettings, IApp app)
        {
            appSettings.IsFcExpress = IsFcExpress;

            #region CommonStuff
            manager.ApplicationName = appSettings.ApplicationName;
            // Android shows the full Version as text, while other platforms show ShortVersion.
            manager.ApplicationVersionText = Device.RuntimePlatform == "Android" ? app.Version : app.ShortVersion;
            // On Android ShortVersion is converted as it is. On other platforms the dots are
            // removed first, so "1.2.3" becomes 123. Any other non-digit character makes
            // Convert.ToInt32 throw.
            manager.ApplicationVersionNumber = Convert.ToInt32(Device.RuntimePlatform == "Android" ? app.ShortVersion : app.ShortVersion.Replace(".", ""));
            #endregion

            #region DiferentialByApp Applicattion
            // Each branded variant has its own store ids and feature set. Only FCExpress offers
            // Help and sign-up (Get started).
            if (IsFcExpress)
            {
                manager.ApplicationId = AppConstants.FCExpressAppId;
                manager.AndroidPackageId = AppConstants.FcExpressAndroidPackageId;
                manager.ItunesAppStoreId = AppConstants.FcExpressItunesAppStoreId;
                manager.Features = FeatureFlags.Help | FeatureFlags.ChangePassword | FeatureFlags.RememberMe | FeatureFlags.GetStarted;
            }
            else if(IsMelvirixFleetIQ)
            {
                manager.ApplicationId = AppConstants.MelvirixFleetIQAppId;
                manager.AndroidPackageId = AppConstants.MelvirixFleetIQAndroidPackageId;
                manager.ItunesAppStoreId = AppConstants.MelvirixFleetIQItunesAppStoreId;
                manager.Features = FeatureFlags.ChangePassword | FeatureFlags.RememberMe;
            }
            else
            {
                manager.ApplicationId = AppConstants.SellaNiaAppId;
                manager.AndroidPackageId = AppConstants.SellaNiaAndroidPackageId;
                manager.ItunesAppStoreId = AppConstants.SellaNiaItunesAppStoreId;
                manager.Features = FeatureFlags.ChangePassword | FeatureFlags.RememberMe;
            }
            #endregion

            #region Terms For every Application
            // The terms are built each time they are requested. This way they follow the current
            // culture and the last used domain. The Melvirix variant is checked before any domain
            // rules.
            manager.TermsTextList = ()=>
            {
                // Built on each call, so the terms follow the current culture and the last domain
                // when they are shown.
                var currentCultureLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                // The same boolean is passed to the terms models below. For the Default and
                // HereMaps entries it is true only for a Spanish culture.
                var isSpanishLanguage = currentCultureLanguage.Contains(SPANISH_TWO_LETTER_ISO);

                if (IsMelvirixFleetIQ)
                {
                    string melvirixTermsHtml = UtilsFileHelper.GetTermsOfServices("EN_Melvirix_EULA.html");
                    return new List<TermsOfServiceModel>()
                    {
                        new TermsOfServiceModel(melvirixTermsHtml, EULATypes.Brirenix, true),
                        new TermsOfServiceModel(_strings.Terms_HereEula,EULATypes.HereMaps, isSpanishLanguage),
                        new TermsOfServiceModel(_strings.Terms_GoogleMapsEula,EULATypes.GoogleMaps, false)
                    };
                }
                // The domain checks are case-insensitive substring matches. A domain matching the
                // first text gets only its own EULA, with no map terms.
                if (_fcAuthUserSettings.LastDomain.IndexOf("brirenix", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    string brirenixTermsHtml = UtilsFileHelper.GetTermsOfServices("DE_Deutsche_Brirenix_EULA.html");
                    return new List<TermsOfServiceModel>()
                    {
                        new TermsOfServiceModel(brirenixTermsHtml, EULATypes.Brirenix, true)
                    };
                }

                if (_fcAuthUserSettings.LastDomain.IndexOf("taltario", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    // The French EULA is chosen when the two-letter language name contains "fr";
                    // every other language gets the English file.
                    string taltarioTermsHtml = currentCultureLanguage.Contains("fr") ? 
                                                UtilsFileHelper.GetTermsOfServices("FR_Taltario_EULA.html") :
                                                UtilsFileHelper.GetTermsOfServices("EN_Taltario_EULA.html");
                    return new List<TermsOfServiceModel>()
                    {
                        new TermsOfServiceModel(taltarioTermsHtml, EULATypes.Taltario, true),
                        new TermsOfServiceModel(_strings.Terms_HereEula,EULATypes.HereMaps, isSpanishLanguage),
                        new TermsOfServiceModel(_strings.Terms_GoogleMapsTaltarioEula,EULATypes.GoogleMaps, true)
                    };
                }

                return new List<TermsOfServiceModel>(){
                    new TermsOfServiceModel(_strings.Terms_Eula,EULATypes.Default, isSpanishLanguage),
                    new TermsOfServiceModel(_strings.Terms_HereEula,EULATypes.HereMaps, isSpanishLanguage),
                    new TermsOfServiceModel(_strings.Terms_GoogleMapsEula,EULATypes.GoogleMaps, true)
                };
            };
            #endregion

            #region Setup EnforcedUpdate & AppUpdateisAvailable
            SetupUpdateSupportService();
            #endregion
        }

        private void OnFCAuthError(ErrorDetail e)
        {
        }
        #endregion

        #region Method
        /// <summary>
        /// Bounds count as default only when all four corner coordinates are exactly zero. The
        /// bounds and both corners must be non-null.
        /// </summary>
        private bool AreDefaultMapBounds(MapBoundsDto mapBounds)
        {
            if (mapBounds.NorthEst.Latitude == 0 && mapBounds.NorthEst.Longitude == 0 &&
                mapBounds.SouthWest.Latitude == 0 && mapBounds.SouthWest.Longitude == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first rule that matches decides the theme. Any other domain, or one that cannot be
        /// parsed, falls back to the base theme.
        /// </summary>
        private void ApplyCustomerTheme(string domain)
        {
            // An empty domain, FCExpress and Melvirix each get a fixed theme whatever the domain
            // is. Only the other variants pick a theme from the domain.
            if (string.IsNullOrWhiteSpace(domain)) MainTheme.CurrentTheme = new SellaNiaConstTheme();
            else if (IsFcExpress) MainTheme.CurrentTheme = new SellaNiaConstTheme();
            else if (IsMelvirixFleetIQ) MainTheme.CurrentTheme = new MelvirixFleetIQConstTheme();
            else
            {
                // When the domain cannot be parsed, uri stays null and every branch below falls
                // through to the base theme.
                Uri.TryCreate(domain, UriKind.RelativeOrAbsolute, out Uri uri);

                // The checks run against the original string in this order, so a domain containing
                // more than one of these texts gets the theme of the first one checked.
                if (uri != null && uri.OriginalString.Contains("syrafen")) MainTheme.CurrentTheme = new DALDEDEXSyrafenConstTheme();
                else if (uri != null && (uri.OriginalString.Contains("brirenix") || uri.OriginalString.Contains("talvozo"))) MainTheme.CurrentTheme = new BelreZoConstTheme();
                else if (uri != null && uri.OriginalString.Contains("alnenia")) MainTheme.CurrentTheme = new AlneniaConstTheme();
                else if (uri != null && uri.OriginalString.Contains("taltario")) MainTheme.CurrentTheme = new FCTaltarioConstTheme();
                else MainTheme.CurrentTheme = new SellaNiaConstTheme();
            }
        }

        /// <summary>
        /// Runs an update check once after the first CCM sync, then starts the repeating version
        /// check against the SellaNia API base URL.
        /// </summary>
        private void SetupUpdateSupportService()
        {
            //always first run after init and sync had finished
            _updateSupportServiceSub = _updateSupportService
                .WhenInitialCCMSyncCompleted
                .Subscribe(x =>
                {
                    // The check waits 2000 milliseconds and then runs on the main thread, because
                    // it can show UI.
                    Task.Delay(2000).ContinueWith(task =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var appVersionNumber = _manager.ApplicationVersionNumber;
                            var minSuggestedVersion = _manager.ApplicationMinSuggestedVersion;

                            _updateSupportService.CheckAppUpdateStatusAsync(true);
                        });
                    });
                    // The subscription disposes itself after the first notification, so the
                    // delayed check runs only once.
                    _updateSupportServiceSub?.Dispose();
                });

            // The base URL is read at setup time, so it comes from the data center active when
            // ConfigureAuthManager last ran.
            var sellaNiaApiBaseUrl = _appSettings.GetSellaNiaApiBaseUrl();

            _updateSupportService.StartAppVersionUpdateSchedulerAtInterval(CommonConstants.UpdateSupportCheckInterval, sellaNiaApiBaseUrl, 
                CommonConstants.PromptUpdateSuggestedDialogDelay, true);
        }
        #endregion
    }
}
