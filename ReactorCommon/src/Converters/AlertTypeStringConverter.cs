/*
 * MvvmCross value converter that shows an AlertType as its member name in upper case, using
 * current-culture casing rules.
 */
using MvvmCross.Converters;
using Reactor.Common.Enums;
using System;
using System.Globalization;

namespace Reactor.Common.Converters
{
    public class AlertTypeStringConverter : MvxValueConverter<AlertType, string>
    {
        protected override string Convert(AlertType value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().ToUpper();
        }
    }
}
