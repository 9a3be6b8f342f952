/*
 * Fetches version settings from the given base address through a Refit client with a 30-second
 * timeout and returns the raw response; any exception from the request, including a timeout,
 * becomes a bare 500 response instead.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ZENLANIX.Auth.Repositories.Impl
{
    public class UpdateSupportWebService
    {
        public async Task<HttpResponseMessage> GetCCMVersionAsync(string baseAddress)
        {
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(baseAddress),
                Timeout = TimeSpan.FromSeconds(30)
            };
            try
            {
                return await RestService.For<ICCUpdateApi>(httpClient).GetCCMAppVersionsAsync();
            }
            catch (Exception)
            {
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
           
        }
    }

    internal interface ICCUpdateApi
    {
        [Get("/settings/version")]
        Task<HttpResponseMessage> GetCCMAppVersionsAsync();
    }
}
