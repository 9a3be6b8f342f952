/*
 * Fetches the initial synchronization state for a user from the SellaNia API, returning null when
 * the client or connection check fails, the status is unsuccessful, or any exception is thrown.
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
    public class SyncWebRepoImpl : BaseWebRepository, ISyncWebRepo
    {
        public SyncWebRepoImpl(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            :base(httpClientProvider, uiAlertService, connectivity)
        {
            
        }

        public async Task<InitialStateDto> GetInitialSyncStateAsync(Guid userId)
        {
            try
            {
                // Checked inside the try, so an exception from the checks also ends in null.
                if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return null;

                var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                var response = await sellaNiaApi.GetInitialSyncStateAsync(userId);
                if (!response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    return null;
                }
                
                // A successful body is parsed with Newtonsoft.Json into InitialStateDto; a body
                // holding the JSON literal null also yields null.
                return JsonConvert.DeserializeObject<InitialStateDto>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception) 
            {
                return null; 
            }
        }
    }
}
