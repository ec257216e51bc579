/*
 * Realm-persisted reactor event with code, integer alert type, action, description, read flag and
 * date, keyed by device token plus code.
 */
using System;
using Realms;

namespace Reactor.Common.Models.DB
{
    public class DBReactorEvent : RealmObject
    {
        #region properties

        [PrimaryKey, Preserve]
        public string Id { get; set; }
        [Preserve]
        public string Code { get; set; }
        [Preserve]
        public int AlertType { get; set; }
        [Preserve]
        public string Action { get; set; }
        [Preserve]
        public string DeviceToken { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public bool IsRead { get; set; }
        [Preserve]
        public DateTimeOffset Date { get; set; }

        #region ctors
        /// <summary>
        /// Realm creates instances through a parameterless constructor when reading objects back.
        /// </summary>
        [Preserve]
        public DBReactorEvent()
        {
        }

        public DBReactorEvent(string code, string deviceToken)
        {
            // Token first, no separator: token "T" and code "42" give "T42", so the same pair
            // always yields the same key.
            Id = deviceToken + code;
            Code = code;
            DeviceToken = deviceToken;
        }

        #endregion
        #endregion
    }
}
