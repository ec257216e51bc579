/*
 * An MvvmCross value converter that maps an alert type to the drawable resource id for its
 * list-cell icon, with a separate icon for each of Info, Warning and CriticalWarning.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Droid.Resources;

namespace Reactor.Droid.Converters
{
    public class AlertTypeToImageConverter : MvxValueConverter<AlertType, int>
    {
        protected override int Convert(AlertType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case AlertType.Info:
                    return Resource.Drawable.icon_information_cell;
                case AlertType.Warning:
                    return Resource.Drawable.icon_warning_cell;
                case AlertType.CriticalWarning:
                    return Resource.Drawable.icon_error_cell;
                // Any other value, including None, throws NotImplementedException, so bound values
                // must be one of these three.
                default:
                    throw new NotImplementedException("AlertTypeToImageConverter. Not found this alert type");
            }
        }
    }
}
