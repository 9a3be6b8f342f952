// Stand-in for the Realm package's Realms.Realm (not served here): an object store kept on disk in
// the app's data folder (Android.App.Application.Context.FilesDir), in the folder default.realm,
// one JSON file per object type. Reads see what was committed; changes made inside a write
// transaction become visible to other instances and durable when it commits.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Realms
{
    public class Realm : IDisposable
    {
        static readonly ConcurrentDictionary<string, SemaphoreSlim> WriteLocks = new ConcurrentDictionary<string, SemaphoreSlim>();
        static readonly ConcurrentDictionary<string, RealmTable> Tables = new ConcurrentDictionary<string, RealmTable>();

        readonly string _folder;
        Transaction _transaction;
        /// <summary>The tables the open write transaction changed, as they will be once it commits.</summary>
        Dictionary<Type, List<RealmObject>> _changed;

        Realm(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Opens the default realm of the app's data folder. Every instance over the same folder
        /// shares the same stored objects; callers dispose the instance when done.
        /// </summary>
        public static Realm GetInstance() =>
            new Realm(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "default.realm"));

        /// <summary>
        /// The objects of type T as they are now (inside a write transaction, with its changes).
        /// The result is a snapshot: the objects stay readable after the realm is disposed, and
        /// removing some while enumerating it is allowed.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            IEnumerable<RealmObject> rows = _changed != null && _changed.TryGetValue(typeof(T), out var changed)
                ? changed
                : Table(typeof(T)).Rows;
            return rows.Cast<T>().ToList().AsQueryable();
        }

        /// <summary>
        /// Starts a write transaction. Only one write transaction runs at a time over a realm
        /// folder, so this waits for another instance's to end; transactions cannot be nested.
        /// </summary>
        public Transaction BeginWrite()
        {
            if (_transaction != null)
                throw new InvalidOperationException("The realm is already in a write transaction; transactions cannot be nested.");
            WriteLocks.GetOrAdd(_folder, _ => new SemaphoreSlim(1, 1)).Wait();
            _changed = new Dictionary<Type, List<RealmObject>>();
            return _transaction = new Transaction(this);
        }

        /// <summary>
        /// The object of type T whose [PrimaryKey] property equals <paramref name="primaryKey"/>,
        /// or null. Inside a write transaction, changes made to the returned object are saved when
        /// the transaction commits.
        /// </summary>
        public T Find<T>(object primaryKey) where T : RealmObject
        {
            var key = PrimaryKey(typeof(T)) ?? throw new InvalidOperationException(typeof(T).Name + " has no primary key.");
            var rows = _transaction != null ? Changing(typeof(T)) : (IEnumerable<RealmObject>)Table(typeof(T)).Rows;
            return (T)rows.FirstOrDefault(r => Equals(key.GetValue(r), primaryKey));
        }

        /// <summary>
        /// Adds the object to the realm in the open write transaction; adding an object already in
        /// the realm is a no-op. When its type has a primary key and an object with the same key is
        /// stored, update replaces that object, and without update the add fails.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            var rows = Changing(obj.GetType());
            if (rows.Any(r => ReferenceEquals(r, obj)))
                return obj;
            var key = PrimaryKey(obj.GetType());
            var index = key == null ? -1 : rows.FindIndex(r => Equals(key.GetValue(r), key.GetValue(obj)));
            if (index < 0)
                rows.Add(obj);
            else if (update)
                rows[index] = obj;
            else
                throw new InvalidOperationException($"An object of type {obj.GetType().Name} with primary key {key.GetValue(obj)} is already stored.");
            return obj;
        }

        /// <summary>Adds each object as Add(obj, update) does.</summary>
        public void Add<T>(IEnumerable<T> objs, bool update = false) where T : RealmObject
        {
            foreach (var obj in objs)
                Add(obj, update);
        }

        /// <summary>Removes an object read from this realm, in the open write transaction.</summary>
        public void Remove(RealmObject obj)
        {
            var rows = Changing(obj.GetType());
            var index = rows.FindIndex(r => ReferenceEquals(r, obj));
            if (index < 0)
                throw new ArgumentException("The object is not managed by this realm.", nameof(obj));
            rows.RemoveAt(index);
        }

        /// <summary>Removes every object of type T, in the open write transaction.</summary>
        public void RemoveAll<T>() where T : RealmObject => Changing(typeof(T)).Clear();

        /// <summary>Closes the instance; a write transaction still open is rolled back.</summary>
        public void Dispose() => _transaction?.Dispose();

        /// <summary>Ends the open write transaction, saving the changed tables when it commits.</summary>
        internal void EndWrite(bool commit)
        {
            try
            {
                if (commit)
                    foreach (var changed in _changed)
                        Table(changed.Key).Save(changed.Value);
            }
            finally
            {
                _changed = null;
                _transaction = null;
                WriteLocks[_folder].Release();
            }
        }

        List<RealmObject> Changing(Type type)
        {
            if (_transaction == null)
                throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
            if (!_changed.TryGetValue(type, out var rows))
                _changed[type] = rows = new List<RealmObject>(Table(type).Rows);
            return rows;
        }

        static PropertyInfo PrimaryKey(Type type) =>
            type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);

        RealmTable Table(Type type)
        {
            var path = Path.Combine(_folder, type.FullName + ".json");
            return Tables.GetOrAdd(path, p => new RealmTable(p, type));
        }
    }
}
