// Stand-in for Realm .NET (not served here): a stored value as woven accessors pass it.
using System;

namespace Realms
{
    /// <summary>
    /// One stored value (string, number, bool, date or linked object); a missing value converts to
    /// the type's default.
    /// </summary>
    public struct RealmValue
    {
        private readonly object _value;

        private RealmValue(object value)
        {
            _value = value;
        }

        internal object Value => _value;

        internal static RealmValue Create(object value) => new RealmValue(value);

        public static implicit operator RealmValue(string value) => new RealmValue(value);

        public static implicit operator RealmValue(int value) => new RealmValue(value);

        public static implicit operator RealmValue(bool value) => new RealmValue(value);

        public static implicit operator RealmValue(DateTimeOffset? value) => new RealmValue(value);

        public static implicit operator RealmValue(RealmObjectBase value) => new RealmValue(value);

        public static explicit operator string(RealmValue value) => (string)value._value;

        public static explicit operator int(RealmValue value) => value._value == null ? 0 : Convert.ToInt32(value._value);

        public static explicit operator bool(RealmValue value) => value._value != null && (bool)value._value;

        public static explicit operator DateTimeOffset?(RealmValue value) => (DateTimeOffset?)value._value;

        public static explicit operator RealmObjectBase(RealmValue value) => (RealmObjectBase)value._value;
    }
}
