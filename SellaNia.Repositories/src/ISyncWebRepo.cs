/*
 * Declares an asynchronous fetch of one user's initial sync state as an InitialStateDto.
 */
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface ISyncWebRepo
    {
        Task<InitialStateDto> GetInitialSyncStateAsync(Guid userId);
    }
}
