/*
 * Shows the contents of one map cluster as a paged list of asset or point-of-interest items, one
 * tab at a time. The constructor starts a background load that reads the cluster marker's child
 * nodes and splits them into asset and POI lists. LoadTabDataAsync then resets the list for the
 * selected tab, and GetNextPageFor appends ten items per call. Each page is looked up by ID, gets
 * its image data, and becomes an item view model. The spinner, list and total flags change
 * together through ShowLoadingMessage and HideLoadingMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SellaNia.Data.DataObjects;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.Utilities;
using SellaNia.Utils.Helpers;
using GooglemapsClustering.Clustering.Data.Geometry;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using SellaNia.Utils;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// ClusterViewModel
    /// </summary>
    public class ClusterViewModel : CoreViewModel
    {
        /// <summary>
        /// The cluster ID passed in through ClusterViewModelArgs; Guid.Empty makes the background
        /// load return without doing anything.
        /// </summary>
        private Guid _trackingMapSelectedClusterId;
        private const int ITEMS_PER_PAGE = 10;
        /// <summary>
        /// Zero-based index of the next page to fetch, reset to 0 by ClearClusterList and raised by
        /// each GetNextPageFor call whose results are kept.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Size of the selected tab's source list, set by UpdateTotalItemsNumberAsync and shown
        /// through TotalNumberValue once a page with items arrives.
        /// </summary>
        private int _totalNrOfItems;

        /// <summary>
        /// Tab types
        /// </summary>
        public enum ClusterTabType
        {
            /// <summary>
            /// Assets
            /// </summary>
            Assets = 1,
            /// <summary>
            /// PoIs
            /// </summary>
            Pois = 2,
            // The names the map page uses.
            Asset = Assets, POI = Pois,
        };

        /// <summary>
        /// Tab of the latest InitClusterListFor call; GetNextPageFor compares it after its await to
        /// drop a page that belongs to a tab the user has left.
        /// </summary>
        private ClusterTabType _lastTabSelected;
        private readonly ICoreServices _services;


        /// <summary>
        /// Both lists stay null until the background load reaches them, so a tab opened earlier
        /// counts 0 items and shows the no-data message; IsDoneLoading marks when they are filled.
        /// </summary>
        private List<AssetDbo> _clusterAssetList { get; set; }
        private List<PoiDbo> _clusterPoiList { get; set; }


        [Reactive]
        public ClusterDbo CurrentCluster { get; set; }

        [Reactive]
        public ClusterTabType SelectedClusterTabType { get; set; }

        [Reactive]
        public ObservableCollection<AssetPoiItemViewModel> ClusterItemList { get; set; }

        [Reactive]
        public bool IsSpinnerVisible { get; private set; }

        [Reactive]
        public string LoadingDataMessage { get; private set; }

        [Reactive]
        public bool IsListVisible { get; private set; }

        [Reactive]
        public string TotalNumberValue { get; private set; }

        /// <summary>
        /// Becomes true on the main thread only after a marker was found and both lists were built;
        /// it stays false if the marker is missing or the load throws.
        /// </summary>
        [Reactive]
        public bool IsDoneLoading { get; set; }

        [Reactive]
        public int AssetCount { get; set; }

        [Reactive]
        public int PoiCount { get; set; }

        [Reactive]
        public bool IsTotalNumberVisible { get; set; }

        [Reactive]
        public bool IsFooterSpinnerVisible { get; private set; }

        /// <inheritdoc />
        public ClusterViewModel(ICoreServices services, ClusterViewModelArgs args) : base(services)
        {
            _services = services;
            _trackingMapSelectedClusterId = args.ClusterId;
            // Runs on the thread pool, so AssetCount, PoiCount and CurrentCluster are set off the
            // UI thread; only IsDoneLoading is marshalled back.
            Task.Run(() => LoadCurrentClusterDetail(_trackingMapSelectedClusterId));
            ClusterItemList = new ObservableCollection<AssetPoiItemViewModel>();
        }


        /// <summary>
        /// Loads the items and content of to a tab;
        /// </summary>
        /// <returns>Nothing</returns>
        public async Task LoadTabDataAsync()
        {
            // Analytics errors are swallowed so that a tracking failure never stops the tab from
            // loading.
            try
            {
                var options = new Dictionary<string, string>();
                options.Add("Tab", SelectedClusterTabType.ToString());
                _services.AppCenter.TrackEvent("ClusterDetailsSwitchTab", options);
            }
            catch { }

            await InitClusterListFor(SelectedClusterTabType);
        }


        /// <summary>
        /// Loads the next items for the selected tab;
        /// </summary>
        /// <param name="type">The selected tab type on GUI - Assets or PoIs</param>
        /// <returns></returns>
        public async Task GetNextPageFor(ClusterTabType type)
        {
            IsFooterSpinnerVisible = true;

            List<AssetPoiItemViewModel> resultList;
            if (type == ClusterTabType.Assets)
            {
                resultList = await GetAssets();
            }
            else
            {
                resultList = await GetPois();
            }

            // The user may have switched tabs while the page was loading. Its results are dropped
            // so the other tab's items never mix in. The footer spinner
            // stays on in this case.
            if (_lastTabSelected != type)
            {
                return;
            }

            // A null or empty page adds nothing, but the page index still advances and the
            // spinners are hidden, so scrolling past the end just stops adding rows.
            if (resultList?.Count > 0)
            {
                foreach (var item in resultList)
                {
                    ClusterItemList.Add(item);
                }
                TotalNumberValue = _totalNrOfItems.ToString();
            }

            _currentPage++;
            HideLoadingMessage();
        }

        #region Private methods

        /// <summary>
        /// With isNoData false the spinner shows "loading" and hides the list and total; with true
        /// the spinner is off, the no-data text shows, and the empty list and total become visible.
        /// </summary>
        private void ShowLoadingMessage(bool isNoData = false)
        {
            IsSpinnerVisible = !isNoData;
            LoadingDataMessage = isNoData ? this.Services.Strings.NoDataMsg : this.Services.Strings.LoadingData;
            IsTotalNumberVisible = !IsSpinnerVisible;
            IsListVisible = !IsSpinnerVisible;
        }

        /// <summary>
        /// Used after every kept page; it also turns off the footer spinner that GetNextPageFor
        /// turned on.
        /// </summary>
        private void HideLoadingMessage()
        {
            IsFooterSpinnerVisible = false;
            IsSpinnerVisible = false;
            IsListVisible = true;
            IsTotalNumberVisible = true;
        }

        /// <summary>
        /// Builds the lightweight asset and POI lists from the map marker's child nodes; only IDs,
        /// descriptions, images, positions and update times are copied, and the full details are
        /// fetched later per page.
        /// </summary>
        private void LoadCurrentClusterDetail(Guid clusterId)
        {
            if (clusterId == Guid.Empty)
            {
                return;
            }

            try
            {
                var clusters = _services.MapClusterService.GetMapMarkerById(clusterId);
                if (clusters != null)
                {
                    // These counts come from the same child nodes as the lists, so they match the
                    // list sizes unless the loop below throws part way.
                    var assetClusterCount = clusters.childNodes.Count(x => x.MarkerType == MarkerTypeEnum.Asset);
                    var poiClusterCount = clusters.childNodes.Count(x => x.MarkerType == MarkerTypeEnum.Poi);

                    _clusterAssetList = new List<AssetDbo>();
                    _clusterPoiList = new List<PoiDbo>();

                    foreach (var cluster in clusters.childNodes)
                    {
                        if (cluster.MarkerType == MarkerTypeEnum.Asset)
                        {
                            var assetDbo = new AssetDbo()
                            {
                                ID = cluster.MapItemDetail.ID,
                                Description = cluster.MapItemDetail.Description,
                                ImageData = cluster.MapItemDetail.ImageStream,
                                ImageName = cluster.MapItemDetail.ImageInfo,
                                LastKnownLatitude = cluster.MapItemDetail.LastKnownLatitude,
                                LastKnownLongitude = cluster.MapItemDetail.LastKnownLongitude,
                                LastUpdated = cluster.MapItemDetail.LastUpdated
                            };
                            _clusterAssetList.Add(assetDbo);
                        }
                        else if (cluster.MarkerType == MarkerTypeEnum.Poi)
                        {
                            var poiDbo = new PoiDbo()
                            {
                                ID = cluster.MapItemDetail.ID,
                                Description = cluster.MapItemDetail.Description,
                                ImageData = cluster.MapItemDetail.ImageStream,
                                ImageName = cluster.MapItemDetail.ImageInfo,
                                Latitude = cluster.MapItemDetail.LastKnownLatitude.Value,
                                Longitude = cluster.MapItemDetail.LastKnownLongitude.Value,
                                LastUpdatedServer = cluster.MapItemDetail.LastUpdated
                            };
                            _clusterPoiList.Add(poiDbo);
                        }
                    }

                    CurrentCluster = new ClusterDbo()
                    {
                        NumOfAssets = assetClusterCount,
                        NumOfPOIs = poiClusterCount,
                        ClusterId = clusters.MarkerId,
                        ID = clusters.MarkerId,
                        AssetList = _clusterAssetList,
                        PoiList = new List<PoiDbo>(),
                    };

                    AssetCount = assetClusterCount;
                    PoiCount = poiClusterCount;

                    Device.BeginInvokeOnMainThread(() => IsDoneLoading = true);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The tab is recorded before any await, so a page still in flight for the previous tab is
        /// discarded when it completes.
        /// </summary>
        private async Task InitClusterListFor(ClusterTabType type)
        {
            _lastTabSelected = type;
            ShowLoadingMessage(false);

            // Resetting the page index here makes the first GetNextPageFor call below fetch items
            // 0 to 9.
            ClearClusterList();

            var hasItems = UpdateTotalItemsNumberAsync(type);

            // With no items the no-data message is shown instead of the spinner.
            if (!hasItems)
            {
                ShowLoadingMessage(true);
                return;
            }

            await GetNextPageFor(type);
        }


        private async Task<List<AssetPoiItemViewModel>> GetAssets()
        {
            var tempList = new List<AssetPoiItemViewModel>();
            List<AssetDbo> assetsDboList = null;

            // Page n takes items n*10 to n*10+9; with 23 assets, page 2 skips 20 and takes 3, and
            // page 3 yields no IDs, so an empty list is returned.
            var ids = _clusterAssetList?.Skip(_currentPage * ITEMS_PER_PAGE).Take(ITEMS_PER_PAGE).Select(x => x.ID).ToList();
            if (ids != null && ids.Count > 0)
            {
                // Full details come from the service by ID, and each one's image data is then
                // loaded one at a time before the item view models are built.
                assetsDboList = AssetPoiService.GetAssetsDetailsById(ids);
                foreach (var asset in assetsDboList)
                {
                    asset.ImageData = await _services.AssetPoiService.GetImageDataFor(asset.ImageName, false);
                }
            }

            if (assetsDboList == null)
            {
                return tempList;
            }

            foreach (var assetDbo in assetsDboList)
            {
                var assetItem = await GetAssetItemViewModel(assetDbo);
                tempList.Add(assetItem);
            }
            return tempList;
        }


        private async Task<List<AssetPoiItemViewModel>> GetPois()
        {
            var tempList = new List<AssetPoiItemViewModel>();
            var ids = _clusterPoiList?.Skip(_currentPage * ITEMS_PER_PAGE).Take(ITEMS_PER_PAGE).Select(x => x.ID).ToList();
            List<PoiDbo> poiDboList = null;

            if (ids != null && ids.Count > 0)
            {
                poiDboList = AssetPoiService.GetPoisDetailsById(ids);
                foreach (var poi in poiDboList)
                {
                    poi.ImageData = await _services.AssetPoiService.GetImageDataFor(poi.ImageName, false);
                }
            }

            if (poiDboList == null)
            {
                return tempList;
            }

            foreach (var poiDbo in poiDboList)
            {
                var poiItem = await GetPoiItemViewModel(poiDbo);
                tempList.Add(poiItem);
            }
            return tempList;
        }


        private void ClearClusterList()
        {
            _currentPage = 0;
            ClusterItemList?.Clear();
        }

        /// <summary>
        /// Prefers the loaded cluster's ID and falls back to the ID given at construction when no
        /// cluster is loaded yet.
        /// </summary>
        private Guid GetClusterId()
        {
            var clusterId = CurrentCluster?.ClusterId ?? Guid.Empty;
            if (clusterId == Guid.Empty)
            {
                clusterId = _trackingMapSelectedClusterId == Guid.Empty
                                ? Guid.Empty
                                : _trackingMapSelectedClusterId;
            }
            return clusterId;
        }


        private async Task<AssetPoiItemViewModel> GetAssetItemViewModel(AssetDbo assetDbo)
        {

            // The status-based date and the address drive both the item text and the
            // ShowUpdateDate and ShowAddress flags, which stay false when the text is blank.
            var formattedDateByStatus = AssetPoiHelper.GetFormattedDateByStatus(assetDbo, this.Services.Strings);
            var scpFormattedAddress = AssetPoiHelper.GetSCPFormattedAddress(assetDbo);

            var assetItemViewModel = new AssetPoiItemViewModel(this.Services)
            {
                Id = assetDbo.ID,
                TitleFormattedText = SellaNia.Utilities.StringUtils.GetFormattedString(assetDbo.Description),
                DetailFormattedText = assetDbo.ResourceDescription != null
                                          ? SellaNia.Utilities.StringUtils.GetFormattedString(assetDbo.ResourceDescription)
                                          : (FormattedString)Strings.NoResourceAssigned,
                AssetImage = await ImageCacheService.GetImageSource(assetDbo.ImageName, "SellaNiaAssetImages"),
                ShowTitle = !String.IsNullOrWhiteSpace(assetDbo.Description),
                ShowDetail = !String.IsNullOrWhiteSpace(assetDbo.ResourceDescription),
                AssetPoiTypeData = Utils.Enums.AssetPoiTypeEnum.Asset,
                AddressText = scpFormattedAddress,
                ShowAddress = !String.IsNullOrWhiteSpace(scpFormattedAddress),
                AssetStatusImage = AssetPoiHelper.GetStatusImage(assetDbo),
                UpdateDateTimeText = formattedDateByStatus,
                ShowUpdateDate = !String.IsNullOrWhiteSpace(formattedDateByStatus)
            };
            return assetItemViewModel;
        }

        /// <summary>
        /// POI rows use the short address as detail text and set no address, status or update date
        /// fields.
        /// </summary>
        private async Task<AssetPoiItemViewModel> GetPoiItemViewModel(PoiDbo poi)
        {
            var poiItemViewModel = new AssetPoiItemViewModel(this.Services)
            {
                Id = poi.ID,
                TitleFormattedText = SellaNia.Utilities.StringUtils.GetFormattedString(poi.Description),
                DetailFormattedText = SellaNia.Utilities.StringUtils.GetFormattedString(poi.ShortAddress),
                AssetImage = await ImageCacheService.GetImageSource(poi.ImageName, "SellaNiaAssetImages"),
                ShowTitle = !String.IsNullOrWhiteSpace(poi.Description),
                ShowDetail = !String.IsNullOrWhiteSpace(poi.ShortAddress),
                AssetPoiTypeData = Utils.Enums.AssetPoiTypeEnum.Poi
            };
            return poiItemViewModel;
        }


        /// <summary>
        /// Any other tab value leaves the previous total in place; the result is true only for a
        /// positive count, which decides between the first page and the no-data message.
        /// </summary>
        private bool UpdateTotalItemsNumberAsync(ClusterTabType type)
        {
            if (type == ClusterTabType.Assets)
            {
                _totalNrOfItems = _clusterAssetList?.Count ?? 0;
            }
            else if (type == ClusterTabType.Pois)
            {
                _totalNrOfItems = _clusterPoiList?.Count ?? 0;
            }
            return _totalNrOfItems > 0;
        }
        #endregion
    }
}
