/*
 * Converts pressure, temperature and volume values read from a device, each tagged with its own
 * unit, into a requested unit, optionally snapping the result to a display step. Pressure and
 * volume pick one multiplicative ratio with a nested switch on the target unit, then the source
 * unit. Temperature uses formulas, because Fahrenheit has an offset. Any pair not listed,
 * including equal units or None, leaves the value unchanged. Rounding goes through decimal, so a
 * NaN or a value too large for decimal throws OverflowException, and midpoints round to even.
 */
using Reactor.Common.Enums;
using Reactor.Common.Models.Reactor;
using System;

namespace Reactor.Common.Converters
{
    public static class UnitConverter
    {
        /// <summary>
        /// Rounding steps: when rounding is on, a result snaps to the nearest multiple of the step
        /// for its target unit.
        /// </summary>
        public const float PSI_STEP = 10;
        public const float BAR_STEP = 0.5f;
        public const float MPA_STEP = 0.05f;
        public const float CC_STEP = 10;
        public const float GALLON_STEP = 0.1f;
        public const float LITER_STEP = 1;
        /// <summary>
        /// Bar per psi; a psi target uses its reciprocal.
        /// </summary>
        private const float PCI_TO_BAR_RATIO = 0.0689476f;
        /// <summary>
        /// Psi per MPa.
        /// </summary>
        private const float MPA_TO_PSI_RATIO = 145.038f;
        /// <summary>
        /// Bar per MPa.
        /// </summary>
        private const float MPA_TO_BAR_RATIO = 10f;
        private const float F_UNIT_TO_C_RATIO = 1;
        /// <summary>
        /// Liters per US gallon.
        /// </summary>
        private const float GALLON_UNIT_TO_LITER_RATIO = 3.78541f;
        /// <summary>
        /// Cubic centimetres per US gallon.
        /// </summary>
        private const float GALLON_UNIT_TO_CC_RATIO = 3785.41f;
        private const float LITER_UNIT_TO_CC_RATIO = 1000;

        public static double ConvertFromDevicePressure(PressureItem pressureItem, PressureUnit pressureUnit, bool withRound)
        {
            double result = pressureItem.Value;
            // Stays 1 for equal units or unlisted pairs, so the value passes through unchanged.
            float pressureRatio = 1;
            switch (pressureUnit)
            {
                case PressureUnit.Bar:
                    {
                        switch (pressureItem.Units)
                        {
                            case PressureUnit.Psi:
                                // Example: 100 psi times 0.0689476 gives 6.89476 bar.
                                pressureRatio = PCI_TO_BAR_RATIO;
                                break;
                            case PressureUnit.MPa:
                                pressureRatio = MPA_TO_BAR_RATIO;
                                break;
                        }

                        break;
                    }

                case PressureUnit.Psi:
                    {
                        switch (pressureItem.Units)
                        {
                            case PressureUnit.Bar:
                                // Computed in float, so psi from bar carries float precision:
                                // about 14.5038 psi per bar.
                                pressureRatio = 1 / PCI_TO_BAR_RATIO;
                                break;
                            case PressureUnit.MPa:
                                pressureRatio = MPA_TO_PSI_RATIO;
                                break;
                        }

                        break;
                    }

                case PressureUnit.MPa:
                    {
                        switch (pressureItem.Units)
                        {
                            case PressureUnit.Bar:
                                pressureRatio = 1 / MPA_TO_BAR_RATIO;
                                break;
                            case PressureUnit.Psi:
                                pressureRatio = 1 / MPA_TO_PSI_RATIO;
                                break;
                        }

                        break;
                    }
            }

            result = pressureItem.Value * pressureRatio;

            if (withRound)
            {
                switch (pressureUnit)
                {
                    case PressureUnit.Bar:
                        // Example: 6.89476 / 0.5 = 13.79, which rounds to 14 and gives 7.0 bar.
                        // 2.25 bar gives 4.5 steps, which rounds to even 4 and gives 2.0.
                        result = (double)(Math.Round((decimal)(result / BAR_STEP)) * (decimal)BAR_STEP);
                        break;
                    case PressureUnit.MPa:
                        result = (double)(Math.Round((decimal)(result / MPA_STEP)) * (decimal)MPA_STEP);
                        break;
                    case PressureUnit.Psi:
                        // Only the rounding uses decimal here; the step multiply is double times
                        // float. Example: 145.038 psi gives 14.5038, then 15, then 150.
                        result = (double)Math.Round((decimal)(result / PSI_STEP)) * PSI_STEP;
                        break;
                }
            }

            return result;
        }

