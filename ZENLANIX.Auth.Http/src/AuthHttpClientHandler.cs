/*
 * An HttpClientHandler that adds the application tokens to outgoing requests, first renewing an
 * expired application token through the auth API. A refreshed model replaces the stored
 * ApplicationModel and is passed to the optional callback. A missing model or token, or a 401 from
 * the refresh, makes the callback receive null. When the refresh returns 401, a local Unauthorized
 * response is returned and the request is not sent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZENLANIX.Auth.Api.Client;
using Refit;

namespace ZENLANIX.Auth.Http
{
    public class AuthHttpClientHandler : HttpClientHandler
    {
        private readonly Action<ZentaTro.Services.Authentication.Models.ApplicationModel> RefreshAction;

        public AuthHttpClientHandler(string authApiBaseUri, ZentaTro.Services.Authentication.Models.ApplicationModel appModel, Action<ZentaTro.Services.Authentication.Models.ApplicationModel> appModelRefresh = null)
        {
            AuthApiBaseUri = authApiBaseUri;
            ApplicationModel = appModel;
            RefreshAction = appModelRefresh;
        }

        public string AuthApiBaseUri { get; }

        public ZentaTro.Services.Authentication.Models.ApplicationModel ApplicationModel { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A missing model or token only passes null to the callback; the request is still
            // sent, and without token headers if the model is null.
            if (ApplicationModel == null || ApplicationModel.ApplicationToken == null)
            {
                RefreshAction?.Invoke(null);
            }
            else if (AppTokenHelper.IsTokenExpired(ApplicationModel.ApplicationToken))
            {
                try
                {
                    // The refresh result replaces the whole model. If the call throws, the old
                    // model stays, so a non-401 failure still sends the expired tokens.
                    ApplicationModel = await RestService.For<IApplicationTokenApi>(AuthApiBaseUri).GetRefreshedApplicationToken(new RefreshTokenArgs(ApplicationModel.RefreshToken));
                    RefreshAction?.Invoke(ApplicationModel);
                }
                catch (Exception ex)
                {
                    HandleException(ex);

                    if (ex is ApiException && ((ApiException)ex).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // The request is never sent; the reason phrase carries the refresh error
                        // message, and the answer its request, as callers' clients expect.
                        return new HttpResponseMessage(HttpStatusCode.Unauthorized) { ReasonPhrase = ex.Message, RequestMessage = request };
                    }
                }
            }

            if (ApplicationModel != null)
            {
                request.Headers.Add("AppToken", ApplicationModel.ApplicationToken);
                request.Headers.Add("GlobalToken", ApplicationModel.GlobalToken);
            }

            return await base.SendAsync(request, cancellationToken);
        }

        /// <summary>
        /// Only a 401 clears the callback's model; other exceptions are swallowed by the caller's
        /// catch and the request goes ahead.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (ex is ApiException && ((ApiException)ex).StatusCode == HttpStatusCode.Unauthorized)
            {
                RefreshAction?.Invoke(null);
            }
        }
    }
}
