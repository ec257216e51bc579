/*
 * Shows a list of country codes and returns the user's pick when the page is closed with back.
 * Prepare stores the caller's current code, then Initialize loads the codes from the shared
 * CountryCodeService and preselects the row whose CountryCode matches. Selecting a row moves the
 * Selected flag to the new row and records its index. OnBackPressed closes the page with a Result
 * holding the chosen model, or null if nothing was chosen.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Models;
using Reactor.Common.ViewModels.Base;
using static Reactor.Common.Resources.StringRes;
using System.Windows.Input;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Services;
using Xamarin.Essentials;

namespace Reactor.Common.ViewModels
{
    public class CountryCodesViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation input that carries the code the caller already has, so it can be highlighted
        /// when the list loads.
        /// </summary>
        public class Parameter
        {
            public CountryCodeModel SelectedCountryCode { get; }

            public Parameter(CountryCodeModel selectedCountryCode)
            {
                SelectedCountryCode = selectedCountryCode;
            }
        }

        /// <summary>
        /// Navigation output that is returned on back press.
        /// </summary>
        public class Result
        {
            public CountryCodeModel SelectedCountryCode { get; }

            public Result(CountryCodeModel selectedCountryCode)
            {
                SelectedCountryCode = selectedCountryCode;
            }
        }

        private readonly IDialogService _dialogService;
        /// <summary>
        /// Created lazily on first access to SelectCountryCodeCommand, so every read of that
        /// property returns the same command.
        /// </summary>
        private MvxCommand<CountryCodeItemViewModel> _selectCountryCodeCommand;

        private CountryCodeItemViewModel _selectedCountryCodeItem;
        /// <summary>
        /// Set by Prepare and read only after the codes have loaded, to find the row to preselect.
        /// </summary>
        private CountryCodeModel _selectedCountryCodeModel;

        public MvxObservableCollection <CountryCodeItemViewModel> CountryCodesSource { get; } = new MvxObservableCollection<CountryCodeItemViewModel>();

        public CountryCodesViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            PageTitle = CountryCodes;
        }

        public async override Task Initialize()
        {
            IsLoading = true;
            // IsLoading is cleared only after the list is filled and any preselection is done.
            // Because there is no try/finally, an exception from the load would leave it set.
            await InitCountryCodes();
            IsLoading = false;
            await base.Initialize();
        }

        public ICommand SelectCountryCodeCommand => _selectCountryCodeCommand ?? (_selectCountryCodeCommand = new MvxCommand<CountryCodeItemViewModel>(SelectCountryCode));
        public int SelectedCountryCodeRowIndex { get; set; }
        /// <summary>
        /// Besides storing the value, the setter clears Selected on the first row that still has
        /// it, sets Selected on the new row and stores its position, so at most one row is marked.
        /// </summary>
        public CountryCodeItemViewModel SelectedCountryCodeItem
        {
            get
            {
                return _selectedCountryCodeItem;
            }
            set
            {
                SetProperty(ref _selectedCountryCodeItem, value);
                var item = CountryCodesSource.FirstOrDefault(x=> x.Selected);
                if (item != null) item.Selected = false;
                _selectedCountryCodeItem.Selected = true;
                SelectedCountryCodeRowIndex = CountryCodesSource.IndexOf(_selectedCountryCodeItem);
            }
        }

        private async Task InitCountryCodes()
        {
            var response = await CountryCodeService.Instance.GetCountryCodes(CancellationToken.None);

            if (response.IsSuccess)
            {
                var codes = response.Result;
                // All rows are rebuilt from the fresh response in one call, which drops any rows
                // from an earlier load.
                CountryCodesSource.ReplaceWith(codes.Select(model => new CountryCodeItemViewModel(model)));

                if (_selectedCountryCodeModel != null && CountryCodesSource.Any())
                {
                    // Rows are matched by CountryCode rather than by reference, because the model
                    // passed in Prepare is a different instance from the ones just loaded.
                    var codeItem = CountryCodesSource.FirstOrDefault(c => c.CodeModel.CountryCode == _selectedCountryCodeModel.CountryCode);
                    if (codeItem != null)
                        SelectCountryCode(codeItem);
                }
            }
            else
                _dialogService.ShowToast(response.ToStringError(), Interfaces.ToastMessageType.Error);
        }

        private void SelectCountryCode(CountryCodeItemViewModel countryCodeViewModel)
        {
            // Picking the row whose code is already selected does nothing, so the setter's flag
            // and index bookkeeping runs only on a real change. For example, tapping the selected
            // code again leaves everything as it is.
            if (countryCodeViewModel.CodeModel.CountryCode != SelectedCountryCodeItem?.CodeModel.CountryCode)
            {
                SelectedCountryCodeItem = countryCodeViewModel;
            }
        }


        public override void Prepare(object parameter)
        {
            if (parameter is Parameter model)
            {
                _selectedCountryCodeModel = model.SelectedCountryCode;
            }
        }
        
        public async override Task<bool> OnBackPressed()
        {
            // Back navigation is the only way the choice is returned, and it is always closed with
            // a Result, even when no row was picked.
            return await NavigationService.Close(this, new Result(SelectedCountryCodeItem?.CodeModel));
        }
    }
}