        public static double ConvertFromDeviceTemperature(TemperatureItem tempratureItem, TemperatureUnit temperatureUnit, bool withRound)
        {
            // Pairs not handled below, such as any delta target or equal units, return the value
            // as given.
            var result = tempratureItem.Value;

            switch (temperatureUnit)
            {
                case TemperatureUnit.DegC:
                    {
                        switch (tempratureItem.Units)
                        {
                            case TemperatureUnit.DegF:
                                // Example: 212 °F gives (212 - 32) / 1.8 = 100 °C.
                                result = (tempratureItem.Value - 32) / 1.8;
                                break;
                            case TemperatureUnit.Delta_DegF:
                                // A delta is a temperature difference, so the 32 offset does not
                                // apply: an 18 °F rise is a 10 °C rise.
                                result = tempratureItem.Value / 1.8;
                                break;
                        }
                        break;
                    }
                case TemperatureUnit.DegF:
                    {
                        switch (tempratureItem.Units)
                        {
                            case TemperatureUnit.DegC:
                                result = tempratureItem.Value * 1.8 + 32;
                                break;
                            case TemperatureUnit.Delta_DegC:
                                result = tempratureItem.Value * 1.8;
                                break;
                        }
                        break;
                    }
            }

            // Rounds to whole degrees with midpoints going to even: 20.5 gives 20 and 21.5 gives
            // 22.
            if (withRound)
                result = (double)Math.Round((decimal)result);

            return result;
        }

        /// <summary>
        /// Unlike the pressure and temperature methods, rounding is on by default here.
        /// </summary>
        public static double ConvertFromDeviceVolume(VolumeItem volumeItem, VolumeUnit volumeUnit, bool withRound = true)
        {
            double result = volumeItem.Value;
            float volumeRatio = 1;
            switch (volumeUnit)
            {
                case VolumeUnit.Gallon:
                    {
                        switch (volumeItem.Units)
                        {
                            case VolumeUnit.Liter:
                                // Example: 3.78541 L divided by 3.78541 gives 1 gallon.
                                volumeRatio = 1 / GALLON_UNIT_TO_LITER_RATIO;
                                break;
                            case VolumeUnit.CC:
                                volumeRatio = 1 / GALLON_UNIT_TO_CC_RATIO;
                                break;
                        }

                        break;
                    }

                case VolumeUnit.Liter:
                    {
                        switch (volumeItem.Units)
                        {
                            case VolumeUnit.Gallon:
                                volumeRatio = GALLON_UNIT_TO_LITER_RATIO;
                                break;
                            case VolumeUnit.CC:
                                volumeRatio = 1 / LITER_UNIT_TO_CC_RATIO;
                                break;
                        }

                        break;
                    }

                case VolumeUnit.CC:
                    {
                        switch (volumeItem.Units)
                        {
                            case VolumeUnit.Liter:
                                volumeRatio = LITER_UNIT_TO_CC_RATIO;
                                break;
                            case VolumeUnit.Gallon:
                                volumeRatio = GALLON_UNIT_TO_CC_RATIO;
                                break;
                        }

                        break;
                    }
            }

            result = volumeItem.Value * volumeRatio;

            if (withRound)
            {
                switch (volumeUnit)
                {
                    case VolumeUnit.CC:
                        // Example: 1 gallon is 3785.41 cc; 378.541 steps round to 379, giving 3790
                        // cc.
                        result = (double)(Math.Round((decimal)(result / CC_STEP)) * (decimal)CC_STEP);
                        break;
                    case VolumeUnit.Gallon:
                        // Gallons snap to tenths: 0.26 is 2.6 steps, which rounds to 3 and gives
                        // 0.3.
                        result = (double)(Math.Round((decimal)(result / GALLON_STEP)) * (decimal)GALLON_STEP);
                        break;
                    case VolumeUnit.Liter:
                        result = (double)(Math.Round((decimal)(result / LITER_STEP)) * (decimal)LITER_STEP);
                        break;
                }
            }

            return result;
        }
    }
}
