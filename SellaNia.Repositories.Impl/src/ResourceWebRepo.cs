/*
 * Reads and updates resource contact information through the SellaNia API, mapping the API's
 * ResourceContactInfoResult into ResourceContactInfo objects. Each public method builds a Refit
 * client over the SellaNia HTTP client held by the base class. When that client is missing or the
 * call fails, the methods return an empty object, an empty list result or null. List queries and
 * updates share ToResourceContractInfo for the mapping, while GetResourceContactInfo maps inline
 * and leaves out the work status.
 */
using SellaNia.Repositories;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.Utils.RequestsCommon;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SellaNia.Repositories.Impl
{
    public class ResourceWebRepo : BaseWebRepository, IResourceWebRepo
    {
        /// <summary>
        /// Read only by the limit check, to decide whether the express limit applies.
        /// </summary>
        private readonly IAppSettings _appSettings;

        public ResourceWebRepo(IAppSettings appSettings, HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            :base(httpClientProvider, uiAlertService, connectivity)
        {
            _appSettings = appSettings;
        }

        public async Task<ResourceContactInfo> GetResourceContactInfo(Guid resourceId)
        {
            // Starts as an empty object so that a missing client, a null reply or any exception
            // still yields a non-null result.
            var resource = new ResourceContactInfo();

            try
            {
                if (SellaNiaApiHttpClient != null)
                {
                    var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                    ResourceContactInfoResult resourceByIdResult = await sellaNiaApi.GetContactInfo(resourceId.ToString());

                    if (resourceByIdResult != null)
                    {
                        // Mapped here rather than through ToResourceContractInfo, so
                        // ResourceWorkStatus keeps its default value.
                        resource = new ResourceContactInfo
                        {
                            ResourceID = resourceByIdResult.ResourceId,
                            Description = resourceByIdResult.Description,
                            EmailAddress = resourceByIdResult.PersonalInformation?.Email,
                            PhoneNumber = resourceByIdResult.PersonalInformation?.Phone,
                            Picture = resourceByIdResult.PersonalInformation?.Picture
                        };
                    }
                }
                return resource;
            }
            catch (Exception ex)
            {
                return resource;
            }
        }

        /// <summary>
        /// Returns a result whose Data stays unset when there is no client, no connection, a failed
        /// status, or a null or empty list.
        /// </summary>
        public async Task<RequestResultList<ResourceContactInfo>> GetResourcesAsync(string byFilterText = "")
        {
            var result = new RequestResultList<ResourceContactInfo>();

            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return result;

            try {
                var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                HttpResponseMessage response = await sellaNiaApi.GetResourcesAsync(byFilterText);

                if (!response.IsSuccessStatusCode) return result;

                var content = await response.Content.ReadAsStringAsync();
                var resources = JsonConvert.DeserializeObject<List<ResourceContactInfoResult>>(content);

                if (resources == null || resources.Count() == 0) return result;
                // Each list entry is mapped one to one, so a null entry in the JSON array becomes
                // a null item in Data.
                result.Data = resources.Select(r => ToResourceContractInfo(r)).ToList();

                return result;
            }
            catch (Exception e)
            {
                // Marks timeouts and cancellations so callers can tell them apart from an empty
                // result; Refit hands them on inside its request exception.
                if (e is System.Threading.Tasks.TaskCanceledException || e.InnerException is System.Threading.Tasks.TaskCanceledException)
                {
                    result.IsCanceled = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null for a missing client or a failed status, and a default LimitResult without
        /// calling the API when express mode is off.
        /// </summary>
        public async Task<LimitResult> DidExceedUsersAndResourcesLimitAsync()
        {
            if (SellaNiaApiHttpClient == null)
                return null;

            // skip check if we are not using FC express
            if (!_appSettings.IsFcExpress) {
                return new LimitResult();
            }

            var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
            var response = await sellaNiaApi.DidExceedUsersAndResourcesLimitAsync();

            if (!response.IsSuccessStatusCode)
                return null;
            
            return JsonConvert.DeserializeObject<LimitResult>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Sends the edited resource and returns the server's copy mapped back, or null for a
        /// missing client or a failed status.
        /// </summary>
        public async Task<ResourceContactInfo> SetResourceContactInfo(ResourceContactInfo resource)
        {
            if (SellaNiaApiHttpClient == null)
                return null;

            var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
            var response = await sellaNiaApi.SetContactInfo(resource);

            return await GetResultFromResponseAsync(response);
        }

        private async Task<ResourceContactInfo> GetResultFromResponseAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The error handling is started on a separate task and not awaited, so null is
                // returned without waiting for it.
                Task.Run(() => HandleResponseErrorAsync(response));
                return null;
            }

            var resource = JsonConvert.DeserializeObject<ResourceContactInfoResult>(await response.Content.ReadAsStringAsync());

            return ToResourceContractInfo(resource);
        }

        /// <summary>
        /// Returns null for a null input; otherwise copies the identifying and personal fields,
        /// with the personal ones null when PersonalInformation is null, and reads WorkStatus from
        /// WorkInformation.
        /// </summary>
        private ResourceContactInfo ToResourceContractInfo(ResourceContactInfoResult result)
        {
            if (result == null)
            {
                return null;
            }

            return new ResourceContactInfo
            {
                ResourceID = result.ResourceId,
                Description = result.Description,
                EmailAddress = result.PersonalInformation?.Email,
                PhoneNumber = result.PersonalInformation?.Phone,
                Picture = result.PersonalInformation?.Picture,
                ResourceWorkStatus = result.WorkInformation.WorkStatus
            };
        }
    }
}
