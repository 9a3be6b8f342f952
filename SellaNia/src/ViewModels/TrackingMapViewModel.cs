/*
 * Drives the tracking map screen. It keeps the map control in step with map data, user settings
 * and the current selection, and fills the sliding detail panel for a selected asset, POI, shape,
 * cluster or dropped pin. Viewport changes, polling timers and setting toggles call MapUpdate,
 * which asks the map data provider to compute items for a viewport; the provider's
 * WhenAssetDataChanged stream then hands the item list to one subscription that keeps or drops the
 * selection and redraws the markers. Choosing a marker sets SelectedMarker, whose subscription
 * resets the panel and loads a view model for that marker type. InitMap must run its forced update
 * once before any unforced MapUpdate call has an effect.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DK.SlidingPanel.Interface;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using SellaNia.Localization;
using SellaNia.Utils.Constants;
using SellaNia.Utils.Enums;
using MapItemDbo = SellaNia.Data.DataObjects.MapItemDbo;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.StateServices;
using Xamarin.Forms;
using System.Threading;
using System.Linq;
using System.Reactive.Linq;
using SellaNia.Utils.Helpers;
using SellaNia.Models;
using SellaNia.Data.DataObjects;
using SellaNia.Utils;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.Services;
using SellaNia.Maps;
using SellaNia.Services.MapData;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.GoogleMaps;
using UtilsHelpers = SellaNia.Utils.UtilsHelpers;
using Distance = ZENLANIX.Distance;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// Holds the map screen's state as reactive properties that the page binds to. The constructor
    /// wires commands and subscriptions once, and later setters such as SelectedMarker,
    /// CurrentViewPort and the user settings drive the work through those subscriptions rather than
    /// through direct calls.
    /// </summary>
    public class TrackingMapViewModel : CoreViewModel, IMenuItemViewModel
    {
        /// <summary>
        /// Viewport changes are sampled at this rate so panning triggers at most one map update per
        /// period.
        /// </summary>
        TimeSpan VIEWPORT_THROTTLE_IN_MILLISECONDS = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// All three panel ratios are 1.0, so every marker type opens the panel at the same ratio;
        /// InitSlidingPanel still picks one per type, so changing one constant affects only that
        /// type.
        /// </summary>
        const double DEFAULT_ASSET_POI_DETAIL_PANEL_RATIO = 1.0;
        const double DEFAULT_CLUSTER_DETAIL_PANEL_RATIO = 1.0;
        const double DEFAULT_LOCATION_PIN_PANEL_RATIO = 1.0;
        /// <summary>
        /// Upper bound on retries when forcing a pin selection.
        /// </summary>
        const int MAX_FORCE_SELECT_PIN_TRIES = 5;
        /// <summary>
        /// Title font sizes are read through PanelTitleFontSize, which uses 17 on iOS and 18 on
        /// Android and on any other platform.
        /// </summary>
        const int DEFAULT_TITLE_BAR_FONT_SIZE_IOS = 17;
        public const int DEFAULT_TITLE_BAR_FONT_SIZE_ANDROID = 18;
        public const int DEFAULT_SUBTITLE_BAR_FONT_SIZE_ANDROID = 16;
        /// <summary>
        /// Gives a 12-hour time with an AM/PM marker, a vertical bar, then the abbreviated month,
        /// two-digit day and four-digit year.
        /// </summary>
        const string DefaultDateTimeFormat = "hh:mm tt | MMM dd, yyyy";
        /// <summary>
        /// Panel slide animation speeds returned by SlidingUpPanelSpeed: 150 on Android, 1000 on
        /// iOS and 600 elsewhere.
        /// </summary>
        const int SLIDE_ANIMATION_SPEED_ANDROID = 150;
        const int SLIDE_ANIMATION_SPEED_IOS = 1000;
        const int SLIDE_ANIMATION_SPEED_DEFAULT = 600;
        /// <summary>
        /// Background blur applied while the resource contact card is open; 0 is written when the
        /// card closes.
        /// </summary>
        const int BLUR_AMOUNT = 90;

        /// <summary>
        /// Id of a pin or shape waiting to be selected, with Guid.Empty meaning nothing is pending.
        /// Being static, it is shared by every instance of this class. It is set by the
        /// navigation-item subscription and by OnClusterItemSelected, and cleared by a successful
        /// SelectNavigationMarkerOrShape or by deselecting.
        /// </summary>
        public static Guid SelectedNavigationMapItemId { get; set; } = Guid.Empty;
        /// <summary>
        /// Read through Services on each access, so it always returns the provider held by the core
        /// services.
        /// </summary>
        private IMapDataProvider MapDataProvider => Services.MapDataProvider;
        /// <summary>
        /// Handle to the no-network toast; disposing it removes the toast, and
        /// HideNetworkConnectivityBanner sets it back to null.
        /// </summary>
        private IDisposable ConnectivityToast { get; set; }
        /// <summary>
        /// Handles to the subscriptions made in SetupObservables and RegisterConnectivityListener.
        /// </summary>
        private IDisposable _subCurrentViewPort;
        /// <summary>
        /// Asset and POI polling subscriptions; each Start method disposes the old one first, so at
        /// most one timer of each kind runs.
        /// </summary>
        private IDisposable AssetsRefreshTimer { get; set; }
        private IDisposable PoisRefreshTimer { get; set; }
        private IDisposable _subSelectedMarker;
        private IDisposable _subSelectedPoiViewModel;
        private IDisposable _subSelectedClusterViewModel;
        private IDisposable _subCurrentCluster;
        private IDisposable _subMapDataProvider;
        private IDisposable _subConnectivity;
        private IDisposable _subAssetState;
        private IDisposable _subAddNewPoi;
        private IDisposable _subSelectedNavMapItem;
        private IDisposable _subRefreshInterval;
        /// <summary>
        /// Subscriptions to user-setting changes, created together at the end of SetupObservables.
        /// </summary>
        private List<IDisposable> _mapSettingsSubs;
        private DateTime LatestInitialLocationUpdateTime { get; set; }
        /// <summary>
        /// Guid strings used as the keys of map settings written to the server; each is parsed with
        /// new Guid when a setting is synced, so each must stay valid Guid text.
        /// </summary>
        private const string MAP_TYPE = "7f9a62eb-d147-4f89-ae1d-806fe12ffa16";
        private const string DISPLAY_NAME_AS_RESOURCE_ASSET = "3AE9E0B7-AF6C-41B2-ABC9-43533AC35E20";
        private const string SHOW_POIS = "32344df8-6b6d-4440-ad93-53f3104443cd";
        private const string SHOW_POI_LABELS = "de20cdb0-7323-416c-801a-cecc1e89c54d";
        private const string SHOW_ASSETS_LABELS = "5b060dc5-e888-4fd2-b2cb-9b34bebeaacd";
        private const string SHOW_PATCHMAP = "0c2accb4-7d45-4b76-851e-d59e2efb42e5";
        /// <summary>
        /// Injected services kept by the constructor; _services is the same object the base class
        /// receives.
        /// </summary>
        private readonly ICommonStateService _commonStateService;
        private readonly ICoreServices _services;
        private readonly INetwork _network;
        /// <summary>
        /// Set from the user's AssignResource right when an asset is selected; the assign and
        /// remove commands show a permission alert instead of acting while it is false.
        /// </summary>
        private bool EnableAssignOrRemoveResourceButton { get; set; }
        /// <summary>
        /// Falls back to Guid.Empty when no user model is loaded, and is the key of the per-user
        /// refresh-rate dictionary.
        /// </summary>
        private Guid _currentUserId => UserSettings?.AppModel?.ApplicationUserId ?? Guid.Empty;
        /// <summary>
        /// The token source of the latest MapUpdate; GetNewMapAssetsRefreshTokenSource cancels it
        /// before replacing it.
        /// </summary>
        private CancellationTokenSource mapAssetsRefreshTokenSource = null;
        private CancellationTokenSource mapPoisRefreshTokenSource = null;
        /// <summary>
        /// True between OnActivated and OnDeactivated; while true, each data update moves the
        /// camera to follow the selected asset.
        /// </summary>
        private bool _isPerformMapMarkerFollow = false;
        private bool IsMapSettingsChanged = false;
        /// <summary>
        /// Set by label changes before a redraw and cleared when new map data arrives and the
        /// selection is kept.
        /// </summary>
        private bool _isFullMapRefreshRequired = false;
        /// <summary>
        /// Passed to UpdateMarkers as the force flag, so a label change redraws every pin instead
        /// of only the changed ones.
        /// </summary>
        private bool _forceUpdateAllMarkers = default(bool);
        private UtilsHelpers.AppDialogServices _appDialogServices;
        /// <summary>
        /// False until the first forced MapUpdate ends; until then unforced MapUpdate calls return
        /// at once.
        /// </summary>
        private bool _initMapUpdate;
        private AssetTrackerHelper _assetTrackerHelper;
        /// <summary>
        /// Raised with the pin icon and position when a POI, shape or asset is selected, and with
        /// null arguments when the selection is cleared.
        /// </summary>
        public EventHandler<AssetPoiItemChangedEventArgs> WhenAssetPoiItemChanged;

        /// <summary>
        /// Created in SetupCommands; each navigation command logs an analytics event before
        /// running.
        /// </summary>
        public ICommand NavigateToSearchPageCommand { get; set; }
        public ICommand AssignResourcesPageCommand { get; set; }
        public ICommand RemoveResourcesPageCommand { get; set; }
        public ICommand MoreCommand { get; set; }
        public ICommand NavigateToAddNewPoiCommand { get; set; }
        public ICommand NavigateToTripReplayCommand { get; set; }
        public ICommand NavigateToBreadcrumbTrailCommand { get; set; }
        public ICommand SelectMapCommand { get; set; }
        public ICommand DismissOverflowMenuCommand { get; set; }
        public ICommand DisplayAssetDescriptionCommand { get; set; }
        public ICommand DisplayResourceNameCommand { get; set; }
        public ICommand DisplayResourceContactCardCommand { get; set; }
        /// <summary>
        /// Set from the resource contact info each time HandleAssetSelected runs.
        /// </summary>
        public ImageSource ResourcePictureIcon { get; set; }

        /// <summary>
        /// A new ImageSource is created on each read from the named bundled file.
        /// </summary>
        public ImageSource OverflowMenuPoiPictureIcon => ImageSource.FromFile("ic_location_black");
        public ImageSource OverflowMenuLabelPictureIcon => ImageSource.FromFile("ic_label_black");
        public ImageSource OverflowMenuPatchMapsPictureIcon => ImageSource.FromFile("ic_patch_black");
        /// <summary>
        /// Set from outside this class. Some methods return early when it is null, while others,
        /// such as the viewport subscription, call it directly.
        /// </summary>
        public IMap FCMap { get; set; }
        public ISlidingPanel SlidingPanel { get; set; }
        /// <summary>
        /// Set by UpdateResourceAsync when a resource change should rebuild marker labels.
        /// </summary>
        public bool IsRedrawMapMarkerLabel { get; set; }
        [Reactive] public ImageSource OverflowMenuDisplayAssetDescriptionIcon { get; set; }
        [Reactive] public ImageSource OverflowMenuDisplayResourceNameIcon { get; set; }
        [Reactive] public ImageSource SwipeUpIndicatorImageSource { get; set; }
        /// <summary>
        /// Each non-null value is sampled and passed to MapUpdate after being copied to the map.
        /// </summary>
        [Reactive] public ViewPort CurrentViewPort { get; set; }
        /// <summary>
        /// The selection hub: every change runs the SelectedMarker subscription, which resets and
        /// reloads the panel; null means nothing is selected.
        /// </summary>
        [Reactive] public MapItemDbo SelectedMarker { get; set; }
        [Reactive] public AssetViewModel SelectedAssetViewModel { get; set; }
        [Reactive] public PoiViewModel SelectedPoiViewModel { get; set; }
        [Reactive] public ClusterViewModel SelectedClusterViewModel { get; set; }
        [Reactive] public LocationPinViewModel DroppedLocationPinViewModel { get; set; }
        /// <summary>
        /// Set only inside a marker-type branch of InitSlidingPanel, so a marker of an unlisted
        /// type keeps the previous ratio.
        /// </summary>
        [Reactive] public double PanelRatio { get; set; }
        [Reactive] public bool HideTitleView { get; set; }
        [Reactive] public bool IsDescriptiveButtonEnabled { get; set; }
        [Reactive] public bool IsPanSupport { get; set; }
        [Reactive] public bool IsAssetorPOI { get; set; }
        /// <summary>
        /// Both camera positions come from InitCameraPosition, built from the saved initial
        /// position and bounds.
        /// </summary>
        [Reactive] public CameraUpdate SavedCameraPosition { get; set; }
        [Reactive] public CameraUpdate SavedCameraPositionAssetPoiDetail { get; set; }
        [Reactive] public bool IsOverflowMenuVisible { get; set; }
        [Reactive] public bool PatchMapsToggleVisible { get; set; }
        [Reactive] public Color HeaderViewBackgroundColor { get; set; }
        [Reactive] public Color HeaderViewTintColor { get; set; }
        [Reactive] public Color OverflowMenuDisplayAssetDescriptionTintColor { get; set; }
        [Reactive] public Color OverflowMenuDisplayResourceNameTintColor { get; set; }
        [Reactive] public string RoadMapTypeBorder { get; set; }
        [Reactive] public string EarthMapTypeBorder { get; set; }
        [Reactive] public string RoadMapTypeLabel { get; set; }
        [Reactive] public string EarthMapTypeLabel { get; set; }
        [Reactive] public bool IsOverflowMapTypeVisible { get; set; }
        /// <summary>
        /// Guard used by NavigatingAway and the navigation methods so a second navigation does not
        /// start while one runs.
        /// </summary>
        [Reactive] public bool IsNavigatingAway { get; set; }
        [Reactive] public bool ShowClusterPoiTab { get; set; }
        [Reactive] public bool ShowClusterAssetTab { get; set; }
        [Reactive] public bool IsAddNewPoiVisible { get; private set; }
        /// <summary>
        /// Toggled, not set, on each selection change, so bindings see a change every time.
        /// </summary>
        [Reactive] public bool UpdateSlidingUpPanel { get; set; }
        [Reactive] public string SelectedMarkerPanelTitle { get; set; }
        [Reactive] public string AssetStatus { get; set; }
        [Reactive] public ImageSource AssetStatusIcon { get; set; }
        [Reactive] public string AssetSpeedValue { get; set; }
        [Reactive] public string AssetSpeedUnit { get; set; }
        [Reactive] public string AssetAddress { get; set; }
        [Reactive] public string AssetDescription { get; set; }
        [Reactive] public string AssetLastUpdateFormattedString { get; set; }
        [Reactive] public string AssetLastUpdate { get; set; }
        [Reactive] public Color ResourceContactEmailTintColor { get; set; }
        [Reactive] public Color ResourceContactPhoneTintColor { get; set; }
        [Reactive] public Color ResourceContactTextTintColor { get; set; }
        [Reactive] public Color ResourceContactEmailTextColor { get; set; }
        [Reactive] public Color ResourceContactSMSTextColor { get; set; }
        [Reactive] public Color ResourceContactPhoneTextColor { get; set; }
        [Reactive] public string ClusterTitle { get; set; }
        [Reactive] public string ClusterDescription { get; set; }
        [Reactive] public Color ClusterAssetTabTextColor { get; set; }
        [Reactive] public Color ClusterAssetTabBackground { get; set; }
        [Reactive] public Color ClusterPOITabTextColor { get; set; }
        [Reactive] public Color ClusterPOITabBackground { get; set; }
        [Reactive] public bool IsSelectedMarkerAsset { get; set; }
        [Reactive] public bool IsSelectedMarkerPoi { get; set; }
        [Reactive] public bool IsSelectedMarkerCluster { get; set; }
        [Reactive] public bool IsSelectedMarkerDroppedPin { get; set; }
        [Reactive] public bool IsManagePoiPermissionOn { get; set; }
        [Reactive] public MapType MapType { get; set; }
        /// <summary>
        /// Asset polling period in seconds; a change is throttled, saved per user and restarts the
        /// asset timer.
        /// </summary>
        [Reactive] public int MapRefreshRateInterval { get; set; }
        [Reactive] public string SliderThumbColorHex { get; set; }
        [Reactive] public string AddressShortText { get; set; }
        [Reactive] public string AddressLongText { get; set; }
        [Reactive] public bool AddressShortTextVisible { get; set; }
        [Reactive] public bool AddressLongTextVisible { get; set; }
        [Reactive] public string AssetStatusIconSource { get; set; }
        [Reactive] public bool IsIphoneX { get; set; }
        [Reactive] public int TopBarHeight { get; set; }
        /// <summary>
        /// Visibility of the resource contact card; the Android back button and a successful
        /// unassign both set it to false.
        /// </summary>
        [Reactive] public bool IsContactCardVisivle { get; set; }
        [Reactive] public int ContactCardBackgroundBlurAmount { get; set; }

        /// <summary>
        /// Screens wider than 350 scaled units get the larger sizes: for example a width of 375
        /// gives 15 and 13, a width of 320 gives 13 and 11.
        /// </summary>
        public double AssetTitleFontSize => Device.Info.ScaledScreenSize.Width > 350 ? 15 : 13;
        public double AssetDetailsFontSize => Device.Info.ScaledScreenSize.Width > 350 ? 13 : 11;

        /// <summary>
        /// Any platform other than Android or iOS falls through to the Android size.
        /// </summary>
        public int PanelTitleFontSize
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android: return DEFAULT_TITLE_BAR_FONT_SIZE_ANDROID;
                    case Device.iOS: return DEFAULT_TITLE_BAR_FONT_SIZE_IOS;
                }

                return DEFAULT_TITLE_BAR_FONT_SIZE_ANDROID;
            }
        }

        /// <summary>
        /// Any platform other than iOS or Android gets the default speed of 600.
        /// </summary>
        public int SlidingUpPanelSpeed
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS: return SLIDE_ANIMATION_SPEED_IOS;
                    case Device.Android: return SLIDE_ANIMATION_SPEED_ANDROID;
                }

                return SLIDE_ANIMATION_SPEED_DEFAULT;
            }
        }

        /// <summary>
        /// Wraps the localized word for seconds in parentheses after a leading space, ready to
        /// append to a label.
        /// </summary>
        public string RefreshSecondsTitle => $" ({Strings.Seconds})";

        /// <summary>
        /// Read from the settings on each access, not cached.
        /// </summary>
        public bool IsMetric => UserSettings.IsMetric;

        /// <summary>
        /// One map view model serves the app (it is registered as a single instance), so its
        /// commands and subscriptions are set up once, here.
        /// </summary>
        public TrackingMapViewModel(ICoreServices services, ICommonStateService commonStateService, INetwork network,
            UtilsHelpers.AppDialogServices appDialogServices) : base(services)
        {
            // The services are stored before the setup calls, because both setups use them.
            _services = services;
            _commonStateService = commonStateService;
            _network = network;
            _appDialogServices = appDialogServices;

            SetupCommands();
            // WhenAnyValue emits the current value on subscribe, so the unit, map-type and other
            // setting-driven properties are filled during construction; the toggles that use
            // Skip(1) react only to later changes.
            SetupObservables();
        }

        /// <summary>
        /// Clears every panel field and flag, then enables the ones for the selected marker's type.
        /// It runs on each new selection so nothing from the last marker shows; with no marker, or
        /// a type of 0, only the reset happens.
        /// </summary>
        void InitSlidingPanel()
        {
            SelectedMarkerPanelTitle = string.Empty;
            IsSelectedMarkerAsset = false;
            IsSelectedMarkerPoi = false;
            IsSelectedMarkerCluster = false;
            IsSelectedMarkerDroppedPin = false;
            IsManagePoiPermissionOn = false;
            HideTitleView = true;
            IsPanSupport = false;
            IsAssetorPOI = false;
            IsDescriptiveButtonEnabled = false;
            EnableAssignOrRemoveResourceButton = false;
            AssetDescription = string.Empty;
            AssetStatus = string.Empty;
            AssetSpeedValue = string.Empty;
            AssetLastUpdate = string.Empty;
            AssetLastUpdateFormattedString = string.Empty;
            AssetAddress = string.Empty;
            ClusterTitle = string.Empty;
            ClusterDescription = string.Empty;
            AssetStatusIcon = default(ImageSource);
            // The three contact buttons start disabled; the POI or asset view model turns them on
            // later as its contact data allows.
            ToggleEmailButton(false);
            TogglePhoneButton(false);
            ToggleTextButton(false);
            // Fixed header colors for non-cluster markers; the cluster subscription swaps in theme
            // colors once the cluster loads.
            HeaderViewBackgroundColor = Color.FromHex("#FFFFFF");
            HeaderViewTintColor = Color.FromHex("#037ABD");

            if (SelectedMarker == null || SelectedMarker.MapItemType == default(int))
            {
                return;
            }

            // The null check above means SelectedMarker is set here, so the cast works on a real
            // value.
            var markerType = (MarkerType) SelectedMarker?.MapItemType;

            // Assets get the detail panel, panning and the descriptive button; the assign and
            // remove permission is read from the current user's stored details.
            if (markerType == MarkerType.ASSET)
            {
                IsSelectedMarkerAsset = true;
                PanelRatio = DEFAULT_ASSET_POI_DETAIL_PANEL_RATIO;
                IsPanSupport = true;
                IsAssetorPOI = true;
                IsDescriptiveButtonEnabled = true;
                var userDetail = UserDetailRepository?.GetUserDetail(_currentUserId);
                EnableAssignOrRemoveResourceButton = userDetail?.AssignResource ?? false;
                // A placeholder shown until HandleAssetSelected writes the real description.
                AssetDescription = Strings?.Loading + "...";
            }

            // POIs and shapes share the detail layout but do not set the assign permission.
            if (markerType == MarkerType.POI || markerType == MarkerType.BUFFER)
            {
                IsSelectedMarkerPoi = true;
                IsAssetorPOI = true;
                PanelRatio = DEFAULT_ASSET_POI_DETAIL_PANEL_RATIO;
                IsPanSupport = true;
                IsDescriptiveButtonEnabled = true;
            }

            // The cluster title is a placeholder until the CurrentCluster subscription replaces
            // it.
            if (markerType == MarkerType.CLUSTER)
            {
                SelectedMarkerPanelTitle = Strings?.ClusterDetails;
                IsSelectedMarkerCluster = true;
                IsAssetorPOI = false;
                PanelRatio = DEFAULT_CLUSTER_DETAIL_PANEL_RATIO;
                IsPanSupport = true;
                ClusterTitle = Strings?.Loading + "...";
            }

            // A dropped pin's panel offers POI creation only when the user holds the ManagePOIs
            // permission; no pan or descriptive flags are set.
            if (markerType == MarkerType.LOCATION_PIN)
            {
                PanelRatio = DEFAULT_LOCATION_PIN_PANEL_RATIO;
                var userDetail = UserDetailRepository?.GetUserDetail(_currentUserId);
                IsManagePoiPermissionOn = userDetail?.ManagePOIs ?? false;
                IsSelectedMarkerDroppedPin = true;
            }
        }

        /// <summary>
        /// Settings are fetched and applied before the first forced map update, which is the call
        /// that enables later unforced updates.
        /// </summary>
        public async Task InitMap()
        {
            // Settings must come first: the POI, label and patch-map toggles set the map flags
            // that the forced update below draws with.
            await InitMapSettings();

            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Init maps
                await MapUpdate(CurrentViewPort, true);
            }
        }

        /// <summary>
        /// The server values are applied without writing them back, and labels are applied without
        /// their own redraw because InitMap redraws right after.
        /// </summary>
        private async Task InitMapSettings()
        {
            // grab and save map settings from server
            await _services.UserRepo.GetAndSaveMapSettingsAsync();

            //toggle POIs, labels, and patchmaps
            await ToggleShowPois(false);
            // Labels are applied without their own map update and without a server write, because
            // the forced update in InitMap follows.
            await ToggleShowLabels(true, false);
            // Patch maps are applied without writing the value back to the server.
            await TogglePatchMaps(false);

            // do not resync
            UserSettings.IsMapSettingsSynced = true;
        }

        /// <summary>
        /// Selects the pin or shape chosen from navigation. The id is cleared only after a
        /// successful selection, so a failed attempt is retried on the next marker update.
        /// </summary>
        public async Task SelectNavigationMarkerOrShape()
        {
            // Nothing is pending, so there is nothing to select.
            if (SelectedNavigationMapItemId == Guid.Empty)
            {
                return;
            }

            // Tries a pin first and only then a shape; when neither is on the map yet, the id
            // stays set so the next marker update retries.
            if (!await FCMap.SelectPin(SelectedNavigationMapItemId) && !FCMap.SelectShapeIfExists(SelectedNavigationMapItemId))
            {
                return;
            }
            // Cleared only after success, so the same item is not reselected on later updates.
            SelectedNavigationMapItemId = Guid.Empty;
        }

        /// <summary>
        /// Returns early when the map already matches the setting, which prevents duplicate polygon
        /// reloads or removals.
        /// </summary>
        private async Task ToggleShowPois(bool updateServer = true)
        {
            // A null map or a map already in the requested state ends the call, which also keeps a
            // repeated toggle from reloading or removing the polygons twice.
            if (FCMap == null ||
                FCMap.IsShowPoi == UserSettings.ShowPois)
            {
                return;
            }

            // The map flag is updated before the work, so a second call during the reload sees the
            // match and returns.
            FCMap.IsShowPoi = UserSettings.ShowPois;

            //Show loading indicator and disable toggle buttons to prioritize toggling
            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Perform map updates
                if (UserSettings.ShowPois)
                    await ReloadPolygonMapItemsAsync();
                else
                    await SellaNia.Utils.UtilsHelpers.PolygonHelper.RemovePolygonMapItemsAsync(FCMap, AppCenter);

                // When called from InitMapSettings before the first forced update, this unforced
                // call returns at once and InitMap's forced call does the load.
                await MapUpdate(CurrentViewPort);

                // sync settings to the server
                if (updateServer)
                {
                    try
                    {
                        // One setting entry keyed by the show-POIs Guid, with the bool written as
                        // text, such as True or False.
                        var userSettings = new List<UserSettingDto>
                        {
                            new UserSettingDto
                            {
                                UserId = UserSettings.AppModel.ApplicationUserId,
                                Key = new Guid(SHOW_POIS),
                                Value = UserSettings.ShowPois.ToString()
                            }
                        };
                        await UserWebRepository.SetMapSettingsAsync(userSettings);
                    }
                    catch (Exception ex)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>
                        {
                            {"Method", "ToggleShowPois"},
                            {"Info", "Something went wrong when trying to sync 'SHOW POIS' map setting to server"}
                        };
                        // A failed sync is only logged; the local setting and map keep the new
                        // state.
                        ex.LogException(parameters);
                    }
                }
            }
        }

        /// <summary>
        /// The single label setting is saved under both the POI and the asset label keys.
        /// </summary>
        private async Task ToggleShowLabels(bool isPreventMapUpdate = false, bool updateServer = true)
        {
            // Unlike the POI toggle, this runs even when the map already shows the requested label
            // state.
            if (FCMap == null)
            {
                return;
            }

            //Show loading indicator and disable toggle buttons to prioritize toggling
            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Forces every marker to be redrawn on the next update, since existing pins carry
                // baked-in labels.
                _isFullMapRefreshRequired = true;
                // Applies the current setting to the map before any redraw, so the redraw uses the
                // new label state.
                FCMap.IsShowLabel = UserSettings.ShowLabels;
                _forceUpdateAllMarkers = true;

                // InitMapSettings passes true here because InitMap redraws right afterwards.
                if (!isPreventMapUpdate)
                {
                    await MapUpdate(CurrentViewPort);
                }

                // sync settings to the server
                if (updateServer)
                {
                    try
                    {
                        // Both keys get the same value, so POI and asset labels stay in step on
                        // the server.
                        var userSettings = new List<UserSettingDto>
                            {
                                new UserSettingDto
                                {
                                    UserId = UserSettings.AppModel.ApplicationUserId,
                                    Key = new Guid(SHOW_POI_LABELS),
                                    Value = UserSettings.ShowLabels.ToString()
                                },
                                new UserSettingDto
                                {
                                    UserId = UserSettings.AppModel.ApplicationUserId,
                                    Key = new Guid(SHOW_ASSETS_LABELS),
                                    Value = UserSettings.ShowLabels.ToString()
                                }
                            };
                        await UserWebRepository.SetMapSettingsAsync(userSettings);
                    }
                    catch (Exception ex)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>
                        {
                            {"Method", "ToggleShowPois"},
                            {"Info", "Something went wrong when trying to sync 'SHOW LABELS' map setting to server"}
                        };
                        // Any sync failure is logged and swallowed; the map keeps the new label
                        // state.
                        ex.LogException(parameters);
                    }
                }
            }
        }

        private async Task TogglePatchMaps(bool updateServer = true)
        {
            // Unlike the POI toggle, there is no check for an unchanged state, so each call
            // toggles the overlay on the map again.
            if (FCMap == null)
            {
                return;
            }
            //Show loading indicator and disable toggle buttons to prioritize toggling
            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // The flag is set before TogglePatchMaps so the map reads the new state when it
                // toggles.
                FCMap.IsShowPatchMaps = UserSettings.ShowPatchMaps;

                FCMap.TogglePatchMaps();

                // sync settings to the server
                if (updateServer)
                {
                    try
                    {
                        // One entry keyed by the patch-map Guid carrying the setting as text.
                        var userSettings = new List<UserSettingDto>
                        {
                            new UserSettingDto
                            {
                                UserId = UserSettings.AppModel.ApplicationUserId,
                                Key = new Guid(SHOW_PATCHMAP),
                                Value = UserSettings.ShowPatchMaps.ToString()
                            }
                        };
                        await UserWebRepository.SetMapSettingsAsync(userSettings);
                    }
                    catch (Exception ex)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>
                        {
                            {"Method", "TogglePatchMaps"},
                            {"Info", "Something went wrong when trying to sync 'SHOW PatchMap' map setting to server"}
                        };
                        // A failed sync is logged and the map keeps the new state.
                        ex.LogException(parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Creates every subscription of this view model; it is called once, from the constructor.
        /// </summary>
        public void SetupObservables()
        {
            // Moving to another menu page, meaning a menu item view model that is not this one,
            // clears the selected pin. This subscription is not stored, so nothing here disposes
            // it.
            _services.ViewModelNavigator.WhenViewModelNavigatedTo()
                .Subscribe(async (viewModelType) =>
                {
                    if (typeof (IMenuItemViewModel).IsAssignableFrom(viewModelType) &&
                        !typeof (TrackingMapViewModel).IsAssignableFrom(viewModelType))
                    {
                        await NavigatingAway(true);
                    }
                });

            // Null viewports are dropped, and sampling keeps only the latest viewport per period.
            _subCurrentViewPort = this
                .WhenAnyValue(x => x.CurrentViewPort)
                .Where(x => x != null)
                .Sample(VIEWPORT_THROTTLE_IN_MILLISECONDS)
                .Subscribe(async currentViewPort =>
                {
                    // The map receives the property value, while MapUpdate gets the sampled value;
                    // they differ only if the viewport changed again after sampling.
                    FCMap.CurrentViewPort = CurrentViewPort;
                    await MapUpdate(currentViewPort);
                });

            // Skip(1) ignores the initial null so opening the page does not log a deselect event.
            // Runs on the captured UI context because it changes bindings and the map.
            _subSelectedMarker = this
                .WhenAnyValue(x => x.SelectedMarker)
                .Skip(1)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(async selectedMarker =>
                {
                    // Flipped instead of set so the panel sees a change on every selection, even
                    // when the value matches the previous one.
                    UpdateSlidingUpPanel = !UpdateSlidingUpPanel;
                    // The previous marker's animation is stopped before either branch, so only the
                    // newly selected marker can animate.
                    FCMap?.ClearMarkerAnimation();

                    if (selectedMarker == null)
                    {
                        // Null arguments tell listeners the pin details should be cleared.
                        WhenAssetPoiItemChanged?.Invoke(this, null);
                        SelectedAssetViewModel = null;
                        SelectedPoiViewModel = null;
                        SelectedClusterViewModel = null;
                        DroppedLocationPinViewModel = null;
                        // Clearing the pending id stops a later marker update from reselecting an
                        // item the user has just deselected.
                        SelectedNavigationMapItemId = Guid.Empty;
                        _services.AppCenter.TrackEvent("DeselectMarker");
                    }
                    else
                    {
                        // Analytics failures are swallowed so they cannot stop the selection from
                        // loading.
                        try
                        {
                            Dictionary<string, string> props = new Dictionary<string, string>
                            {
                                {"MarkerId", selectedMarker?.ID.ToString()},
                                {"MarkerType", selectedMarker?.MapItemType.ToString()}
                            };
                            _services.AppCenter.TrackEvent("SelectMarker", props);
                        }
                        catch
                        {
                        }

                        // Resets all panel fields before the type-specific load, so values from
                        // the previously selected marker never show through.
                        InitSlidingPanel();
                        // Returns at once for non-asset markers; for an asset it loads the detail
                        // and builds SelectedAssetViewModel, which the asset branch below reads.
                        await UpdateSelectedAssetViewModel();

                        try
                        {
                            // Starts non-null; a POI without details therefore keeps MinValue and
                            // still gets a formatted time, while an asset takes a nullable
                            // LastUpdated and may skip the update.
                            DateTime? dateTime = DateTime.MinValue;
                            // Removes the previous POI buffer circle; the POI branch may add a new
                            // one.
                            FCMap?.ClearBuffer();
                            var assetId = selectedMarker.ID;
                            // The pin's Tag, when it is a MapItemDetailDbo, supplies the icon
                            // stream sent with WhenAssetPoiItemChanged; with no pin the icon is
                            // null.
                            var marker = FCMap.GetPin(assetId);
                            var mapItem = marker?.Tag as MapItemDetailDbo;

                            switch (selectedMarker.MapItemType)
                            {
                                case (int) MarkerType.POI:
                                case (int) MarkerType.BUFFER:
                                {
                                    // A marker with an empty id has no POI details, so loading
                                    // stops here.
                                    var markerId = selectedMarker?.ID ?? Guid.Empty;
                                    if (markerId == Guid.Empty)
                                    {
                                        break;
                                    }

                                    // Fetches the POI detail; a null result leaves the previous
                                    // POI fields in place.
                                    var poi = await AssetPoiService.GetPoiDetail(markerId);
                                    if (poi != null)
                                    {
                                        SelectedPoiViewModel = new PoiViewModel(_services, _appDialogServices, markerId, poi);
                                        // The server timestamp is treated as UTC and shown in
                                        // local time.
                                        dateTime = DateTime.SpecifyKind(SelectedPoiViewModel.CurrentPoiDetail.LastUpdatedServer, DateTimeKind.Utc).ToLocalTime();
                                        // The image is looked up in the asset image cache by the
                                        // POI's image name, and the view model keeps its own image
                                        // when none is found.
                                        var imageSource = await ImageCacheService.GetImageSource(poi.ImageName, "SellaNiaAssetImages");
                                        if (imageSource != null)
                                        {
                                            SelectedPoiViewModel.CurrentPoiImageSource = imageSource;
                                        }
                                        SelectedMarkerPanelTitle = poi.Description;
                                        // The long address is the formatted full address and the
                                        // short one is the street; a field that is null or empty
                                        // is hidden, since a null length does not compare greater
                                        // than 0.
                                        AddressLongText = AssetPoiHelper.GetCPCFormattedAddress(SelectedPoiViewModel.CurrentPoiDetail);
                                        AddressShortText = SelectedPoiViewModel.CurrentPoiDetail?.Street;
                                        AddressLongTextVisible = AddressLongText?.Length > 0;
                                        AddressShortTextVisible = AddressShortText?.Length > 0;
                                    }

                                    //Add Buffer Circle 
                                    if (selectedMarker.MapItemType == (int) MarkerType.POI)
                                    {
                                        // Only plain POIs get a buffer circle and an animated
                                        // marker; shapes are handled in the next block.
                                        FCMap?.AddBuffer(poi);
                                        FCMap?.AddPoiMarkerAnimation(poi);
                                        WhenAssetPoiItemChanged?.Invoke(this, new AssetPoiItemChangedEventArgs
                                        {
                                            PinIcon = mapItem?.ImageStream,
                                            PinLatitude = SelectedPoiViewModel.CurrentPoiDetail.Latitude,
                                            PinLongitude = SelectedPoiViewModel.CurrentPoiDetail.Longitude,
                                            IsAsset = false
                                        });
                                    }

                                    //Add Polygon & Polyline Shape Drawing
                                    if (selectedMarker.MapItemType == (int) MarkerType.BUFFER) //Shape Drawing
                                    {
                                        // The shape may be a polygon, a polyline or neither; both
                                        // lookups use the marker id, and the bounds let listeners
                                        // frame the shape.
                                        var polyItem = FCMap.GetPolygon(assetId);
                                        var polyLineItem = FCMap.GetPolyline(assetId);
                                        // Handler copied to a local so a concurrent unsubscribe
                                        // cannot null it between the check and the call.
                                        var eventHandling = WhenAssetPoiItemChanged;
                                        if (eventHandling != null)
                                        {
                                            eventHandling(this, new AssetPoiItemChangedEventArgs
                                            {
                                                PinIcon = mapItem?.ImageStream,
                                                PinLatitude = SelectedPoiViewModel.CurrentPoiDetail.Latitude,
                                                PinLongitude = SelectedPoiViewModel.CurrentPoiDetail.Longitude,
                                                PolygonItem = polyItem,
                                                PolylineItem = polyLineItem,
                                                IsPin = false,
                                                IsAsset = false,
                                                PolyItemBounds = FCMap.GetPolyItemBounds(assetId)
                                            });
                                        }
                                    }
                                }
                                    break;

                                case (int) MarkerType.ASSET:
                                    // The banner is filled from the detail that
                                    // UpdateSelectedAssetViewModel just loaded.
                                    await UpdateSelectedAssetBannerDetailsAsync(SelectedAssetViewModel?.CurrentAssetDetail);
                                    // Null when no asset detail loaded or it has no LastUpdated,
                                    // in which case the timestamp below is not written.
                                    dateTime = SelectedAssetViewModel?.CurrentAssetDetail?.LastUpdated;
                                    // Starts the asset marker animation from the current detail.
                                    FCMap?.AddAssetMarkerAnimation(SelectedAssetViewModel?.CurrentAssetDetail);
                                    var eventHandler = WhenAssetPoiItemChanged;
                                    if (eventHandler != null)
                                    {
                                        // A missing position is sent as 0, 0.
                                        eventHandler(this, new AssetPoiItemChangedEventArgs
                                        {
                                            PinIcon = mapItem?.ImageStream,
                                            PinLatitude = SelectedAssetViewModel?.CurrentAssetDetail?.LastKnownLatitude ?? 0,
                                            PinLongitude = SelectedAssetViewModel?.CurrentAssetDetail?.LastKnownLongitude ?? 0,
                                            IsAsset = true
                                        });
                                    }
                                    break;

                                // The cluster view model loads its data; the IsDoneLoading
                                // subscription then picks the tabs.
                                case (int) MarkerType.CLUSTER:
                                {
                                    if (selectedMarker == null)
                                    {
                                        break;
                                    }
                                    SelectedClusterViewModel = new ClusterViewModel(_services, new ClusterViewModelArgs(selectedMarker.ID));
                                }
                                    break;

                                case (int) MarkerType.LOCATION_PIN:
                                {
                                    // A dropped pin carries its address in the marker's
                                    // description.
                                    DroppedLocationPinViewModel = new LocationPinViewModel(_services)
                                    {
                                        Address = selectedMarker?.Description
                                    };
                                }
                                    break;
                            }

                            // The timestamp is written on the main thread because the preceding
                            // awaits may resume elsewhere.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Only a known time is formatted; a null time leaves the previous
                                // text in place.
                                if (dateTime.HasValue)
                                {
                                    AssetLastUpdate = AssetPoiHelper.GetUpdatedAtFormat(dateTime.Value, _services.Strings);
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            // Any failure while loading the selection is logged, and the panel
                            // keeps whatever was set before the failure.
                            Dictionary<string, string> parameters = new Dictionary<string, string>
                            {
                                {"Method", "WhenAnyValue(x => x.SelectedMarker)"},
                                {"Info", "Something went wrong when selecting a marker"}
                            };
                            AppCenter.LogException(ex, parameters);
                        }
                    }
                });

            // Sets the contact buttons from the POI's available contact methods; a null view model
            // changes nothing, since InitSlidingPanel has already disabled them.
            _subSelectedPoiViewModel = this
                .WhenAnyValue(x => x.SelectedPoiViewModel)
                .Subscribe(selectedPoiViewModel =>
                {
                    // Null is skipped because it also arrives when the selection is cleared.
                    if (selectedPoiViewModel != null)
                    {
                        ToggleEmailButton(selectedPoiViewModel.IsEmailEnabled);
                        TogglePhoneButton(selectedPoiViewModel.IsPhoneEnabled);
                        ToggleTextButton(selectedPoiViewModel.IsTextEnabled);
                    }
                });

            // Recolors the two cluster tabs from the selected tab type. The two null fallbacks
            // differ on purpose: with no cluster view model, both tabs get the unselected colors.
            _subSelectedClusterViewModel = this
                .WhenAnyValue(x => x.SelectedClusterViewModel.SelectedClusterTabType)
                .Subscribe(selectedClusterTabType =>
                {
                    var selectedClusterTabBackground = Color.FromHex(Theme.SelectedClusterTabBackground);
                    var selectedClusterTabText = Color.FromHex(Theme.SelectedClusterTabText);
                    var notSelectedClusterTabBackground = Color.FromHex(Theme.NotSelectedClusterTabBackground);
                    var notSelectedClusterTabText = Color.FromHex(Theme.NotSelectedClusterTabText);

                    var clusterType = SelectedClusterViewModel?.SelectedClusterTabType ?? ClusterViewModel.ClusterTabType.Assets;

                    // For example, with the Pois tab selected the POI tab gets the selected colors
                    // here and the asset tab gets the unselected colors below.
                    switch (clusterType)
                    {
                        case ClusterViewModel.ClusterTabType.Assets:
                            ClusterPOITabBackground = notSelectedClusterTabBackground;
                            ClusterPOITabTextColor = notSelectedClusterTabText;
                            break;

                        case ClusterViewModel.ClusterTabType.Pois:
                            ClusterPOITabBackground = selectedClusterTabBackground;
                            ClusterPOITabTextColor = selectedClusterTabText;
                            break;

                        default:
                            ClusterPOITabBackground = notSelectedClusterTabBackground;
                            ClusterPOITabTextColor = notSelectedClusterTabText;
                            break;
                    }

                    var selectedassetType = SelectedClusterViewModel?.SelectedClusterTabType ?? ClusterViewModel.ClusterTabType.Pois;

                    // The Assets tab is the only case where the asset tab takes the selected
                    // colors.
                    switch (selectedassetType)
                    {
                        case ClusterViewModel.ClusterTabType.Assets:
                            ClusterAssetTabBackground = selectedClusterTabBackground;
                            ClusterAssetTabTextColor = selectedClusterTabText;
                            break;

                        case ClusterViewModel.ClusterTabType.Pois:
                            ClusterAssetTabBackground = notSelectedClusterTabBackground;
                            ClusterAssetTabTextColor = notSelectedClusterTabText;
                            break;

                        default:
                            ClusterAssetTabBackground = notSelectedClusterTabBackground;
                            ClusterAssetTabTextColor = notSelectedClusterTabText;
                            break;
                    }
                });

            // Builds a text like "3 Assets and 2 POIs"; the POI part is left out while POIs are
            // hidden, and zero counts are left out.
            _subCurrentCluster = this
                .WhenAnyValue(x => x.SelectedClusterViewModel.CurrentCluster)
                .Subscribe(currentCluster =>
                {
                    // Null arrives before the cluster loads and is ignored.
                    if (currentCluster != null)
                    {
                        var description = string.Empty;
                        var cluster = SelectedClusterViewModel?.CurrentCluster;
                        if (cluster != null)
                        {
                            // For example, 0 assets and 4 POIs with POIs shown gives just the POI
                            // part, because the joining word needs both counts above zero.
                            description = cluster.NumOfAssets > 0
                                ? cluster.NumOfAssets + " " + Strings.Assets
                                : string.Empty;
                            if (UserSettings.ShowPois)
                            {
                                description +=
                                    (cluster.NumOfAssets > 0 && cluster.NumOfPOIs > 0) ? " " + Strings.And + " " : string.Empty;
                                description += cluster.NumOfPOIs > 0
                                    ? cluster.NumOfPOIs + " " + Strings.POIs
                                    : string.Empty;
                            }

                            // Enabled only once cluster data exists.
                            IsDescriptiveButtonEnabled = true;
                        }

                        ClusterTitle = Strings.Cluster;
                        ClusterDescription = description;
                        // The header takes the theme's navigation colors while a cluster is shown.
                        HeaderViewBackgroundColor = Color.FromHex(Theme.NavigationBarBackground);
                        HeaderViewTintColor = Color.FromHex(Theme.TopNavigationIconColor);
                    }
                });

            // Single place where computed map items reach the map. It decides whether the selected
            // marker survives the new data, refreshes the banner of a selected asset, then redraws
            // the markers.
            _subMapDataProvider = MapDataProvider.WhenAssetDataChanged()
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(
                    async mapItemList =>
                    {
                        // With no map yet, the item list is dropped; a later update delivers a new
                        // one.
                        if (FCMap == null)
                        {
                            return;
                        }

                        // Clusters are not listed in the switch, so a selected cluster falls to
                        // the deleted-item check below.
                        var keepSelectedItem = false;
                        
                        // Dropped pins and shapes are never in the item list, so they are always
                        // kept; assets and POIs are kept only while they still exist in the local
                        // repository.
                        switch (SelectedMarker?.MapItemType)
                        {
                            case (int) MarkerType.LOCATION_PIN:
                            case (int) MarkerType.BUFFER:
                            {
                                keepSelectedItem = true;
                                break;
                            }
                            case (int) MarkerType.ASSET:
                            {
                                // An asset is kept only while it is still in the local repository.
                                keepSelectedItem = AssetRepository.GetAsset(SelectedMarker.ID) != null;
                                break;
                            }
                            case (int) MarkerType.POI:
                            {
                                keepSelectedItem = PoiRepository.GetPoi(SelectedMarker.ID) != null;
                                break;
                            }
                        }

                        //Check if the SelectedMarker was deleted so we can clear out the banner details
                        if (!keepSelectedItem && MapHelper.CheckIfSelectedMarkerIsMapItemAndWasDeleted(mapItemList, SelectedMarker, FCMap))
                        {
                            // Clears the selection on the map before the view model, so the pin is
                            // no longer highlighted when the panel clears.
                            await FCMap.ClearSelectedPin();
                            // Setting this to null triggers the SelectedMarker subscription, which
                            // resets the detail view models and the navigation id.
                            SelectedMarker = null;
                            // Removes the animation of the deleted marker.
                            FCMap.ClearMarkerAnimation();
                        }
                        else
                        {
                            // The selection survived, so the pending full refresh is cleared.
                            _isFullMapRefreshRequired = false;
                            // Stays null for non-asset selections, which then follow with no asset
                            // detail.
                            AssetDbo selectedAssetDetail = null;
                            if (SelectedMarker != null && SelectedMarker.MapItemType == (int) MarkerType.ASSET)
                            {
                                // Fetched once and shared by marker following and the banner
                                // update, so both use the same snapshot.
                                selectedAssetDetail = await GetAssetAsync(SelectedMarker.ID);
                            }

                            if (_isPerformMapMarkerFollow)
                            {
                                // A type of 0 is passed when nothing is selected.
                                FCMap.FollowSelectedAsset(selectedAssetDetail, SelectedMarker != null ? SelectedMarker.MapItemType : 0);
                            }

                            if (SelectedAssetViewModel != null)
                            {
                                 // True requests the banner path, which only refreshes resource
                                 // and banner fields when LastUpdated is unchanged.
                                 await UpdateSelectedAssetViewModel(true, selectedAssetDetail);
                            }
                        }

                        //Add a pin if map was reloaded
                        var id = SelectedMarker != null && keepSelectedItem ? SelectedMarker.ID : Guid.Empty;
                        // The kept selection's id is passed so the map can re-add that pin after a
                        // reload; Guid.Empty is passed when nothing is kept.
                        FCMap.UpdateMarkers(mapItemList, Services.ImageService, id, _forceUpdateAllMarkers);
                        // One-shot flag: set by a label toggle, consumed by the next marker redraw
                        // only.
                        _forceUpdateAllMarkers = false;
                        // Retries a pending search selection now that the markers it may refer to
                        // exist.
                        await SelectNavigationMarkerOrShape();
                    });

            // The Android back button closes the contact card. This subscription is not stored.
            _commonStateService
                .WhenDidAndroidBackButtonPressed
                .Subscribe(x =>
                {
                    IsContactCardVisivle = false;
                });

            // When a cluster finishes loading, the asset tab opens by default, and the POI tab
            // only if there are no assets; a hidden-POI setting hides the POI tab.
            this.WhenAnyValue(x => x.SelectedClusterViewModel.IsDoneLoading)
                .Subscribe(async isDoneLoading =>
                {
                    // Only the true value matters; false arrives while loading starts.
                    if (isDoneLoading == false)
                    {
                        return;
                    }

                    // The POI tab needs both POIs in the cluster and the show-POIs setting on.
                    ShowClusterAssetTab = SelectedClusterViewModel.AssetCount > 0;
                    ShowClusterPoiTab = SelectedClusterViewModel.PoiCount > 0 && UserSettings.ShowPois;

                    //set default selected tab
                    if (ShowClusterAssetTab)
                    {
                        // The tab type is set before loading, so the load uses it and the tab
                        // colors update.
                        SelectedClusterViewModel.SelectedClusterTabType = ClusterViewModel.ClusterTabType.Assets;
                        await SelectedClusterViewModel.LoadTabDataAsync();
                    }
                    else if (ShowClusterPoiTab)
                    {
                        SelectedClusterViewModel.SelectedClusterTabType = ClusterViewModel.ClusterTabType.Pois;
                        await SelectedClusterViewModel.LoadTabDataAsync();
                    }
                });

            // A new resource rebuilds the asset view model; null, meaning the resource was
            // removed, only changes the description when resource names are shown.
            _subAssetState = _commonStateService.WhenDidAssignNewResource.Subscribe(
                async (newResource) =>
                {
                    if (newResource != null)
                    {
                        await UpdateResourceAsync(newResource);
                    }
                    else
                    {
                        // With resource names shown, a missing contact gives the no-resource text.
                        if (UserSettings.ShowAssetAsResourceNameFirst)
                        {
                            AssetDescription = SelectedAssetViewModel.CurrentResourceContactInfo == null
                                                    ? Strings.NoResourceAssigned
                                                    : SelectedAssetViewModel.CurrentResourceContactInfo.Description;
                        }
                    }
                });

            _subAddNewPoi = _commonStateService.WhenDidAddNewPoi.Subscribe(
                (didAddNewPoi) =>
                {
                    // Only a true value, meaning a POI was added, refreshes the map.
                    if (!didAddNewPoi)
                    {
                        return;
                    }

                    // The update runs off the UI thread and is not awaited; being unforced, it
                    // does nothing before the first forced load.
                    Task.Run(() => MapUpdate(CurrentViewPort));
                });


            _subSelectedNavMapItem = _commonStateService
                .WhenDidSelectedNavigationMapItem
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(async args =>
                {
                    // Clears the current selection first, which resets the panel through the
                    // SelectedMarker subscription.
                    SelectedMarker = null;
                    // A search result with no bounds is a single point, so the camera centers on
                    // it; with bounds it frames the area.
                    if (args.Bounds == null)
                        await FCMap.UpdateCamera(args.Latitude, args.Longitude);
                    else
                        await FCMap.UpdateCameraAsync(args.Bounds);

                    // An address means a place rather than an existing item, so a location pin is
                    // dropped there.
                    if (!string.IsNullOrEmpty(args.Address))
                    {
                        await FCMap.DropLocationPin(this, args.Latitude, args.Longitude, args.Address);
                    }

                    // Stored before the attempt, so a pin not drawn yet is selected by a later
                    // marker update.
                    SelectedNavigationMapItemId = args.Id;
                    await SelectNavigationMarkerOrShape();
                });

            // Skip(1) ignores the value loaded at startup. The two-second throttle collapses
            // slider moves into one save and one timer restart.
            _subRefreshInterval = this
                .WhenAnyValue(x => x.MapRefreshRateInterval)
                .Skip(1)
                .ObserveOn(SynchronizationContext.Current)
                .Throttle(TimeSpan.FromSeconds(2)) //Add delay between each update so the Loading indicator doesn't close to quick
                .Subscribe(x => { UpdateMapRefreshRateInterval(x); });

            // Subscriptions to user settings kept together. Each toggle skips its initial value,
            // so only real changes log an event and sync to the server.
            _mapSettingsSubs = new List<IDisposable>
            {
                _services.UserSettings.WhenAnyValue(x => x.IsMetric)
                    .Subscribe(isMetric =>
                    {
                        // The unit label follows the setting even when no asset is selected.
                        var unit = isMetric ? Strings.KilometerPerHour : Strings.MilePerHour;
                        AssetSpeedUnit = unit;

                        // A local copy keeps the view model the same for the whole handler, even
                        // if the selection changes meanwhile.
                        var selectedViewModel = SelectedAssetViewModel;

                        // With no asset selected, the speed field is cleared.
                        var speed = string.Empty;
                        try
                        {
                            if (selectedViewModel != null && selectedViewModel.CurrentAssetDetail != null)
                            {
                                // Converts the stored speed to kilometres per hour before
                                // formatting; for example 50 shows as 50.00 metric and about 31.07
                                // imperial.
                                var value = (double) selectedViewModel?.CurrentAssetDetail.SpeedMI;
                                // The stored value is treated as kilometres, so TotalMiles gives
                                // the imperial figure.
                                Distance distance = Distance.FromKilometers(value);
                                speed = isMetric ? value.ToString("F2") : distance.TotalMiles.ToString("F2");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The fallback formats whole numbers with the same unit choice, so the
                            // field is filled even if the first attempt throws.
                            if (selectedViewModel != null && selectedViewModel.CurrentAssetDetail != null)
                            {
                                // The whole-number cast drops any fraction, and F0 prints no
                                // decimals.
                                var value = (int) selectedViewModel?.CurrentAssetDetail.SpeedMI;
                                Distance distance = Distance.FromKilometers(value);
                                speed = isMetric ? value.ToString("F0") : distance.TotalMiles.ToString("F0");
                            }

                            var parameters = new Dictionary<string, string>
                            {
                                {"Method", "_services.UserSettings.WhenAnyValue(x => x.IsMetric)"},
                                {"Info", "Something went wrong when trying to change the unit measurement setting"}
                            };
                            AppCenter.LogException(ex, parameters);
                        }

                        // Written after the try block, so the field gets either result, or an
                        // empty string.
                        AssetSpeedValue = speed;
                    }),

                _services.UserSettings.WhenAnyValue(x => x.IsSatelliteView)
                    .Subscribe(isSatelliteView => { MapType = isSatelliteView ? MapType.Hybrid : MapType.Street; }),

                _services.UserSettings.WhenAnyValue(x => x.MapType)
                    .Subscribe(async mapType =>
                    {
                        // Border and label colors mark which of the road and earth map buttons
                        // matches the selected type.
                        RoadMapTypeBorder = MapHelper.GetRoadMapTypeBorderColor(mapType, Theme);
                        EarthMapTypeBorder = MapHelper.GetEarthMapTypeBorderColor(mapType, Theme);
                        RoadMapTypeLabel = MapHelper.GetRoadMapTypeTextColor(mapType, Theme);
                        EarthMapTypeLabel = MapHelper.GetEarthMapTypeTextcolor(mapType, Theme);
                        // Anything but an empty value or "ROADMAP", compared case-insensitively,
                        // counts as satellite, which in turn sets MapType to Hybrid.
                        UserSettings.IsSatelliteView = !string.IsNullOrEmpty(mapType) && mapType?.ToUpper() != "ROADMAP";
                    }),

                _services.UserSettings
                    .WhenAnyValue(x => x.ShowAssetAsResourceNameFirst)
                    .Skip(1)
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(async (x) =>
                    {
                        // Without a map there is nothing to redraw, and the setting is not synced
                        // either.
                        if (FCMap == null)
                        {
                            return;
                        }

                        using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
                        {
                            // The overflow menu check marks are updated first, so they match the
                            // new setting while the sync runs.
                            SetAssetAndResourceOverflowMenuIcon();

                            // sync settings to the server
                            var userSettings = new List<UserSettingDto>
                            {
                                new UserSettingDto
                                {
                                    // The setting is sent as its bool text under the display-name
                                    // Guid key.
                                    UserId = UserSettings.AppModel.ApplicationUserId,
                                    Key = new Guid(DISPLAY_NAME_AS_RESOURCE_ASSET),
                                    Value = x.ToString()
                                }
                            };

                            try
                            {
                                await UserWebRepository.SetMapSettingsAsync(userSettings);
                            }
                            catch (Exception ex)
                            {
                                Dictionary<string, string> parameters = new Dictionary<string, string>
                                {
                                    {"Method", "ShowAssetAsResourceNameFirst"},
                                    {"Info", "Something went wrong when trying to sync 'DISPLAY NAME' map setting to server"}
                                };
                                // A failed sync is logged, and the redraw still happens.
                                ex.LogException(parameters);
                            }

                            // The label flag is reassigned so marker labels are rebuilt with the
                            // new asset or resource naming.
                            FCMap.IsShowLabel = UserSettings.ShowLabels;

                            // The redraw is unforced, so it does nothing before the first forced
                            // load.
                            await MapUpdate(CurrentViewPort);
                        }
                    }),

                _services.UserSettings
                    .WhenAnyValue(x => x.ShowPois)
                    .Skip(1)
                    .Subscribe((showPois) =>
                    {
                        // Logs which way the POI setting moved before applying it.
                        if (showPois)
                            _services.AppCenter.TrackEvent("ShowPoisCommand");
                        else
                            _services.AppCenter.TrackEvent("HidePoisCommand");
                        // The toggles run off the UI thread; each shows its own loading dialog and
                        // syncs to the server.
                        Task.Run(() => ToggleShowPois());
                    }),

                _services.UserSettings
                    .WhenAnyValue(x => x.ShowLabels)
                    .Skip(1)
                    .Subscribe((showLabels) =>
                    {
                        // Logs which way the label setting moved; the toggle below redraws the
                        // markers and syncs both label keys.
                        if (showLabels)
                            _services.AppCenter.TrackEvent("ShowLabelsCommand");
                        else
                            _services.AppCenter.TrackEvent("HideLabelsCommand");
                        // The toggle runs on a worker thread and is not awaited, so failures
                        // inside it do not reach this handler.
                        Task.Run(() => ToggleShowLabels());
                    }),

                _services.UserSettings
                    .WhenAnyValue(x => x.ShowPatchMaps)
                    .Skip(1)
                    .Subscribe((showPatchmap) =>
                    {
                        // Logs which way the patch-map setting moved.
                        if (showPatchmap) _services.AppCenter.TrackEvent("ShowPatchMapsCommand");
                        else _services.AppCenter.TrackEvent("HidePatchMapsCommand");
                        // The toggle runs off the UI thread and is not awaited, and it syncs the
                        // value to the server.
                        Task.Run(() => TogglePatchMaps());
                    }),
            };
        }

        /// <summary>
        /// Fetches the detail through the selected asset's id when none is passed, then fills the
        /// panel from it.
        /// </summary>
        private async Task PerformSelectedAssetUpdatesAsync(AssetDbo assetDetail = null)
        {
            if (assetDetail == null)
            {
                assetDetail = await AssetPoiService.GetAssetDetail(SelectedAssetViewModel.AssetId);
            }

            HandleAssetSelected(SelectedAssetViewModel, assetDetail);
        }

        /// <summary>
        /// Panel fields are set on the main thread. The setting is read beforehand so the whole
        /// update uses one value.
        /// </summary>
        private void HandleAssetSelected(AssetViewModel selectedAssetViewModel, AssetDbo assetDbo = null)
        {
            // Read before the main-thread hop, so the whole update uses one value even if the
            // setting changes meanwhile.
            var showAssetAsResourceNameFirst = selectedAssetViewModel.UserSettings.ShowAssetAsResourceNameFirst;
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Contact buttons follow the contact methods the asset view model enables.
                ToggleEmailButton(selectedAssetViewModel.IsEmailEnabled);
                TogglePhoneButton(selectedAssetViewModel.IsPhoneEnabled);
                ToggleTextButton(selectedAssetViewModel.IsTextEnabled);

                ResourcePictureIcon =
                    ResourceHelper.GetImageFromContactInfo(selectedAssetViewModel?.CurrentResourceContactInfo);
                // A passed detail wins over the view model's own copy.
                var assetDetail = assetDbo == null ? selectedAssetViewModel.CurrentAssetDetail : assetDbo;
                if (assetDetail != null)
                {
                    SetAssetStatus(assetDetail);
                    SetAssetSpeed(assetDetail);
                    // Direction, sensor and asset info are refreshed only when a detail is
                    // available.
                    selectedAssetViewModel.UpdateDirection();
                    selectedAssetViewModel.UpdateSensorInfo();
                    selectedAssetViewModel.UpdateAssetInfo();
                    SelectedMarkerPanelTitle = assetDetail.Description;
                }

                // With the setting off the asset name is shown; with it on, the resource name or
                // the no-resource text.
                AssetDescription = !showAssetAsResourceNameFirst
                    ? selectedAssetViewModel.CurrentAssetDetail.Description
                    : assetDetail.ResourceDescription ?? Strings.NoResourceAssigned;
                // The status icon comes from the view model's detail, not from the passed one.
                AssetStatusIconSource = AssetPoiHelper.GetStatusImage(selectedAssetViewModel.CurrentAssetDetail);
            });
        }

        /// <summary>
        /// Converts the stored speed value for display with no decimals, using metric or imperial
        /// according to the user setting.
        /// </summary>
        private void SetAssetSpeed(AssetDbo assetDetail)
        {
            var speed = string.Empty;

            // The speed is turned into text and parsed back, and only the double result sets the
            // final value.
            var value = assetDetail.SpeedMI.ToString();
            double v1;
            int v2;
            if (!double.TryParse(value, out v1) && !int.TryParse(value, out v2))
            {
                var distance = Distance.FromKilometers(v2);
                speed = !UserSettings.IsMetric ? distance.TotalMiles.ToString() : v2.ToString("F0");
            }

            // For example, 80 gives "80" in metric and "50" in imperial, since 80 km is about 49.7
            // miles and F0 rounds it.
            var kmTrip = Distance.FromKilometers(v1);
            speed = !UserSettings.IsMetric ? kmTrip.TotalMiles.ToString("F0") : v1.ToString("F0");

            AssetSpeedValue = speed;
        }

        /// <summary>
        /// Empties the address, update time and image fields, so a failed asset load shows no stale
        /// data.
        /// </summary>
        private void ClearAssetFields()
        {
            AssetLastUpdateFormattedString = string.Empty;
            AssetAddress = string.Empty;
            AddressLongText = string.Empty;
            AddressShortText = string.Empty;

            // Resource and image fields live on the view model, so they are cleared only when one
            // exists.
            if (SelectedAssetViewModel != null)
            {
                SelectedAssetViewModel.AssetResourceDescription = string.Empty;
                SelectedAssetViewModel.CurrentAssetImageSource = (ImageSource) string.Empty;
                SelectedAssetViewModel.AssetResourceDescription = string.Empty;
            }

            AssetStatusIconSource = string.Empty;
        }

        /// <summary>
        /// Refreshes the selected asset's view model. On a periodic update with an unchanged
        /// LastUpdated, only resource and banner fields are refreshed; otherwise the view model is
        /// rebuilt.
        /// </summary>
        public async Task UpdateSelectedAssetViewModel(bool isUpdateAssetBannerDetails = false, AssetDbo assetDetail = null)
        {
            // Only asset selections are handled; for other marker types the call does nothing.
            if (SelectedMarker != null && SelectedMarker.MapItemType == (int) MarkerType.ASSET)
            {
                var assetId = SelectedMarker.ID;
                // A detail passed by the caller is reused, so the data subscription and this
                // method share one fetch.
                if (assetDetail == null)
                {
                    assetDetail = await AssetPoiService.GetAssetDetail(assetId);
                    // A failed fetch leaves the panel showing an error with all address and status
                    // fields cleared.
                    if (assetDetail == null)
                    {
                        AssetDescription = Strings.ErrorLoadingData;
                        ClearAssetFields();
                        return;
                    }
                }
                
                // only update the changed values
                if (isUpdateAssetBannerDetails && SelectedAssetViewModel?.CurrentAssetDetail?.LastUpdated == assetDetail.LastUpdated)
                {
                    // Fast path: refreshes resource contact data and the banner, then status and
                    // description, without rebuilding the view model.
                    await SelectedAssetViewModel?.UpdateAssetResourceDetailsAsync();
                    await UpdateSelectedAssetBannerDetailsAsync(assetDetail);

                    SetAssetStatus(assetDetail);
                    AssetStatusIconSource = AssetPoiHelper.GetStatusImage(SelectedAssetViewModel?.CurrentAssetDetail);
                    // The description follows the display-name setting, falling back to the
                    // no-resource text when no contact is loaded.
                    if (UserSettings.ShowAssetAsResourceNameFirst)
                    {
                        AssetDescription = SelectedAssetViewModel?.CurrentResourceContactInfo == null
                            ? Strings.NoResourceAssigned
                            : SelectedAssetViewModel?.CurrentResourceContactInfo?.Description;
                    }
                    else
                    {
                        AssetDescription = assetDetail.Description;
                    }

                    return;
                }

                // Kept before the view model is replaced, so the animation can move from the old
                // status to the new one.
                var oldstatus = SelectedAssetViewModel?.CurrentAssetDetail?.Status;

                // The marker animation changes from the old status to the new one only when there
                // was a previous detail to compare.
                if (SelectedAssetViewModel?.CurrentAssetDetail != null)
                {
                    // For example, a change from one status to another swaps the marker animation
                    // in place instead of restarting it.
                    FCMap.TransitionMarkerAnimationState(assetDetail, (int) oldstatus, (int) assetDetail.Status);
                }

                var resourceId = assetDetail.ResourceId;
                ResourceContactInfo resourceContactInfo = null;

                // An empty ResourceId means no resource is assigned, so no contact lookup is made.
                if (resourceId != Guid.Empty)
                {
                    // Contact info is fetched only for an assigned resource; otherwise the view
                    // model gets null.
                    resourceContactInfo = await ResourceWebRepository.GetResourceContactInfo(resourceId);
                }

                // Full path: a new view model replaces the old one, which fires property changes
                // for every binding on it.
                SelectedAssetViewModel = new AssetViewModel(_services, _appDialogServices.AppSettings, assetId, assetDetail, resourceContactInfo, _commonStateService, _appDialogServices);

                // Fills the panel fields from the same detail, without a second fetch.
                await PerformSelectedAssetUpdatesAsync(assetDetail);

                // Periodic updates also refresh the banner; a fresh selection leaves that to the
                // asset branch of the selection handler.
                if (isUpdateAssetBannerDetails)
                {
                    await UpdateSelectedAssetBannerDetailsAsync(assetDetail);
                }
            }
        }

        /// <summary>
        /// Nothing is updated when no asset view model is loaded. The image is replaced only when
        /// its file name changes, to avoid reloading the same picture.
        /// </summary>
        private async Task UpdateSelectedAssetBannerDetailsAsync(AssetDbo assetDetail)
        {

            // Only checks that a detail is loaded; the values shown come from the passed detail.
            var selectedAssetViewModel = SelectedAssetViewModel?.CurrentAssetDetail;

            if (selectedAssetViewModel == null)
            {
                return;
            }

            // The image lookup runs before the main-thread hop, so only property writes happen on
            // the UI thread.
            var currentAssetImage = await ImageCacheService.GetImageSource(assetDetail.ImageName, "SellaNiaAssetImages");

            Device.BeginInvokeOnMainThread(() =>
            {
                // The update text, short address, long address and street are all formatted from
                // the passed detail.
                AssetLastUpdateFormattedString = AssetPoiHelper.GetFormattedDateByStatus(assetDetail, _services.Strings);
                AssetAddress = AssetPoiHelper.GetSCPCFormattedAddress(assetDetail);
                AddressLongText = AssetPoiHelper.GetCPCFormattedAddress(assetDetail);
                AddressShortText = assetDetail?.Street;

                if (currentAssetImage != null)
                {
                    // File names are compared; when neither image is a file image both names read
                    // as null, so no replacement happens.
                    if ((SelectedAssetViewModel?.CurrentAssetImageSource as FileImageSource)?.File !=
                        (currentAssetImage as FileImageSource)?.File)
                    {
                        try
                        {
                            // A failure keeps the image already shown.
                            SelectedAssetViewModel.CurrentAssetImageSource = currentAssetImage;
                        }
                        catch (Exception)
                        {
                            //Leave default image
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The three toggles share one rule: use the theme's enabled or disabled colors, and fall
        /// back when the hex string is blank. Nothing changes before a theme is loaded.
        /// </summary>
        private void ToggleEmailButton(bool isEmailEnabled)
        {
            // Without a theme no colors can be read, so the current colors stay.
            if (Theme == null)
            {
                return;
            }

            // Starts from the enabled email color, so a blank disabled color leaves the button
            // looking enabled.
            var color = Color.FromHex(Theme.AssetPOIEmail);
            var emailEnabledHexColour = isEmailEnabled ? Theme.AssetPOIEmail : Theme.AssetPOIEmailDisabled;
            if (!string.IsNullOrWhiteSpace(emailEnabledHexColour))
            {
                color = Color.FromHex(emailEnabledHexColour);
            }
            ResourceContactEmailTintColor = color;

            // A blank text color leaves the default Color instead of the previous tint.
            color = new Color();
            // The text color uses the shared enabled and disabled resource text colors, not
            // email-specific ones.
            emailEnabledHexColour = isEmailEnabled ? Theme.AssetPOIResourceEnabledText : Theme.AssetPOIResourceDisabledText;
            if (!string.IsNullOrWhiteSpace(emailEnabledHexColour))
            {
                color = Color.FromHex(emailEnabledHexColour);
            }
            ResourceContactEmailTextColor = color;
        }

        /// <summary>
        /// Same color rule as the email toggle, applied to the phone button.
        /// </summary>
        private void TogglePhoneButton(bool isPhoneEnabled)
        {
            if (Theme == null)
            {
                return;
            }

            var color = Color.FromHex(Theme.AssetPOIPhone);
            var phoneEnabledHexColour = isPhoneEnabled ? Theme.AssetPOIPhone : Theme.AssetPOIPhoneDisabled;
            if (!string.IsNullOrWhiteSpace(phoneEnabledHexColour))
            {
                color = Color.FromHex(phoneEnabledHexColour);
            }
            ResourceContactPhoneTintColor = color;

            // A blank text color here also leaves the default Color.
            color = new Color();
            phoneEnabledHexColour = isPhoneEnabled ? Theme.AssetPOIResourceEnabledText : Theme.AssetPOIResourceDisabledText;
            if (!string.IsNullOrWhiteSpace(phoneEnabledHexColour))
            {
                color = Color.FromHex(phoneEnabledHexColour);
            }
            ResourceContactPhoneTextColor = color;
        }

        /// <summary>
        /// Same color rule as the email toggle, applied to the text message button.
        /// </summary>
        private void ToggleTextButton(bool isTextEnabled)
        {
            if (Theme == null)
            {
                return;
            }

            var color = Color.FromHex(Theme.AssetPOIText);
            var textEnabledHexColour = isTextEnabled ? Theme.AssetPOIText : Theme.AssetPOITextDisabled;
            if (!string.IsNullOrWhiteSpace(textEnabledHexColour))
            {
                color = Color.FromHex(textEnabledHexColour);
            }
            ResourceContactTextTintColor = color;

            color = new Color();
            textEnabledHexColour = isTextEnabled ? Theme.AssetPOIResourceEnabledText : Theme.AssetPOIResourceDisabledText;
            if (!string.IsNullOrWhiteSpace(textEnabledHexColour))
            {
                color = Color.FromHex(textEnabledHexColour);
            }
            // The text color of this button is exposed as the SMS text color.
            ResourceContactSMSTextColor = color;
        }


        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Stops the camera following the selected asset while the page is not active.
            _isPerformMapMarkerFollow = false;
        }

        public override async void OnActivated()
        {
            base.OnActivated();
            // Camera following resumes on the next data update after activation.
            _isPerformMapMarkerFollow = true;
        }

        /// <summary>
        /// Returns null for an empty id without calling the service.
        /// </summary>
        public async Task<AssetDbo> GetAssetAsync(Guid assetId)
        {
            if (assetId == Guid.Empty)
            {
                return null;
            }

            // Delegates to the asset service; a missing asset comes back as null.
            return await AssetPoiService.GetAssetDetail(assetId);
        }

        /// <summary>
        /// Returns the name shown opposite the current label mode, with a fallback when the asset
        /// or resource is missing.
        /// </summary>
        public async Task<string> GetDescriptionAsync(Guid assetId)
        {
            // Read once, so the choice is consistent across the awaits below.
            var isShowAssetAsResourceNameFirst = UserSettings.ShowAssetAsResourceNameFirst;
            var defaultDescription = Strings.NoContactName;
            if (assetId == Guid.Empty)
            {
                return defaultDescription;
            }

            var assetDetail = await AssetPoiService.GetAssetDetail(assetId);
            if (assetDetail == null)
            {
                return defaultDescription;
            }

            // With resource names shown, the asset name is the other name, so it is returned.
            if (isShowAssetAsResourceNameFirst)
            {
                return assetDetail.Description;
            }

            var resourceId = assetDetail.ResourceId;

            // An empty resource id means nothing is assigned, so the fallback text is returned.
            if (resourceId == Guid.Empty)
            {
                return defaultDescription;
            }

            var resourceContactInfo = await ResourceWebRepository.GetResourceContactInfo(resourceId);
            // Returns the assigned resource's contact name.
            return resourceContactInfo.Description;
        }

        /// <summary>
        /// Selecting an item from a cluster list centers on it and selects its pin. A zero latitude
        /// or longitude counts as no location.
        /// </summary>
        public async Task OnClusterItemSelected(AssetPoiItemViewModel item)
        {
            // A null item matches no case, so nothing happens.
            switch (item?.AssetPoiTypeData)
            {
                case AssetPoiTypeEnum.ASSET:
                    // The position comes from the local repository, so an asset missing there gets
                    // the no-location toast.
                    var savedAsset = AssetRepository.GetAsset(item.Id);
                    if (savedAsset != null &&
                        savedAsset.LastKnownLatitude.HasValue &&
                        savedAsset.LastKnownLongitude.HasValue &&
                        savedAsset.LastKnownLatitude.Value != 0 &&
                        savedAsset.LastKnownLongitude.Value != 0)
                    {
                        // The camera moves before selection, so the pin is in view when it is
                        // selected.
                        await FCMap.UpdateCamera(savedAsset.LastKnownLatitude.Value, savedAsset.LastKnownLongitude.Value);
                        // The id is stored as well as selected directly, so a later marker update
                        // can retry if the pin is not on the map yet.
                        SelectedNavigationMapItemId = savedAsset.ID;
                        await FCMap.SelectPin(savedAsset.ID);
                    }
                    else
                    {
                        // A two-second toast is shown when the item has no usable saved position.
                        _services.Dialogs.Toast(new ToastConfig("No Location Found")
                            .SetDuration(TimeSpan.FromSeconds(2)));
                    }

                    break;

                case AssetPoiTypeEnum.POI:
                    // POI coordinates are not nullable, so only zero is treated as missing.
                    var savedPoi = PoiRepository.GetPoi(item.Id);
                    if (savedPoi != null && savedPoi.Latitude != 0 && savedPoi.Longitude != 0)
                    {
                        await FCMap.UpdateCamera(savedPoi.Latitude, savedPoi.Longitude);
                        SelectedNavigationMapItemId = savedPoi.ID;
                        // If the pin is not drawn yet, the stored id lets the next marker update
                        // select it.
                        await FCMap.SelectPin(savedPoi.ID);
                    }
                    else
                    {
                        _services.Dialogs.Toast(new ToastConfig("No Location Found")
                            .SetDuration(TimeSpan.FromSeconds(2)));
                    }

                    break;
            }
        }

        /// <summary>
        /// Reloads polygons with the current selection passed in, and logs through the analytics
        /// service.
        /// </summary>
        public async Task ReloadPolygonMapItemsAsync()
        {
            await SellaNia.Utils.UtilsHelpers.PolygonHelper.ReloadPolygonMapItemsAsync(FCMap, AssetPoiWebRepository, SelectedMarker, AppCenter);
        }

        /// <summary>
        /// Restarts the asset polling timer at the current interval. The first tick comes one
        /// interval after the start, not immediately.
        /// </summary>
        public void StartAssetsRefreshTimer()
        {
            // Stopping first keeps at most one asset timer running.
            StopAssetsRefreshTimer();

            // For example, an interval of 30 gives ticks at 30, 60, 90 seconds and so on.
            AssetsRefreshTimer = Observable
                .Interval(TimeSpan.FromSeconds(MapRefreshRateInterval))
                .Subscribe(_ =>
                {
                    // Each tick runs a fetch followed by a forced update off the timer thread.
                    // Overlapping ticks can happen, and MapUpdate cancellation keeps only the
                    // latest.
                    Task.Run(async () =>
                    {
                        // Asset data is fetched first, so the forced update computes items from
                        // fresh data.
                        await MapDataProvider.GetAllMapAssetListAsync();
                        await MapUpdate(CurrentViewPort, true);
                    });
                });
        }

        public void StartPoisRefreshTimer()
        {
            // Stopping first keeps at most one POI timer running.
            StopPoisRefreshTimer();
            // The POI period is a fixed constant, unlike the asset period, which the user sets.
            PoisRefreshTimer = Observable
                .Interval(TimeSpan.FromSeconds(CommonConstants.PoisRefreshRate))
                .Subscribe(_ =>
                {
                    // Polling is skipped while POIs are hidden, but the timer keeps running.
                    if (_services.UserSettings.ShowPois == false)
                        return;
                    Task.Run(async () =>
                    {
                        // POI data and polygons are reloaded before the unforced map update.
                        await MapDataProvider.GetAllMapPoiListAsync();
                        await ReloadPolygonMapItemsAsync();
                        await MapUpdate(CurrentViewPort);
                    });
                });
        }

        public void StopAssetsRefreshTimer()
        {
            // Safe to call when no timer runs, and repeated calls change nothing.
            AssetsRefreshTimer?.Dispose();
            AssetsRefreshTimer = null;
        }

        public void StopPoisRefreshTimer()
        {
            // Same as the asset stop, for the POI timer.
            PoisRefreshTimer?.Dispose();
            PoisRefreshTimer = null;
        }

        /// <summary>
        /// Only one asset refresh token is live at a time; getting a new one cancels the earlier
        /// request.
        /// </summary>
        private CancellationTokenSource GetNewMapAssetsRefreshTokenSource()
        {
            // Cancels the previous computation's token so only the newest result counts.
            mapAssetsRefreshTokenSource?.Cancel();
            mapAssetsRefreshTokenSource = new CancellationTokenSource();
            return mapAssetsRefreshTokenSource;
        }



        /// <summary>
        /// Recomputes the visible map items for a viewport. Until one forced call has run, unforced
        /// calls are ignored, so viewport and setting changes before the first full load do
        /// nothing. Each call cancels the previous in-flight computation through a fresh token
        /// source, so only the latest viewport's result is applied.
        /// </summary>
        public async Task MapUpdate(ViewPort viewPort, bool forceUpdate = false)
        {
            // A null viewport is always ignored, even when forced.
            if (viewPort == null || (!_initMapUpdate && !forceUpdate))
            {
                // Before the first forced call, unforced updates are dropped, not queued.
                return;
            }

            try
            {
                // A forced call clears the flag while it runs; the finally block sets it back to
                // true whether the update succeeded, was cancelled or threw.
                _initMapUpdate = !forceUpdate && _initMapUpdate;

                // Cancels the earlier token before creating the new one, so a slow older
                // computation reports cancellation instead of overwriting newer results.
                var mapAssetsRefreshTokenSource = GetNewMapAssetsRefreshTokenSource();

                // Stored before computing so the last requested viewport is kept even if this
                // computation is cancelled.
                UserSettings.LatestViewPort = viewPort;

                // POI visibility and the display-name setting go into the computation, so a change
                // to either needs a new update.
                var mapItemDetails = await MapDataProvider.ComputeMapItemsAsync(
                    mapAssetsRefreshTokenSource.Token,
                    viewPort,
                    UserSettings.ShowPois,
                    UserSettings.ShowAssetAsResourceNameFirst);

                // if token is cancelled
                if (!mapItemDetails)
                {
                    return;
                }
                // Runs only after a completed computation, so the last selected pin stays on top
                // of the redrawn markers.
                await FCMap.SetLastSelectedPinZIndex();
            }
            catch (Exception ex)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"Method", "MapUpdate"},
                    {"Info", "Something went wrong when trying to refresh the map"}
                };
                // Failures are logged, and the finally block still enables unforced updates.
                AppCenter.LogException(ex, parameters);
            }
            finally
            {
                // Also runs after a cancelled or failed forced call, so a failed first load still
                // enables later updates.
                _initMapUpdate = true;
            }
        }

        /// <summary>
        /// NotSet means the current network type is read. Any failure counts as offline.
        /// </summary>
        public void CheckNetworkConnectivity(NetworkType networkType = NetworkType.NotSet)
        {
            try
            {
                // Without a type from the caller, the current network type is read.
                if (networkType == NetworkType.NotSet)
                {
                    networkType = _network.InternetNetworkType;
                }

                // Only the None type counts as offline; any other type hides the banner.
                if (networkType == NetworkType.None)
                {
                    ShowNetworkConnectivityBanner();
                }
                else
                {
                    HideNetworkConnectivityBanner();
                }
            }
            catch
            {
                // A failure reading the network state counts as offline.
                ShowNetworkConnectivityBanner();
            }
        }

        public void RegisterConnectivityListener()
        {
            // Each network type change is passed to CheckNetworkConnectivity, so the banner
            // follows connectivity.
            _subConnectivity = _network.WhenNetworkTypeChanged().Subscribe(CheckNetworkConnectivity);
        }

        public void HideNetworkConnectivityBanner()
        {
            // Nothing to hide when no toast is showing.
            if (ConnectivityToast == null)
            {
                return;
            }
            
            ConnectivityToast.Dispose();
            ConnectivityToast = null;
        }

        public void DisableGestures()
        {
            // Turns off navigation gestures; EnableGestures turns them back on.
            _services.ViewModelNavigator.EnableGestures(false);
        }

        public void EnableGestures()
        {
            _services.ViewModelNavigator.EnableGestures(true);
        }

        public async Task RedrawPinLabels()
        {
            // Only redraws when labels are shown, since hidden labels need no rebuild.
            if (FCMap == null || UserSettings.ShowLabels == false)
            {
                return;
            }

            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Redraw pin label
                _isFullMapRefreshRequired = true;
                // The selection is kept before the redraw, so it can be restored afterwards.
                var mapItemId = SelectedMarker != null ? SelectedMarker.ID : Guid.Empty;
                // Reassigning the flag lets the map rebuild pin labels during the update.
                FCMap.IsShowLabel = true;
                await MapUpdate(CurrentViewPort);
                // Reselects the pin that was selected before the redraw.
                await FCMap.SelectPin(mapItemId);
            }
        }

        /// <summary>
        /// The refresh rate is stored per user; a user without a saved value gets the default,
        /// which is written back.
        /// </summary>
        public void CheckAndUpdateLocalMapRefreshRate()
        {
            var dictionary = _services.UserLocalInfoService.MapRefreshRateInterval;
            try
            {
                // When this changes the property, the throttled refresh-interval subscription
                // saves it and restarts the asset timer about two seconds later.
                MapRefreshRateInterval = dictionary[_currentUserId];
            }
            catch
            {
                // A failed lookup, such as no entry for this user, stores and uses the default
                // rate.
                dictionary[_currentUserId] = CommonConstants.DefaultMapRefreshRate;
                MapRefreshRateInterval = CommonConstants.DefaultMapRefreshRate;
            }

            // The slider thumb takes the theme's swipe indicator tint.
            SliderThumbColorHex = Theme.TrackingSwipeIndicatorIconTint;
        }

        /// <summary>
        /// Guards against a second navigation starting while one is already running. With
        /// clearSelectedPin true, the flag resets at once and only the selection is cleared; with
        /// false, the caller must reset the flag after navigating.
        /// </summary>
        private async Task NavigatingAway(bool clearSelectedPin = true)
        {
            // A navigation already in progress makes this call do nothing, including the pin
            // clearing.
            if (IsNavigatingAway)
            {
                return;
            }

            IsNavigatingAway = true;

            if (clearSelectedPin)
            {
                IsNavigatingAway = false;
                // The flag is already reset, so only the pin is cleared.
                await FCMap?.ClearSelectedPin();
            }
        }

        void SetupCommands()
        {
            // ReactiveUI commands created from tasks cannot run again while a run is still in
            // progress, so repeated taps do not push a page twice.
            NavigateToSearchPageCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("NavigateToSearchPageCommand");
                await NavigateToSearchPage();
            });

            NavigateToTripReplayCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("NavigateToTripReplayCommand");
                await NavigateToTripReplay();
            });

            AssignResourcesPageCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("AssignResourcesPageCommand");
                // Without the assign permission, an alert is shown instead.
                if (EnableAssignOrRemoveResourceButton)
                {
                    await AssignResourcesPage();
                    return;
                }

                UtilsHelpers.UserDialogsHelper.ShowAlert(Services.Dialogs, Strings.AssignResourcePermissionMissing, _appDialogServices);
            });

            RemoveResourcesPageCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("RemoveResourcesPageCommand");
                // Removing a resource uses the same permission as assigning one.
                if (EnableAssignOrRemoveResourceButton)
                {
                    await RemoveResourcesPage();
                    return;
                }

                UtilsHelpers.UserDialogsHelper.ShowAlert(Services.Dialogs, Strings.AssignResourcePermissionMissing, _appDialogServices);
            });

            NavigateToBreadcrumbTrailCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("NavigateToBreadcrumbTrailCommand");
                await NavigateToBreadcrumbTrail();
            });

            NavigateToAddNewPoiCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                _services.AppCenter.TrackEvent("NavigateToAddNewPoiCommand");
                await NavigateToAddNewPoi();
            });

            // Opens the overflow menu; DismissOverflowMenuCommand closes it.
            MoreCommand = ReactiveCommand.Create(() => { IsOverflowMenuVisible = true; });

            // The bound parameter is the map type text, which is stored and synced by
            // PerformSelectMap.
            SelectMapCommand = new Command<string>(async mapType =>
            {
                _services.AppCenter.TrackEvent("SelectMapTypeCommand");
                await PerformSelectMap(mapType);
            });

            DismissOverflowMenuCommand = ReactiveCommand.Create(() => { IsOverflowMenuVisible = false; });

            DisplayAssetDescriptionCommand = ReactiveCommand.Create(() =>
            {
                _services.AppCenter.TrackEvent("DisplayAssetDescriptionCommand");
                // False turns off resource names, so asset names are shown.
                ShowAssetThenResourceName(false);
            });

            DisplayResourceNameCommand = ReactiveCommand.Create(() =>
            {
                _services.AppCenter.TrackEvent("DisplayResourceNameCommand");
                // True turns resource names on.
                ShowAssetThenResourceName(true);
            });

            DisplayResourceContactCardCommand = ReactiveCommand.Create(() =>
            {
                 // Logs the visibility the card is about to take.
                 var properties = new Dictionary<string, string>
                {
                    {"IsContactCardVisivle", (!IsContactCardVisivle).ToString()}
                };

                _services.AppCenter.TrackEvent("DisplayResourceContactCardCommand", properties);

                // Blur is chosen from the old visibility before flipping: a hidden card opens with
                // blur 90, an open card closes with 0.
                ContactCardBackgroundBlurAmount = IsContactCardVisivle ? 0 : BLUR_AMOUNT;
                IsContactCardVisivle = !IsContactCardVisivle;
            });
        }

        private async Task NavigateToSearchPage()
        {
            // Clears the selected pin before the search page opens.
            await NavigatingAway(true);

            // The search page opens with default arguments.
            await _services.ViewModelNavigator.Push<SearchViewModel>(new CustomNavArgs());
        }

        private async Task NavigateToTripReplay()
        {
            // Captured before navigation; Guid.Empty when nothing is selected.
            var selectedAssetId = SelectedMarker?.ID ?? Guid.Empty;

            // False keeps the guard set and the selection kept during the push.
            await NavigatingAway(false);

            await _services.ViewModelNavigator.Push<TripsListViewModel>(new TripListNavArgs
            {
                AssetId = selectedAssetId
            });

            // Reset after the push so a later navigation can start.
            IsNavigatingAway = false;
        }

        /// <summary>
        /// Without an assigned resource, this goes straight to the resource list; otherwise the
        /// contact card is shown first.
        /// </summary>
        private async Task AssignResourcesPage()
        {
            // Nothing happens without a selected asset.
            var selectedAsset = SelectedAssetViewModel;
            if (selectedAsset == null)
            {
                return;
            }

            // A fresh detail is fetched, so the decision uses the server's current resource
            // assignment.
            var assetDetail = await AssetPoiService.GetAssetDetail(selectedAsset.AssetId);
            // An asset with no resource goes straight to the resource list.
            if (assetDetail.ResourceId == Guid.Empty)
            {
                await ProceedAssignResource(selectedAsset, assetDetail);
            }
            else
            {
                //IS USED TO SHOW DIALOG WINDOW
                ContactCardBackgroundBlurAmount = BLUR_AMOUNT;
                // An assigned resource shows the contact card first, where the user can remove it.
                IsContactCardVisivle = true;
            }
        }

        private async Task ProceedAssignResource(AssetViewModel selectedAsset, AssetDbo assetDetail)
        {
            // The guard is reset before the push.
            IsNavigatingAway = false;
            await _services.ViewModelNavigator.Push<ResourcesListViewModel>(new ResourceListNavArgs
            {
                SelectedAsset = selectedAsset
            });

            // Set to true so the panel refreshes after the resource list.
            UpdateSlidingUpPanel = true;
            // The panel is refilled from the detail fetched before the push.
            await PerformSelectedAssetUpdatesAsync(assetDetail);
        }

        /// <summary>
        /// When the resource cannot be removed directly, the asset is assumed to be on a trip, and
        /// the user must confirm.
        /// </summary>
        private async Task RemoveResourcesPage()
        {
            var selectedAsset = SelectedAssetViewModel;
            if (selectedAsset == null)
            {
                return;
            }

            // The detail supplies the id and names used below.
            var assetDetail = await AssetPoiService.GetAssetDetail(selectedAsset.AssetId);

            bool canUnassignResource = false;

            using (UtilsHelpers.UserDialogsHelper.ShowLoading(Services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Asks whether the asset can take an empty resource, meaning the current one can
                // be removed.
                canUnassignResource = await AssetPoiService.CanAssignResourceToAsset(assetDetail.ID, Guid.Empty);
            }

            if (canUnassignResource)
            {
                await UnassignAssetFromResource(selectedAsset);
            }
            else
            {
                // Title and message name the asset and its resource, and the removal goes ahead
                // only when the user confirms.
                var title = string.Format(Strings.AssetResourceOnTripDialogTitle, assetDetail.Description);
                var message = string.Format(Strings.AssetResourceOnTrip, assetDetail.ResourceDescription);

                if (await Services.UIAlertService.ShowAssetonTripResourceConfirmDialog(title, message))
                {
                    await UnassignAssetFromResource(selectedAsset);
                }
            }
        }

        private async Task UnassignAssetFromResource(AssetViewModel selectedAsset)
        {
            // The guard is reset before the removal runs.
            IsNavigatingAway = false;
            using (UtilsHelpers.UserDialogsHelper.ShowLoading(Services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // Sending Guid.Empty as the resource removes the assignment.
                var result = await Services.AssetPoiService.RemoveResourceFromAssetAsync(new AssetDto
                {
                    AssetId = selectedAsset.AssetId,
                    ResourceId = Guid.Empty,
                });
                // A null result means the removal failed; the card then stays open and an error is
                // shown.
                if (result != null)
                {
                    // Clears local contact data before the refresh, so no old resource details
                    // show.
                    SelectedAssetViewModel.CurrentResourceContactInfo = null;
                    await SelectedAssetViewModel.UpdateAssetResourceDetailsAsync();
                    // Null means removal, so only the label flag and description rules apply.
                    await UpdateResourceAsync(null);

                    ContactCardBackgroundBlurAmount = 0;
                    IsContactCardVisivle = false;
                    return;
                }

                // The card stays open with an error dialog.
                Services.UIAlertService.ShowErrorRemoveResourceDialog();
            }
        }

        private async Task NavigateToBreadcrumbTrail()
        {
            // Needs a selected marker, because its id is the asset whose trail is shown.
            if (SelectedMarker == null)
            {
                return;
            }

            // Captured before navigation, so the page gets the asset that was selected at the time
            // of the tap.
            var selectedAssetId = SelectedMarker.ID;

            // The selection is kept while the trail page opens.
            await NavigatingAway(false);

            await _services.ViewModelNavigator.Push<BreadcrumbTrailListViewModel>(new BreadcrumbTrailNavArgs
            {
                AssetId = selectedAssetId
            });

            // Reset after the push so a later navigation can start.
            IsNavigatingAway = false;
        }

        /// <summary>
        /// A null limit result stops without navigating, because the limit could not be checked.
        /// </summary>
        private async Task NavigateToAddNewPoi()
        {
            LimitResult LimitResult;
            using (UtilsHelpers.UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                // The limit check runs under a loading dialog.
                LimitResult = await _services.AssetDetailWebRepository.DidExceedPoiLimitAsync();
            }
            if (LimitResult == null)
            {
                return;
            }

            //Check if User has reached the maximum number of "Available Points of Interest"
            if (LimitResult.DidExceedLimit)
            {
                // At the limit, an alert is shown and no page opens.
                Services.UIAlertService.ShowPoiLimitAlert();
                IsNavigatingAway = false;
            }
            else
            {
                // The selected marker goes to the new POI page, for example a dropped pin whose
                // position seeds the POI.
                await _services.ViewModelNavigator.Push<AddNewPoiViewModel>(new NewPoiNavArgs { mapItem = SelectedMarker });
            }

            // Runs after either outcome and clears the selected pin unless the guard is already
            // set.
            await NavigatingAway();
        }

        /// <summary>
        /// Changing the setting also triggers the ShowAssetAsResourceNameFirst subscription, which
        /// saves it and redraws; this extra update refreshes the item data.
        /// </summary>
        private void ShowAssetThenResourceName(bool isAssetFirst)
        {
            // Marks that map settings changed.
            IsMapSettingsChanged = true;
            UserSettings.ShowAssetAsResourceNameFirst = isAssetFirst;
            // The extra update runs off the UI thread and is not awaited.
            Task.Run(async () => { await MapUpdate(CurrentViewPort); });
        }

        private void SetAssetAndResourceOverflowMenuIcon()
        {
            // Read once, so all four values match.
            var showAssetAsResourceNameFirst = UserSettings.ShowAssetAsResourceNameFirst;

            // The active choice gets the check icon and theme color, and the other gets the
            // uncheck icon and a gray tint.
            OverflowMenuDisplayAssetDescriptionIcon = showAssetAsResourceNameFirst ? ImageSource.FromFile(Theme.UncheckIconFileName) : ImageSource.FromFile(Theme.CheckIconFileName);
            OverflowMenuDisplayResourceNameIcon = showAssetAsResourceNameFirst ? ImageSource.FromFile(Theme.CheckIconFileName) : ImageSource.FromFile(Theme.UncheckIconFileName);
            OverflowMenuDisplayAssetDescriptionTintColor = showAssetAsResourceNameFirst ? Color.DarkSlateGray : Color.FromHex(Theme.OverflowMenuControlOn);
            OverflowMenuDisplayResourceNameTintColor = showAssetAsResourceNameFirst ? Color.FromHex(Theme.OverflowMenuControlOn) : Color.DarkSlateGray;
        }

        private async Task PerformSelectMap(string mapType)
        {
            // Marks that map settings changed.
            IsMapSettingsChanged = true;
            // Setting this fires the map-type subscription, which updates the button colors and
            // the satellite flag.
            UserSettings.MapType = mapType;

            var userSettings = new List<UserSettingDto>
            {
                new UserSettingDto
                {
                    // The map type text goes to the server under the map-type Guid key.
                    UserId = UserSettings.AppModel.ApplicationUserId,
                    Key = new Guid(MAP_TYPE),
                    Value = mapType
                }
            };
            await UserWebRepository.SetMapSettingsAsync(userSettings);
        }

        /// <summary>
        /// A null resource means it was removed; the view model is then kept and only the label
        /// redraw flag is set.
        /// </summary>
        private async Task UpdateResourceAsync(ResourceContactInfo resource)
        {
            // Only a new resource with an asset selected rebuilds the view model.
            if (SelectedAssetViewModel != null && resource != null)
            {
                var assetDbo = SelectedAssetViewModel.CurrentAssetDetail;
                var imageSource = SelectedAssetViewModel.CurrentAssetImageSource;
                // The current image is carried over, so the banner keeps its picture.
                var viewModel = new AssetViewModel(_services, _appDialogServices.AppSettings, assetDbo.ID, assetDbo, resource, _commonStateService, _appDialogServices)
                {
                    CurrentAssetDetail =
                    {
                        ResourceId = resource.ResourceID,
                        ResourceDescription = resource.Description
                    },
                    CurrentAssetImageSource = imageSource,
                    CurrentResourceContactInfo = resource
                };

                // Replacing the view model updates every binding on it.
                SelectedAssetViewModel = viewModel;

                // No detail is passed, so the asset detail is fetched again before the panel is
                // refilled.
                await PerformSelectedAssetUpdatesAsync();
            }

            // With resource names shown, marker labels show the resource, so a redraw is flagged.
            if (UserSettings.ShowAssetAsResourceNameFirst)
            {
                IsRedrawMapMarkerLabel = true;
            }
        }

        private void SetAssetStatus(AssetDbo assetDetail)
        {
            // Both the text and the icon come from the asset's status value.
            AssetStatus = AssetHelper.GetAssetStatusText(assetDetail.Status, Strings);
            AssetStatusIcon = AssetHelper.GetAssetStatusIcon(assetDetail.Status);
        }

        /// <summary>
        /// Users without a patch-map license have the toggle hidden, and the setting is turned off
        /// and synced.
        /// </summary>
        private async Task InitPatchMapsLicenseFlagAsync()
        {
            // Asks the server whether the user holds the patch-map license.
            bool userHasPatchMaps = await _services.SystemOptionsWebRepository.GetPatchMapFlag();
            // The toggle's visibility is set on the main thread, since this runs on a background
            // task.
            Device.BeginInvokeOnMainThread(() =>
            {
                PatchMapsToggleVisible = userHasPatchMaps;
            });

            if (!userHasPatchMaps)
            {
                // Setting this fires the ShowPatchMaps subscription when the value changes, which
                // runs its own toggle and sync.
                _services.UserSettings.ShowPatchMaps = false;
                // Turns the overlay off on the map and writes the off value to the server.
                await TogglePatchMaps();
            }
        }

        /// <summary>
        /// The license check runs in the background so page setup does not wait on the network.
        /// </summary>
        public void Init(CustomNavArgs args)
        {
            // Menu icons and the connectivity listener are set before the camera and license work.
            SetAssetAndResourceOverflowMenuIcon();
            RegisterConnectivityListener();
            // The initial camera comes from the saved position and bounds.
            InitCameraPosition();
            // Initialize patchmap licensed flag
            Task.Run(() => InitPatchMapsLicenseFlagAsync());
        }

        private void InitCameraPosition()
        {
            // One camera update is for the detail view and one for the plain map, both built from
            // the same saved values.
            var (savedAssetPoiDetail, saved) = MapHelper.GetCameraUpdate(
                _services.UserSettings.InitialPosition,
                _services.UserSettings.InitialMapBounds);
            SavedCameraPositionAssetPoiDetail = savedAssetPoiDetail;
            SavedCameraPosition = saved;
        }

        /// <summary>
        /// The toast lasts one day, so it stays until disposed when connectivity returns.
        /// </summary>
        private void ShowNetworkConnectivityBanner()
        {
            // Without dialogs, the handle is null and no toast shows.
            ConnectivityToast = Services?.Dialogs?.Toast(Strings?.NoNetworkAvailable, TimeSpan.FromDays(1));
        }

        /// <summary>
        /// The dictionary is reassigned to the service so the change is saved, then polling
        /// restarts with the new interval.
        /// </summary>
        private void UpdateMapRefreshRateInterval(int interval)
        {
            // Updates this user's entry only; entries for other users stay.
            var dictionary = _services.UserLocalInfoService.MapRefreshRateInterval;
            dictionary[_currentUserId] = interval;
            _services.UserLocalInfoService.MapRefreshRateInterval = dictionary;
            // Restarts polling so the new interval applies at once.
            StartAssetsRefreshTimer();
        }
    }
}
