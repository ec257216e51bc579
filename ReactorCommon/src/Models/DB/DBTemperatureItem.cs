using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Realms;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// DB temperature item.
    /// </summary>
    public class DBTemperatureItem : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Realm persists this backing integer, while the enum-typed property is ignored and only
        /// converts to and from it.
        /// </summary>
        private int _units { get; set; }

        [Ignored]
        public TemperatureUnit Units
        {
            // A stored integer with no matching enum member still casts without error and comes
            // back as an undefined value.
            get { return (TemperatureUnit)_units; }
            set { _units = (int)value; }
        }

        public double Value { get; set; }

        public string StringValue { get; set; }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public DBTemperatureItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Reactor.Common.Models.DB.DBTemperatureItem"/> class.
        /// </summary>
        /// <param name="imei">Imei.</param>
        /// <param name="type">Type.</param>
        /// <param name="channel">Channel.</param>
        public DBTemperatureItem(string imei, string type, string channel = "")
        {
            // Key order here is IMEI, channel, type; with the default empty channel two items
            // differ only by type.
            Id = imei + channel + type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Reactor.Common.Models.DB.DBTemperatureItem"/> class.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="imei">Imei.</param>
        /// <param name="type">Type.</param>
        /// <param name="channel">Channel.</param>
        public DBTemperatureItem(double value, string imei, string type, string channel = "") : this(imei, type, channel)
        {
            // The display text and unit are not set here; the display text stays null and the unit
            // stays at enum value 0 until assigned.
            Value = value;
        }
    }
}
