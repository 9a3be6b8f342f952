/*
 * Declares asynchronous breadcrumb access: a paged fetch of one asset's snapshots between a start
 * and an end date, wrapped in RequestResultList, plus image lookup by name.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using Xamarin.Forms;

namespace SellaNia.Services.Impl
{
    public interface IBreadcrumbTrailService
    {
        Task<RequestResultList<BreadcrumbSnapshotDto>> GetAllBreadcrumSnapshotsAsync(Guid assetId, DateTime startDate, DateTime endDate, int elNr, int pageNr);
        Task<ImageSource> GetImageWithNameAsync(string imageName);
    }
}
