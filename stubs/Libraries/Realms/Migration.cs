// Stand-in for Realm .NET (not served here): what the migration callback receives.
namespace Realms
{
    /// <summary>
    /// Passed to the migration callback; NewRealm is the store, already in a write transaction.
    /// </summary>
    public class Migration
    {
        internal Migration(Realm newRealm)
        {
            NewRealm = newRealm;
        }

        public Realm NewRealm { get; }
    }
}
