using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using ZentaTro.Services.Authentication.Models;
using ZENLANIX.Auth.Api.Client.Contracts;

namespace ZENLANIX.Auth.Api.Client
{
    // Every route of the auth API, relative to a data center's base URL. Bodies are JSON with
    // PascalCase names, enums as numbers. Errors come back as HTTP statuses, which Refit raises as
    // ApiException.

    /// <summary>
    /// Exchanges a refresh token for a new ApplicationModel; 401 when the refresh token is refused.
    /// </summary>
    public interface IApplicationTokenApi
    {
        [Post("/auth/applicationtoken/refresh")]
        Task<ApplicationModel> GetRefreshedApplicationToken([Body] RefreshTokenArgs args);
    }

    internal interface IAuthApi
    {
        /// <summary>Body {Email, Password}; 401 for bad credentials, with "UserLockedOut" in the body when locked.</summary>
        [Post("/auth/authenticate")]
        Task<AuthenticationModel> Authenticate([Body] object credentials);

        /// <summary>As Authenticate, for support accounts only.</summary>
        [Post("/auth/support/authenticate")]
        Task<AuthenticationModel> SupportAuthenticate([Body] object credentials);

        /// <summary>No applicationId, or Guid.Empty, lists the support products.</summary>
        [Get("/auth/users/applications")]
        Task<List<AuthenticationProductModel>> GetUserApplications(string email, string authCode, Guid? applicationId);

        /// <summary>Body {UserId, ApplicationId, ClientId, Email, AuthenticationCode}.</summary>
        [Post("/auth/applicationtoken")]
        Task<ApplicationModel> GetApplicationToken([Body] object request);

        /// <summary>Body {UserToImpersonateId, SupportUserId, ApplicationId, ClientId, AuthenticationCode}.</summary>
        [Post("/auth/applicationtoken/impersonate")]
        Task<ApplicationModel> GetImpersonatedApplicationToken([Body] object request);

        [Get("/auth/authcode/valid")]
        Task<bool> IsAuthenticationCodeValid(Guid userId, string authCode);

        /// <summary>Body {Token, UserId}; answers the auth code as a JSON string.</summary>
        [Post("/auth/bridge/authcode")]
        Task<string> GetAuthCodeByOldToken([Body] object request);

        /// <summary>Body {Email, OldPassword, NewPassword}; 404 for a wrong old password, 417 for a reused one.</summary>
        [Post("/auth/password/change")]
        Task<bool> ChangePassword([Body] object request);

        /// <summary>Body {Email}; 404 for an email this data center does not know.</summary>
        [Post("/auth/password/reset")]
        Task ResetPassword([Body] object request);

        [Get("/auth/password/policy")]
        Task<PasswordPolicyModel> GetDefaultPasswordPolicy();

        [Get("/auth/password/policy/{region}")]
        Task<PasswordPolicyModel> GetPasswordPolicyByRegion(string region);

        /// <summary>404 for an unknown client.</summary>
        [Get("/auth/clients/{clientId}")]
        Task<ClientDetails> GetClientDetail(string clientId, Guid userId);

        /// <summary>type is a ClientUserTypeEnum value, as a number.</summary>
        [Get("/auth/clients/{clientId}/users")]
        Task<List<ClientUser>> GetClientUsers(string clientId, Guid productId, int type);
    }
}
