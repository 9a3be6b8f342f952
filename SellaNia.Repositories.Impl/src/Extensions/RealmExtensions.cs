/*
 * Extension that commits a Realm write transaction and then disposes the given Realm instance.
 */
using Realms;

namespace SellaNia.Repositories.Impl.Extensions
{
    public static class RealmExtensions
    {
        public static void CommitCustom(this Transaction transaction,Realm realm)
        {
            transaction.Commit();
            realm.Dispose();
        }
    }
}
