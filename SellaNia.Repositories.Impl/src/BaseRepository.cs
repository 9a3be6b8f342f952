using System.Collections.Generic;
using System.Linq;
using Realms;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Base of the repositories over the app's local store (the default realm in the app's data
    /// folder), for objects of type T.
    /// </summary>
    public abstract class BaseRepository<T> where T : RealmObject
    {
        /// <summary>A new instance of the store; the caller disposes it.</summary>
        protected Realm RealmGetInstance() => Realm.GetInstance();

        /// <summary>
        /// Every stored T, read into memory, so callers may filter them with any code and use them
        /// after the store instance is closed.
        /// </summary>
        protected IEnumerable<T> All()
        {
            using (var realm = RealmGetInstance())
            {
                return realm.All<T>().ToList();
            }
        }
    }
}
