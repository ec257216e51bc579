/*
 * Lets the user pick a date, clamped to optional bounds, and returns it to the caller through a
 * Result when the screen closes. Prepare copies title, bounds and initial value from a Parameter;
 * Done clamps via CheckMinMax and then closes with the chosen value, while Cancel closes with a
 * null value so the caller can tell the two apart.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.ViewModels.Base;
using System;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationDateViewModel : BaseViewModel
    {
        private DateTime _selectedDateTime;
        private MvxCommand _doneCommand;
        private MvxCommand _cancelCommand;

        public class Parameter
        {
            public string Title { get; }
            public DateTime? SelectedDateTime { get; set; }
            public DateTime? MinDateTime { get; set; }
            public DateTime? MaxDateTime { get; set; }

            public Parameter(string title, DateTime? min, DateTime? max, DateTime? selectedDateTime)
            {
                Title = title;
                SelectedDateTime = selectedDateTime;
                MinDateTime = min;
                MaxDateTime = max;
            }
        }

        public class Result
        {
            public DateTime? SelectedDateTime { get; }

            public Result(DateTime? selectedDateTime)
            {
                SelectedDateTime = selectedDateTime;
            }
        }

        public string Title { get; private set; }
        public DateTime? Min { get; private set; }
        public DateTime? Max { get; private set; }

        public DateTime SelectedDateTime
        {
            get => _selectedDateTime;
            set => SetProperty(ref _selectedDateTime, value);
        }

        public IMvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Done));
        public System.Windows.Input.ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxCommand(Cancel));

        /// <summary>
        /// Resolves the navigation service from the IoC container on each call rather than using an
        /// injected one.
        /// </summary>
        private void Cancel() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this, new Result(null));

        private void Done()
        {
            CheckMinMax();
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this, new Result(SelectedDateTime));
        }

        /// <summary>
        /// Compares calendar dates only, so a time earlier than Min on Min's own day passes
        /// unchanged; an out-of-range value is replaced by the whole bound, time included.
        /// </summary>
        protected virtual void CheckMinMax()
        {
            if (Min.HasValue)
            {
                if (SelectedDateTime.Date < Min.Value.Date)
                {
                    SelectedDateTime = Min.Value;
                }
            }

            if (Max.HasValue)
            {
                if (SelectedDateTime.Date > Max.Value.Date)
                {
                    SelectedDateTime = Max.Value;
                }
            }
        }

        /// <summary>
        /// A parameter of any other type leaves Title, bounds and SelectedDateTime at their
        /// defaults.
        /// </summary>
        public override void Prepare(object parameter)
        {
            if (parameter is Parameter param)
            {
                Title = param.Title;
                Min = param.MinDateTime;
                Max = param.MaxDateTime;
                // Without an initial value the picker starts at the current local time.
                SelectedDateTime = param.SelectedDateTime ?? DateTime.Now;
            }
        }
    }
}
