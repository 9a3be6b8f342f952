/*
 * Declares a data contract with no members, so it serializes as an empty object.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class AssetSnapshotCoreInfo
    {
    }
}
