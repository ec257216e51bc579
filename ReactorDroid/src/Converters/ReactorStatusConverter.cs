/*
 * An MvvmCross value converter that turns a pump mode into a status line made of the localized
 * Status label, a colon, and the mode's localized name.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Resources;
using Reactor.Common.Infrastructure;

namespace Reactor.Droid.Converters
{
    public class ReactorStatusConverter : MvxValueConverter<PumpMode, string>
    {
        protected override string Convert(PumpMode value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{StringRes.Status}: {value.ToLocalizedString()}";
        }
    }
}
