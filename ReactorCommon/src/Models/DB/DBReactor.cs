/*
 * Realm-persisted reactor record keyed by IMEI, with last connection and login times, a device
 * key, linked device data and a nullable flag for whether it was added automatically.
 */
using System;
using Realms;

namespace Reactor.Common.Models.DB
{
    public class DBReactor : RealmObject
    {
        #region properties

        [PrimaryKey, Preserve]
        public string IMEI { get; set; }
        [Preserve]
        public DateTimeOffset LastConnectedTime { get; set; }
        [Preserve]
        public DateTimeOffset LoginTime { get; set; }
        [Preserve]
        public DBDeviceData DBDeviceData { get; set; }
        [Preserve]
        public string DeviceKey { get; set; }
        [Preserve]
        public bool? IsAddedAutomatically { get; set; }

        #endregion
    }
}
