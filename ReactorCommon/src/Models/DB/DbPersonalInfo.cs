/*
 * Realm-persisted personal profile with email, names, language, country, phone, active company
 * profile id and an email subscription flag, held as a single row under a fixed key.
 */
using Realms;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// Persona entity with information like username, email and etc.
    /// </summary>
    public class DbPersonalInfo : RealmObject
    {
        /// <summary>
        /// Fixed at 1 with a private setter, so every instance has the same key and a realm can
        /// hold at most one row of this type.
        /// </summary>
        [PrimaryKey, Preserve]
        public int PrimaryKey { get; private set; } = 1;

        #region properties

        /// <summary>
        /// This Id is a plain field, separate from the fixed PrimaryKey.
        /// </summary>
        [Preserve]
        public string Id { get; set; }

        [Preserve]
        public string Email { get; set; }

        [Preserve]
        public string FirstName { get; set; }

        [Preserve]
        public string LastName { get; set; }

        [Preserve]
        public string Language { get; set; }

        [Preserve]
        public string Country { get; set; }

        [Preserve]
        public string Phone { get; set; }

        [Preserve]
        public string ActiveCompanyProfileId { get; set; }

        [Preserve]
        public bool IsEmailSubscription { get; set; }

        #endregion
    }
}
