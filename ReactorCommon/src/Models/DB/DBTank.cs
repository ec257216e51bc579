/*
 * Persists one tank's readings as a Realm object keyed by device and channel. The two-argument
 * constructor fills every reading property except IsHeated with a child item of value 0. Each
 * child is built from the imei, the localized channel text and a type tag. For the temperature
 * children, these three are concatenated into the child's Id.
 */
using System;
using Realms;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.Models.DB
{
    /// <summary>
    /// DB tank.
    /// </summary>
    public class DBTank : RealmObject
    {
        /// <summary>
        /// The two-argument constructor sets this to the imei followed by the localized channel
        /// text. The parameterless constructor leaves it null.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public DBPressureItem Pressure { get; set; }

        public DBTemperatureItem Temperature { get; set; }

        public DBTemperatureItem SetpointTemperature { get; set; }

        public DBVolumeItem Level { get; set; }

        public DBVolumeItem Capacity { get; set; }

        public DBVolumeItem VolumePump { get; set; }

        /// <summary>
        /// The two-argument constructor leaves this unset, so it starts false.
        /// </summary>
        public Boolean IsHeated { get; set; }

        public DBVolumeItem MaterialAmount { get; set; }

        public DBTemperatureItem TemperatureAdjustmentAutoPressureBalance { get; set; }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public DBTank()
        {
        }

        /// <summary>
        /// Initializes an empty tank for the given device and channel.
        /// </summary>
        /// <param name="imei">Imei.</param>
        /// <param name="channel">Channel.</param>
        public DBTank(string imei, Channel channel)
        {
            // The same imei and channel always produce the same Id.
            Id = imei + channel.ToLocalizedString();
            Pressure = new DBPressureItem(0, imei, "PRESSURE", channel.ToLocalizedString());
            // With imei "123" and channel text "Ch1", this item's Id becomes "123Ch1TEMPERATURE",
            // because DBTemperatureItem joins imei, channel and type in that order.
            Temperature = new DBTemperatureItem(0, imei, "TEMPERATURE", channel.ToLocalizedString());
            SetpointTemperature = new DBTemperatureItem(0, imei, "SETPOINTTEMPERATURE", channel.ToLocalizedString());
            Level = new DBVolumeItem(0, imei, "LEVEL", channel.ToLocalizedString());
            Capacity = new DBVolumeItem(0, imei, "CAPACITY", channel.ToLocalizedString());
            VolumePump = new DBVolumeItem(0, imei, "PUMP", channel.ToLocalizedString());
            MaterialAmount = new DBVolumeItem(0, imei, "MATERIALAMOUNT", channel.ToLocalizedString());
            TemperatureAdjustmentAutoPressureBalance = new DBTemperatureItem(0, imei, "TEMPERATUREADJUSTMENLIMITAUTOPRESSUREBALANCE", channel.ToLocalizedString());
        }
    }
}
