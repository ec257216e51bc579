/*
 * Realm-persisted pressure reading keyed by IMEI, optional channel and type, storing a numeric and
 * a string value, with the unit kept as a private integer exposed through an enum property.
 */
using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
    public class DBPressureItem : RealmObject
    {
        #region properties

        [PrimaryKey, Preserve]
        public string Id { get; set; }
        [Preserve]
        private int _units { get; set; }
        [Preserve]
        public double Value { get; set; }
        [Preserve]
        public string StringValue { get; set; }

        /// <summary>
        /// Marked Ignored, so only _units is stored, and setting this writes the enum's integer
        /// value.
        /// </summary>
        [Ignored]
        public PressureUnit Units
        {
            get
            {
                return (PressureUnit)_units;
            }
            set
            {
                _units = (int)value;
            }
        }

        #region ctors

        [Preserve]
        public DBPressureItem()
        {
        }

        public DBPressureItem(string imei, string type, string channel = "")
        {
            // Plain concatenation with no separator: imei "A1", channel "2", type "P" gives
            // "A12P"; with the default empty channel it is imei + type.
            Id = imei + channel + type;
        }

        public DBPressureItem(double value, string imei, string type, string channel = "") : this(imei, type, channel)
        {
            Value = value;
        }

        #endregion
        #endregion
    }
}
