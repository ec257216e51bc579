/*
 * MvvmCross value converter that returns the negation of a bool, so a binding can use the opposite
 * of a flag.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace Reactor.Common.Converters
{
    public class InverseBoolConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
