using System;
using System.Runtime.Serialization;

namespace ZentaTro.Services.Authentication.Models
{
    /// <summary>
    /// One application a user may open in one client account. Domain names the brand, which picks
    /// the theme and the terms shown.
    /// </summary>
    public class AuthenticationProductModel
    {
        [DataMember]
        public Guid ProductId { get; set; }

        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public Guid ProductUserId { get; set; }

        [DataMember]
        public string ProductImageUrl { get; set; }

        [DataMember]
        public string ProductUrl { get; set; }
    }
}
