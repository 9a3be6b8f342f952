/*
 * Fetches a redirect page description from the SellaNia API for a given page kind and express
 * flag, returning the deserialized result or null.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Repositories;
using SellaNia.Services.Navigation;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    public class RedirectPageWebRepoImpl : BaseWebRepository, IRedirectPageWebRepo
    {
        public RedirectPageWebRepoImpl(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            :base(httpClientProvider, uiAlertService, connectivity)
        {
        }

        public async Task<RedirectResult> GetRedirectPageAsync(ZentaTro.SellaNia.API.Contracts.Enums.RedirectPageEnum redirectEnum, bool IsFCExpress)
        {
            try
            {
                // Returns null without sending a request when the client check or the connectivity
                // check fails.
                if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return null;

                var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                var response = await sellaNiaApi.GetRedirectPageAsync(redirectEnum, IsFCExpress);
                if (!response.IsSuccessStatusCode) return null;
                // The body is read as a string and parsed with Newtonsoft.Json; any exception from
                // the checks, the call, reading or parsing lands in the empty catch and ends at
                // the null below.
                return JsonConvert.DeserializeObject<RedirectResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception) 
            {
            }

            return null;
        }
    }
}
