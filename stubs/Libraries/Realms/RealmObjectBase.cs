// Stand-in for Realm .NET (not served here): managed state and the woven accessor API of stored objects.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Realms
{
    /// <summary>
    /// A stored object: unmanaged until added to a store. Woven classes keep their values in a
    /// store row once managed (GetValue/SetValue); plain classes keep them in their own fields.
    /// </summary>
    public abstract class RealmObjectBase : INotifyPropertyChanged
    {
        internal Realm _realm;
        internal Dictionary<string, object> _row;

        protected RealmObjectBase()
        {
            ObjectSchema.Get(GetType()).InitLists(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsManaged => _realm != null;

        public Realm Realm => _realm;

        protected RealmValue GetValue(string propertyName)
        {
            object value;
            return RealmValue.Create(_row.TryGetValue(propertyName, out value) ? value : null);
        }

        protected void SetValue(string propertyName, RealmValue value)
        {
            _row[propertyName] = value.Value;
        }

        /// <summary>
        /// Sets a primary key value; throws when another stored object already has it.
        /// </summary>
        protected void SetValueUnique(string propertyName, RealmValue value)
        {
            var other = _realm.Store.Find(GetType(), value.Value);
            if (other != null && other != this)
            {
                throw new Exceptions.RealmDuplicatePrimaryKeyValueException(GetType().Name + " with key " + value.Value + " already exists");
            }
            _row[propertyName] = value.Value;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
