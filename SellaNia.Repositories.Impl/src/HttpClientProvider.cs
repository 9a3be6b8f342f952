/*
 * Builds three HttpClient instances for the app's APIs and rebuilds them when sign-in, token
 * refresh or the relevant settings change. The two authenticated clients send requests through an
 * AuthHttpClientHandler wrapped in an AppCenterLoggingHandler, while the open client has no
 * handler. Each setter reads the current settings and replaces its property. If a base URL or an
 * input the auth handler needs is missing, the setter returns early and keeps the previous client.
 * The auth handler calls back into RefreshToken, which either stores a new application model or
 * starts a refresh and rebuilds the authenticated clients.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using ReactiveUI;
using SellaNia.Identity;
using SellaNia.Settings;
using Refit;
using System.Reactive.Linq;
using ZENLANIX.Auth.Http;
using SellaNia.Services;
using SellaNia.Services.AppCenter;
using ZentaTro.Services.Authentication.Models;
using SellaNia.Data.Providers;

namespace SellaNia.Repositories.Impl
{
    public class HttpClientProvider : IOnlineSession
    {
        protected IUser User { get; set; }
        protected IAppSettings _appSettings { get; set; }
        protected IUserSettings _userSettings { get; set; }
        /// <summary>
        /// Each rebuild assigns a new instance, so a reference taken earlier keeps pointing at the
        /// old client.
        /// </summary>
        public HttpClient SellaNiaApiHttpClient { get; private set; }
        public HttpClient OpenSellaNiaApiHttpClient { get; private set; }
        public HttpClient MapHttpClient { get; private set; }

        private readonly ISyncAuthService _synAuthService;
        private readonly IAppCenter _appCenter;

        public HttpClientProvider(IUser user, IAppSettings appSettings, IUserSettings userSettings, ISyncAuthService synAuthService, IAppCenter appCenter)
        {
            User = user;
            _appSettings = appSettings;
            _userSettings = userSettings;
            _synAuthService = synAuthService;
            _appCenter = appCenter;
            // Only the authenticated clients are built here; the open client comes from sign-in or
            // from the ApiBaseUrl and Environment subscriptions below.
            if (User.IsAuthenticated)
            {
                SetSellaNiaApiHttpClient();
                SetMapApiHttpClient();
            }
            User.SignedIn += (sender1, e1) =>
            {
                SetSellaNiaApiHttpClient();
                SetOpenSellaNiaApiHttpClient();
                SetMapApiHttpClient();
            };
            User.TokenRefreshed += (sender, e) =>
            {
                SetSellaNiaApiHttpClient();
                SetMapApiHttpClient();
            };
            // WhenAnyValue also emits the current value when subscribed, so a non-null setting
            // builds clients during construction too; null values are filtered out and leave
            // existing clients in place.
            _appSettings.WhenAnyValue(x => x.ApiBaseUrl).Where(x => x != null).Subscribe(x =>
                 {
                     SetSellaNiaApiHttpClient();
                     SetOpenSellaNiaApiHttpClient();
                 });
            _appSettings.WhenAnyValue(x => x.MapApiBaseUrl).Where(x => x != null).Subscribe(x =>
            {
                SetMapApiHttpClient();
            });
            _appSettings.WhenAnyValue(x => x.Environment).Where(x => x != null).Subscribe(x =>
                 {
                     SetSellaNiaApiHttpClient();
                     SetOpenSellaNiaApiHttpClient();
                     SetMapApiHttpClient();
                 });
        }

        private void SetSellaNiaApiHttpClient()
        {
            var apiBaseUrl = _appSettings.GetSellaNiaApiBaseUrl();
            var handler = GetAuthHandler();
            // Without a base URL, or without an auth handler because the auth URL or AppModel is
            // null, the current client is left untouched rather than cleared.
            if (string.IsNullOrEmpty(apiBaseUrl) || handler == null)
                return;
            DisposeHttpClientIfNotNull(SellaNiaApiHttpClient);
            // The logging handler wraps the auth handler, and each rebuild creates a fresh handler
            // pair.
            SellaNiaApiHttpClient = new FCHttpClient(new AppCenterLoggingHandler(handler, _appCenter))
            {
                BaseAddress = new Uri(apiBaseUrl)
            };
        }

        private void SetOpenSellaNiaApiHttpClient()
        {
            var apiBaseUrl = _appSettings.GetSellaNiaApiBaseUrl();
            if (string.IsNullOrEmpty(apiBaseUrl))
                return;
            DisposeHttpClientIfNotNull(OpenSellaNiaApiHttpClient);
            OpenSellaNiaApiHttpClient = new FCHttpClient
            {
                BaseAddress = new Uri(apiBaseUrl)
            };
        }

        private void SetMapApiHttpClient()
        {
            var mapApiBaseUrl = _appSettings.MapApiBaseUrl;
            var handler = GetAuthHandler();
            if (string.IsNullOrEmpty(mapApiBaseUrl) || handler == null)
                return;
            DisposeHttpClientIfNotNull(MapHttpClient);
            MapHttpClient = new FCHttpClient(new AppCenterLoggingHandler(handler, _appCenter))
            {
                BaseAddress = new Uri(mapApiBaseUrl)
            };
        }

        /// <summary>
        /// Does not call Dispose: it only sets Connection: close on the old client's default
        /// headers, so requests still sent through an old reference ask the server to close the
        /// connection.
        /// </summary>
        void DisposeHttpClientIfNotNull(HttpClient httpClient) {
            if (httpClient != null)
            { 
                httpClient.DefaultRequestHeaders.ConnectionClose = true;
            }
        }

        AuthHttpClientHandler GetAuthHandler() {
            if (_appSettings.AuthenticationApiBaseUrl == null || _userSettings.AppModel == null)
                return null;
            return new AuthHttpClientHandler(_appSettings.AuthenticationApiBaseUrl, _userSettings.AppModel, RefreshToken);
            }

        private void RefreshToken(ApplicationModel newModel) {
            // A null model starts CheckAndRefreshAuthDataAsync without awaiting it, then rebuilds
            // the authenticated clients at once from whatever AppModel is current, without waiting
            // for that refresh to finish.
            if(newModel == null) {
                _ = _synAuthService.CheckAndRefreshAuthDataAsync(false);
                SetSellaNiaApiHttpClient();
                SetMapApiHttpClient();
                return;
            }
            // A non-null model only replaces the stored AppModel; no client is rebuilt here.
            _userSettings.AppModel = newModel;
        }        
    }
}
