/*
 * Shows a date-only picker dialog for a report configuration value and writes the chosen day into
 * ConfigurationDateViewModel.SelectedDateTime. InitDatePicker fills the picker from the view model
 * and applies the optional Min and Max bounds. Each change then passes through OnDateChanged. The
 * Done button writes the picker's date once more and then runs DoneCommand. Android picker months
 * are zero-based while DateTime months start at 1, so each conversion between the two adds or
 * subtracts one.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Helpers;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Droid.Views
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(ConfigurationDateDialog))]
    public class ConfigurationDateDialog : MvxDialogFragment<ConfigurationDateViewModel>, DatePicker.IOnDateChangedListener
    {
        private DatePicker _datePicker;

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            Dialog dialog = base.OnCreateDialog(savedState);
            Cancelable = false;
            dialog.Window.SetBackgroundDrawableResource(Resource.Drawable.round_dialog);
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.dialog_configuration_date, null);
            InitDatePicker(view);

            view.FindViewById<Button>(Resource.Id.dialog_date_time_done_button).Click += (sender, args) =>
            {
                // Done builds a DateTime at midnight from the picker, so it drops the hour and
                // minute that OnDateChanged kept. Example: picker month 11 becomes DateTime month
                // 12.
                ViewModel.SelectedDateTime = new DateTime(_datePicker.Year, _datePicker.Month + 1,
                    _datePicker.DayOfMonth);
                ViewModel.DoneCommand.Execute();
            };
            return view;
        }

        private void InitDatePicker(View view)
        {
            _datePicker = view.FindViewById<DatePicker>(Resource.Id.dialog_configuration_date_digits_datepicker);
            // The month is converted to zero-based, and passing this as the listener sends every
            // picker change to OnDateChanged.
            _datePicker.Init(ViewModel.SelectedDateTime.Year, ViewModel.SelectedDateTime.Month - 1,
                ViewModel.SelectedDateTime.Day, this);

            if (ViewModel.Max.HasValue)
                _datePicker.MaxDate = DateTimeHelper.GetTotalMillisecondsFromDate(ViewModel.Max.Value);
            if (ViewModel.Min.HasValue)
                _datePicker.MinDate = DateTimeHelper.GetTotalMillisecondsFromDate(ViewModel.Min.Value);

            // On KitKat only, the spinner layout is hidden and the calendar view is shown instead.
            if (Build.VERSION.SdkInt == BuildVersionCodes.Kitkat)
            {
                _datePicker.SpinnersShown = false;
                _datePicker.CalendarViewShown = true;
            }
        }

        public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Keeps the current hour and minute and sets seconds to zero; monthOfYear is
            // zero-based, so 0 becomes January.
            ViewModel.SelectedDateTime = new DateTime(year, monthOfYear + 1, dayOfMonth, 
                ViewModel.SelectedDateTime.Hour, ViewModel.SelectedDateTime.Minute, 0);
        }
    }
}
