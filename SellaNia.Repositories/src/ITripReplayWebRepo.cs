/*
 * Declares asynchronous trip calls: listing an asset's trips between two DateTime bounds, fetching
 * one trip's details by Guid, and changing a trip's type. The type change returns the raw HTTP
 * response for the caller to inspect.
 */
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface ITripReplayWebRepo
    {
        Task<AssetTripDetails> GetTripDetailByTripId(Guid tripId);
        Task<List<AssetTrip>> GetTrips(Guid assetId, DateTime startDate, DateTime endDate);
        Task<HttpResponseMessage> ChangeTripTypeAsync(AssetTripTypeChange change);
    }
}
