/*
 * A Realm-persisted user record that holds an email and three string identifiers, followed by one
 * boolean flag for each permission. The Preserve attributes keep each property from being stripped
 * by the linker.
 */
using Realms;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    public class UserDetailDb: RealmObject
    {
        [Preserve]
        public string ID { get; set; }
        [Preserve]
        public string Email { get; set; }
        [Preserve]
        public string UserId { get; set; }
        [Preserve]
        public string WebProfileId { get; set; }
        /// <summary>
        /// These are plain bools with no defaults, so any flag that is never assigned reads as
        /// false and a newly created object grants no permission.
        /// </summary>
        [Preserve]
        public bool ManageUsers { get; set; }
        [Preserve]
        public bool ManageSecurityProfile { get; set; }
        [Preserve]
        public bool ManageAssets { get; set; }
        [Preserve]
        public bool ManageRule { get; set; }
        [Preserve]
        public bool ManagePOIs { get; set; }
        [Preserve]
        public bool ManageResources { get; set; }
        [Preserve]
        public bool ChangeTripType { get; set; }
        [Preserve]
        public bool AssignResource { get; set; }
        [Preserve]
        public bool ManageDDS { get; set; }
        [Preserve]
        public bool ManageWorkSchedules { get; set; }
        [Preserve]
        public bool ManageVehicleTypes { get; set; }
        [Preserve]
        public bool ViewAllAssetTypes { get; set; }
        [Preserve]
        public bool ViewAllPoiTypes { get; set; }
    }
}
