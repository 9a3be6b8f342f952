/*
 * Drives a search screen with three tabs (assets, POIs and locations) that share one visible list,
 * MenuItems. Init clears the lists and subscribes to tab changes, search-text changes and
 * re-authentication status. Each change ends in GetAndLoadItemsAsync, which queries the services
 * for the current tab and page. It turns the results into item view models and appends them to
 * MenuItems on the main thread. Selecting a row pops the screen and publishes its map position
 * through CommonStateService. OnBack expects Init to have run first, because _subs is only
 * assigned in SetupObservables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Services.MapData.Services;
using SellaNia.Settings;
using SellaNia.Utilities;
using SellaNia.Utils;
using SellaNia.Utils.Enums;
using SellaNia.Utils.Helpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.Security.Token.Models;
using Plugin.Geolocator.Abstractions;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class SearchViewModel : CoreViewModel
    {
        private readonly ICoreServices _services;
        private readonly IUserDialogs _dialogs;
        private readonly IGeolocatorService _geolocatorServ;
        private readonly ISyncAuthService _syncAuthService;
        /// <summary>
        /// Replaced on each throttled tab change. The previous source is cancelled first, so a
        /// SwitchTab still running stops at its next cancellation check.
        /// </summary>
        private CancellationTokenSource TabsSwitchCancellationToken;

        public ImageSource BackButtonImageSource => ImageSource.FromFile(Theme.BackButtonFileName);
        public ImageSource SearchCancelButtonImageSource { get; set; }

        /// <summary>
        /// SetupObservables skips the first value and then, after each 0.5-second pause in typing,
        /// runs FilterAsync with the new text.
        /// </summary>
        [Reactive]
        public string SearchBarText { get; set; }

        /// <summary>
        /// These four flags are written only by ShowLoadingMessage and HideLoadingMessage, which
        /// CheckLoadingMessageStatus also calls.
        /// </summary>
        [Reactive]
        public bool IsLoadingMessageVisible { get; private set; }

        [Reactive]
        public bool IsSpinnerVisible { get; private set; }

        [Reactive]
        public bool IsFooterSpinnerVisible { get; private set; }

        [Reactive]
        public string LoadingDataMessage { get; private set; }

        /// <summary>
        /// Each change is throttled by 0.5 seconds and then runs SwitchTab.
        /// AddAssetsPoisInListSource also compares against it to drop results that belong to a tab
        /// that is no longer shown.
        /// </summary>
        [Reactive]
        public SearchTabEnum SelectedTab { get; set; }

        /// <summary>
        /// Changed in this class only inside Device.BeginInvokeOnMainThread callbacks, because the
        /// loads run on background tasks.
        /// </summary>
        [Reactive]
        public ObservableCollection<AssetPoiItemViewModel> MenuItems { get; set; }

        /// <summary>
        /// Per-tab lists of item view models built by LoadAssetPoiListAsync; ClearListAsync empties
        /// them.
        /// </summary>
        private List<AssetPoiItemViewModel> _assetsList { get; set; }
        private List<AssetPoiItemViewModel> _poisList { get; set; }
        /// <summary>
        /// OnItemSelected uses a row's position in MenuItems as the index into this list, so
        /// AddLocationsInListSource fills both in the same order.
        /// </summary>
        private List<Location> _locationsList { get; set; }
        private List<Location> _savedLocationsList { get; set; }
        /// <summary>
        /// Updated by a main-thread callback that is not awaited, so an address search reads
        /// whatever value it holds at that moment, which is null before the first fix.
        /// </summary>
        private Position _currentPosition { get; set; }
        /// <summary>
        /// Set by GetAndLoadItemsAsync, with null stored as an empty string, and compared in
        /// SwitchTab against the current search text.
        /// </summary>
        private string _lastSearchText { get; set; }
        /// <summary>
        /// ClearListAsync resets this to 0 and OnItemAppearing increments it for each further page.
        /// It is passed to the asset and POI search calls.
        /// </summary>
        private int _pageNr { get; set; } = 0;
        /// <summary>
        /// True while re-authentication is in progress. While it is set, an empty result leaves the
        /// loading message as it is.
        /// </summary>
        private bool _keepLoadingData { get; set; } = false;
        private List<IDisposable> _subs { get; set; }

        public SearchViewModel(
            ICoreServices services,
            IUserDialogs dialogs,
            IGeolocatorService geolocatorServ,
            ISyncAuthService syncAuthService)
            : base(services)
        {
            _services = services;
            _dialogs = dialogs;
            _geolocatorServ = geolocatorServ;
            _syncAuthService = syncAuthService;

            SearchCancelButtonImageSource = ImageSource.FromFile("ic_clear_white");

            MenuItems = new ObservableCollection<AssetPoiItemViewModel>();
            _assetsList = new List<AssetPoiItemViewModel>();
            _poisList = new List<AssetPoiItemViewModel>();
            _locationsList = new List<Location>();
        }

        /// <summary>
        /// The method is async void, so callers cannot await it. SelectedTab is assigned after
        /// SetupObservables, so the throttled tab subscription settles on Assets and loads it.
        /// </summary>
        public async void Init(CustomNavArgs args)
        {
            await ClearListAsync();
            // Set before subscribing, so the current value that WhenAnyValue emits on subscribe is
            // the one dropped by Skip(1) and does not trigger a filter.
            SearchBarText = string.Empty;
            SetupObservables();
            ShowLoadingMessage(false, false);

            SelectedTab = SearchTabEnum.Assets;
        }

        /// <summary>
        /// Disposes the subscriptions before popping, so that throttled tab or text callbacks
        /// cannot start loads after the screen is left.
        /// </summary>
        public void OnBack()
        {
            RemoveObservables();
            _services.ViewModelNavigator.Pop();
        }

        /// <summary>
        /// Returns true after navigating to the item. Otherwise it shows the "no location" toast
        /// and returns false, and the rule depends on the tab. Example: an asset whose last known
        /// latitude is 0 fails the check and shows the toast.
        /// </summary>
        public async Task<bool> OnItemSelected(AssetPoiItemViewModel item)
        {
            switch (SelectedTab)
            {
                case SearchTabEnum.Assets:
                    // Assets are looked up only in the local repository, by the row's Id.
                    var asset = AssetRepository.GetAsset(item.Id);
                    if (asset != null &&
                        asset.LastKnownLatitude != null &&
                        asset.LastKnownLongitude != null &&
                        !asset.LastKnownLatitude.Value.Equals(0) &&
                        !asset.LastKnownLongitude.Value.Equals(0))
                    {
                        OnSelectedNavigationMapItem(new SearchNavArgs()
                        {
                            Id = asset.ID,
                            Latitude = asset.LastKnownLatitude.Value,
                            Longitude = asset.LastKnownLongitude.Value
                        });
                        return true;
                    }
                    break;
                case SearchTabEnum.Pois:
                    // Takes a POI from the local repository when present, or otherwise fetches it
                    // from the service.
                    var poi = await GetSavedPoi(item.Id);
                    Xamarin.Forms.GoogleMaps.Bounds geometryBounds = null;
                    if (poi != null && !string.IsNullOrEmpty(poi.GeoData))
                    {
                        // GeoData is parsed as WKT. The bounding box's Y values become latitudes
                        // and its X values become longitudes, so southwest is (YMin, XMin).
                        var geometry = Wkx.Geometry.Deserialize<Wkx.WktSerializer>(poi.GeoData);
                        var geoBounds = geometry.GetBoundingBox();

                        var southwest = new Xamarin.Forms.GoogleMaps.Position(geoBounds.YMin, geoBounds.XMin);
                        var northeast = new Xamarin.Forms.GoogleMaps.Position(geoBounds.YMax, geoBounds.XMax);
                        geometryBounds = new Xamarin.Forms.GoogleMaps.Bounds(southwest, northeast);
                    }
                    // A POI with zero coordinates is still accepted when it has geometry. Example:
                    // lat 0, lng 0 with a polygon navigates using Bounds.
                    if (poi != null && ((!poi.Latitude.Equals(0) && !poi.Longitude.Equals(0)) || geometryBounds != null))
                    {
                        OnSelectedNavigationMapItem(new SearchNavArgs()
                        {
                            Id = poi.ID,
                            Latitude = poi.Latitude,
                            Longitude = poi.Longitude,
                            Bounds = geometryBounds
                        });
                        return true;
                    }
                    break;
                case SearchTabEnum.Locations:
                    var index = MenuItems.IndexOf(item);
                    // Rejects a row that is not in MenuItems (index -1) or that lies beyond the
                    // stored locations.
                    if (index < _locationsList.Count() && index > -1)
                    {
                        var location = _locationsList[MenuItems.IndexOf(item)];
                        // Records the chosen address in the user's search history before
                        // navigating.
                        SaveLocationLocal(location);
                        OnSelectedNavigationMapItem(new SearchNavArgs()
                        {
                            Latitude = location.lat,
                            Longitude = location.lng,
                            Address = location.Address
                        });
                        return true;
                    }
                    break;
            }
            ShowErrorMessage();
            return false;
        }

        /// <summary>
        /// Rows below position 13 never trigger paging. Example: start 20 on the Assets tab moves
        /// _pageNr from 0 to 1 and appends that page. The increment happens before the tab check,
        /// so it also advances on the Locations tab, where nothing is loaded.
        /// </summary>
        public async Task OnItemAppearing(int start)
        {
            if (start < 13)
            {
                return;
            }

            _pageNr++;
            var searchText = SearchBarText;

            switch (SelectedTab)
            {
                case SearchTabEnum.Assets:
                case SearchTabEnum.Pois:
                    // The arguments (true, true) show only the footer spinner and leave the main
                    // message untouched.
                    ShowLoadingMessage(true, true);
                    await GetAndLoadItemsAsync(SelectedTab, searchText);
                    break;
                default:
                    return;
            }
        }

        #region [ NavigationBarStack ]

        private async Task<PoiDbo> GetSavedPoi(Guid id)
        {
            if (PoiRepository.Exists(id))
            {
                return PoiRepository.GetPoi(id);
            }

            return await AssetPoiService.GetMapPoiByIdAsync(id);
        }

        #endregion

        #region[ Filter ]

        /// <summary>
        /// ClearListAsync resets _pageNr, so a new filter always starts from the first page.
        /// </summary>
        private async Task FilterAsync(string filterText)
        {
            await ClearListAsync();
            ShowLoadingMessage(false, false);
            await GetAndLoadItemsAsync(SelectedTab, filterText);
        }

        #endregion

        #region [ Private Methods ]

        /// <summary>
        /// Reloads the current tab and text without clearing, so the results are appended to
        /// MenuItems at the current page number.
        /// </summary>
        private async Task ReloadDataAsync()
        {
            var searchText = SearchBarText;
            await GetAndLoadItemsAsync(SelectedTab, searchText);
        }

        private void SetupObservables()
        {
            var subs = new List<IDisposable>();

            // Analytics failures are swallowed so that they cannot stop the tab switch. The
            // 0.5-second throttle means that rapid switching loads only the last tab chosen.
            subs.Add(
                this.WhenAnyValue(x => x.SelectedTab)
                    .Throttle(TimeSpan.FromSeconds(0.5))
                    .Subscribe(x =>
                    {
                        try
                        {
                            var eventDict = new Dictionary<string, string>()
                            {
                                {CrashReportKeyEnum.Tab.ToString(), x.ToString()}
                            };

                            _services.AppCenter.TrackEvent(
                                CrashReportEventEnum.SearchScreenSwitchTab.ToString(),
                                eventDict);
                        }
                        catch
                        {
                            // ignored
                        }

                        // Cancels the previous switch and any pending request in
                        // AssetDetailWebRepository, then starts SwitchTab on the thread pool with
                        // a fresh token.
                        TabsSwitchCancellationToken?.Cancel();
                        _services.AssetDetailWebRepository.CancelSellaNiaHttpClientRequest();
                        TabsSwitchCancellationToken = new CancellationTokenSource();
                        Task.Run(() => SwitchTab(x, TabsSwitchCancellationToken.Token));
                    })
                );

            subs.Add(
                this.WhenAnyValue(x => x.SearchBarText)
                    .Skip(1)
                    .Throttle(TimeSpan.FromSeconds(0.5))
                    .Subscribe(x =>
                    {
                        Task.Run(() => FilterAsync(x));
                    })
                );

            subs.Add(
                _syncAuthService.WhenReAuthenticationStatusChanged.Subscribe(async isAuthInProgress =>
                {
                    // While re-authentication runs, loading is deferred. When it finishes, the
                    // current tab is reloaded.
                    if (isAuthInProgress == true)
                    {
                        _keepLoadingData = true;
                        return;
                    }

                    _keepLoadingData = false;

                    await ReloadDataAsync();
                })
            );

            _subs = subs;
        }

        private void RemoveObservables()
        {
            foreach (var sub in _subs)
            {
                sub.Dispose();
            }

            _subs.Clear();
        }

        /// <summary>
        /// Shows the NoLocationFound toast for 2 seconds.
        /// </summary>
        void ShowErrorMessage()
        {
            _dialogs.Toast(new ToastConfig(Strings.NoLocationFound)
               .SetDuration(TimeSpan.FromSeconds(2)));
        }

        /// <summary>
        /// Cancellation is checked between the steps. A requested cancel throws
        /// TaskCanceledException, which the catch below absorbs, so the method just ends.
        /// </summary>
        private async Task SwitchTab(SearchTabEnum tab, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                // When _pageNr is not 0, only the footer spinner is shown; ClearListAsync then
                // resets the page to 0.
                ShowLoadingMessage(false, _pageNr != 0);
                await ClearListAsync();

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                var searchText = SearchBarText;

                switch (tab)
                {
                    case SearchTabEnum.Assets:
                    case SearchTabEnum.Pois:
                        //Load old items
                        if (((_lastSearchText.IsEmpty() && searchText == null) ||
                            (_lastSearchText == searchText)) &&
                            _assetsList.ToList().Any() &&
                            _poisList.ToList().Any())
                        {
                            await SetOldData(tab);
                            return;
                        }

                        await GetAndLoadItemsAsync(tab, searchText);
                        break;
                    case SearchTabEnum.Locations:
                        // The Locations tab does not use AssetDetailWebRepository, so its pending
                        // request is cancelled again here.
                        _services.AssetDetailWebRepository.CancelSellaNiaHttpClientRequest();

                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new TaskCanceledException();
                        }

                        await GetAndLoadItemsAsync(tab, searchText);
                        break;
                }
            }
            catch (TaskCanceledException)
            {

            }
        }

        /// <summary>
        /// Clears MenuItems and refills it from the selected tab's cached list. It passes the
        /// current SearchBarText so that the stale check in AddAssetsPoisInListSource compares the
        /// text against itself.
        /// </summary>
        private async Task SetOldData(SearchTabEnum tab)
        {
            await ClearListAsync();

            if (tab == SearchTabEnum.Assets)
            {
                await AddAssetsPoisInListSource(_assetsList, tab, SearchBarText);
            }
            else if (tab == SearchTabEnum.Pois)
            {
                await AddAssetsPoisInListSource(_poisList, tab, SearchBarText);
            }
        }

        /// <summary>
        /// Null text is treated as an empty string. A service result flagged IsCanceled is dropped
        /// without touching the list or the loading message.
        /// </summary>
        private async Task GetAndLoadItemsAsync(SearchTabEnum tab, string searchText = "")
        {
            if (searchText == null)
            {
                searchText = "";
            }
            _lastSearchText = searchText;

            switch (tab)
            {
                case SearchTabEnum.Assets:
                    var assetResult = await AssetPoiService.GetAssetsForSearch(searchText, _pageNr);

                    if (assetResult.IsCanceled)
                    {
                        return;
                    }

                    var assetList = assetResult.Data;
                    await this.LoadAssetPoiListAsync(assetList, tab, searchText);
                    break;

                case SearchTabEnum.Pois:
                    var poiResult = await AssetPoiService.GetPoisForSearch(searchText, _pageNr);

                    if (poiResult.IsCanceled)
                    {
                        return;
                    }

                    var poiList = poiResult.Data;
                    await this.LoadAssetPoiListAsync(poiList, tab, searchText);
                    break;

                case SearchTabEnum.Locations:
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        _currentPosition = await _geolocatorServ.GetCurrentLocationAsync();
                    });

                    // With no text, only the saved history is listed and no address search is
                    // made.
                    if (string.IsNullOrEmpty(searchText))
                    {
                        LoadAddressesList(null, searchText);
                        return;
                    }

                    var locationsList = await GoogleMapsWebRepository.SearchAddress(searchText, _currentPosition?.Latitude, _currentPosition?.Longitude);
                    LoadAddressesList(locationsList, searchText);
                    break;
            }
        }

        /// <summary>
        /// Pops this screen first, then notifies CommonStateService with the selected target.
        /// </summary>
        private void OnSelectedNavigationMapItem(SearchNavArgs args)
        {
            OnBack();
            CommonStateService.OnDidSelectedNavigationMapItem(args);
        }

        /// <summary>
        /// With isPaging set, only the footer spinner changes. Otherwise the main message is shown:
        /// isNoData selects NoDataMsg with no spinner, and false selects LoadingData with the
        /// spinner. Example: (true, false) shows "no data" without a spinner.
        /// </summary>
        private void ShowLoadingMessage(bool isNoData, bool isPaging = false)
        {
            IsFooterSpinnerVisible = isPaging;

            if (isPaging)
            {
                return;
            }

            IsFooterSpinnerVisible = false;

            IsLoadingMessageVisible = true;
            IsSpinnerVisible = !isNoData;

            LoadingDataMessage = isNoData ? _services.Strings.NoDataMsg : _services.Strings.LoadingData;
        }

        /// <summary>
        /// Keeps a per-user history keyed by UserId. A new address is inserted first. An address
        /// already present further down is moved to the front with a fresh UTC timestamp. One
        /// already at index 0 is left as it is, timestamp included. The dictionary is then assigned
        /// back to SearchedLocations.
        /// </summary>
        private void SaveLocationLocal(Location location)
        {
            var userId = UserSettings.AuthData.UserId;
            var locationsDict = UserLocalInfoService.SearchedLocations;
            if (!locationsDict.ContainsKey(userId))
            {
                locationsDict.Add(userId, new List<Location>());
            }

            var locationsValue = locationsDict.FirstOrDefault(x => x.Key.Equals(userId)).Value;
            var existing = locationsValue.FirstOrDefault(x => x.Address == location.Address);
            if (existing == null)
            {
                locationsValue?.Insert(0, location);
            }
            else if (locationsValue.IndexOf(existing) > 0)
            {
                locationsValue.Remove(existing);
                existing.TimeStamp = DateTime.UtcNow;
                locationsValue.Insert(0, existing);
            }

            locationsDict[userId] = locationsValue;
            UserLocalInfoService.SearchedLocations = locationsDict;
        }

        private void HideLoadingMessage()
        {
            IsFooterSpinnerVisible = false;
            IsLoadingMessageVisible = false;
            IsSpinnerVisible = false;
        }

        /// <summary>
        /// A non-empty list hides every loading indicator; an empty list shows the "no data"
        /// message.
        /// </summary>
        private void CheckLoadingMessageStatus()
        {
            if (MenuItems.Any())
            {
                HideLoadingMessage();
                return;
            }

            ShowLoadingMessage(true, false);
        }

        /// <summary>
        /// With an empty result, the message is left alone during re-authentication and otherwise
        /// set by CheckLoadingMessageStatus. Items are converted one by one. Only AssetDbo and
        /// PoiDbo produce rows, and duplicate Ids within one batch are skipped.
        /// </summary>
        private async Task LoadAssetPoiListAsync<T>(List<T> items, SearchTabEnum tab, string filterText)
        {
            if (items.Count == 0)
            {
                if (_keepLoadingData)
                {
                    return;
                }
                CheckLoadingMessageStatus();
                return;
            }

            var assetViewModels = new List<AssetPoiItemViewModel>();
            foreach (var item in items)
            {
                AssetPoiItemViewModel itemVM = null;

                if (item is AssetDbo)
                {
                    itemVM = await GetAssetPoiItemViewModelAsync(item as AssetDbo, filterText);
                    if (itemVM != null &&
                        (!_assetsList.ToList().Any(x => x.Id == itemVM.Id && SelectedTab == SearchTabEnum.Assets)))
                    {
                        _assetsList.Add(itemVM);
                    }
                }
                else if (item is PoiDbo)
                {
                    itemVM = await GetAssetPoiItemViewModelAsync(item as PoiDbo, filterText);
                    if (itemVM != null &&
                        (!_poisList.ToList().Any(x => x.Id == itemVM.Id && SelectedTab == SearchTabEnum.Pois)))
                    {
                        _poisList.Add(itemVM);
                    }
                }

                if (itemVM != null &&
                      (!assetViewModels.Any(x => x.Id == itemVM.Id)))
                {
                    assetViewModels.Add(itemVM);
                }
            }

            await AddAssetsPoisInListSource(assetViewModels, tab, filterText);
        }

        //Add assets and pois in list source 
        private async Task<bool> AddAssetsPoisInListSource(List<AssetPoiItemViewModel> assetPoiList, SearchTabEnum tab, string filterText)
        {
            var tcs = new TaskCompletionSource<bool>();

            //If the tab has changed or text filter has changed finish task
            if (SelectedTab != tab ||
                filterText != SearchBarText)
            {
                await ClearListAsync();
                tcs.TrySetResult(true);
                return await tcs.Task;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in assetPoiList)
                {
                    MenuItems.Add(item);
                }
                CheckLoadingMessageStatus();
                tcs.TrySetResult(true);
            });

            return await tcs.Task;
        }

        /// <summary>
        /// Skips any address that is already listed. The location is recorded immediately on the
        /// calling thread, while the row is added on the main thread and checked again against the
        /// displayed detail text.
        /// </summary>
        private void AddLocationsInListSource(Location location, string imageName)
        {
            if (_locationsList.Any(x => x.Address == location.Address))
            {
                return;
            }
            _locationsList.Add(location);

            var locationViewModel = GetAssetPoiItemViewModelAsync(location, imageName);

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!MenuItems.Where(x => x.DetailFormattedText.ToString() == locationViewModel.DetailFormattedText.ToString()).Any())
                {
                    MenuItems.Add(locationViewModel);
                }
                CheckLoadingMessageStatus();
            });
        }

        /// <summary>
        /// _pageNr and _locationsList are reset on the calling thread. The other lists and
        /// MenuItems are cleared on the main thread, and the returned task completes only after
        /// that.
        /// </summary>
        private async Task<bool> ClearListAsync()
        {
            var tcs = new TaskCompletionSource<bool>();
            _pageNr = 0;

            _locationsList?.Clear();
            Device.BeginInvokeOnMainThread(() =>
            {
                _poisList?.Clear();
                _assetsList?.Clear();
                MenuItems?.Clear();
                tcs.TrySetResult(true);
            });

            return await tcs.Task;
        }

        /// <summary>
        /// Lists nothing unless the Locations tab is selected. Saved history comes first, filtered
        /// by a case-insensitive substring. Example: "main" matches "12 Main St". Search results
        /// then follow, skipping those whose lat and lng equal an entry already listed. The final
        /// status check is queued on the main thread behind the row additions.
        /// </summary>
        private void LoadAddressesList(List<Location> locations = null, string filterText = "")
        {
            if (SelectedTab != SearchTabEnum.Locations)
            {
                return;
            }

            _savedLocationsList = UserLocalInfoService.SearchedLocations
                                        .FirstOrDefault(x => x.Key.Equals(UserSettings.AuthData.UserId))
                                        .Value;

            if (_savedLocationsList != null)
            {
                foreach (var location in _savedLocationsList.ToList())
                {
                    if (location.Address != null && !location.Address.IsEmpty())
                    {
                        if (string.IsNullOrEmpty(filterText) ||
                            location.Address.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            AddLocationsInListSource(location, "ic_search_history");
                        }
                    }
                }
            }

            if (locations != null)
            {
                foreach (Location location in locations.ToList())
                {
                    if (!_locationsList.Where(x => x.lat.Equals(location.lat) &&
                                                  x.lng.Equals(location.lng)).Any())
                    {
                        AddLocationsInListSource(location, "ic_location_black");
                    }
                }
            }

            Device.BeginInvokeOnMainThread(CheckLoadingMessageStatus);
        }

        /// <summary>
        /// Highlights the filter text in the title and detail through GetFormattedString. The
        /// detail falls back to NoResourceAssigned when no resource is set. Address and update date
        /// are shown only when non-blank.
        /// </summary>
        private async Task<AssetPoiItemViewModel> GetAssetPoiItemViewModelAsync(AssetDbo asset, string filterText)
        {
            var formattedDateByStatus = AssetPoiHelper.GetFormattedDateByStatus(asset, _services.Strings);
            var scpFormattedAddress = AssetPoiHelper.GetSCPFormattedAddress(asset);

            var assetPoiModel = new AssetPoiItemViewModel(_services)
            {
                Id = asset.ID,
                TitleFormattedText = asset.Description.GetFormattedString(filterText),
                DetailFormattedText = asset.ResourceDescription != null ? asset.ResourceDescription.GetFormattedString(filterText) : Strings.NoResourceAssigned,
                AssetImage = await ImageCacheService.GetImageSource(asset.ImageName, "SellaNiaAssetImages"),
                ShowTitle = true,
                AddressText = scpFormattedAddress,
                ShowAddress = !string.IsNullOrWhiteSpace(scpFormattedAddress),
                AssetStatusImage = AssetPoiHelper.GetStatusImage(asset),
                UpdateDateTimeText = formattedDateByStatus,
                ShowUpdateDate = !string.IsNullOrWhiteSpace(formattedDateByStatus),
                AssetPoiTypeData = AssetPoiTypeEnum.Asset
            };

            return assetPoiModel;
        }

        /// <summary>
        /// The detail line is the short address, shown only when it is non-blank.
        /// </summary>
        private async Task<AssetPoiItemViewModel> GetAssetPoiItemViewModelAsync(PoiDbo poi, string filterText)
        {
            var assetPoiModel = new AssetPoiItemViewModel(_services)
            {
                Id = poi.ID,
                TitleFormattedText = poi.Description.GetFormattedString(filterText),
                DetailFormattedText = poi.ShortAddress.GetFormattedString(filterText),
                AssetImage = await ImageCacheService.GetImageSource(poi.ImageName, "SellaNiaAssetImages"),
                ShowTitle = true,
                ShowDetail = !string.IsNullOrWhiteSpace(poi.ShortAddress),
                AssetPoiTypeData = AssetPoiTypeEnum.Poi
            };
            return assetPoiModel;
        }

        /// <summary>
        /// Runs synchronously despite its name. It builds a title-less row whose detail is the
        /// address and whose image is the given icon name, and marks the row as a location search
        /// item.
        /// </summary>
        private AssetPoiItemViewModel GetAssetPoiItemViewModelAsync(Location location, string iconName)
        {
            var otherViewModel = new AssetPoiItemViewModel(_services)
            {
                TitleFormattedText = string.Empty,
                DetailFormattedText = location.Address.GetFormattedString(""),
                AssetImage = iconName,
                ShowTitle = false,
                ShowDetail = true,
                IsLocationSearchItem = true,
                AssetPoiTypeData = AssetPoiTypeEnum.Other
            };
            return otherViewModel;
        }

        #endregion
    }
}
