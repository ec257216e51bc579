/*
 * Stores a volume value in Realm under a key built from IMEI, channel and type.
 */
using System;
using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
    public class DBVolumeItem : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        /// <summary>
        /// Realm persists this int; Units is ignored by Realm and converts to and from it.
        /// </summary>
        int _units { get; set; }
        [Ignored]
        public VolumeUnit Units { get { return (VolumeUnit)_units; } set { _units = (int)value; } }
        public Double Value { get; set; }

        public DBVolumeItem()
        {

        }

        public DBVolumeItem(string imei, string type, string channel = "")
        {
            // Plain concatenation in the order IMEI, channel, type, e.g. "A1" + "" + "B" gives
            // "A1B".
            Id = imei + channel + type;
        }

        public DBVolumeItem(double value, string imei, string type, string channel = "") : this(imei, type, channel)
        {
            Value = value;
        }
    }
}
