/*
 * Calls the remote API for user details, map settings, branch options and branch location, using
 * the HTTP client and Refit settings inherited from BaseWebRepository. Each method first checks
 * that the client exists and that there is internet, and returns null or does nothing otherwise.
 * Reads build a Refit ISellaNiaApi proxy per call, turn non-success responses into null and
 * deserialise successful bodies with Newtonsoft.Json. Only GetUserDetail and SetMapSettingsAsync
 * catch exceptions; the other reads let them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SellaNia.Settings;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;
using SellaNia.Services.Navigation;
using SellaNia.Models;

namespace SellaNia.Repositories.Impl
{
    public class UserWebRepoImpl : BaseWebRepository, IUserWebRepo
    {
        public UserWebRepoImpl(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService,
            INetwork connectivity) : base(
            httpClientProvider, uiAlertService, connectivity)
        {
        }

        /// <summary>
        /// Any exception becomes a null result, so null covers offline, missing client and failed
        /// requests alike.
        /// </summary>
        public async Task<UserDetailDto> GetUserDetail(Guid userId)
        {
            try
            {
                if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
                {
                    return null;
                }

                var api = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);

                return await api.GetUserDetailAsync(userId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<MapSettingsResultDto> GetMapSettingsAsync(Guid userId)
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            var api = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);

            // The raw response is returned so its status can be checked before the body is parsed.
            var res = await api.GetMapSettings(userId);

            if (!res.IsSuccessStatusCode)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<MapSettingsResultDto>(await res.Content.ReadAsStringAsync());
        }

        public async Task SetMapSettingsAsync(IEnumerable<UserSettingDto> mapSettings)
        {
            try
            {
                if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
                {
                    return;
                }

                string data = JsonConvert.SerializeObject(mapSettings);
                StringContent httpContent = new StringContent(data, Encoding.UTF8, "application/json");
                // The JSON is posted directly on the client rather than through the Refit proxy,
                // and the response status is not checked.
                await SellaNiaApiHttpClient.PostAsync(SellaNiaApiHttpClient.BaseAddress + "/user/mapsettings/update",
                    httpContent);
            }
            catch (Exception ex)
            {
                // Failures are logged with notes on which part of the client was missing instead
                // of being rethrown.
                var logData = new Dictionary<string, string>();
                logData.Add("Method", "SetMapSettingsAsync");
                if (SellaNiaApiHttpClient == null)
                {
                    logData.Add("Http", "SellaNiaApiHttpClient NULL");
                }

                if (SellaNiaApiHttpClient.BaseAddress == null)
                {
                    logData.Add("Uri", "BaseAddress NULL");
                }

                ex.LogException(logData);
            }
        }

        public async Task<BranchOptionsDto> GetBranchOptionsAsync()
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            var api = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);

            var res = await api.GetBranchOptions();

            if (!res.IsSuccessStatusCode)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<BranchOptionsDto>(await res.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Returns null when offline, without a client, or on a non-success status; exceptions from
        /// the request propagate.
        /// </summary>
        public async Task<GeoLocation> GetBranchLocation()
        {
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet())
            {
                return null;
            }

            var api = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);

            var res = await api.GetBranchLocation();

            if (!res.IsSuccessStatusCode)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<GeoLocation>(await res.Content.ReadAsStringAsync());
        }
    }
}
