/*
 * Keeps at most one crash record in the local Realm store: saving replaces whatever record exists,
 * and reading maps the stored record to its data object or returns null when none is stored.
 */
using System.Linq;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories.Impl.LocalDbObjects;
using Realms;

namespace SellaNia.Repositories.Impl
{
    public class LastCrashInfoRepository: BaseRepository<LastCrashInfoDb>, ILastCrashInfoRepository
    {
        public LastCrashInfoDbo GetLastCrash()
        {
            var lastCrash = All().FirstOrDefault();
            if (lastCrash == null)
                return null;
            return ToViewModel(lastCrash);
        }

        public void Save(LastCrashInfoDbo item)
        {
            using (var realm = RealmGetInstance())
            using (var transaction = realm.BeginWrite())
            {
                // Removal and insertion run in one write transaction, so the old record is dropped
                // only when the new one is committed with it.
                realm.RemoveAll<LastCrashInfoDb>();
                realm.Add(ToModel(item), false);
                transaction.Commit();
            }
        }

        public LastCrashInfoDb ToModel(LastCrashInfoDbo item) =>
            new LastCrashInfoDb
            {
                Email = item.Email,
                ClientId = item.ClientId,
                IsAppInBackground = item.IsAppInBackground,
                Timestamp = item.Timestamp,
                Screen = item.Screen,
            };

        public LastCrashInfoDbo ToViewModel(LastCrashInfoDb item) =>
            new LastCrashInfoDbo
            {
                Email = item.Email,
                ClientId = item.ClientId,
                IsAppInBackground = item.IsAppInBackground,
                Timestamp = item.Timestamp,
                Screen = item.Screen,
            };
    }
}
