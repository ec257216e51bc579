// Stand-in for Realm .NET (not served here): a handle on the object store of one configuration path.
using System;
using System.Linq;

namespace Realms
{
    /// <summary>
    /// A handle on one store; every handle over the same path shares that store. Write runs a
    /// transaction that saves the store to its file when it ends, or reloads the file if it throws.
    /// </summary>
    public class Realm : IDisposable
    {
        private readonly RealmStore _store;

        internal Realm(RealmStore store)
        {
            _store = store;
        }

        internal RealmStore Store => _store;

        public bool IsInTransaction => _store.IsInTransaction;

        /// <summary>
        /// Opens the store of the configuration's path; the first open in a process loads the file
        /// and runs the migration callback when the file's schema version is older.
        /// </summary>
        public static Realm GetInstance(RealmConfigurationBase config) => new Realm(RealmStore.Open(config));

        public void Write(Action action)
        {
            Write(() =>
            {
                action();
                return true;
            });
        }

        public T Write<T>(Func<T> function)
        {
            _store.BeginWrite();
            var committed = false;
            try
            {
                var result = function();
                committed = true;
                return result;
            }
            finally
            {
                _store.EndWrite(committed);
            }
        }

        /// <summary>
        /// Adds the object with its linked objects and lists; with update an object with the same
        /// primary key is replaced, without it a duplicate key throws.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObjectBase
        {
            _store.Add(obj, update, this);
            return obj;
        }

        public T Find<T>(string primaryKey) where T : RealmObject => (T)_store.Find(typeof(T), primaryKey);

        public IQueryable<T> All<T>() where T : RealmObject => _store.Enumerate(typeof(T)).Cast<T>().AsQueryable();

        public void Remove(RealmObjectBase obj)
        {
            _store.Remove(obj);
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            foreach (var obj in _store.Enumerate(typeof(T)).ToList())
            {
                _store.Remove(obj);
            }
        }

        public void Dispose()
        {
        }
    }
}
