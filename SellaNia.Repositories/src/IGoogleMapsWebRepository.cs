/*
 * Declares an asynchronous address search that returns matching locations, with the caller's
 * current latitude and longitude as optional nullable inputs.
 */
using ZentaTro.SellaNia.API.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IGoogleMapsWebRepository
    {
        Task<List<Location>> SearchAddress(string address, double? currentLat, double? currentLng);
    }
}
