/*
 * Maps a report item status to a text Color: Error uses the tetched color resource, and everything
 * else uses black_80. Both colors are resolved once from the top activity.
 */
using Android.Graphics;
using AndroidX.AppCompat.Content.Res;
using MvvmCross.Converters;
using Reactor.Common.Enums;
using Reactor.Droid.Helpers;
using System;
using System.Globalization;

namespace Reactor.Droid.Converters
{
    public class StatusReportTextColorConverter : MvxValueConverter<ReportItemStatusType, Color>
    {
        private readonly Color _errorColor;
        private readonly Color _normalColor;

        public StatusReportTextColorConverter()
        {
            // The activity is needed only to resolve the color resources here. Convert itself
            // never touches the activity, so it returns the two cached values.
            var activity = ActivityHelper.TopActivity;

            _errorColor = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.tetched).DefaultColor);
            _normalColor = new Color(AppCompatResources.GetColorStateList(activity, Resource.Color.black_80).DefaultColor);
        }

        protected override Color Convert(ReportItemStatusType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case ReportItemStatusType.Normal:
                    return _normalColor;
                case ReportItemStatusType.Error:
                    return _errorColor;
                // Any value other than Normal or Error, including an undefined enum value, is
                // shown in the normal color.
                default:
                    return _normalColor;
            }
        }
    }
}
