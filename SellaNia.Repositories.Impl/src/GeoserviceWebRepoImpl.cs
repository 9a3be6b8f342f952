using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SellaNia.Services.Navigation;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Asks the geoservice whether a postal address exists. The sign-up form asks it before any
    /// user is signed in, so the call goes through the open client.
    /// </summary>
    public class GeoserviceWebRepoImpl : BaseWebRepository, IGeoserviceWebRepoImpl
    {
        public GeoserviceWebRepoImpl(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            : base(httpClientProvider, uiAlertService, connectivity)
        {
        }

        /// <summary>
        /// False when there is no client, no internet or the call fails, so an unchecked address
        /// does not pass.
        /// </summary>
        public async Task<bool> IsAddressValid(FCAddress address)
        {
            if (!ExistHttpClient(OpenSellaNiaApiHttpClient) || !HasInternet())
                return false;

            try
            {
                return await RestService.For<ISellaNiaApi>(OpenSellaNiaApiHttpClient, RefitSettings).CheckIfAddressValid(address);
            }
            catch (Exception e)
            {
                e.LogException(new Dictionary<string, string>() { { "Method", "IsAddressValid" } });
                return false;
            }
        }
    }
}
