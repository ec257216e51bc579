using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// Cached current reading of a hose heater; one record per device, channel and type.
    /// </summary>
    public class DBCurrentItem : RealmObject
    {
        #region properties

        [PrimaryKey, Preserve]
        public string Id { get; set; }
        /// <summary>
        /// The unit persists here as the enum's int value; Units reads and writes through it.
        /// </summary>
        [Preserve]
        private int _units { get; set; }
        [Preserve]
        public double Value { get; set; }

        [Ignored]
        public CurrentUnit Units
        {
            get
            {
                return (CurrentUnit)_units;
            }
            set
            {
                _units = (int)value;
            }
        }

        #region ctors

        /// <summary>
        /// Realm uses this constructor when it creates objects.
        /// </summary>
        [Preserve]
        public DBCurrentItem()
        {
        }

        public DBCurrentItem(string imei, string type, string channel = "")
        {
            // Same key as the other DB items: IMEI, channel and type joined with no separator.
            Id = imei + channel + type;
        }

        public DBCurrentItem(double value, string imei, string type, string channel = "") : this(imei, type, channel)
        {
            Value = value;
        }

        #endregion
        #endregion
    }
}
