// Stand-in for Realm .NET (not served here): the per-class helper a woven class supplies.
namespace Realms.Weaving
{
    /// <summary>
    /// Creates instances of a woven class, copies an unmanaged instance's fields into the store and
    /// reports its primary key.
    /// </summary>
    public interface IRealmObjectHelper
    {
        RealmObjectBase CreateInstance();

        void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults);

        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}
