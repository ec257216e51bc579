/*
 * Realm-stored model for one hose's readings, keyed by the identifier that the second constructor
 * takes as an IMEI. That constructor marks the hose as heated and creates seven reading items.
 * Each item gets 0, the same IMEI, its own key string and the localized hose channel name. The
 * parameterless constructor leaves every reading null. The control mode is stored as an int and
 * exposed through an ignored enum wrapper.
 */
using Realms;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Realms.Weaving;

namespace Reactor.Common.Models.DB
{
    public class DBHose : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        public DBPressureItem Pressure { get; set; }
        public DBTemperatureItem Temperature { get; set; }
        public DBTemperatureItem SetpointTemperature { get; set; }
        public bool IsHeated { get; set; }
        public DBCurrentItem CurrentHeaterHose { get; set; }
        public DBCurrentItem CurrentHoseSetpoint { get; set; }
        public DBTemperatureItem TemperatureHeaterHoseA { get; set; }
        public DBTemperatureItem TemperatureHeaterHoseB { get; set; }
        /// <summary>
        /// Ignored keeps the enum out of the schema. Both accessors cast to and from
        /// ControlModeHeaterHoseInt, so the wrapper and the int always agree.
        /// </summary>
        [Ignored]
        public HoseControlMode ControlModeHeaterHose {
            get
            {
                return (HoseControlMode)this.ControlModeHeaterHoseInt;
            }
            set
            {
                this.ControlModeHeaterHoseInt = (int)value;
            }
        }
        public int ControlModeHeaterHoseInt { get; set; }

        /// <summary>
        /// Realm needs a public parameterless constructor to build objects it reads back. Objects
        /// made this way have no reading items.
        /// </summary>
        public DBHose()
        {
        }

        /// <summary>
        /// The hose Id is the IMEI, and the IMEI is also passed to every reading item.
        /// </summary>
        public DBHose(string imei)
        {
            this.Id = imei;
            IsHeated = true;
            // Each item differs only by type and key string. A new reading needs both a property
            // and a line here.
            Pressure = new DBPressureItem(0, imei, "PRESSURE", Channel.Hose.ToLocalizedString());
            Temperature = new DBTemperatureItem(0, imei, "TEMPERATURE", Channel.Hose.ToLocalizedString());
            SetpointTemperature = new DBTemperatureItem(0, imei, "SETPOINTTEMPERATURE", Channel.Hose.ToLocalizedString());
            CurrentHeaterHose = new DBCurrentItem(0, imei, "CURRENTHEATERHOSE", Channel.Hose.ToLocalizedString());
            CurrentHoseSetpoint = new DBCurrentItem(0, imei, "CURRENTHOSESETPOINT", Channel.Hose.ToLocalizedString());
            TemperatureHeaterHoseA = new DBTemperatureItem(0, imei, "TEMPERATUREHEATERHOSEA", Channel.Hose.ToLocalizedString());
            TemperatureHeaterHoseB = new DBTemperatureItem(0, imei, "TEMPERATUREHEATERHOSEB", Channel.Hose.ToLocalizedString());

        }
    }
}
