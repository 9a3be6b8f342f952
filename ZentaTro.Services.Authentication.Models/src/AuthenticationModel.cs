using System;
using System.Runtime.Serialization;

namespace ZentaTro.Services.Authentication.Models
{
    /// <summary>
    /// The result of a sign-in: who signed in and the authentication code that later calls pass
    /// back. Token is the legacy (v9) token, null for users who never had one.
    /// </summary>
    public class AuthenticationModel
    {
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string AuthenticationCode { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string PreferredLanguage { get; set; }

        [DataMember]
        public bool IsMustChangePassword { get; set; }

        [DataMember]
        public string Token { get; set; }
    }
}
