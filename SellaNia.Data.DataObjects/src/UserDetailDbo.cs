/*
 * Captures a user's identity, their user and web profile IDs, and a set of boolean permission
 * flags.
 */
using System;

namespace SellaNia.Data.DataObjects
{
    public class UserDetailDbo
    {
        /// <summary>
        /// ID and UserId are separate Guids with no default, so both stay Guid.Empty until set.
        /// </summary>
        public Guid ID { get; set; }
        public string Email { get; set; }
        public Guid UserId { get; set; }
        public Guid WebProfileId { get; set; }
        /// <summary>
        /// Every flag defaults to false, so a freshly created object grants no rights until each
        /// one is set.
        /// </summary>
        public bool ManageUsers { get; set; }
        public bool ManageSecurityProfile { get; set; }
        public bool ManageAssets { get; set; }
        public bool ManageRule { get; set; }
        public bool ManagePOIs { get; set; }
        public bool ManageResources { get; set; }
        public bool ChangeTripType { get; set; }
        public bool AssignResource { get; set; }
        public bool ManageDDS { get; set; }
        public bool ManageWorkSchedules { get; set; }
        public bool ManageVehicleTypes { get; set; }
        public bool ViewAllAssetTypes { get; set; }
        public bool ViewAllPoiTypes { get; set; }
    }
}
