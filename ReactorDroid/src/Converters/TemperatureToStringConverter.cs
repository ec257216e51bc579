/*
 * An MvvmCross value converter that shows a temperature unit as its localized name, using the
 * ToLocalizedString extension from Reactor.Common.Infrastructure.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Resources;

namespace Reactor.Droid.Converters
{
    public class TemperatureToStringConverter : MvxValueConverter<TemperatureUnit, string>
    {
        protected override string Convert(TemperatureUnit value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToLocalizedString();
        }
    }
}
