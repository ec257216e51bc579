// Stand-in for Realm .NET (not served here): where a store lives and which schema version it has.
using System;
using System.IO;

namespace Realms
{
    /// <summary>
    /// The store's file path (relative paths go under the personal folder), schema version and
    /// encryption key (accepted, not used).
    /// </summary>
    public abstract class RealmConfigurationBase
    {
        protected RealmConfigurationBase(string optionalPath)
        {
            DatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), optionalPath ?? "default.realm");
        }

        public string DatabasePath { get; }

        public ulong SchemaVersion { get; set; }

        public byte[] EncryptionKey { get; set; }
    }
}
