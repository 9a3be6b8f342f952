/*
 * Holds single sign-on client settings: authority, client id, response type, scope and prompt as
 * strings, plus two flags.
 */
using System.Runtime.Serialization;

namespace ZentaTro.Services.Authentication.Models
{
    public class SSOAuthenticationSettingsModel
    {
        [DataMember]
        public string Authority { get; set; }

        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public string ResponseType { get; set; }

        [DataMember]
        public string Scope { get; set; }

        [DataMember]
        public string Prompt { get; set; }

        /// <summary>
        /// Both flags are false unless set.
        /// </summary>
        [DataMember]
        public bool FilterProtocolClaims { get; set; }

        [DataMember]
        public bool LoadUserInfo { get; set; }
    }
}
