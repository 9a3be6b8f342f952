/*
 * Keeps a signed-in user's authentication current. CheckAndRefreshAuthDataAsync first asks the
 * auth repository whether the stored authentication code is still valid; if it is, only a new
 * application token is fetched. Otherwise RefreshAuthDataAsync either exchanges a stored legacy
 * token through the bridge call or signs in again with the locally kept password. A flag drops
 * overlapping checks, and WhenReAuthenticationStatusChanged emits true when a check starts and
 * false when it ends. The password lives both in the secret manager and in a local database table,
 * and GetLocalPassword reconciles the two.
 */
using ZENLANIX.Auth;
using ZENLANIX.Auth.Api.Client;
using BridgeV9ToV10Class = ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;
using ZENLANIX.Auth.Settings;
using SellaNia.Data.DataObjects;
using SellaNia.Identity;
using SellaNia.Repositories;
using SellaNia.Settings;
using SellaNia.Utils;
using SellaNia.Utils.UtilsHelpers;
using ZentaTro.Services.Authentication.Models;
using RENTELIO.Secrets;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Threading.Tasks;

namespace SellaNia.Services.Impl
{
    public class SyncAuthService : ISyncAuthService
    {
        private readonly IAuthServices _authServices;
        private readonly IDefaultSettings _defaultSettings;
        private readonly IUserSettings _userSettings;
        private readonly ISecretManager _secretManager;
        private readonly IUser _userService;
        private readonly ILocalPasswordRepository _localPasswordRepository;

        /// <summary>
        /// True while a check runs; a second call during that time returns at once rather than
        /// waiting for the first to finish.
        /// </summary>
        private bool _inAuthProgress;

        public SyncAuthService(
            IDefaultSettings defaultSettings,
            IAuthServices authServices,
            IUserSettings userSettings,
            ISecretManager secretManager,
            IUser userService,
            ILocalPasswordRepository localPasswordRepository)
        {
            _defaultSettings = defaultSettings;
            _authServices = authServices;
            _userSettings = userSettings;
            _secretManager = secretManager;
            _userService = userService;
            _localPasswordRepository = localPasswordRepository;

            // Created as a Subject but exposed only as IObservable;
            // OnReAuthenticationStatusChanged casts it back to push values.
            WhenReAuthenticationStatusChanged = new System.Reactive.Subjects.Subject<bool>();
        }

        public IObservable<bool> WhenReAuthenticationStatusChanged { get; }

        public async Task CheckAndRefreshAuthDataAsync(bool isForceSignIn = false)
        {
            if (_inAuthProgress)
            {
                return;
            }

            _inAuthProgress = true;
            OnReAuthenticationStatusChanged(_inAuthProgress);

            try
            {
                var isValidAuthenticationCode = await _authServices.AuthRepository.IsAuthenticationCodeValidAsync(
                    _userSettings.AuthData.UserId,
                    _userSettings.AuthData.AuthenticationCode);

                // A code that is still valid only needs a new application token, so the password
                // is not used on this path.
                if (isValidAuthenticationCode)
                {
                    await GetNewApplicationToken(_userSettings.AuthData.AuthenticationCode);
                    return;
                }

                await RefreshAuthDataAsync(isForceSignIn);
            }
            finally
            {
                // This also runs when a re-authentication step rethrows, so the flag is always
                // cleared and subscribers always see false.
                _inAuthProgress = false;
                OnReAuthenticationStatusChanged(_inAuthProgress);
            }
        }

