/*
 * Turns a client id and user id into compact JSON with default Json.NET settings and back, with no
 * custom date pattern or indentation.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ZentaTro.Security.Token.Models
{
    [DataContract]
    public class DataServiceToken
    {
        [DataMember]
        public string ClientId { get; set; }
        [DataMember]
        public Guid UserId { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static DataServiceToken Parse(string s)
        {
            return JsonConvert.DeserializeObject<DataServiceToken>(s);
        }
    }
}
