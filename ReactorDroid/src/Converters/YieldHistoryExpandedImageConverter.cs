/*
 * Chooses the arrow drawable for an expandable history row: true (expanded) gives the down arrow
 * and false (collapsed) gives the right arrow.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace Reactor.Droid.Converters
{
    public class YieldHistoryExpandedImageConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return Resource.Drawable.ic_arrow_down;
            }
            else
            {
                return Resource.Drawable.ic_arrow_right;
            }
        }
    }
}
