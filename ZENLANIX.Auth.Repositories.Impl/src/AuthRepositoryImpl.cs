/*
 * Keeps one auth client for each data center of the selected environment, plus one for the active
 * data center, and sends calls through them. Settings changes drive this state. A new environment
 * description rebuilds the per-data-center clients, and if the active data center is unset or not
 * among them, it picks the first one. A new active data center replaces the active client. Sign-in
 * and password reset go to every data center in the current list, while all other calls go only to
 * the active client, and successful sign-ins and password changes update the stored secret for the
 * email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Settings;
using ZentaTro.Services.Authentication.Models;
using RENTELIO.Secrets;
using Refit;
using ReactiveUI;

namespace ZENLANIX.Auth.Repositories.Impl
{
    public class AuthRepositoryImpl : IAuthRepository
    {
        /// <summary>
        /// Pairs of data center key and client, replaced by a new list on each environment change;
        /// the sign-in and reset loops read it in list order.
        /// </summary>
        List<KeyValuePair<string, AuthClient>> AllAuthClients;
        /// <summary>
        /// Null until a data center with a value arrives, and every call that reads .Value.Value
        /// throws InvalidOperationException while it is null. It holds its own client instance,
        /// separate from the one with the same key in AllAuthClients.
        /// </summary>
        KeyValuePair<string, AuthClient>? ActiveDataCenterAuthClient;
        readonly IDefaultSettings _defaultSettings;
        readonly ISecretManager _secretManager;
        readonly IAppEnvironment _appEnvironment;

        public AuthRepositoryImpl(IDefaultSettings defaultSettings, ISecretManager secretManager, IAppEnvironment appEnvironment)
        {
            _defaultSettings = defaultSettings;
            _secretManager = secretManager;
            _appEnvironment = appEnvironment;

            // Defaults to the first environment's description so that the subscription below has
            // one to resolve.
            if (_defaultSettings.EnvironmentDescription == null)
            {
                _defaultSettings.EnvironmentDescription = appEnvironment.AllEnvironments().FirstOrDefault().Description;
            }

            // WhenAnyValue emits the current value on subscribe as well as later changes, so the
            // clients are built during construction, not only after a later setting change.
            _defaultSettings.WhenAnyValue(x => x.EnvironmentDescription)
                .Subscribe(envDes =>
                {
                    var dataCenters = appEnvironment.AllEnvironments()
                        .FirstOrDefault(x => x.Description == envDes).DataCenters;

                    SetDataCenters(dataCenters);

                    // Keeps a stored active data center only if its key is in the new list; for
                    // example, a saved key missing from the new environment is replaced by the
                    // first entry, which in turn fires the subscription below.
                    if (!_defaultSettings.ActiveDataCenter.HasValue ||
                        !dataCenters.Any(x => x.Key == _defaultSettings.ActiveDataCenter.Value.Key))
                    {
                        _defaultSettings.ActiveDataCenter = dataCenters.First();
                    }
                });

            // Null values are skipped, so clearing the setting leaves the previous active client
            // in place.
            _defaultSettings.WhenAnyValue(x => x.ActiveDataCenter)
                .Where(x => x.HasValue)
                .Subscribe(activeDataCenter => { ActiveDataCenterAuthClient = CreateClient(activeDataCenter.Value); });
        }

        KeyValuePair<string, AuthClient> CreateClient(KeyValuePair<string, string> dataCenter)
        {
            var client = new AuthClient(dataCenter.Value);
            return new KeyValuePair<string, AuthClient>(dataCenter.Key, client);
        }

        /// <summary>
        /// Builds a fresh list instead of clearing the old one, so a loop already iterating the
        /// previous list is not disturbed.
        /// </summary>
        void SetDataCenters(List<KeyValuePair<string, string>> dataCenters)
        {
            AllAuthClients = new List<KeyValuePair<string, AuthClient>>();
            foreach (var dataCenter in dataCenters)
            {
                AllAuthClients.Add(CreateClient(dataCenter));
            }
        }

        public async Task<PasswordPolicyModel> GetPolicyByRegionAsync(string region = "")
        {
            // A null or empty region, including the default argument, falls back to the default
            // policy.
            if (string.IsNullOrEmpty(region))
                return await GetDefaultPasswordPolicyAsync();

            return await ActiveDataCenterAuthClient.Value.Value.GetPasswordPolicyByRegionAsync(region);
        }

        public async Task<PasswordPolicyModel> GetDefaultPasswordPolicyAsync()
        {
            return await ActiveDataCenterAuthClient.Value.Value.GetDefaultPasswordPolicy();
        }

        public async Task<List<AuthResponseDetail>> Authenticate(string email, string password,
            bool isSupportAccount = false)
        {
            var allResults = new List<AuthResponseDetail>();
            // Tried one by one in list order; a failure is recorded and does not stop the rest.
            foreach (var authClient in AllAuthClients)
            {
                try
                {
                    var result = isSupportAccount
                        ? await authClient.Value.SupportAuthenticate(email, password)
                        : await authClient.Value.Authenticate(email, password);
                    allResults.Add(new AuthResponseDetail
                    {
                        Success = true,
                        DataCenterAuthClient = authClient,
                        AuthModel = result.ToBridgeModel()
                    });
                    // Runs once for each data center that succeeds, so the credentials may be
                    // stored more than once.
                    _secretManager.StoreSecret(email, password);
                }
                catch (Exception e)
                {
                    allResults.Add(new AuthResponseDetail
                    {
                        Success = false,
                        DataCenterAuthClient = authClient,
                        Error = e
                    });
                }
            }

            // If any data center succeeded, only the successes are returned and the failures are
            // dropped.
            if (allResults.Any(x => x.Success))
            {
                return allResults.Where(x => x.Success).ToList();
            }

            // With no success, a lockout from the data center keyed Europe takes precedence: its
            // ApiException is thrown when the content or reason phrase contains UserLockedOut. For
            // example, if Europe fails with a lockout body and a second data center fails with
            // another error, the Europe exception is thrown.
            foreach (var allResult in allResults)
            {
                if (allResult.DataCenterAuthClient.Key == "Europe")
                {
                    var apiException = allResult.Error as ApiException;
                    if (apiException != null && apiException.HasContent)
                    {
                        if (apiException.Content.Contains("UserLockedOut") ||
                            apiException.ReasonPhrase.Contains("UserLockedOut"))
                        {
                            throw apiException;
                        }
                    }
                }
            }

            // Otherwise the first recorded error is thrown; with an empty client list, First
            // throws InvalidOperationException.
            throw allResults.First().Error;
        }

        public async Task<List<AuthenticationProductModel>> GetUserApplications(string userEmail,
            string authenticationCode, Guid? applicationId)
        {
            return await ActiveDataCenterAuthClient.Value.Value.GetUserApplications(userEmail, authenticationCode,
                applicationId);
        }

        public async Task<ApplicationModel> GetApplicationToken(Guid userId, Guid applicationId, string clientId,
            string email, string authenticationCode)
        {
            return await ActiveDataCenterAuthClient.Value.Value.GetApplicationToken(userId, applicationId, clientId,
                email, authenticationCode);
        }

        public async Task<ApplicationModel> GetImpersonatedApplicationToken(Guid userToImpersonateId, Guid supportUserId,
            Guid applicationId, string clientId, string authenticationCode)
        {
            return await ActiveDataCenterAuthClient.Value.Value.GetImpersonatedApplicationToken(userToImpersonateId,
                supportUserId, applicationId, clientId, authenticationCode);
        }

        public async Task<bool> IsAuthenticationCodeValidAsync(Guid userId, string authenticationCode)
        {
            return await ActiveDataCenterAuthClient.Value.Value.IsAuthenticationCodeValidAsync(userId,
                authenticationCode);
        }

        public async Task<AuthBridgeModel> DoAuthenticateBridgeV9ToV10Async(string token, Guid userId,
            Guid applicationId, string clientId, string email)
        {
            // Exchanges the old token for an auth code, and the later steps need that code, so the
            // order is fixed; each step returns null when its result is empty.
            var authCode = await ActiveDataCenterAuthClient.Value.Value.GetAuthCodeByOldToken(token, userId);

            if (string.IsNullOrEmpty(authCode)) return null;
            // Strips double quotes, so a code returned as a quoted string is used bare.
            authCode = authCode.Replace("\"", "");
            var app = await GetApplicationToken(userId, applicationId, clientId, email, authCode);

            if (app == null) return null;

            var products = await GetUserApplications(email, authCode, applicationId);
            if (products.Count == 0) return null;

            // Only the first product is kept.
            return new AuthBridgeModel(authCode, app, products[0]);
        }

        public async Task<bool> ChangePassword(string email, string oldPassword, string newPassword)
        {
            var result = await ActiveDataCenterAuthClient.Value.Value.ChangePassword(email, oldPassword, newPassword);
            // The stored secret is replaced only when the service reports success; a false result
            // leaves it as it was.
            if (result)
            {
                _secretManager.RemoveSecret(email);
                _secretManager.StoreSecret(email, newPassword);
            }

            return result;
        }

        public async Task ResetPassword(string email)
        {
            var allResults = new List<AuthResponseDetail>();
            // Every data center gets the reset request, and each success removes the stored secret
            // for the email.
            foreach (var authClient in AllAuthClients)
            {
                try
                {
                    await authClient.Value.ResetPasswordAsync(email);
                    allResults.Add(new AuthResponseDetail
                    {
                        Success = true,
                        DataCenterAuthClient = authClient
                    });

                    _secretManager.RemoveSecret(email);
                }
                catch (Exception e)
                {
                    allResults.Add(new AuthResponseDetail
                    {
                        Success = false,
                        DataCenterAuthClient = authClient,
                        Error = e
                    });
                }
            }

            // Throws only if every data center failed, with the first error as the inner
            // exception.
            if (!allResults.Any(x => x.Success))
            {
                throw new Exception("Auth no success", allResults.First().Error);
            }
        }

        /// <summary>
        /// The product id is passed to the client after the client id.
        /// </summary>
        public Task<IEnumerable<ClientUser>> GetClientUsers(Guid productId, string clientId, ClientUserTypeEnum type)
        {
            return ActiveDataCenterAuthClient.Value.Value.GetClientUsers(clientId, productId, type);
        }

        public Task<ClientDetails> GetClientDetail(Guid userId, string clientId)
        {
            // The client id goes first here as well, in the order the client method takes.
            return ActiveDataCenterAuthClient.Value.Value.GetClientDetail(clientId, userId);
        }
    }
}
