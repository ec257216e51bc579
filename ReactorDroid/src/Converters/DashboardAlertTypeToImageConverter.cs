/*
 * An MvvmCross value converter that maps an alert type to the drawable resource id of its
 * dashboard icon, with separate icons for Info, Warning and CriticalWarning.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Droid.Resources;

namespace Reactor.Droid.Converters
{
    public class DashboardAlertTypeToImageConverter : MvxValueConverter<AlertType, int>
    {
        protected override int Convert(AlertType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case AlertType.Info:
                    return Resource.Drawable.icon_information_small;
                case AlertType.Warning:
                    return Resource.Drawable.icon_warning_cell_b;
                case AlertType.CriticalWarning:
                    return Resource.Drawable.icon_error_cell_b;
                case AlertType.None:
                case AlertType.BaseAction:
                case AlertType.GenericAction:
                    // These types return 0, which is not a valid resource id, instead of an icon;
                    // any value not listed throws NotImplementedException.
                    return 0;
                default:
                    throw new NotImplementedException("AlertTypeToImageConverter. Not found this alert type");
            }
        }
    }
}
