/*
 * An MvvmCross value converter that shows an alert type as its enum member name without
 * localization; for example, Warning becomes the text "Warning".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Common.Resources;

namespace Reactor.Droid.Converters
{
    public class AlertTypeToStringConverter : MvxValueConverter<AlertType, string>
    {
        protected override string Convert(AlertType value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
}
