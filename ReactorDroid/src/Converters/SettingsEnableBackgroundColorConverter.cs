/*
 * Turns a boolean enabled flag into a background Color for bindings: true gives the cyan_tint2
 * color resource and false gives black_8.
 */
using Android.Graphics;
using AndroidX.AppCompat.Content.Res;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;
using System;
using System.Globalization;

namespace Reactor.Droid.Converters
{
    public class SettingsEnableBackgroundColorConverter : MvxValueConverter<bool, Color>
    {
        private readonly Color _enable;
        private readonly Color _disable;

        public SettingsEnableBackgroundColorConverter()
        {
            // Both colors are read once here, from the top activity resolved through the MvvmCross
            // container. The converter therefore needs a current activity when it is created, and
            // every later Convert call returns the cached values.
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            _enable = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.cyan_tint2).DefaultColor);
            _disable = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.black_8).DefaultColor);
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
