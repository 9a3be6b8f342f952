/*
 * Plain data holder that ties an application and a user together by Guid ids, along with the
 * client id, email and the application, refresh and global token strings. It has no behaviour or
 * validation of its own.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.Services.Authentication.Models
{
    public class ApplicationModel
    {
        [DataMember]
        public Guid ApplicationId { get; set; }

        [DataMember]
        public Guid ApplicationUserId { get; set; }

        /// <summary>
        /// This id is nullable, so its absence reads as null, while the non-nullable ids fall back
        /// to Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid? FCSupportUserId { get; set; }
        
        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string ApplicationToken { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        [DataMember]
        public Guid? WebUserProfileId { get; set; }

        [DataMember]
        public string GlobalToken { get; set; }
    }
}
