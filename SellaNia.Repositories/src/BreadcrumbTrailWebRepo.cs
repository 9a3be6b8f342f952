/*
 * Fetches one page of breadcrumb snapshots for an asset over a date range through the base class's
 * SellaNiaApi, deserializes the body as a Page and wraps its items and total count in a
 * RequestResultList. A bad status or a parse error gives null, but exceptions thrown by the API
 * call itself are not caught.
 */
using System.Diagnostics;
using SellaNia.Utils;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using System.Net;
using SellaNia.Data.Providers;
using SellaNia.Utils.HttpClientCommon;
using SellaNia.Utils.LoggerBase;

namespace SellaNia.Repositories;

public interface IBreadcrumbTrailWebRepo : IBaseWebRepository
{
    Task<RequestResultList<BreadcrumbSnapshotDto>> GetAllBreadcrumSnapshotsAsync(Guid assetId, DateTime startDate, DateTime endDate, int elNr, int pageNr);
}

public class BreadcrumbTrailWebRepo : BaseWebRepository, IBreadcrumbTrailWebRepo
{
    public BreadcrumbTrailWebRepo(ISellaNiaApi sellaNiaApi, IAppLoggerProxy loggerProxy, IOnlineSession onlineSession) : base(sellaNiaApi, loggerProxy, onlineSession)
    {
    }

    /// <summary>
    /// Dates are sent in round-trip "O" format, for example 2024-01-02T03:04:05.0000000Z for a UTC
    /// value. Null on a non-OK status or a parse failure.
    /// </summary>
    public async Task<RequestResultList<BreadcrumbSnapshotDto>> GetAllBreadcrumSnapshotsAsync(Guid assetId, DateTime startDate, DateTime endDate, int elNr, int pageNr)
    {
        var breadcrumbResponse = await SellaNiaApi.GetAllBreadcrumbSnapshotsAsync(assetId, startDate.ToString("O"), endDate.ToString("O"), elNr, pageNr);

        if (breadcrumbResponse == null || breadcrumbResponse.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        try
        {
            var serializationStopWatch = Stopwatch.StartNew();

            var page = await JsonSerializerUtility.DeserializeObject<Page<BreadcrumbSnapshotDto>>
                (await breadcrumbResponse.Content.ReadAsStringAsync());

            // Reading the item count means a page with null items throws here, which the catch
            // turns into null.
            LoggerProxy.QuickProfiler(serializationStopWatch, $"Deserialized {page.items.Count} BreadcrumbSnapshotDto items.");

            // EleCount carries the server's total across all pages, while Data holds only this
            // page's items.
            return new RequestResultList<BreadcrumbSnapshotDto>
            {
                EleCount = page.totalCount,
                Data = page.items
            };
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        return null;
    }
}
