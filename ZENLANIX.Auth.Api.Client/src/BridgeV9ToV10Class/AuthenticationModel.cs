using System;

namespace ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class
{
    /// <summary>
    /// The client's copy of a sign-in result. Token is the legacy (v9) token, null for users who
    /// never had one.
    /// </summary>
    public class AuthenticationModel
    {
        public Guid UserId { get; set; }

        public string AuthenticationCode { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PreferredLanguage { get; set; }

        public bool IsMustChangePassword { get; set; }

        public string Token { get; set; }
    }
}
