/*
 * Builds the marker list for a map viewport and publishes it to subscribers. Each asset, and each
 * point of interest when requested, is read from its repository and converted to a
 * MapItemDetailDbo. The combined list is handed to the cluster service as its item cache, and
 * markers are requested for the viewport bounds. Each marker then becomes a detail object carrying
 * downloaded icon bytes, and the finished list is pushed through WhenAssetDataChanged. The
 * cancellation token is checked between stages and inside each loop, and a cancelled run publishes
 * nothing and returns false.
 */
using SellaNia.Data.DataObjects;
using SellaNia.Maps;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Utils.Converters;
using GooglemapsClustering.Clustering.Contract;
using GooglemapsClustering.Clustering.Data.Geometry;
using GooglemapsClustering.Clustering.Data.Json;
using GooglemapsClustering.Clustering.Data.Repository;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

namespace SellaNia.Services.MapData.FcPolling
{
    /// <summary>
    /// MapDataModule registers this class as a single instance, so the subject and LastMapUpdate
    /// are shared by every consumer that resolves it.
    /// </summary>
    public class FcPollingMapDataProviderImpl : ReactiveObject, IMapDataProvider
    {
        private const int PreventExtraRequestTime = 10;
        private readonly IAssetPoiService _assetPoiService;
        private readonly IMapClusterService _mapClusterService;
        private readonly IImageCacheService _imageCacheService;
        private readonly IAssetRepository _assetRepository;
        private readonly IPoiRepository _poiRepository;
        private object _detailsListLock;

        /// <summary>
        /// Stays null until a ComputeMapItemsAsync run finishes uncancelled; it is set in UTC after
        /// the list has been published.
        /// </summary>
        public DateTime? LastMapUpdate { get; private set; }

        /// <summary>
        /// AsObservable hides the subject, so subscribers can listen but cannot push lists
        /// themselves.
        /// </summary>
        public IObservable<List<MapItemDetailDbo>> WhenAssetDataChanged()
        {
            return _assetDataChanged.AsObservable();
        }

        /// <summary>
        /// A plain Subject keeps no last value, so a subscriber that joins after a publish waits
        /// for the next successful run.
        /// </summary>
        private Subject<List<MapItemDetailDbo>> _assetDataChanged { get; } = new Subject<List<MapItemDetailDbo>>();

        public FcPollingMapDataProviderImpl(IAssetPoiService assetService,
            IMapClusterService mapClusterService,
            IImageCacheService imageCacheService,
            IAssetRepository assetRepository,
            IPoiRepository poiRepository)
        {
            _assetPoiService = assetService;
            _mapClusterService = mapClusterService;
            _imageCacheService = imageCacheService;
            _assetRepository = assetRepository;
            _poiRepository = poiRepository;
            _detailsListLock = new object();
        }

        public async Task GetAllMapAssetListAsync()
        {
            await _assetPoiService.GetAllMapAssetListAsync();
        }

        public async Task GetAllMapPoiListAsync()
        {
            await _assetPoiService.GetAllMapPoiListAsync();
        }

        /// <summary>
        /// Returns true only after a list has been published, and false on any cancellation.
        /// </summary>
        public async Task<bool> ComputeMapItemsAsync(CancellationToken token, ViewPort viewPort, bool isShowPois, bool showAssetAsResourceNameFirst)
        {
            var allMapItemDetailList = new List<MapItemDetailDbo>();

            var assetMapItemDetailList = GetAssetMapItemDetailList(token, showAssetAsResourceNameFirst);
            allMapItemDetailList.AddRange(assetMapItemDetailList);

            // A cancelled helper returns an empty list that looks like "no assets", so this check
            // stops that partial result from being clustered and published.
            if (token.IsCancellationRequested)
            {
                return false;
            }

            if (isShowPois)
            {
                var poiMapItemDetailList = GetPoiMapItemDetailList(token);
                allMapItemDetailList.AddRange(poiMapItemDetailList);
            }

            if (token.IsCancellationRequested)
            {
                return false;
            }

            var clusteredMapItemList = GetClusteredMapItemList(viewPort, allMapItemDetailList);

            if (token.IsCancellationRequested)
            {
                return false;
            }

            var clusteredMapItemDetailList = await GetClusteredMapItemDetailList(token, clusteredMapItemList);

            if (token.IsCancellationRequested)
            {
                return false;
            }

            // Subject.OnNext calls subscribers synchronously on this thread, before LastMapUpdate
            // is stamped.
            _assetDataChanged.OnNext(clusteredMapItemDetailList);

            LastMapUpdate = DateTime.UtcNow;

            return true;
        }

