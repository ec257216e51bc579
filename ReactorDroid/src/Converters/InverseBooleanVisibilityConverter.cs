/*
 * An MvvmCross value converter that reverses BooleanVisibilityConverter: false gives Visible and
 * true gives a hidden state.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace Reactor.Droid.Converters
{
    public class InverseBooleanVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter "invisible" selects Invisible, which keeps the view's space; otherwise
            // Gone is used.
            var hiddenState = parameter != null && parameter.ToString() == "invisible"
                ? ViewStates.Invisible
                : ViewStates.Gone;

            return value
                ? hiddenState
                : ViewStates.Visible;
        }
    }
}
