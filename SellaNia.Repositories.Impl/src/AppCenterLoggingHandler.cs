/*
 * Wraps an inner HTTP handler so that request failures are reported to the app-center service with
 * the HTTP method and the time left on the request's app token. Each request goes through
 * SendAsync, which forwards it, checks the response, and reads the token expiry from the request
 * headers. Failed POST requests to paths containing "report" are logged without being thrown.
 * Exceptions from the inner handler are logged with the request URI and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SellaNia.Services.AppCenter;

namespace SellaNia.Repositories.Impl
{
    public class AppCenterLoggingHandler : DelegatingHandler
    {
        private readonly IAppCenter _appCenter;

        public AppCenterLoggingHandler(HttpMessageHandler innerHandler, IAppCenter appCenter) : base(innerHandler)
        {
            _appCenter = appCenter;
        }

        /// <summary>
        /// Reads the first dot-separated segment of the first AppToken header as Unix seconds and
        /// formats the time from now until then as minutes and seconds, so a value 90 seconds ahead
        /// gives "01:30". The format shows only the minutes component, so hours are dropped. A
        /// missing header, a non-numeric segment or any other failure leaves "NO TOKEN".
        /// </summary>
        private string GetTokenExpiry(HttpRequestMessage request)
        {
            var expiry = "NO TOKEN";

            try
            {
                var start = Int32.Parse(request.Headers.GetValues("AppToken").First().Split('.')[0]);
                var timeSpan = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(start) - DateTime.UtcNow;

                expiry = timeSpan.ToString(@"mm\:ss");
            }
            catch (Exception) { }

            return expiry;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                var response = await base.SendAsync(request, cancellationToken);
                var tokenExpiry = GetTokenExpiry(request);

                // Only unsuccessful POSTs whose path contains "report" are logged; other failed
                // responses go back to the caller unlogged.
                if (!response.IsSuccessStatusCode &&
                    request.RequestUri.LocalPath.Contains("report") &&
                    request.Method == HttpMethod.Post)
                {
                    var properties = new Dictionary<string, string>
                    {
                        { "HttpMethod", request?.Method?.ToString() ?? "Unknown" },
                        { "TokenExpiry", tokenExpiry }
                    };

                    _appCenter.LogException(new Exception($"Error calling Uri: {request.RequestUri.AbsoluteUri}, [{request.RequestUri}], StatusCode: {response.StatusCode}"), properties);
                }

                return response;
            }
            catch(Exception exception)
            {
                var tokenExpiry = GetTokenExpiry(request);
                var properties2 = new Dictionary<string, string>
                {
                    { "RequestUri", request?.RequestUri?.AbsoluteUri ?? "Unknown" },
                    { "HttpMethod", request?.Method?.ToString() ?? "Unknown" },
                    { "ExpiryToken", tokenExpiry }
                };
                _appCenter.LogException(exception, properties2);

                // Rethrows after logging, so callers still see the original exception.
                throw;
            }
        }
    }
}
