/*
 * Turns a boolean enabled flag into a text Color for bindings: true gives the cyan_primary color
 * resource and false gives black_80.
 */
using Android.App;
using Android.Graphics;
using AndroidX.AppCompat.Content.Res;
using MvvmCross.Converters;
using Reactor.Droid.Helpers;
using System;
using System.Globalization;

namespace Reactor.Droid.Converters
{
    public class SettingsEnableTextColorConverter : MvxValueConverter<bool, Color>
    {
        private readonly Color _enable;
        private readonly Color _disable;

        public SettingsEnableTextColorConverter()
        {
            // The colors are resolved from the current top activity and cached in the readonly
            // fields. A resource change after construction is not reflected until a new converter
            // is created.
            var activity = ActivityHelper.TopActivity;

            _enable = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.cyan_primary).DefaultColor);
            _disable = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.black_80).DefaultColor);
        }

        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return _enable;
            }
            else
            {
                return _disable;
            }
        }
    }
}
