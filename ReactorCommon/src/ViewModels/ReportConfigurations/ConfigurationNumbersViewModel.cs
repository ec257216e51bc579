/*
 * Runs a number picker whose title, range and starting value come from a Parameter. Done closes
 * the screen with the current SelectedNumber, and Cancel closes it with a null number. Both
 * resolve the navigation service from the MvvmCross IoC container at the moment they are called.
 */
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationNumbersViewModel : BaseViewModel
    {
        private int? _selectedNumber;
        
        public string Title { get; private set; }
        public int Min { get; private set; }
        public int Max { get; private set; }

        /// <summary>
        /// Nullable, so "no number" can be returned. Set through SetProperty so bound views update.
        /// </summary>
        public int? SelectedNumber
        {
            get => _selectedNumber;
            set => SetProperty(ref _selectedNumber, value);
        }

        private MvxCommand _doneCommand;
        private MvxCommand _cancelCommand;

        public ICommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Done));
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxCommand(Cancel));

        /// <summary>
        /// Closes with a null number, so for the caller cancelling looks the same as Done with no
        /// number chosen.
        /// </summary>
        private void Cancel()
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this, new Result(null));
        }

        private void Done()
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this, new Result(SelectedNumber));
        }

        public override void Prepare(object parameter)
        {
            if (parameter is Parameter args)
            {
                Title = args.Title;
                Min = args.Min;
                Max = args.Max;
                SelectedNumber = args.SelectedValue;
            }
        }

        public class Parameter
        {
            /// <summary>
            /// An inverted range is collapsed by raising Max to Min. For example, min 10 and max 5
            /// give a range of 10 to 10. The selected value is stored as given and is not clamped
            /// into the range.
            /// </summary>
            public Parameter(string title, int min, int max, int? selectedValue = null)
            {
                Title = title;
                Min = min;
                Max = max;
                if (Min > Max)
                {
                    Max = Min;
                }
                
                SelectedValue = selectedValue;
            }

            public string Title { get; }
            public int? SelectedValue { get; }
            public int Min { get; }
            public int Max { get; }
        }

        public class Result
        {
            public int? SelectedNumber { get; }

            public Result(int? selectedNumber)
            {
                SelectedNumber = selectedNumber;
            }
        }
    }
}
