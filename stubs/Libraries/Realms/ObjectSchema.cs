// Stand-in for Realm .NET (not served here): what the store persists of one class, found by reflection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Realms.Weaving;

namespace Realms
{
    /// <summary>
    /// The persisted properties of a stored class (auto-properties and [WovenProperty] ones, not
    /// [Ignored]), its primary key and, for a woven class, its helper.
    /// </summary>
    internal sealed class ObjectSchema
    {
        private const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly ConcurrentDictionary<Type, ObjectSchema> _schemas = new ConcurrentDictionary<Type, ObjectSchema>();

        private readonly Dictionary<string, FieldInfo> _fields = new Dictionary<string, FieldInfo>();

        private ObjectSchema(Type type)
        {
            var woven = type.GetCustomAttribute<WovenAttribute>();
            if (woven != null)
            {
                Helper = (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true);
            }

            Properties = new List<PropertyInfo>();
            for (var t = type; t != null && t != typeof(RealmObject) && t != typeof(RealmObjectBase); t = t.BaseType)
            {
                foreach (var property in t.GetProperties(Members))
                {
                    // A get-only auto-property also has such a backing field, so it is persisted
                    // here, whereas Realm persists only properties that have a setter.
                    var field = t.GetField("<" + property.Name + ">k__BackingField", Members);
                    if (property.IsDefined(typeof(IgnoredAttribute)) || (field == null && !property.IsDefined(typeof(WovenPropertyAttribute))))
                    {
                        continue;
                    }
                    Properties.Add(property);
                    if (field != null)
                    {
                        _fields[property.Name] = field;
                    }
                    if (property.IsDefined(typeof(PrimaryKeyAttribute)))
                    {
                        PrimaryKey = property;
                    }
                }
            }
        }

        public List<PropertyInfo> Properties { get; }

        public PropertyInfo PrimaryKey { get; }

        public IRealmObjectHelper Helper { get; }

        public bool IsWoven => Helper != null;

        public static ObjectSchema Get(Type type) => _schemas.GetOrAdd(type, t => new ObjectSchema(t));

        public static bool IsLink(Type type) => typeof(RealmObjectBase).IsAssignableFrom(type);

        public static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>);

        public object GetKey(RealmObjectBase obj)
        {
            object value;
            if (IsWoven)
            {
                return Helper.TryGetPrimaryKeyValue((RealmObject)obj, out value) ? value : null;
            }
            return Read(obj, PrimaryKey);
        }

        /// <summary>
        /// Reads a persisted value: from the row of a managed woven object, else from the field.
        /// </summary>
        public object Read(RealmObjectBase obj, PropertyInfo property)
        {
            object value;
            if (IsWoven)
            {
                return obj._row.TryGetValue(property.Name, out value) ? value : null;
            }
            return _fields[property.Name].GetValue(obj);
        }

        public void Write(RealmObjectBase obj, PropertyInfo property, object value)
        {
            if (IsWoven)
            {
                obj._row[property.Name] = value;
            }
            else
            {
                _fields[property.Name].SetValue(obj, value);
            }
        }

        /// <summary>
        /// Gives a new plain object empty lists for its IList properties, so callers can fill them.
        /// </summary>
        public void InitLists(RealmObjectBase obj)
        {
            if (IsWoven)
            {
                return;
            }
            foreach (var property in Properties)
            {
                if (IsList(property.PropertyType) && Read(obj, property) == null)
                {
                    var listType = typeof(List<>).MakeGenericType(property.PropertyType.GetGenericArguments());
                    Write(obj, property, Activator.CreateInstance(listType));
                }
            }
        }
    }
}
