/*
 * Holds a token as a contents object plus a signature string, and converts it to and from indented
 * JSON with one fixed date pattern. The contents type can also render itself alone, without
 * FCSupportUserId, as one named JSON property, while the outer token's serialization still writes
 * every contents member.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ZentaTro.Security.Token.Models
{
    [DataContract]
    public class ApplicationToken
    {
        [DataMember]
        public ApplicationTokenContents Contents { get; set; }
        [DataMember]
        public string Signature { get; set; }

        public override string ToString()
        {
            // FFF writes up to three fraction digits and drops trailing zeros, so half a second
            // comes out as .5, and K appends the offset or Z depending on the value's Kind.
            var settings = new JsonSerializerSettings
            {
                DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK",
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                Formatting = Formatting.Indented
            };
            return JsonConvert.SerializeObject(this, settings);
        }

        public static ApplicationToken Parse(string s)
        {
            var settings = new JsonSerializerSettings
            {
                DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK",
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                Formatting = Formatting.Indented
            };
            // Uses the same date pattern as ToString, so text written by ToString reads back the
            // same way.
            return JsonConvert.DeserializeObject<ApplicationToken>(s, settings);
        }
    }

    [DataContract]
    public class ApplicationTokenContents
    {
        [DataMember]
        public System.Guid UserId { get; set; }
        [DataMember]
        public string ClientId { get; set; }
        [DataMember]
        public string LegacyToken { get; set; }
        [DataMember]
        public System.Guid ApplicationId { get; set; }
        [DataMember]
        public System.Guid ApplicationUserId { get; set; }
        [DataMember]
        public DateTime ExpiryDate { get; set; }
        [DataMember]
        public System.Guid? FCSupportUserId { get; set; }

        public override string ToString()
        {
            // A fresh resolver is built on each call, and it leaves FCSupportUserId out of the
            // output even when it holds a value.
            var contractResolver = new PropertyIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(typeof(ApplicationTokenContents), "FCSupportUserId");
            var settings = new JsonSerializerSettings
            {
                DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK",
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                Formatting = Formatting.Indented,
                ContractResolver = contractResolver
            };

            var serialized = JsonConvert.SerializeObject(new { Contents = this }, settings);
            // Reparsing and picking the property gives a JProperty, so the result is the name and
            // value together, as "Contents": { ... }, rather than a standalone JSON object.
            return Newtonsoft.Json.Linq.JObject.Parse(serialized).Property("Contents").ToString();
        }
    }
}
