/*
 * Declares an asynchronous yes-or-no lookup of a feature flag by tenant Guid and flag key.
 */
using System;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IFeatureFlageRepository
    {
        Task<bool> GetFeatureFlagByTenantAndKey(Guid tenantId, string key);
    }
}
