/*
 * Stores a user's login state and tutorial flag in Realm, keyed by the integer primary key id.
 */
using Realms;
using Reactor.Common.Interfaces;

namespace Reactor.Common.Models.DB
{
    public class DbUser : RealmObject, IDbModel
    {
        [PrimaryKey]
        public int id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool IsTutorialShown { get; set; }
        public bool IsLoggedIn { get; set; }
    }
}
