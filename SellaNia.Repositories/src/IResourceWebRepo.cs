/*
 * Extends IBaseWebRepository with asynchronous resource contact calls: lookup by Guid, a filtered
 * list wrapped in RequestResultList, writing contact info, and a user and resource limit check.
 */
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IResourceWebRepo : IBaseWebRepository
    {
        Task<ResourceContactInfo> GetResourceContactInfo(Guid resourceId);
        /// <summary>
        /// The empty default lets callers omit the filter.
        /// </summary>
        Task<RequestResultList<ResourceContactInfo>> GetResourcesAsync(string byFilterText = "");
        Task<ResourceContactInfo> SetResourceContactInfo(ResourceContactInfo resource);
        Task<LimitResult> DidExceedUsersAndResourcesLimitAsync();
    }
}
