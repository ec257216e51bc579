// Stand-in for Realm .NET (not served here): a local store configuration with a migration callback.
namespace Realms
{
    /// <summary>
    /// Configuration of a local store; MigrationCallback runs when the file's schema version is
    /// lower than SchemaVersion.
    /// </summary>
    public class RealmConfiguration : RealmConfigurationBase
    {
        public delegate void MigrationCallbackDelegate(Migration migration, ulong oldSchemaVersion);

        public RealmConfiguration(string optionalPath = null) : base(optionalPath)
        {
        }

        public MigrationCallbackDelegate MigrationCallback { get; set; }
    }
}
