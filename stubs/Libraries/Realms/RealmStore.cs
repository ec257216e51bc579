// Stand-in for Realm .NET (not served here): the in-memory objects of one file, saved to it as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Exceptions;

namespace Realms
{
    /// <summary>
    /// The objects stored at one path, by class. The file holds the schema version and every
    /// object's persisted values; links and list items are saved as the target's index.
    /// </summary>
    internal sealed class RealmStore
    {
        private static readonly Dictionary<string, RealmStore> _stores = new Dictionary<string, RealmStore>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private readonly string _path;
        private readonly object _sync = new object();
        private readonly object _writeLock = new object();
        private Dictionary<Type, List<RealmObjectBase>> _objects = new Dictionary<Type, List<RealmObjectBase>>();
        private ulong _schemaVersion;
        private int _depth;
        private int _writerThread;

        private RealmStore(string path)
        {
            _path = path;
        }

        public bool IsInTransaction => _writerThread == Environment.CurrentManagedThreadId;

        public static RealmStore Open(RealmConfigurationBase config)
        {
            var path = Path.GetFullPath(config.DatabasePath);
            lock (_stores)
            {
                RealmStore store;
                // Every caller on every thread gets the same store and the same object instances,
                // whereas Realm confines an instance and its objects to the thread that opened it.
                if (_stores.TryGetValue(path, out store))
                {
                    return store;
                }
                store = new RealmStore(path);
                _stores[path] = store;
                try
                {
                    var existed = store.Load();
                    var oldVersion = store._schemaVersion;
                    store._schemaVersion = config.SchemaVersion;
                    var callback = (config as RealmConfiguration)?.MigrationCallback;
                    if (existed && oldVersion < config.SchemaVersion && callback != null)
                    {
                        var realm = new Realm(store);
                        realm.Write(() => callback(new Migration(realm), oldVersion));
                    }
                    else if (!existed || oldVersion != config.SchemaVersion)
                    {
                        store.Save();
                    }
                }
                catch
                {
                    _stores.Remove(path);
                    throw;
                }
                return store;
            }
        }

        public void BeginWrite()
        {
            Monitor.Enter(_writeLock);
            // A write begun on a thread that already holds one nests, counted by _depth, and only
            // the outermost end saves, whereas Realm throws on a nested write.
            _depth++;
            _writerThread = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Ends a transaction: the outermost one saves the file, or reloads it when not committed.
        /// </summary>
        public void EndWrite(bool commit)
        {
            try
            {
                _depth--;
                if (_depth == 0)
                {
                    _writerThread = 0;
                    if (commit)
                    {
                        Save();
                    }
                    else
                    {
                        // A rollback reloads the file into new instances, so objects that callers
                        // hold are not the ones now stored, whereas Realm discards the changes on
                        // the same objects.
                        Load();
                    }
                }
            }
            finally
            {
                Monitor.Exit(_writeLock);
            }
        }

        public IEnumerable<RealmObjectBase> Enumerate(Type type)
        {
            RealmObjectBase[] items;
            lock (_sync)
            {
                // The items are copied when enumeration starts, so later adds and removes are not
                // seen, whereas Realm's query results are live.
                items = ListOf(type).ToArray();
            }
            foreach (var item in items)
            {
                yield return item;
            }
        }

        public RealmObjectBase Find(Type type, object key)
        {
            var schema = ObjectSchema.Get(type);
            lock (_sync)
            {
                return ListOf(type).FirstOrDefault(o => Equals(schema.GetKey(o), key));
            }
        }

        public void Add(RealmObjectBase obj, bool update, Realm realm)
        {
            // Add does not check for an open write transaction, whereas Realm throws when adding
            // outside one.
            if (obj._realm != null && obj._realm.Store == this)
            {
                return;
            }
            var type = obj.GetType();
            var schema = ObjectSchema.Get(type);
            RealmObjectBase existing = null;
            object key = null;
            if (schema.PrimaryKey != null)
            {
                key = schema.GetKey(obj);
                existing = Find(type, key);
                if (existing != null && !update)
                {
                    throw new RealmDuplicatePrimaryKeyValueException(type.Name + " with key " + key + " already exists");
                }
            }
            if (schema.IsWoven)
            {
                obj._row = existing != null ? existing._row : new Dictionary<string, object>();
                if (existing == null && schema.PrimaryKey != null)
                {
                    obj._row[schema.PrimaryKey.Name] = key;
                }
            }
            obj._realm = realm;
            lock (_sync)
            {
                var list = ListOf(type);
                if (existing == null)
                {
                    list.Add(obj);
                }
                else
                {
                    // With update, a plain object replaces the stored instance, which becomes
                    // unmanaged, whereas Realm updates the existing object, so references to it
                    // see the new values.
                    list[list.IndexOf(existing)] = obj;
                    Repoint(existing, obj);
                    if (!schema.IsWoven)
                    {
                        existing._realm = null;
                    }
                }
            }

            if (schema.IsWoven)
            {
                // A new row already holds the defaults, so only an existing row gets every value.
                schema.Helper.CopyToRealm(obj, update, existing == null);
                return;
            }
            foreach (var property in schema.Properties)
            {
                var value = schema.Read(obj, property);
                if (value != null && ObjectSchema.IsLink(property.PropertyType))
                {
                    Add((RealmObjectBase)value, update, realm);
                }
                else if (value != null && ObjectSchema.IsList(property.PropertyType))
                {
                    foreach (var item in ((IEnumerable)value).Cast<RealmObjectBase>().ToList())
                    {
                        Add(item, update, realm);
                    }
                }
            }
        }

        public void Remove(RealmObjectBase obj)
        {
            lock (_sync)
            {
                ListOf(obj.GetType()).Remove(obj);
                Repoint(obj, null);
                // A removed object becomes unmanaged and keeps its values, whereas in Realm it
                // stays managed but is no longer valid.
                obj._realm = null;
            }
        }

        private List<RealmObjectBase> ListOf(Type type)
        {
            List<RealmObjectBase> list;
            if (!_objects.TryGetValue(type, out list))
            {
                list = new List<RealmObjectBase>();
                _objects[type] = list;
            }
            return list;
        }

        /// <summary>
        /// Points every stored link and list item from one object to its replacement (or drops it).
        /// </summary>
        private void Repoint(RealmObjectBase old, RealmObjectBase replacement)
        {
            foreach (var item in _objects.Values.SelectMany(l => l))
            {
                var schema = ObjectSchema.Get(item.GetType());
                foreach (var property in schema.Properties)
                {
                    var value = schema.Read(item, property);
                    if (ReferenceEquals(value, old))
                    {
                        schema.Write(item, property, replacement);
                    }
                    else if (value != null && ObjectSchema.IsList(property.PropertyType))
                    {
                        var list = (IList)value;
                        for (var i = list.Count - 1; i >= 0; i--)
                        {
                            if (!ReferenceEquals(list[i], old))
                            {
                                continue;
                            }
                            if (replacement == null)
                            {
                                list.RemoveAt(i);
                            }
                            else
                            {
                                list[i] = replacement;
                            }
                        }
                    }
                }
            }
        }

        private void Save()
        {
            lock (_sync)
            {
                var all = _objects.Values.SelectMany(l => l).ToList();
                var ids = new Dictionary<RealmObjectBase, int>();
                for (var i = 0; i < all.Count; i++)
                {
                    ids[all[i]] = i;
                }
                var items = new JArray();
                foreach (var obj in all)
                {
                    var schema = ObjectSchema.Get(obj.GetType());
                    var data = new JObject { ["$type"] = obj.GetType().FullName };
                    foreach (var property in schema.Properties)
                    {
                        var value = schema.Read(obj, property);
                        int id;
                        if (value == null)
                        {
                            data[property.Name] = JValue.CreateNull();
                        }
                        else if (ObjectSchema.IsLink(property.PropertyType))
                        {
                            data[property.Name] = ids.TryGetValue((RealmObjectBase)value, out id) ? new JValue(id) : JValue.CreateNull();
                        }
                        else if (ObjectSchema.IsList(property.PropertyType))
                        {
                            var linked = ((IEnumerable)value).Cast<RealmObjectBase>().Where(ids.ContainsKey);
                            data[property.Name] = new JArray(linked.Select(x => (object)ids[x]).ToArray());
                        }
                        else
                        {
                            data[property.Name] = JToken.FromObject(value);
                        }
                    }
                    items.Add(data);
                }
                var root = new JObject { ["SchemaVersion"] = _schemaVersion, ["Objects"] = items };
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, root.ToString(Formatting.None));
            }
        }