        /// <summary>
        /// On cancellation the items collected so far are discarded and an empty list is returned,
        /// so callers see either all assets or none.
        /// </summary>
        private List<MapItemDetailDbo> GetAssetMapItemDetailList(CancellationToken token, bool showAssetAsResourceNameFirst)
        {
            var assetDetailsList = new List<MapItemDetailDbo>();
            foreach (var asset in _assetRepository.GetAssets())
            {
                if (token.IsCancellationRequested)
                {
                    return new List<MapItemDetailDbo>();
                }
                assetDetailsList.Add(asset.ToContract(showAssetAsResourceNameFirst));
            }
            return assetDetailsList;
        }

        private List<MapItemDetailDbo> GetPoiMapItemDetailList(CancellationToken token)
        {
            var poiDetailsList = new List<MapItemDetailDbo>();

            foreach (var asset in _poiRepository.GetItems())
            {
                if (token.IsCancellationRequested)
                {
                    return new List<MapItemDetailDbo>();
                }
                poiDetailsList.Add(asset.ToContract());
            }

            return poiDetailsList;
        }

        /// <summary>
        /// Converts the viewport to the clustering library's box, where X is longitude and Y is
        /// latitude. For example, a north-west corner at (lat 52, lon 4) and a south-east corner at
        /// (lat 51, lon 5) give MinX 4, MaxX 5, MinY 51 and MaxY 52.
        /// </summary>
        private IList<MapItem> GetClusteredMapItemList(ViewPort viewPort, List<MapItemDetailDbo> mapItemDetailList)
        {
            try
            {
                IMapItemCache cache = new MapItemCache(mapItemDetailList);
                MapViewPortSettings viewPortSettings = new MapViewPortSettings
                {
                    MaxX = viewPort.SouthEastBound.Longitude,
                    MaxY = viewPort.NorthWestBound.Latitude,
                    MinX = viewPort.NorthWestBound.Longitude,
                    MinY = viewPort.SouthEastBound.Latitude,
                    ZoomLevel = viewPort.ZoomLevel
                };

                // The cache is set before GetMarkers so clustering covers this run's items, and
                // each call replaces the cache held by the shared cluster service.
                _mapClusterService.SetMapItemCache(cache);
                return _mapClusterService.GetMarkers(viewPortSettings);
            }
            catch (Exception)
            {
            }

            // Reached when anything in the try block throws, because the exception is swallowed
            // and the caller receives null.
            return null;
        }

        /// <summary>
        /// Icons are fetched one marker at a time, each awaited in turn, and the output keeps the
        /// order of the markers.
        /// </summary>
        private async Task<List<MapItemDetailDbo>> GetClusteredMapItemDetailList(CancellationToken token,
            IList<MapItem> markers)
        {
            var clusteredMapItemDetailList = new List<MapItemDetailDbo>();
            foreach (var markerItem in markers)
            {
                if (token.IsCancellationRequested)
                {
                    return new List<MapItemDetailDbo>();
                }

                // A count of 0 or 1 is treated as a single item, so its own fields are copied and
                // only the image fields are replaced.
                if (markerItem.Count <= 1)
                {
                    // Builds the request string from the item's own icon value, so an icon "x"
                    // becomes "Image32?icon=x", and this string, not the raw icon, is stored as
                    // ImageInfo.
                    var imageNameAsync = $"Image32?icon={markerItem.MapItemDetail.ImageInfo}";
                    byte[] data = await _assetPoiService.GetImageDataFor(imageNameAsync, true);
                    clusteredMapItemDetailList.Add(new MapItemDetailDbo
                    {
                        ID = markerItem.MapItemDetail.ID,
                        Description = markerItem.MapItemDetail.Description,
                        IconSize = markerItem.MapItemDetail.IconSize,
                        ImageInfo = imageNameAsync,
                        ImageStream = data,
                        LastKnownLatitude = markerItem.MapItemDetail.LastKnownLatitude,
                        LastKnownLongitude = markerItem.MapItemDetail.LastKnownLongitude,
                        LastUpdated = markerItem.MapItemDetail.LastUpdated,
                        MapItemType = markerItem.MapItemDetail.MapItemType
                    });
                }
                else
                {
                    // The cluster icon request carries the member count, so a marker with Count 12
                    // asks for "Image?icon=bigcluster.png&text=12".
                    var imageNameAsync = $"Image?icon=bigcluster.png&text={markerItem.Count}";
                    byte[] data = await _assetPoiService.GetImageDataFor(imageNameAsync, true);
                    {
                        // A cluster takes its ID and position from the marker, has an empty
                        // description and icon size 0, is stamped with the current UTC time and is
                        // typed Cluster.
                        clusteredMapItemDetailList.Add(new MapItemDetailDbo()
                        {
                            ID = markerItem.MarkerId,
                            Description = string.Empty,
                            IconSize = 0,
                            ImageInfo = imageNameAsync,
                            ImageStream = data,
                            LastKnownLatitude = markerItem.Lat,
                            LastKnownLongitude = markerItem.Lon,
                            LastUpdated = DateTime.UtcNow,
                            MapItemType = (int)MapItemTypeDbo.Cluster
                        });
                    }
                }
            }
            return clusteredMapItemDetailList;
        }
    }
}
