/*
 * Wraps one data center's auth routes in typed methods. The constructor builds a Refit
 * implementation of IAuthApi over an HttpClient rooted at the given base URL. Each method reshapes
 * its arguments into the route's query, path or JSON body and returns Refit's task unchanged. The
 * base URL is fixed per instance, so reaching another data center takes another AuthClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;
using ZentaTro.Services.Authentication.Models;
using ZENLANIX.Auth.Api.Client.Contracts;

namespace ZENLANIX.Auth.Api.Client
{
    /// <summary>
    /// The auth API of one data center. Every call throws Refit's ApiException when the server
    /// answers an error status, so callers can read its StatusCode, Content, ReasonPhrase and Uri.
    /// </summary>
    public class AuthClient
    {
        /// <summary>
        /// Shared by every instance. Newtonsoft writes the anonymous bodies below with their
        /// property names as written and enums as numbers, which is the PascalCase JSON the server
        /// reads.
        /// </summary>
        static readonly RefitSettings Settings = new RefitSettings { ContentSerializer = new NewtonsoftJsonContentSerializer() };

        readonly IAuthApi _api;

        public AuthClient(string baseUri)
        {
            BaseUri = baseUri;
            // new Uri throws for a null, malformed or relative baseUri, so a bad data-center URL
            // fails here rather than on the first call.
            _api = RestService.For<IAuthApi>(new HttpClient { BaseAddress = new Uri(baseUri) }, Settings);
        }

        /// <summary>The data center's base URL, as given.</summary>
        public string BaseUri { get; }

        /// <summary>
        /// The anonymous type's property names become the JSON keys, so renaming one changes what
        /// the server receives.
        /// </summary>
        public Task<AuthenticationModel> Authenticate(string email, string password)
            => _api.Authenticate(new { Email = email, Password = password });

        public Task<AuthenticationModel> SupportAuthenticate(string email, string password)
            => _api.SupportAuthenticate(new { Email = email, Password = password });

        public Task<List<AuthenticationProductModel>> GetUserApplications(string userEmail, string authenticationCode, Guid? applicationId)
            => _api.GetUserApplications(userEmail, authenticationCode, applicationId);

        public Task<ApplicationModel> GetApplicationToken(Guid userId, Guid applicationId, string clientId, string email, string authenticationCode)
            => _api.GetApplicationToken(new
            {
                UserId = userId,
                ApplicationId = applicationId,
                ClientId = clientId,
                Email = email,
                AuthenticationCode = authenticationCode
            });

        public Task<ApplicationModel> GetImpersonatedApplicationToken(Guid userToImpersonateId, Guid supportUserId, Guid applicationId, string clientId, string authenticationCode)
            => _api.GetImpersonatedApplicationToken(new
            {
                UserToImpersonateId = userToImpersonateId,
                SupportUserId = supportUserId,
                ApplicationId = applicationId,
                ClientId = clientId,
                AuthenticationCode = authenticationCode
            });

        public Task<bool> IsAuthenticationCodeValidAsync(Guid userId, string authenticationCode)
            => _api.IsAuthenticationCodeValid(userId, authenticationCode);

        /// <summary>The auth code as the server wrote it: a JSON string, quotes included.</summary>
        public Task<string> GetAuthCodeByOldToken(string token, Guid userId)
            => _api.GetAuthCodeByOldToken(new { Token = token, UserId = userId });

        public Task<bool> ChangePassword(string email, string oldPassword, string newPassword)
            => _api.ChangePassword(new { Email = email, OldPassword = oldPassword, NewPassword = newPassword });

        public Task ResetPasswordAsync(string email)
            => _api.ResetPassword(new { Email = email });

        public Task<PasswordPolicyModel> GetDefaultPasswordPolicy()
            => _api.GetDefaultPasswordPolicy();

        public Task<PasswordPolicyModel> GetPasswordPolicyByRegionAsync(string region)
            => _api.GetPasswordPolicyByRegion(region);

        /// <summary>
        /// userId is not in the route template, so Refit sends it as a query parameter while
        /// clientId fills the path.
        /// </summary>
        public Task<ClientDetails> GetClientDetail(string clientId, Guid userId)
            => _api.GetClientDetail(clientId, userId);

        /// <summary>
        /// Awaiting lets the List be returned as IEnumerable, since Task&lt;T&gt; is not covariant.
        /// The enum goes over as its number, User as 0 and Resource as 1.
        /// </summary>
        public async Task<IEnumerable<ClientUser>> GetClientUsers(string clientId, Guid productId, ClientUserTypeEnum type)
            => await _api.GetClientUsers(clientId, productId, (int)type);
    }
}
