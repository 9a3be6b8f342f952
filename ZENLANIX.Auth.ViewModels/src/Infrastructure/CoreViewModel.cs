/*
 * Signs a user in and routes them onward. DoAuth authenticates, lets the user pick a data center
 * through an action sheet when several responses come back, and passes the choice to FinishAuth,
 * which stores it. Support users then go to the support login screen; others continue through
 * ProcessAuthResult and DoAppTokenSelection. That path fetches the user's products, picks one,
 * gets an application token and hands the UserData to PassUserAsync. Failures on the DoAuth path
 * end in ProcessAuthException, which alerts and sets IsAuthFailed, while StartImpersonation builds
 * UserData for another user from a support session and publishes it.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Settings;
using Plugin.DeviceInfo;
using System.Collections.Generic;
using System.Linq;
using ZentaTro.Services.Authentication.Models;
using ReactiveUI.Fody.Helpers;
using Refit;
using AuthenticationModel = ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class.AuthenticationModel;

namespace ZENLANIX.Auth.ViewModels.Infrastructure
{
    /// <summary>
    /// Base for the authentication view models; every service is reached through the injected
    /// IAuthServices, and the shortcut properties below read from it on each access.
    /// </summary>
    public abstract class CoreViewModel : ViewModel
    {
        public readonly IAuthServices Services;
        /// <summary>
        /// Captured once in the constructor, so a later change to AuthManager.ActionOnErrorOccurred
        /// is not seen here; it may be null, hence the ?.Invoke calls.
        /// </summary>
        public readonly Action<ErrorDetail> actionOnErrorOccurred;

        private readonly INetwork _network;

        protected CoreViewModel(IAuthServices services, INetwork network)
        {
            this.Services = services;

            this._network = network;
            // AuthManager reads through Services, so Services must be assigned before this line.
            this.actionOnErrorOccurred = this.AuthManager.ActionOnErrorOccurred;

        }

        public IFCAuthStrings Strings => this.Services.Strings;
        public IDefaultSettings DefaultSettings => this.Services.DefaultSettings;
        public IDefaultLocalSettings DefaultLocalSettings => this.Services.DefaultLocalSettings;
        public IAuthManager AuthManager => this.Services.AuthManager;
        public IAuthTheme AuthTheme => this.Services.AuthTheme;
        

        /// <summary>
        /// Set to true by ProcessAuthException and cleared by PassUserAsync; [Reactive] raises
        /// change notifications for bound views.
        /// </summary>
        [Reactive] public bool IsAuthFailed { get; set; }

        /// <summary>
        /// Set at the start of each DoAuth by comparing the email, ignoring case, with one fixed
        /// support address.
        /// </summary>
        public bool IsSupportPerson { get; private set; }

        /// <summary>
        /// Remembers for this view model's lifetime that the first lockout message for the matched
        /// host was shown.
        /// </summary>
        private bool _showLockedOut { get; set; }

        private readonly Guid SupportApplicationId = new Guid("00000000-0000-0000-0000-000000000000");

        /// <summary>
        /// isOnChangePassword and isFromLoginScreen are only carried through to FinishAuth and the
        /// steps after it.
        /// </summary>
        protected async Task DoAuth(string email, string password, bool rememberMe, bool isOnChangePassword = false,
            bool isFromLoginScreen = false)
        {
            try
            {
                // Computed before the request because Authenticate receives the flag too, not only
                // FinishAuth.
                IsSupportPerson = email.Equals("support@vendor.example", StringComparison.OrdinalIgnoreCase);

                List<AuthResponseDetail> authModelList;
                // The loading dialog closes as soon as Authenticate returns or throws, before any
                // action sheet or navigation.
                using (this.Services.Dialogs.Loading(Strings.LoggingIn))
                {
                    authModelList =
                        await this.Services.AuthRepository.Authenticate(email, password, IsSupportPerson);
                }

                // With one response the else branch takes it directly; an empty list makes First()
                // throw, which the outer catch turns into the generic failure alert.
                if (authModelList.Count > 1)
                {
                    ActionSheetConfig actionSheetConfig = new ActionSheetConfig()
                        .SetTitle(this.Strings.SelectLocation)
                        .SetCancel(this.Strings.CancelUpdatePasswordButtonText);

                    foreach (var authResponseDetail in authModelList)
                    {
                        // Each callback runs after DoAuth has returned, so the outer catch no
                        // longer covers it and it needs its own try/catch; each lambda captures
                        // its own authResponseDetail because foreach gives a fresh variable per
                        // iteration.
                        actionSheetConfig.Add(authResponseDetail.DataCenterAuthClient.Key,
                            async () =>
                        {
                            try
                            {
                                await this.FinishAuth(email, password, rememberMe, isOnChangePassword, isFromLoginScreen,
                                    authResponseDetail);
                            }
                            catch (Exception ex)
                            {
                                await this.ProcessAuthException(ex);
                            }
                        });
                    }

                    // Only shows the sheet; DoAuth completes without waiting for a choice.
                    this.Services.Dialogs.ActionSheet(actionSheetConfig);
                }
                else
                {
                    var authResponseDetail = authModelList.First();

                    await this.FinishAuth(email, password, rememberMe, isOnChangePassword, isFromLoginScreen,
                        authResponseDetail);
                }
            }
            catch (Exception ex)
            {
                await this.ProcessAuthException(ex);
            }
        }

        /// <summary>
        /// A 401 with UserLockedOut shows a lockout message and any other 401 the
        /// incorrect-credential dialog. Other API status codes and unrecognised exceptions show a
        /// generic failure and are reported through actionOnErrorOccurred; an HttpRequestException
        /// shows the no-connection message. Every path sets IsAuthFailed.
        /// </summary>
        private async Task ProcessAuthException(Exception ex)
        {
            if (ex is ApiException apiEx)
            {
                if (apiEx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Both text checks sit behind HasContent, so a 401 with no body always gets
                    // the incorrect-credential alert, whatever its reason phrase.
                    if (apiEx.HasContent && (apiEx.Content.Contains("UserLockedOut") ||
                                             apiEx.ReasonPhrase.Contains("UserLockedOut")))
                    {
                        // The request URI is matched against one fixed host string; only lockouts
                        // from that host get the two-stage message.
                        if (apiEx.Uri.ToString().Contains("https://hosted-eu.vendor.example"))
                        {
                            // The first lockout from that host shows message 1 and sets the flag;
                            // every later one shows message 2.
                            if (_showLockedOut == false)
                            {
                                this.Services.Dialogs.Alert(Strings.LoginErrorMsgLockedEurope1);
                                _showLockedOut = true;
                            }
                            else
                            {
                                this.Services.Dialogs.Alert(Strings.LoginErrorMsgLockedEurope2);
                            }
                        }
                        else
                        {
                            this.Services.Dialogs.Alert(Strings.LoginErrorMsgLocked);
                        }
                    }
                    else
                    {
                        this.Services.Dialogs.Alert(Strings.UserEnteredIncorrectCredentialBody,
                            Strings.UserEnteredIncorrectCredentialHeader, Strings.UserEnteredIncorrectCredentialAction);
                    }
                }
                else
                {
                    this.Services.Dialogs.Alert(Strings.FailedToAuthenticate);
                    this.actionOnErrorOccurred?.Invoke(new ErrorDetail("Login: DoAuth", ex));
                }
            }
            else if (ex.GetType().Name == "HttpRequestException")
            {
                // Matched by type name, so only an exception whose runtime class is named exactly
                // HttpRequestException lands here; subclasses fall to the generic branch.
                this.Services.Dialogs.Alert(Strings.NoInternetConnection);
            }
            else
            {
                this.Services.Dialogs.Alert(Strings.FailedToAuthenticate);
                this.actionOnErrorOccurred?.Invoke(new ErrorDetail("Login: DoAuth", ex));
            }

            this.IsAuthFailed = true;
        }

        /// <summary>
        /// The data center key and base URI and the email are stored before branching, so both the
        /// support and regular paths see them.
        /// </summary>
        private async Task FinishAuth(string email, string password, bool rememberMe, bool isOnChangePassword,
            bool isFromLoginScreen, AuthResponseDetail authResponseDetail)
        {
            this.DefaultSettings.ActiveDataCenter =
                new KeyValuePair<string, string>(authResponseDetail.DataCenterAuthClient.Key,
                    authResponseDetail.DataCenterAuthClient.Value.BaseUri);
            this.DefaultSettings.CurrentEmail = email;

            if (this.IsSupportPerson)
            {
                // This branch does not call PassUserAsync, which sets LastEmail on the other path,
                // so it is stored here.
                this.DefaultSettings.LastEmail = rememberMe ? email : string.Empty;
                await this.Services.Navigator.Push<SupportLoginViewModel>(authResponseDetail.AuthModel);
            }
            else
            {
                await this.ProcessAuthResult(authResponseDetail.AuthModel, email,
                    password, rememberMe, isOnChangePassword, isFromLoginScreen);
            }
        }

        /// <summary>
        /// A null model shows the user-not-found alert; a model flagged IsMustChangePassword goes
        /// to the change-password screen with the entered credentials instead of fetching products.
        /// </summary>
        private async Task ProcessAuthResult(AuthenticationModel authModel,
            string email, string password, bool rememberMe, bool isOnChangePassword, bool isFromLoginScreen)
        {
            if (authModel is null)
            {
                this.Services.Dialogs.Alert(Strings.UserNotFound);
            }
            else
            {
                if (authModel.IsMustChangePassword)
                {
                    await this.Services.Navigator.Push<ChangePasswordViewModel>(new ChangePasswordViewModelNavArgs(email, password, isFromLoginScreen));
                }
                else
                {
                    await this.DoAppTokenSelection(authModel, rememberMe, isOnChangePassword, isFromLoginScreen);
                }
            }
        }

        /// <summary>
        /// True when the user has at least one product under the current application id.
        /// </summary>
        private async Task<bool> UserHasPermission(ZentaTro.Services.Authentication.Models.AuthenticationModel auth)
        {
            List<AuthenticationProductModel>
                userAuthProduct =
                    await this.Services.AuthRepository.GetUserApplications(auth.Email, auth.AuthenticationCode,
                        this.Services.AuthManager.ApplicationId);
            if (userAuthProduct.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Fetches an application token for userToImpersonateId, fills product display fields from
        /// the support user's matching product and publishes the combined UserData through
        /// ImpersonationStarted; every error becomes an alert while the loading dialog is open.
        /// </summary>
        protected async Task StartImpersonation(Guid userToImpersonateId,
            Api.Client.BridgeV9ToV10Class.AuthenticationModel auth, string clientId, bool rememberMe)
        {
            using (this.Services.Dialogs.Loading(Strings.LoggingIn))
            {
                try
                {
                    var applicationModel = await this.Services.AuthRepository.GetImpersonatedApplicationToken(
                        userToImpersonateId, auth.UserId, this.Services.AuthManager.ApplicationId,
                        clientId, auth.AuthenticationCode);

                    // The support user's products are listed under SupportApplicationId and the
                    // one with the same clientId supplies domain, version and URLs; with no match
                    // those fields become empty strings.
                    var supportProduct =
                        (await this.Services.AuthRepository.GetUserApplications(auth.Email,
                            auth.AuthenticationCode, this.SupportApplicationId))
                        .Where(x => x.ClientId == clientId).FirstOrDefault();

                    AuthenticationProductModel product = new AuthenticationProductModel
                    {
                        ProductId = this.Services.AuthManager.ApplicationId,
                        ClientId = clientId,
                        Domain = supportProduct != null ? supportProduct.Domain : "",
                        Version = supportProduct != null ? supportProduct.Version : "",
                        ProductUserId = userToImpersonateId,
                        ProductImageUrl = supportProduct != null ? supportProduct.ProductImageUrl : "",
                        ProductUrl = supportProduct != null ? supportProduct.ProductUrl : ""
                    };

                    // Identity and names come from the support user's model, but Email comes from
                    // the impersonated application token.
                    var authenticationModel = new Api.Client.BridgeV9ToV10Class.AuthenticationModel()
                    {
                        AuthenticationCode = auth.AuthenticationCode,
                        Email = applicationModel.Email,
                        FirstName = auth.FirstName,
                        IsMustChangePassword = auth.IsMustChangePassword,
                        LastName = auth.LastName,
                        PreferredLanguage = auth.PreferredLanguage,
                        UserId = auth.UserId
                    };

                    var userData = new UserData(authenticationModel, applicationModel, product, rememberMe);

                    userData.IsImpersonatedUser = true;

                    // Stored here because this path does not go through PassUserAsync.
                    DefaultSettings.LastDomain = userData.ActiveProduct.Domain;

                    this.Services.AuthTriggers.ImpersonationStarted.OnNext(userData);
                }
                catch (ApiException apiEx)
                {
                    // A 401 gets one fixed message; any other failure shows the exception's own
                    // Message.
                    if (apiEx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.Services.Dialogs.Alert("User account is locked or authorization is denied for impersonation",
                            "Error");
                    }
                    else
                    {
                        this.Services.Dialogs.Alert(apiEx.Message, "Error");
                    }
                }
                catch (Exception ex)
                {
                    this.Services.Dialogs.Alert(ex.Message, "Error");
                }
            }
        }

        /// <summary>
        /// A supplied prevProducts list is used as is, saving the repository request. Zero products
        /// shows the no-permission alert, one signs in directly, and several open a picker.
        /// </summary>
        protected async Task DoAppTokenSelection(AuthenticationModel auth, bool rememberMe,
            bool isOnChangePassword, bool isFromLoginScreen, List<AuthenticationProductModel> prevProducts = null)
        {
            List<AuthenticationProductModel> userAuthProduct = prevProducts ?? await this.Services.AuthRepository.GetUserApplications(auth.Email, auth.AuthenticationCode,
                    this.Services.AuthManager.ApplicationId);

            switch (userAuthProduct.Count)
            {
                case 0:
                    this.Services.Dialogs.Alert(Strings.SorryYouDoNotHavePermissionsLogin);
                    break;
                case 1:
                    // No loading dialog here, and exceptions propagate to the caller, which in the
                    // DoAuth path catches them.
                    var userSingular = await this.DoAppToken(auth, userAuthProduct.First(), rememberMe);
                    await this.PassUserAsync(userSingular, rememberMe, isOnChangePassword, isFromLoginScreen);
                    break;
                default:
                    // This overload returns void and only shows the picker, so this method
                    // finishes before a product is chosen.
                    this.DoAppTokenSelection(auth, userAuthProduct, rememberMe, isOnChangePassword, isFromLoginScreen);
                    break;
            }
        }

        /// <summary>
        /// One option per product, labelled by ClientId; each callback runs after this method
        /// returns, so it catches its own errors and reports them as a generic failure.
        /// </summary>
        private void DoAppTokenSelection(AuthenticationModel auth,
            List<AuthenticationProductModel> products, bool rememberMe, bool isOnChangePassword,
            bool isFromLoginScreen)
        {
            ActionSheetConfig actionSheetConfig = new ActionSheetConfig()
                .SetTitle(Strings.SelectClientId)
                .SetCancel(Strings.CancelUpdatePasswordButtonText);

            foreach (AuthenticationProductModel product in products)
            {
                actionSheetConfig.Add(product.ClientId, async () =>
                {
                    try
                    {
                        UserData user = null;
                        // The loading dialog covers only the token request and closes before
                        // PassUserAsync may navigate.
                        using (Services.Dialogs.Loading(Strings.LoggingIn))
                            user = await this.DoAppToken(auth, product, rememberMe);

                        await this.PassUserAsync(user, rememberMe, isOnChangePassword, isFromLoginScreen);
                    }
                    catch (Exception ex)
                    {
                        this.Services.Dialogs.Alert(Strings.FailedToAuthenticate);
                        this.actionOnErrorOccurred?.Invoke(new ErrorDetail("Login: DoAppTokenSelection", ex));
                    }
                });
            }

            this.Services.Dialogs.ActionSheet(actionSheetConfig);
        }

        /// <summary>
        /// Requests a token for the product's ClientId under the current application id and pairs
        /// it with the model and product, with no dialog or error handling of its own.
        /// </summary>
        private async Task<UserData> DoAppToken(AuthenticationModel auth,
            AuthenticationProductModel product, bool rememberMe)
        {
            var application = await this.Services.AuthRepository.GetApplicationToken(auth.UserId,
                this.Services.AuthManager.ApplicationId, product.ClientId, auth.Email, auth.AuthenticationCode);

            return new UserData(auth, application, product, rememberMe);
        }

        /// <summary>
        /// The returned policy is discarded here.
        /// </summary>
        protected async Task UpdatePasswordPolicy()
        {
            await this.Services.AuthRepository.GetDefaultPasswordPolicyAsync();
        }

        /// <summary>
        /// Finishes sign-in: records the domain and the remembered email, then hands the user to
        /// the app, first through the terms screens for any terms this user has not accepted. A
        /// password change goes straight to PasswordChanged.
        /// </summary>
        private async Task PassUserAsync(UserData userData, bool remember, bool isOnChangePassword,
            bool isFromLoginScreen)
        {
            this.IsAuthFailed = false;

            // Stored first: the app's terms list is chosen by the domain.
            this.DefaultSettings.LastDomain = userData.ActiveProduct.Domain;

            // The login screen fills its email field from LastEmail; an empty value forgets it.
            this.DefaultSettings.LastEmail = remember ? userData.AuthData.Email : string.Empty;

            // Licence acceptance is skipped entirely during a password change.
            if (isOnChangePassword)
            {
                this.Services.AuthTriggers.PasswordChanged.OnNext(userData);
                return;
            }

            // The terms screens sign the user in once the last one is accepted.
            var acceptedTerms = this.DefaultLocalSettings.TermsOfServicesAccepted;
            // Each term's EULAType is cast to int and looked up in the accepted list; for example,
            // accepted [1] with terms of types 1 and 2 leaves type 2 missing, so the terms screen
            // opens.
            if (this.AuthManager.TermsTextList().Any(x => !acceptedTerms.Contains((int)x.EULAType)))
                await this.Services.Navigator.Push<TermsViewModel>(new TermsViewModelNavArgs(userData, 0));
            else
                this.Services.AuthTriggers.UserSignedIn.OnNext(userData);
        }

        /// <summary>
        /// Asks the injected INetwork for current connectivity.
        /// </summary>
        protected bool IsInternetConnected()
        {
            return this._network.IsConnected();
        }
    }
}
