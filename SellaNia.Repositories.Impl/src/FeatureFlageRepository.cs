using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SellaNia.Services.Navigation;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Reads a feature flag of the user's tenant from the fleet API.
    /// </summary>
    public class FeatureFlageRepository : BaseWebRepository, IFeatureFlageRepository
    {
        public FeatureFlageRepository(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            : base(httpClientProvider, uiAlertService, connectivity)
        {
        }

        /// <summary>
        /// A flag that cannot be read (no client, no internet, a failed call) counts as off.
        /// </summary>
        public async Task<bool> GetFeatureFlagByTenantAndKey(Guid tenantId, string key)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
                return false;

            try
            {
                return await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).GetFeatureFlagByTenantAndKey(tenantId, key);
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>() { { "Method", "GetFeatureFlagByTenantAndKey" } });
                return false;
            }
        }
    }
}
