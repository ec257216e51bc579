/*
 * Tests for UnitConverter. Each case wraps a device reading and its unit in an item, converts it
 * to the user's unit and compares the result to three decimal places. With rounding on, results
 * snap to a step that depends on the unit. For example, 1013 psi stays in psi but becomes 1010.
 */
using Reactor.Common.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// Device readings shown in the user's units, snapped to each unit's step when rounded.
    /// </summary>
    public class UnitConverterTests
    {
        [Theory]
        [InlineData(1000, PressureUnit.Psi, PressureUnit.Bar, false, 68.9476)]
        [InlineData(1000, PressureUnit.Psi, PressureUnit.Bar, true, 69.0)]
        [InlineData(1013, PressureUnit.Psi, PressureUnit.Psi, true, 1010)]
        [InlineData(10, PressureUnit.MPa, PressureUnit.Bar, false, 100)]
        [InlineData(100, PressureUnit.Bar, PressureUnit.MPa, true, 10)]
        public void Pressure(double value, PressureUnit from, PressureUnit to, bool round, double expected)
        {
            // The precision argument 3 makes Assert compare both values rounded to three decimals,
            // so 68.9476 must match to that accuracy.
            Assert.Equal(expected, UnitConverter.ConvertFromDevicePressure(new PressureItem(value, from), to, round), 3);
        }

        [Theory]
        [InlineData(212, TemperatureUnit.DegF, TemperatureUnit.DegC, 100)]
        [InlineData(100, TemperatureUnit.DegC, TemperatureUnit.DegF, 212)]
        [InlineData(18, TemperatureUnit.Delta_DegF, TemperatureUnit.DegC, 10)]
        [InlineData(10, TemperatureUnit.Delta_DegC, TemperatureUnit.DegF, 18)]
        public void Temperature(double value, TemperatureUnit from, TemperatureUnit to, double expected)
        {
            Assert.Equal(expected, UnitConverter.ConvertFromDeviceTemperature(new TemperatureItem(value, from), to, true), 3);
        }

        [Theory]
        [InlineData(2, VolumeUnit.Gallon, VolumeUnit.Liter, 8)]
        [InlineData(10, VolumeUnit.Liter, VolumeUnit.Gallon, 2.6)]
        [InlineData(1.234, VolumeUnit.Liter, VolumeUnit.CC, 1230)]
        public void Volume(double value, VolumeUnit from, VolumeUnit to, double expected)
        {
            Assert.Equal(expected, UnitConverter.ConvertFromDeviceVolume(new VolumeItem(value, from), to), 3);
        }
    }
}
