/*
 * Holds four int values a, r, g and b as a data contract; no range is enforced on them.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class RGBAColor
    {
        [DataMember]
        public int a { get; set; }
        [DataMember]
        public int r { get; set; }
        [DataMember]
        public int g { get; set; }
        [DataMember]
        public int b { get; set; }
    }
}
