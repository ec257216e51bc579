/*
 * An MvvmCross value converter that maps true to Visible and false to a hidden Android view state.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace Reactor.Droid.Converters
{
    public class BooleanVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter "invisible" selects Invisible, which keeps the view's space; a missing
            // or different parameter selects Gone.
            var hiddenState = parameter != null && parameter.ToString() == "invisible"
                ? ViewStates.Invisible
                : ViewStates.Gone;

            return value
                ? ViewStates.Visible
                : hiddenState;
        }
    }
}