        public void StoreSecretsPasswordInDatabase(string email = null)
        {
            try
            {
                // The email is lowercased so that the secret and database keys match those used by
                // GetLocalPassword; a null email throws here and the exception is swallowed below.
                var userEmail = (email ?? _userSettings.AuthData.Email).ToLower();
                if (userEmail == null) return;

                SecureString secretsPassword = _secretManager.GetSecretByKeyAsSecureString(userEmail);
                // Only a non-empty secret is copied into the database; an empty one leaves any
                // existing row as it is.
                if (!secretsPassword.IsNullOrEmpty())
                {
                    _localPasswordRepository.SaveOrUpdate(new LocalPasswordDbo() { Email = userEmail, Password = secretsPassword });
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Reconciles the two password stores. If the secret is empty but a database row exists,
        /// the database value is written back to the secret manager and returned. If the secret
        /// exists, it overwrites the database row and is returned. If both are empty, the empty or
        /// null database value is returned, and any exception gives null.
        /// </summary>
        public SecureString GetLocalPassword()
        {
            try
            {
                var userEmail = _userSettings.AuthData.Email.ToLower();
                if (userEmail == null) return null;

                SecureString secretsPassword = _secretManager.GetSecretByKeyAsSecureString(userEmail);
                var dbPassword = _localPasswordRepository.GetPasswordForEmail(userEmail);

                // check for any case that we do not have secrent password stored but the database has it (happened in the past)
                if (secretsPassword.IsNullOrEmpty())
                {
                    if (!dbPassword.IsNullOrEmpty())
                    {
                        _secretManager.StoreSecret(userEmail, dbPassword);
                    }
                    return dbPassword;
                }

                // we're saving password from security manager to the db in case that conversion has not been completed yet
                _localPasswordRepository.SaveOrUpdate(new LocalPasswordDbo() { Email = userEmail, Password = secretsPassword });

                return secretsPassword;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pushes the status to subscribers; the cast matches the Subject created in the
        /// constructor.
        /// </summary>
        public void OnReAuthenticationStatusChanged(bool inProgress) => (WhenReAuthenticationStatusChanged as System.Reactive.Subjects.Subject<bool>)?.OnNext(inProgress);

        #region Private methods

        /// <summary>
        /// A non-empty legacy Token selects the bridge exchange; otherwise the password path runs
        /// directly.
        /// </summary>
        public async Task RefreshAuthDataAsync(bool isForceSignIn = false)
        {
            if (!string.IsNullOrEmpty(_userSettings.AuthData.Token))
            {
                await ReauthenticateWithOldTokenAsync(isForceSignIn);
                return;
            }

            await ReauthenticateV10Async(isForceSignIn);
        }

        /// <summary>
        /// Uses the IDs from AppModel and the stored email. A null result leaves settings untouched
        /// and raises no refresh, while exceptions from the repository propagate to the caller.
        /// </summary>
        private async Task GetNewApplicationToken(string authenticationCode)
        {
            var userId = _userSettings.AuthData.UserId;
            var authenticationEmail = _userSettings.AuthData.Email;
            var applicationId = _userSettings.AppModel.ApplicationId;
            var applicationClientId = _userSettings.AppModel.ClientId;

            var appModel = await _authServices.AuthRepository.GetApplicationToken(
                userId, applicationId, applicationClientId, authenticationEmail, authenticationCode);
            
            if (appModel == null)
            {
                return;
            }

            _userSettings.AppModel = appModel;

            _userService.InvokeTokenRefresh();
        }

        private async Task ReauthenticateV10Async(bool isForceSignIn = false)
        {
            var props = new Dictionary<string, string>();

            // Get password stored in security manager
            List<AuthResponseDetail> authResult = null;
            // Read through GetLocalPassword, which may also repair the secret or database copy as
            // a side effect.
            var localPassword = GetLocalPassword();

            // Validate arguments.
            if (localPassword.IsNullOrEmpty())
            {
                props = new Dictionary<string, string>
                {
                    { "Method", "ReauthenticateV10Async" },
                };

                // Without a password the user cannot be re-authenticated, so the failure is logged
                // and the user is signed out.
                new Exception("Authentication Failed : Incomplete Arguments").LogException(props);

                // for security, clear auth data because we cannot authenticate user 
                await _userService.SignOut(SignOutReason.AuthenticationFailed);
                return;
            }

            // Authenticate user to get AuthenticationCode
            try
            {
                // NetworkCredential turns the SecureString into the plain string that the
                // repository call takes.
                authResult = await _authServices.AuthRepository.Authenticate(_userSettings.AuthData.Email, new NetworkCredential(string.Empty, localPassword).Password);
            }
            catch (ApiException apiErrors)
            {
                props = new Dictionary<string, string>
                            {
                                { "Method", "ReauthenticateV10Async" },
                            };

                // Only an Unauthorized response signs the user out; every API error and other
                // exception is logged and then rethrown to the caller.
                if (apiErrors.StatusCode == HttpStatusCode.Unauthorized)
                {
                    new Exception("Authentication Failed : Unauthorized").LogException(props);

                    // for security, clear auth data because we cannot authenticate user 
                    await _userService.SignOut(SignOutReason.AuthenticationFailed);
                }
                else
                {
                    apiErrors.LogException(props);
                }

                throw;
            }
            catch (Exception ex)
            {
                props = new Dictionary<string, string>
                            {
                                { "Method", "ReauthenticateV10Async" },
                            };

                ex.LogException(props);

                throw;
            }

            // Check if authentication was successfull & store user's authenticationCode
            if (authResult == null || authResult[0].Success == false)
            {
                props = new Dictionary<string, string>
                        {
                            { "Method", "ReauthenticateV10Async" },
                        };

                new Exception("AuthResult null or no success").LogException(props);
                return;
            }

            var authenticationModel = authResult[0].AuthModel;

            // Generate ApplicationToken using authenticationCode
            var userId = _userSettings.AuthData.UserId;
            var applicationId = _userSettings.AppModel.ApplicationId;
            var applicationClientId = _userSettings.AppModel.ClientId;
            var authenticationEmail = _userSettings.AuthData.Email;
            ApplicationModel appModel = null;

            try
            {
                // The authentication code from this sign-in, not the stored one, is exchanged for
                // an application token.
                appModel = await _authServices.AuthRepository.GetApplicationToken(userId, applicationId,
                   applicationClientId, authenticationEmail, authenticationModel.AuthenticationCode);
            }
            catch (Exception ex)
            {
                props = new Dictionary<string, string>
                            {
                                { "Method", "ReauthenticateV10Async" },
                                { "Step", "GetApplicationToken" },
                            };

                ex.LogException(props);

                throw;
            }

            if (appModel == null)
            {
                props = new Dictionary<string, string>
                        {
                            { "Method", "ReauthenticateV10Async" },
                            { "Step", "GetApplicationToken" },
                        };

                new Exception("Failed to get token").LogException(props);
                return;
            }

            var authenticationModelToDb = authResult[0].AuthModel.ToBridgeModel();

            // Re-authenticate (sign-in) user with updated ApplicationToken
            if (isForceSignIn)
            {
                _userService.SignIn(
                  authenticationModelToDb?.Email,
                  appModel,
                  authenticationModelToDb,
                  _userSettings.RememberMe,
                  _userSettings.IsImpersonatedUser);
            }
            else
            {
                _userSettings.AuthData = authenticationModelToDb;
                _userSettings.AppModel = appModel;

                _userService.InvokeTokenRefresh();
            }

            props = new Dictionary<string, string>
                        {
                            { "Method", "ReauthenticateV10Async" },
                        };

            // Success is recorded through the same exception-logging channel, under the message
            // "Reauthenticated".
            new Exception("Reauthenticated").LogException(props);
        }

        /// <summary>
        /// Exchanges the legacy token through the bridge call; the IDs here come from AppToken
        /// contents, while the other paths read them from AppModel.
        /// </summary>
        private async Task ReauthenticateWithOldTokenAsync(bool isForceSignIn = false)
        {
            var oldToken = _userSettings.AuthData.Token;
            var userId = _userSettings.AuthData.UserId;
            var applicationId = _userSettings.AppToken.Contents.ApplicationId;
            var appClientId = _userSettings.AppToken.Contents.ClientId;
            var email = _userSettings.AuthData.Email;

            BridgeV9ToV10Class.AuthBridgeModel authBridgeModel = await _authServices.AuthRepository.DoAuthenticateBridgeV9ToV10Async(oldToken, userId, applicationId, appClientId, email);

            if (authBridgeModel == null)
            {
                // A null bridge result falls back to password re-authentication, always without a
                // forced sign-in, whatever isForceSignIn was.
                await ReauthenticateV10Async(false);
                return;
            }

            var authenticationModel = _userSettings.AuthData;

            if (!isForceSignIn)
            {
                // Without a forced sign-in, only the code and app model are replaced and a refresh
                // is raised; the rest of the stored auth data stays as it was.
                _userSettings.AuthData.AuthenticationCode = authBridgeModel.AuthCode;
                _userSettings.AppModel = authBridgeModel.AppModel;
                _userService.InvokeTokenRefresh();
                return;
            }

            // The forced path writes the bridge code onto the auth data read above and signs in
            // with it.
            authenticationModel.AuthenticationCode = authBridgeModel.AuthCode;
            _userService.SignIn(
                 authenticationModel?.Email,
                authBridgeModel.AppModel,
                authenticationModel,
                _userSettings.RememberMe,
                _userSettings.IsImpersonatedUser);
        }
        #endregion
    }
}
