/*
 * Declares a Refit HTTP client for a map service, which Refit implements from the route
 * attributes. It returns polygon map items for a client and user as typed results, and returns
 * image fetches as raw responses whose content the caller reads.
 */
using ZentaTro.SellaNia.API.Contracts;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IMapServiceApi
    {
        [Get("/getPolygonItems?clientId={clientId}&userId={userId}")]
        Task<List<PolygonMapItemResult>> GetPolygonItems(string clientId, string userId);


        /// <summary>
        /// The whole path after the slash comes from imageInfo.
        /// </summary>
        [Get("/{imageInfo}")]
        Task<HttpResponseMessage> Images(string imageInfo);

        [Get("/Image50?icon={imagename}")]
        Task<HttpResponseMessage> Image50(string imagename);
    }
}
