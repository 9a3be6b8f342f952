/*
 * Fetches a page of breadcrumb snapshots for an asset within a date range and stores each
 * snapshot's status icon in the image cache. The snapshots are returned unchanged.
 * GetImageWithNameAsync reads icons from the same "BreadcrumbMapIcons" folder, which is the only
 * link between the two calls.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Repositories;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using RequestResultBreadcrumbs = SellaNia.Utils.RequestsCommon.RequestResultList<ZentaTro.SellaNia.API.Contracts.BreadcrumbSnapshotDto>;
using Xamarin.Forms;

namespace SellaNia.Services.Impl
{
    public class BreadcrumbTrailService : IBreadcrumbTrailService
    {
        private readonly IBreadcrumbTrailWebRepo _breadcrumbTrailWebRepo;
        private readonly IImageCacheService _imageCacheService;

        public BreadcrumbTrailService(IBreadcrumbTrailWebRepo breadcrumbTrailWebRepo, IImageCacheService imageCacheService)
        {
            _breadcrumbTrailWebRepo = breadcrumbTrailWebRepo;
            _imageCacheService = imageCacheService;
        }

        /// <summary>
        /// The page size elNr and the page number pageNr pass straight to the web repository.
        /// </summary>
        public async Task<RequestResultBreadcrumbs> GetAllBreadcrumSnapshotsAsync(Guid assetId, DateTime startDate, DateTime endDate, int elNr, int pageNr)
        {
            var snapshots = await _breadcrumbTrailWebRepo.GetAllBreadcrumSnapshotsAsync(assetId, startDate, endDate, elNr, pageNr);
            return await ComputeBreadcrumbtrailAsync(snapshots);
        }

        public async Task<ImageSource> GetImageWithNameAsync(String imageName)
        {
            return await _imageCacheService.GetImageSource(imageName, "BreadcrumbMapIcons");
        }

        /// <summary>
        /// A null reply gives null. Otherwise icons are saved one at a time in list order before
        /// the same result object is returned.
        /// </summary>
        private async Task<RequestResultBreadcrumbs> ComputeBreadcrumbtrailAsync(RequestResultBreadcrumbs snapshots)
        {
            if (snapshots == null)
                return null;

            foreach (var item in snapshots.Data)
            {
                await _imageCacheService.SaveImage(item.StatusImageName, item.StatusImageData, "BreadcrumbMapIcons");
            }
            return snapshots;
        }
    }
}
