/*
 * Shows a two-tab dialog for choosing a date and a time for a report configuration and writes the
 * result into ConfigurationDateTimeViewModel.SelectedDateTime. The date picker is inflated from
 * its own layout and the time picker is built in code. A private pager adapter gives both views to
 * a ViewPager, and a TabLayout linked to the pager shows the current date and time as tab
 * captions. Both pickers report changes back to this class, whose Update methods refresh one
 * caption and rewrite one half of SelectedDateTime while keeping the other half. The Done button
 * reads both pickers once more and then runs DoneCommand.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text.Format;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.ViewModels.ReportConfigurations;
using Object = Java.Lang.Object;

namespace Reactor.Droid.Views
{
    [MvxDialogFragmentPresentation]
    [Register(nameof(ConfigurationDateTimeDialog))]
    public class ConfigurationDateTimeDialog : MvxDialogFragment<ConfigurationDateTimeViewModel>, DatePicker.IOnDateChangedListener, TimePicker.IOnTimeChangedListener
    {
        private DatePicker _datePicker;
        /// <summary>
        /// Root of the inflated date layout; the pager shows this container, not the bare
        /// DatePicker.
        /// </summary>
        private View _datePickerContainer;
        private TimePicker _timePicker;
        /// <summary>
        /// Both tabs stay null until OnCreateView has linked the tabs to the pager, so a picker
        /// callback before that updates only the view model; the Update methods guard with ?. for
        /// this reason.
        /// </summary>
        private TabLayout.Tab _dateTab;
        private TabLayout.Tab _timeTab;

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
            View view = this.BindingInflate(Resource.Layout.dialog_configuration_date_time, null);
            InitDatePicker();
            InitTimePicker();

            view.FindViewById<Button>(Resource.Id.dialog_date_time_done_button).Click += (sender, args) =>
            {
                // Below Android N the deprecated CurrentHour and CurrentMinute are read instead;
                // they return Java Integers, hence the casts.
                int hour = Build.VERSION.SdkInt >= BuildVersionCodes.N ? _timePicker.Hour : (int)_timePicker.CurrentHour;
                int minute = Build.VERSION.SdkInt >= BuildVersionCodes.N ? _timePicker.Minute : (int)_timePicker.CurrentMinute;

                // Rebuilds the whole value from both pickers with seconds set to zero, adding 1 to
                // the zero-based picker month.
                ViewModel.SelectedDateTime = new DateTime(_datePicker.Year, _datePicker.Month + 1, _datePicker.DayOfMonth, hour, minute, 0);
                ViewModel.DoneCommand.Execute();
            };

            ViewPager viewPager = view.FindViewById<ViewPager>(Resource.Id.dialog_date_time_pagger);
            // The adapter receives the container rather than the DatePicker, so the date page
            // keeps the layout it was inflated with.
            viewPager.Adapter = new CustomPagerAdapter(Context, _datePickerContainer, _timePicker);

            TabLayout tabLayout = view.FindViewById<TabLayout>(Resource.Id.dialog_date_time_tabs);
            // SetupWithViewPager creates one tab per adapter page, which gives the two tabs
            // fetched next at positions 0 and 1.
            tabLayout.SetupWithViewPager(viewPager);

            _dateTab = tabLayout.GetTabAt(0);
            _timeTab = tabLayout.GetTabAt(1);

            // Captions are written here because the tabs did not exist while the pickers were
            // being set up. These calls pass the DateTime month (1 to 12) directly, whereas
            // OnDateChanged first adds 1 to the picker's zero-based month.
            UpdateDateTabLayout(ViewModel.SelectedDateTime.Year, ViewModel.SelectedDateTime.Month, ViewModel.SelectedDateTime.Day);
            UpdateTimeTabLayout(ViewModel.SelectedDateTime.Hour, ViewModel.SelectedDateTime.Minute);

            return view;
        }

        private void InitDatePicker()
        {
            // Inflated with binding, so this layout uses the dialog's binding context like the
            // main view does.
            _datePickerContainer = this.BindingInflate(Resource.Layout.layout_date_time_dialog_date_picker, null);

            _datePicker = _datePickerContainer.FindViewById<DatePicker>(Resource.Id.dialog_configuration_date_digits_datepicker);
            // The month is converted to zero-based, and this class is registered for
            // OnDateChanged.
            _datePicker.Init(ViewModel.SelectedDateTime.Year, ViewModel.SelectedDateTime.Month - 1, ViewModel.SelectedDateTime.Day, this);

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

        private void InitTimePicker()
        {
            _timePicker = new TimePicker(Context);
            // Follows the device's 12-hour or 24-hour setting, read through the application
            // context.
            _timePicker.SetIs24HourView(DateFormat.Is24HourFormat(global::Android.App.Application.Context) ? Java.Lang.Boolean.True : Java.Lang.Boolean.False);
            // The picker is not inflated from a layout, so its layout parameters are set here:
            // full width and wrapped height.
            _timePicker.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            _timePicker.SetOnTimeChangedListener(this);

            int hour = ViewModel.SelectedDateTime.Hour;
            int minute = ViewModel.SelectedDateTime.Minute;

            // Hour and Minute are used from Android N upward; older versions set the deprecated
            // CurrentHour and CurrentMinute, which take a Java Integer, hence the boxing cast.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                _timePicker.Hour = hour;
                _timePicker.Minute = minute;
            }
            else
            {
                _timePicker.CurrentHour = (Integer)(Object)hour;
                _timePicker.CurrentMinute = (Integer)(Object)minute;
            }
        }

        public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds 1 because the picker month is zero-based and UpdateDateTabLayout expects a
            // month from 1 to 12.
            UpdateDateTabLayout(year, monthOfYear + 1, dayOfMonth);
        }

        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            UpdateTimeTabLayout(hourOfDay, minute);
        }

        private void UpdateDateTabLayout(int year, int monthOfYear, int dayOfMonth)
        {
            // The caption shows a two-digit day, an abbreviated month name and a four-digit year,
            // formatted in the current culture.
            _dateTab?.SetText(new DateTime(year, monthOfYear, dayOfMonth).ToString("dd MMM yyyy"));
            // Keeps the current hour and minute and sets seconds to zero, so a date change never
            // overwrites the chosen time.
            ViewModel.SelectedDateTime = new DateTime(year, monthOfYear, dayOfMonth, ViewModel.SelectedDateTime.Hour, ViewModel.SelectedDateTime.Minute, 0);
        }

        private void UpdateTimeTabLayout(int hour, int minute)
        {
            _timeTab?.SetText(DateTimeHelper.GetStringTime(hour, minute));
            // Keeps the current year, month and day, so a time change never overwrites the chosen
            // date.
            ViewModel.SelectedDateTime = new DateTime(ViewModel.SelectedDateTime.Year, ViewModel.SelectedDateTime.Month, ViewModel.SelectedDateTime.Day, hour, minute, 0);
        }

        /// <summary>
        /// Serves two fixed views: position 0 is the date container, and any other position is the
        /// time picker.
        /// </summary>
        private class CustomPagerAdapter : PagerAdapter
        {
            private readonly Context _context;
            private readonly View _datePickerContainer;
            private readonly TimePicker _timePicker;

            public CustomPagerAdapter(Context context, View datePickerContainer, TimePicker timePicker)
            {
                _context = context;
                _datePickerContainer = datePickerContainer;
                _timePicker = timePicker;
            }

            public override bool IsViewFromObject(View view, Object item)
            {
                // Each page's key is its view, so a reference comparison is enough.
                return view == item;
            }

            /// <summary>
            /// Adds the requested view to the pager and returns that same view as the key that
            /// IsViewFromObject compares against.
            /// </summary>
            public override Object InstantiateItem(ViewGroup container, int position)
            {
                if (position == 0)
                {
                    container.AddView(_datePickerContainer);
                    return _datePickerContainer;
                }

                container.AddView(_timePicker);
                return _timePicker;
            }

            public override int Count => 2;
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog == null)
            {
                return;
            }

            // On a tablet the width becomes 45% of the display. On KitKat the second call runs
            // after the first and wins with 80%, even on a tablet. Example: a display 1200 pixels
            // wide gives 540, or 960 on KitKat.
            if (AppSettings.Instance.IsTablet) SetWidthDialogForTablet(Dialog, 0.45);
            if (Build.VERSION.SdkInt == BuildVersionCodes.Kitkat) SetWidthDialogForTablet(Dialog, 0.8);
        }

        private void SetWidthDialogForTablet(Dialog dialog, double widthPercents)
        {
            int dialogHeight = ViewGroup.LayoutParams.WrapContent;
            int dialogWidth = (int) (Context.Resources.DisplayMetrics.WidthPixels * widthPercents);

            dialog.Window.SetLayout(dialogWidth, dialogHeight);
        }
    }
}
