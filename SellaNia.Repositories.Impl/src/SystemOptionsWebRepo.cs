/*
 * Fetches the system options from the SellaNia API and exposes the patch map flag derived from
 * them.
 */
using System.Threading.Tasks;
using SellaNia.Repositories;
using SellaNia.Services.Navigation;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    public class SystemOptionsWebRepo: BaseWebRepository, ISystemOptionsWebRepo
    {
        public SystemOptionsWebRepo(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            : base(httpClientProvider, uiAlertService, connectivity)
        {            
        }

        public async Task<bool> GetPatchMapFlag()
        {
            var systemOptions = await GetSystemOptionsAsync();
            // A missing client, no connection or a failed status all give null options, which
            // reads as false here.
            return systemOptions != null ? systemOptions.ShowPatchMaps : false;
        }

        public async Task<SystemOptions> GetSystemOptionsAsync()
        {
            // No exception handling here, so errors from the call or the parsing reach the caller,
            // including through GetPatchMapFlag.
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return null;

            var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
            var response = await sellaNiaApi.GetSystemOptions();
            if (!response.IsSuccessStatusCode) return null;
            return JsonConvert.DeserializeObject<SystemOptions>(await response.Content.ReadAsStringAsync());
        }
    }
}
