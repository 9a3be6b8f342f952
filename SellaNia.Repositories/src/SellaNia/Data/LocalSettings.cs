using Realms;

namespace SellaNia.Data;

/// <summary>
/// The app's local object store (the default realm in the app's data folder): one shared
/// instance for reads, and writes each in a transaction of their own.
/// </summary>
public class LocalSettings
{
    private readonly Lazy<Realm> _realmInstance = new Lazy<Realm>(Realm.GetInstance);

    /// <summary>
    /// The shared instance reads go through; it is never disposed.
    /// </summary>
    public Realm RealmInstance => _realmInstance.Value;

    /// <summary>
    /// Runs the changes in one write transaction and commits them; when the action throws,
    /// nothing is saved and the exception reaches the caller.
    /// </summary>
    public void WriteRealm(Action<Realm> action)
    {
        using var realm = Realm.GetInstance();
        using var transaction = realm.BeginWrite();
        action(realm);
        transaction.Commit();
    }

    /// <summary>
    /// As WriteRealm, on a thread-pool thread; returns at once, and a failed write is dropped.
    /// </summary>
    public void WriteRealmInNewThread(Action<Realm> action)
    {
        Task.Run(() => WriteRealm(action));
    }
}
