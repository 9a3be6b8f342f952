/*
 * Bundles user details, map bounds, branch options and map settings into one object. None of them
 * is created by default, so each may be null.
 */
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class InitialStateDto
    {
        [DataMember]
        public UserDetailDto UserDetails { get; set; }
        [DataMember]
        public MapBoundsDto MapBounds { get; set; }
        [DataMember]
        public BranchOptionsDto BranchOptions { get; set; }
        [DataMember]
        public MapSettingsResultDto MapSettingsResult { get; set; }
    }
}
