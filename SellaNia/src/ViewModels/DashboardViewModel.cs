/*
 * Loads a web dashboard by building a one-off URL that carries the signed-in user's data in a
 * query token. On activation it first shows the last saved dashboard URL, then checks
 * connectivity, fetches redirect data if none is cached, refreshes auth data and rebuilds the URL.
 * The new URL is pushed to the bound DashboardWebSource on the main thread and saved as
 * DashboardLastUrl for the next activation. Any failure along the way shows an alert and makes
 * TrackingMapViewModel the root page. Navigation gestures are enabled on activation and disabled
 * on deactivation.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ZentaTro.Security.Token.Models;
using ZentaTro.Services.Authentication.Models;
using AuthenticationModel = ZentaTro.Services.Authentication.Models.AuthenticationModel;
using SellaNia.Repositories;
using SellaNia.Settings;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using SellaNia.Services;
using SellaNia.Utils;
using SellaNia.Utils.Constants;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class DashboardViewModel : CoreViewModel, IMenuItemViewModel
    {
        private readonly ICoreServices _coreServices;
        private readonly IUserSettings _userSettings;
        private readonly IRedirectPageWebRepo _redirectWebRep;
        private readonly INetwork _network;
        private readonly IAppSettings _appSettings;
        private readonly ISyncAuthService _syncAuthService;
        private IDisposable _sub { get; set; }

        /// <summary>
        /// Redirect data consumed by RedirectAsync; while null, GetOrRedirect fetches it through
        /// GetRedirectData first.
        /// </summary>
        private RedirectResult _RedirectResult;

        [ReactiveAttribute]
        public string DashboardWebSource { get; set; }

        [ReactiveAttribute]
        public string DashboardUserAgent { get; set; }
        
        public DashboardViewModel(ICoreServices coreServices,
            IUserSettings userSettings,
            IAppSettings appSettings,
            IRedirectPageWebRepo redirectWebRep,
            INetwork network,
            ISyncAuthService syncAuthService)
            : base(coreServices)
        {
            _coreServices = coreServices;
            _userSettings = userSettings;
            _appSettings = appSettings;
            _network = network;
            _redirectWebRep = redirectWebRep;
            _syncAuthService = syncAuthService;
        }

        public override void OnActivated()
        {
            base.OnActivated();

            EnableGestures();

            // The saved URL is shown at once so the view has content while a fresh URL is built in
            // the background.
            DashboardWebSource = _appSettings.DashboardLastUrl;
            // Seeds from the shared cache, so only the first activation that finds it empty makes
            // the network request.
            _RedirectResult = AppSettings.RedirectResult;
            GetOrRedirect();
        }

        public override void OnDeactivated()
        {
            DisableGestures();
            base.OnDeactivated();
        }
        
        public void SetupCustomUrl(RedirectResult redirectResult)
        {
            var cultureCode = CultureInfo.CurrentCulture.Name;

            // Serializes the redirect target, the current culture name, the user's id, refresh
            // token and email, and two application identifiers into one JSON object.
            var final = JsonConvert.SerializeObject(new
            {
                url = redirectResult.WebRedirectUrl,
                culture = new
                {
                    cultureInfo = cultureCode
                },
                user = new
                {
                    id = _userSettings.AuthData.UserId,
                    refreshToken = _userSettings.AppModel.RefreshToken,
                    email = _userSettings.Email
                },
                clientApp = new
                {
                    clientId = _userSettings.AppModel.ApplicationId,
                    application = _userSettings.AppModel.ClientId
                }
            });

            // The JSON is UTF-8 encoded and then Base64-encoded; for example, the text {} becomes
            // e30=.
            var tokenEncoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(final));
            var customUrl = redirectResult.BaseUrl + "?token=" + tokenEncoded;

            // The bound property is set on the main thread because this method is reached from a
            // Task.Run worker.
            Device.BeginInvokeOnMainThread(() => DashboardWebSource = customUrl);

            _appSettings.DashboardLastUrl = customUrl;
        }

        private void GetOrRedirect()
        {
            // When offline, no request is made; the error path runs instead.
            if (!HasInternet())
            {
                ShowRedirectError();
                return;
            }

            if (_RedirectResult == null)
            {
                // Fetching runs on a worker thread, and RedirectAsync follows only if the fetch
                // returns data.
                Task.Run(() => GetRedirectData());
                return;
            }

            Task.Run(() => RedirectAsync());
        }

        private async Task GetRedirectData()
        {
            var redirectResult = await _redirectWebRep.GetRedirectPageAsync(RedirectPageEnum.TrackAssets, AppSettings.IsFcExpress);

            if (redirectResult != null)
            {
                // Stored in both the field and the shared setting so later activations find it in
                // OnActivated and skip the fetch.
                AppSettings.RedirectResult = _RedirectResult = redirectResult;
                await RedirectAsync();
            }
            else
            {
                ShowRedirectError();
            }
        }

        public void ShowRedirectError()
        {
            // The alert is awaited, so the root change and the failure notice happen only after
            // the user dismisses it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _coreServices.UIAlertService.ShowRedirectErrorAlertAsync();

                _coreServices.ViewModelNavigator.SetRoot<TrackingMapViewModel>(null, true);
                _coreServices.CommonStateService.OnDidDashboardLoadFails(Strings.Tracking);
            });
        }

        private async Task RedirectAsync()
        {
            // Sets the user agent for the web view before the new source URL is assigned.
            Device.BeginInvokeOnMainThread(() => DashboardUserAgent = AppConstants.WebViewUserAgent);

            // SetupCustomUrl reads fields from both objects, so a null in either one is routed to
            // the error path.
            if (_userSettings.AuthData == null || _userSettings.AppModel == null)
            {
                ShowRedirectError();
                return;
            }

            // Runs before SetupCustomUrl, so the embedded refresh token reflects any refresh this
            // call makes.
            await _syncAuthService.CheckAndRefreshAuthDataAsync(false);

            SetupCustomUrl(_RedirectResult);
        }

        private bool HasInternet()
        {
            return _network.IsConnected();
        }

        public void EnableGestures()
        {
            _coreServices.ViewModelNavigator.EnableGestures(true);
        }

        public void DisableGestures()
        {
            _coreServices.ViewModelNavigator.EnableGestures(false);
        }
    }
}
