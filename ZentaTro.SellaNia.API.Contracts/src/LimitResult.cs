/*
 * Reports whether a limit was exceeded. The empty constructor leaves DidExceedLimit false.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class LimitResult
    {
        public LimitResult()
        { }
        [DataMember]
        public bool DidExceedLimit { get; set; }
    }
}
