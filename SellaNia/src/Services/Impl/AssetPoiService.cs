/*
 * Links remote asset and point-of-interest calls to local repositories and an on-device image
 * cache. Detail fetches and resource changes pass server DTOs through ComputeAsset or ComputePoi,
 * which convert them, store their image and save the local record, replacing an asset's sensors
 * when it has any. Search methods request pages of 15, convert them without saving, and fill each
 * item's image through GetImageDataFor, which reads the cache first and falls back to the server.
 * Map list methods convert whole server lists and save them locally, and GetAllMapItems seeds both
 * repositories. Wrapped methods log exceptions and return null or empty results, while detail and
 * assignment calls let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories;
using SellaNia.Utils;
using SellaNia.Utils.Converters;
using SellaNia.Utils.RequestsCommon;
using SellaNia.Utils.UtilsHelpers;
using ZentaTro.SellaNia.API.Contracts;

using RequestResultAssets = SellaNia.Utils.RequestsCommon.RequestResultList<ZentaTro.SellaNia.API.Contracts.AssetDto>;
using RequestResultPois = SellaNia.Utils.RequestsCommon.RequestResultList<ZentaTro.SellaNia.API.Contracts.PoiDto>;

namespace SellaNia.Services.Impl
{
    public class AssetPoiService : IAssetPoiService
    {
        /// <summary>
        /// Serves whole map lists and raw images, while _assetDetailWebRepo serves single items,
        /// search pages and resource assignment.
        /// </summary>
        private readonly IAssetPoiWebRepository _assetPoiWebRepo;
        private readonly IAssetPoiDetailWebRepo _assetDetailWebRepo;
        private readonly IAssetRepository _assetRepository;
        private readonly ISensorRepository _sensorRepo;
        private readonly IPoiRepository _poiRepository;
        private readonly IImageCacheService _imageCacheService;


        public AssetPoiService(IAssetPoiWebRepository assetWebRepo, IAssetPoiDetailWebRepo assetDetailWebRepo,
                               IAssetRepository assetRepo, IPoiRepository poiRepo, ISensorRepository sensorRepo,
                               IImageCacheService imageCacheService)
        {
            _assetPoiWebRepo = assetWebRepo;
            _assetDetailWebRepo = assetDetailWebRepo;
            _assetRepository = assetRepo;
            _poiRepository = poiRepo;
            _sensorRepo = sensorRepo;
            _imageCacheService = imageCacheService;
        }

        public async Task<PoiDbo> GetPoiDetail(Guid poiId)
        {
            var poi = await _assetDetailWebRepo.GetPoiDetailByPoiId(poiId);
            return await ComputePoi(poi);
        }

        public async Task<AssetDbo> GetAssetDetail(Guid assetId)
        {
            var asset = await _assetDetailWebRepo.GetAssetDetailByAssetId(assetId);
            return await ComputeAsset(asset);
        }

        /// <summary>
        /// Reads only the local repository, with no server call. Ids with no stored asset are left
        /// out, and results follow repository order rather than the order of assetIdList.
        /// </summary>
        public List<AssetDbo> GetAssetsDetailsById(List<Guid> assetIdList)
        {
            var allAssets = _assetRepository.GetAssets();
            if (allAssets == null)
                return null;

            return allAssets.Where(x => assetIdList.Contains(x.ID)).ToList();
        }

        /// <summary>
        /// Same lookup as GetAssetsDetailsById, against the local poi repository, and returns null
        /// when that repository returns null.
        /// </summary>
        public List<PoiDbo> GetPoisDetailsById(List<Guid> poiIdList)
        {
            var allPois = _poiRepository.GetItems();
            if (allPois == null)
                return null;

            return allPois.Where(x => poiIdList.Contains(x.ID)).ToList();
        }

        /// <summary>
        /// The local record is built from the asset passed in, not from anything the server call
        /// returns.
        /// </summary>
        public async Task<AssetDbo> AssignResourcetoAssetAsync(AssetDto asset)
        {
            await _assetDetailWebRepo.AssignResourcetoAssetAsync(asset);
            return await ComputeAsset(asset);
        }

        /// <summary>
        /// Here the server's returned asset is stored, so a null reply yields null through
        /// ComputeAsset.
        /// </summary>
        public async Task<AssetDbo> RemoveResourceFromAssetAsync(AssetDto asset)
        {
            var returnedAsset = await _assetDetailWebRepo.RemoveResourceFromAssetAsync(asset);
            return await ComputeAsset(returnedAsset);
        }

        public async Task<bool> CanAssignResourceToAsset(Guid assetId, Guid? resourceId)
        {
            return await _assetDetailWebRepo.CanAssignResourceToAsset(assetId, resourceId);
        }

        /// <summary>
        /// The page size is fixed at 15 and pageNr is passed through unchanged. An empty page
        /// returns a result that keeps only the IsCanceled flag, so a canceled request is not
        /// mistaken for a search with no hits.
        /// </summary>
        public async Task<RequestResultList<AssetDbo>> GetAssetsForSearch(string filter = "", int pageNr = 0)
        {
            try
            {
                var assetListResult = await _assetDetailWebRepo.GetAssetsForSearch(filter, pageNr, 15);
                if (assetListResult.Data.Count == 0)
                    return new RequestResultList<AssetDbo>() { IsCanceled = assetListResult.IsCanceled };

                var localAssetList = GetLocalAssetList(assetListResult);

                // Images load one after another from the asset image folder, using GetImage50 on a
                // cache miss; converted search items are not saved to any repository.
                foreach (var item in localAssetList.Data)
                {
                    var imageData = await GetImageDataFor(item.ImageName, false);
                    item.ImageData = imageData;
                }

                return localAssetList;
            }
            catch (Exception e)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetAssetsForSearch" },
                    { "Info", "Something went wrong when searching for an asset" }
                };
                e.LogException(attributes);

                return new RequestResultList<AssetDbo>();
            }
        }

        public async Task<RequestResultList<PoiDbo>> GetPoisForSearch(string filter = "", int pageNr = 0)
        {
            try
            {
                var poiListResult = await _assetDetailWebRepo.GetPoisForSearch(filter, pageNr, 15);
                if (poiListResult.Data.Count == 0)
                    return new RequestResultList<PoiDbo>() { IsCanceled = poiListResult.IsCanceled };

                var localPoiList = GetLocalPoiList(poiListResult);
                foreach (var item in localPoiList.Data)
                {
                    var imageData = await GetImageDataFor(item.ImageName, false);
                    item.ImageData = imageData;
                }
                return localPoiList;
            }
            catch (Exception e)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetPoisForSearch" },
                    { "Info", "Something went wrong when searching for a poi" }
                };
                e.LogException(attributes);

                return new RequestResultList<PoiDbo>();
            }
        }

        public async Task<List<AssetDbo>> GetAllMapAssetListAsync()
        {
            try
            {
                // The list is converted and returned whether or not shouldUpdate is set; the flag
                // only decides whether it overwrites the local asset repository.
                var (assets, shouldUpdate) = await _assetPoiWebRepo.GetAllMapAssetListAsync();

                if (assets == null)
                    return null;

                var localAssets = AssetConverterHelper.ToModel(assets);
                if (shouldUpdate)
                {
                    _assetRepository.SaveAll(localAssets);
                }

                return localAssets;
            }
            catch (Exception e)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetAllMapAssetListAsync" },
                    { "Info", "Something went wrong when getting assets from server to be displayed on map" }
                };
                e.LogException(attributes);

                return null;
            }
        }

        public async Task<List<PoiDbo>> GetAllMapPoiListAsync()
        {
            try
            {
                var poi = await _assetPoiWebRepo.GetAllMapPoiListAsync();
                if (poi == null)
                    return null;

                var newPois = PoiConverterHelper.ToModel(poi);
                // Unlike assets, pois are always saved once the server returns a list.
                _poiRepository.SaveAll(newPois);
                return newPois;
            }
            catch (Exception e)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetAllMapPoiListAsync" },
                    { "Info", "Something went wrong when getting pois from server to be displayed on map" }
                };
                e.LogException(attributes);

                return null;
            }
        }

        public async Task<PoiDbo> GetMapPoiByIdAsync(Guid id)
        {
            try
            {
                var poi = await _assetDetailWebRepo.GetPoiDetailByPoiId(id);
                if (poi == null)
                    return null;

                // The poi is stored with Update, and its image is read only from the map image
                // cache, with no server fallback.
                var newPoi = PoiConverterHelper.ToModel(poi);
                _poiRepository.Update(newPoi);
                newPoi.ImageData = await _imageCacheService.GetImageData(newPoi.ImageName, "SellaNiaMapImages");
                return newPoi;
            }
            catch (Exception e)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetMapPoiByIdAsync" },
                    { "Info", "Something went wrong when trying to get a poi details from server" }
                };
                e.LogException(attributes);

                return null;
            }
        }

        /// <summary>
        /// Assets load before pois, and each initializer catches its own exceptions, so a failed
        /// asset load does not stop the poi load.
        /// </summary>
        public async Task GetAllMapItems()
        {
            await InitializeAssets();
            await InitializePois();
        }

        /// <summary>
        /// Returns cached bytes when present; otherwise fetches from the server and caches the
        /// result. For example, with isMapImage false and an empty cache entry, it calls GetImage50
        /// and saves the bytes under the asset image folder.
        /// </summary>
        public async Task<byte[]> GetImageDataFor(string imageName, bool isMapImage)
        {
            byte[] imageData = null;
            try
            {
                var folderName = isMapImage ? "SellaNiaMapImages" : "SellaNiaAssetImages";

                imageData = await _imageCacheService.GetImageData(imageName, folderName);
                // Both a missing entry and a zero-length array count as a cache miss.
                if (imageData == null || imageData.Count() == 0)
                {
                    if (isMapImage)
                        imageData = await _assetPoiWebRepo.GetMapItemIconByImageInfo(imageName);
                    else
                        imageData = await _assetPoiWebRepo.GetImage50(imageName);

                    // Whatever the server returned is saved, including a null or empty reply.
                    await _imageCacheService.SaveImage(imageName, imageData, folderName);
                }

            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "GetImageDataFor" },
                    { "Info", "Something went wrong when trying to get a map image" },
                    { "ImageName", imageName },
                    { "folderName", isMapImage.ToString() }
                };
                ex.LogException(attributes);
            }
            return imageData;
        }

        private async Task InitializeAssets()
        {
            try
            {
                // Only Item1, the asset list, is used; the update flag is ignored, and the
                // repository is always initialized with the list.
                var result = await _assetPoiWebRepo.GetAllMapAssetListAsync();
                var assets = result.Item1;
                if (assets == null)
                    return;

                var newAssets = AssetConverterHelper.ToModel(assets);
                _assetRepository.InitializeAssets(newAssets);
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "InitializeAssets"}
                };
                ex.LogException(attributes);
            }
        }

        private async Task InitializePois()
        {
            try
            {
                var pois = await _assetPoiWebRepo.GetAllMapPoiListAsync();
                if (pois == null)
                    return;

                var newPois = PoiConverterHelper.ToModel(pois);
                _poiRepository.InitializePois(newPois);
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string>
                {
                    { "Method", "InitializePois" }
                };
                ex.LogException(attributes);
            }
        }

        /// <summary>
        /// Steps run in order: convert, cache the image under the asset folder, save or update the
        /// asset, then handle sensors. An asset with no sensors keeps whatever sensors are already
        /// stored for it.
        /// </summary>
        private async Task<AssetDbo> ComputeAsset(AssetDto asset)
        {
            if (asset == null)
                return null;

            AssetDbo assetDbo = asset.ToData();
            await _imageCacheService.SaveImage(assetDbo.ImageName, assetDbo.ImageData, "SellaNiaAssetImages");
            _assetRepository.SaveOrUpdate(assetDbo);

            if (asset.Sensors.Count == 0)
                return assetDbo;

            var assetsSensors = asset.ToSensorsData();
            // Deleting by asset id before SaveAll replaces that asset's sensor set instead of
            // adding to it.
            _sensorRepo.DeleteAllByAssetId(asset.AssetId);
            _sensorRepo.SaveAll(assetsSensors);

            return assetDbo;
        }

        /// <summary>
        /// Converts items one at a time in list order and returns an empty list, not null, when the
        /// input is null.
        /// </summary>
        private async Task<List<AssetDbo>> ComputeAssets(List<AssetDto> assets)
        {
            List<AssetDbo> assetsDbo = new List<AssetDbo>();

            if (assets == null)
                return assetsDbo;

            foreach (var asset in assets)
                assetsDbo.Add(await ComputeAsset(asset));

            return assetsDbo;
        }

        /// <summary>
        /// Stores the poi image under the asset image folder and saves the record with Update;
        /// returns null for a null poi.
        /// </summary>
        private async Task<PoiDbo> ComputePoi(PoiDto poi)
        {
            if (poi == null)
                return null;

            PoiDbo poiDbo = poi.ToData();
            await _imageCacheService.SaveImage(poi.ImageName, poi.ImageData, "SellaNiaAssetImages");
            _poiRepository.Update(poiDbo);

            return poiDbo;
        }

        /// <summary>
        /// Converts each DTO with ToData and copies IsCanceled; an empty page gives an empty result
        /// with the same flag.
        /// </summary>
        private RequestResultList<PoiDbo> GetLocalPoiList(RequestResultList<PoiDto> result)
        {
            var pois = result.Data;
            if (pois.Count == 0)
                return new RequestResultList<PoiDbo>() { IsCanceled = result.IsCanceled };

            var newPois = pois.Select(x => x.ToData()).ToList();
            return new RequestResultList<PoiDbo>() { Data = newPois, IsCanceled = result.IsCanceled };
        }

        /// <summary>
        /// Asset counterpart of GetLocalPoiList: converts with ToData, copies IsCanceled, and makes
        /// no repository or cache calls.
        /// </summary>
        private RequestResultList<AssetDbo> GetLocalAssetList(RequestResultList<AssetDto> result)
        {
            var assets = result.Data;
            if (assets.Count == 0)
                return new RequestResultList<AssetDbo>() { IsCanceled = result.IsCanceled };

            var newAssets = assets.Select(x => x.ToData()).ToList();
            return new RequestResultList<AssetDbo>() { Data = newAssets, IsCanceled = result.IsCanceled };
        }

    }
}
