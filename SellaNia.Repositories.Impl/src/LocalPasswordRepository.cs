/*
 * Stores one local password per email in Realm and matches emails case-insensitively by
 * lowercasing both sides; saving replaces any record whose email matches.
 */
using System.Linq;
using System.Security;
using SellaNia.Data.DataObjects;
using SellaNia.Repositories.Impl.LocalDbObjects;
using Realms;

namespace SellaNia.Repositories.Impl
{
    public class LocalPasswordRepository : BaseRepository<LocalPasswordDb>, ILocalPasswordRepository
    {
        public SecureString GetPasswordForEmail(string email)
        {
            // Both the stored and the given email are lowercased, so neither may be null; the
            // result is null when no record matches.
            var localPassword = All().Where(p => p.Email.ToLower() == email.ToLower()).FirstOrDefault();
            return localPassword?.Password;
        }

        public void SaveOrUpdate(LocalPasswordDbo localPassword)
        {
            using (var realm = RealmGetInstance())
            using (var transaction = realm.BeginWrite())
            {
                // AsEnumerable loads every record into memory so the lowercase comparison runs in
                // C#; a differently cased spelling of a stored email therefore replaces that
                // record.
                var existingLocalPassword = realm.All<LocalPasswordDb>().AsEnumerable().Where(i => i.Email.ToLower() == localPassword.Email.ToLower()).FirstOrDefault();
                if(existingLocalPassword != null)
                {                   
                    realm.Remove(existingLocalPassword);
                }
                realm.Add(ToModel(localPassword), false);
                transaction.Commit();
            }
        }


        public LocalPasswordDb ToModel(LocalPasswordDbo localPassword) =>
            new LocalPasswordDb
            {
                Email = localPassword.Email,
                Password = localPassword.Password,
            };
    }
}
