/*
 * Declares the auth operations: sign-in, application tokens, password policy and changes, code
 * validation, the old-token bridge and client lookups.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZentaTro.Services.Authentication.Models;

namespace ZENLANIX.Auth.Repositories.Impl
{
    public interface IAuthRepository
    {
        /// <summary>
        /// Returns one entry per data center that accepted the credentials; when none did, it
        /// throws rather than returning an empty list.
        /// </summary>
        Task<List<AuthResponseDetail>> Authenticate(string email, string password, bool isSupportAccount = false);

        Task<List<AuthenticationProductModel>> GetUserApplications(string userEmail, string authenticationCode,
            Guid? applicationId);

        Task<ApplicationModel> GetApplicationToken(Guid userId, Guid applicationId, string clientId, string email,
            string authenticationCode);

        Task<ApplicationModel> GetImpersonatedApplicationToken(Guid userToImpersonateId, Guid supportUserId,
            Guid applicationId, string clientId, string authenticationCode);

        Task<PasswordPolicyModel> GetDefaultPasswordPolicyAsync();
        /// <summary>
        /// A null or empty region means the default policy.
        /// </summary>
        Task<PasswordPolicyModel> GetPolicyByRegionAsync(string region = "");
        Task<bool> IsAuthenticationCodeValidAsync(Guid userId, string authenticationCode);
        /// <summary>
        /// Returns null when the token yields no auth code, no application or no products.
        /// </summary>
        Task<AuthBridgeModel> DoAuthenticateBridgeV9ToV10Async(string token, Guid userId, Guid applicationId,
            string clientId, string email);

        Task<IEnumerable<ClientUser>> GetClientUsers(Guid productId, string clientId, ClientUserTypeEnum type);

        Task<ClientDetails> GetClientDetail(Guid userId, string clientId);

        Task<bool> ChangePassword(string email, string oldPassword, string newPassword);
        /// <summary>
        /// Fails only if no data center accepts the reset.
        /// </summary>
        Task ResetPassword(string email);
    }
}
