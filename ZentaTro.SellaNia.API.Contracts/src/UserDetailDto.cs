/*
 * Describes one user by email and two ids, followed by boolean flags for what that user may manage
 * or view.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so a new property needs
    /// the attribute too.
    /// </summary>
    [DataContract]
    public class UserDetailDto
    {
        #region User Details
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public Guid UserId { get; set; }
        /// <summary>
        /// Kept apart from UserId; both are Guids, so swapping them still compiles.
        /// </summary>
        [DataMember]
        public Guid WebProfileId { get; set; }
        #endregion

        #region Permissions
        /// <summary>
        /// An unset or absent flag deserializes as false, which denies that permission.
        /// </summary>
        [DataMember]
        public bool ManageUsers { get; set; }
        [DataMember]
        public bool ManageSecurityProfile { get; set; }
        [DataMember]
        public bool ManageAssets { get; set; }
        [DataMember]
        public bool ManageRule { get; set; }
        [DataMember]
        public bool ManagePOIs { get; set; }
        [DataMember]
        public bool ManageResources { get; set; }
        [DataMember]
        public bool ChangeTripType { get; set; }
        [DataMember]
        public bool AssignResource { get; set; }
        [DataMember]
        public bool ManageDDS { get; set; }
        [DataMember]
        public bool ManageWorkSchedules { get; set; }
        [DataMember]
        public bool ManageVehicleTypes { get; set; }
        [DataMember]
        public bool ViewAllAssetTypes { get; set; }
        [DataMember]
        public bool ViewAllPoiTypes { get; set; }
        #endregion
    }
}
