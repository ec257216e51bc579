/*
 * Extension methods that turn pressure, temperature and volume readings into a value in the
 * requested unit. Each overload hands the item, unit and rounding flag to the matching
 * UnitConverter method, so all unit maths lives there.
 */
using Reactor.Common.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Infrastructure
{
    public static class ItemExtensions
    {
        public static double GetValue(this PressureItem pressureItem, PressureUnit unit, bool withRound = true)
        {
            // The withRound flag is passed through unchanged, so any rounding is left to
            // UnitConverter.
            return UnitConverter.ConvertFromDevicePressure(pressureItem, unit, withRound);
        }

        public static double GetValue(this TemperatureItem temperatureItem, TemperatureUnit unit, bool withRound = true)
        {
            return UnitConverter.ConvertFromDeviceTemperature(temperatureItem, unit, withRound);
        }

        /// <summary>
        /// A null volume item reads as 0. The pressure and temperature overloads do not guard
        /// against null.
        /// </summary>
        public static double GetValue(this VolumeItem volumeItem, VolumeUnit unit, bool withRound = true)
        {
            if(volumeItem == null)
            {
                return 0;
            }
            // The volume overload also defaults withRound to true.
            return UnitConverter.ConvertFromDeviceVolume(volumeItem, unit, withRound);
        }
    }
}
