/*
 * Keeps user permission details in a Realm database, mapping between UserDetailDbo and the
 * string-keyed UserDetailDb records. The constructor clears every stored record synchronously, so
 * each new instance starts from an empty table. Save adds one record per call, and GetUserDetail
 * finds a record by its parsed ID. Guid fields are stored as strings and parsed back on read,
 * while the permission flags are copied unchanged in both directions.
 */
using System;
using System.Linq;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories.Impl.LocalDbObjects;
using Realms;

namespace SellaNia.Repositories.Impl
{
    public class UserDetailRepository: BaseRepository<UserDetailDb>, IUserDetailRepository
    {
        public UserDetailRepository()
        {
            // Runs on the constructing thread and commits before the constructor returns, so data
            // saved by an earlier instance is gone.
            var realm = RealmGetInstance();

            using (var transaction = realm.BeginWrite())
            {
                realm.RemoveAll<UserDetailDb>();
                transaction.Commit();
            }

            realm.Dispose();
        }

        public UserDetailDbo GetUserDetail(Guid id)
        {
            // Matches on the parsed ID; when no record matches, default(UserDetailDbo) is returned
            // instead of a mapped object.
            var userDetailDb = All().Where(d => new Guid(d.ID) == id).FirstOrDefault();
            if (userDetailDb == null) return default;
            return ToViewModel(userDetailDb);
        }

        public void Save(UserDetailDbo userDetail)
        {
            var realm = RealmGetInstance();

            // Write to database
            using (var transaction = realm.BeginWrite())
            {
                // Each call adds a new record in its own transaction; the Realm instance is
                // disposed after the commit.
                realm.Add(ToModel(userDetail));
                transaction.Commit();
            }

            realm.Dispose();
        }

        private UserDetailDb ToModel(UserDetailDbo user)
        {
            return new UserDetailDb
            {
                ID = user.ID.ToString(),
                Email = user.Email,
                UserId = user.UserId.ToString(),
                WebProfileId = user.WebProfileId.ToString(),
                ManageUsers = user.ManageUsers,
                ManageSecurityProfile = user.ManageSecurityProfile,
                ManageAssets = user.ManageAssets,
                ManageRule = user.ManageRule,
                ManagePOIs = user.ManagePOIs,
                ManageResources = user.ManageResources,
                ChangeTripType = user.ChangeTripType,
                AssignResource = user.AssignResource,
                ManageDDS = user.ManageDDS,
                ManageWorkSchedules = user.ManageWorkSchedules,
                ManageVehicleTypes = user.ManageVehicleTypes,
                ViewAllAssetTypes = user.ViewAllAssetTypes,
                ViewAllPoiTypes = user.ViewAllPoiTypes
            };
        }

        /// <summary>
        /// ID, UserId and WebProfileId must be valid Guid strings, since each is parsed with new
        /// Guid.
        /// </summary>
        private UserDetailDbo ToViewModel(UserDetailDb user)
        {
            return new UserDetailDbo
            {
                ID = new Guid(user.ID),
                Email = user.Email,
                UserId = new Guid(user.UserId),
                WebProfileId = new Guid(user.WebProfileId),
                ManageUsers = user.ManageUsers,
                ManageSecurityProfile = user.ManageSecurityProfile,
                ManageAssets = user.ManageAssets,
                ManageRule = user.ManageRule,
                ManagePOIs = user.ManagePOIs,
                ManageResources = user.ManageResources,
                ChangeTripType = user.ChangeTripType,
                AssignResource = user.AssignResource,
                ManageDDS = user.ManageDDS,
                ManageWorkSchedules = user.ManageWorkSchedules,
                ManageVehicleTypes = user.ManageVehicleTypes,
                ViewAllAssetTypes = user.ViewAllAssetTypes,
                ViewAllPoiTypes = user.ViewAllPoiTypes
            };
        }
    }
}
