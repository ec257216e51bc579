// Stand-in for Realm .NET (not served here): base class of the app's stored classes.
namespace Realms
{
    /// <summary>
    /// Base of a stored class: its auto-properties (not [Ignored]) are persisted.
    /// </summary>
    public abstract class RealmObject : RealmObjectBase
    {
    }
}
