/*
 * Maps a ReactorSystemFamily to the drawable resource id of a scan device image. RC200 gets its
 * own image, and every other family value falls back to the RCX image.
 */
using MvvmCross.Converters;
using Reactor.Common;
using Reactor.Common.Enums;
using System;
using System.Globalization;

namespace Reactor.Droid.Converters
{
    public class ScanReactorTypeImageConverter : MvxValueConverter<ReactorSystemFamily, int>
    {
        protected override int Convert(ReactorSystemFamily value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == ReactorSystemFamily.RC200)
            {
                return Resource.Drawable.scan_device_rc200;
            }
            else
            {
                return Resource.Drawable.scan_device_rcx;
            }
        }
    }
}