        /// <summary>
        /// Replaces the objects in memory with those in the file; returns whether the file exists.
        /// </summary>
        private bool Load()
        {
            lock (_sync)
            {
                _objects = new Dictionary<Type, List<RealmObjectBase>>();
                _schemaVersion = 0;
                if (!File.Exists(_path))
                {
                    return false;
                }
                var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
                var root = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(_path), settings);
                _schemaVersion = root.Value<ulong>("SchemaVersion");
                var items = (JArray)root["Objects"];
                var created = new RealmObjectBase[items.Count];
                var realm = new Realm(this);
                for (var i = 0; i < items.Count; i++)
                {
                    var type = FindType((string)items[i]["$type"]);
                    if (type == null)
                    {
                        continue;
                    }
                    var schema = ObjectSchema.Get(type);
                    var obj = schema.IsWoven ? schema.Helper.CreateInstance() : (RealmObjectBase)Activator.CreateInstance(type, true);
                    obj._realm = realm;
                    obj._row = schema.IsWoven ? new Dictionary<string, object>() : null;
                    created[i] = obj;
                    ListOf(type).Add(obj);
                }
                for (var i = 0; i < items.Count; i++)
                {
                    var obj = created[i];
                    if (obj == null)
                    {
                        continue;
                    }
                    var schema = ObjectSchema.Get(obj.GetType());
                    foreach (var property in schema.Properties)
                    {
                        var token = items[i][property.Name];
                        if (token == null)
                        {
                            continue;
                        }
                        if (ObjectSchema.IsLink(property.PropertyType))
                        {
                            schema.Write(obj, property, token.Type == JTokenType.Null ? null : created[(int)token]);
                        }
                        else if (ObjectSchema.IsList(property.PropertyType))
                        {
                            var list = (IList)schema.Read(obj, property);
                            foreach (var id in token)
                            {
                                list.Add(created[(int)id]);
                            }
                        }
                        else
                        {
                            schema.Write(obj, property, token.ToObject(property.PropertyType));
                        }
                    }
                }
                return true;
            }
        }

        private static Type FindType(string name)
        {
            lock (_types)
            {
                Type type;
                if (!_types.TryGetValue(name, out type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                    _types[name] = type;
                }
                return type;
            }
        }
    }
}
