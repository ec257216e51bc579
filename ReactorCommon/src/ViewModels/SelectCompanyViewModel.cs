/*
 * Lists the user's companies so one can be chosen as the active company, then saves that choice.
 * Initialize loads the list once, and the constructor's foreground subscription reloads it after
 * refreshing user settings; ViewDestroy ends that subscription. Each load fetches the companies,
 * rebuilds CompaniesSource and preselects the item whose Id matches the active profile's
 * CompanyId. A tapped item goes through SelectCompany into the SelectedCompanyItem setter, which
 * keeps one item flagged Selected. DoneCommand sends the selected ProfileId to CompanyService,
 * refreshes settings on success and closes the view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SelectCompanyViewModel : BaseViewModelNew
    {
        private MvxCommand<SelectCompanyItemViewModel> _selectCompanyCommand;
        private MvxCommand _doneCommand;
        private MvxCommand _addCompanyCommand;
        private SelectCompanyItemViewModel _selectedCompanyItem;

        private readonly IDialogService _dialogService;
        private readonly CompanyService _companyService;
        private readonly UserSettingsService _userSettingsService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Kept for the object's lifetime because MvvmCross messenger subscriptions are held weakly
        /// and stop once their token is collected; ViewDestroy hands it back to Unsubscribe.
        /// </summary>
        private readonly MvxSubscriptionToken _enterForegroundMessageToken;

        public MvxObservableCollection<SelectCompanyItemViewModel> CompaniesSource { get; } = new MvxObservableCollection<SelectCompanyItemViewModel>();

        public SelectCompanyViewModel(IDialogService dialogService, CompanyService companyService, UserSettingsService userSettingsService, IMvxMessenger messenger)
        {
            _dialogService = dialogService;
            _companyService = companyService;
            _userSettingsService = userSettingsService;
            _messenger = messenger;

            PageTitle = StringRes.ActiveCompany;

            // Returning to the foreground reloads with needRefershToken true, so user settings are
            // refreshed before the active company is matched.
            _enterForegroundMessageToken = _messenger.Subscribe<EnterForegroundMessage>(async (_) =>
            {
                await InitCompaniesSource(true);
            });
        }

        /// <summary>
        /// Computed from the collection, so it raises no change notification by itself;
        /// InitCompaniesSource raises it after every load attempt.
        /// </summary>
        public bool IsCompaniesSourceEmpty => CompaniesSource.Count == 0;

        public async override Task Initialize()
        {
            await InitCompaniesSource(false);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _messenger.Unsubscribe<EnterForegroundMessage>(_enterForegroundMessageToken);
            base.ViewDestroy(viewFinishing);
        }

        public IMvxCommand AddCompanyCommand
        {
            get
            {
                // Each command is created on first read and cached, so bindings reuse one
                // instance.
                return _addCompanyCommand ?? (_addCompanyCommand = new MvxCommand(async () =>
                {
                    await AddCompany();
                }));
            }
        }

        public ICommand SelectCompanyCommand => _selectCompanyCommand ?? (_selectCompanyCommand = new MvxCommand<SelectCompanyItemViewModel>(SelectCompany));

        public IMvxCommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new MvxCommand(async () =>
                {
                    await SaveCompany();
                }));
            }
        }

        public SelectCompanyItemViewModel SelectedCompanyItem
        {
            get { return _selectedCompanyItem; }
            set
            {
                SetProperty(ref _selectedCompanyItem, value);
                // Clears the flag on whichever item carried it, then sets it on the new value; an
                // item that was already flagged is cleared and set again, so it ends selected.
                var selItem = CompaniesSource.FirstOrDefault(x => x.Selected);
                if (selItem != null)
                {
                    selItem.Selected = false;
                }
                _selectedCompanyItem.Selected = true;
            }
        }

        private async Task AddCompany()
        {
            // Company creation happens outside this view; the list only reloads on Initialize or
            // the next foreground message.
            await WebNavigationHelper.NavigateToCreateCompany(_userSettingsService);
        }

        void SelectCompany(SelectCompanyItemViewModel companyItemViewModel)
        {
            // Tapping the item that is already selected (same Id) is ignored; with no selection
            // yet, the ?. yields null and the comparison is made against null.
            if (companyItemViewModel.Id != SelectedCompanyItem?.Id)
            {
                SelectedCompanyItem = companyItemViewModel;
            }
        }

        /// <summary>
        /// Prepare company items, select active company
        /// </summary>
        private async Task InitCompaniesSource(bool needRefershToken)
        {
            try
            {
                IsLoading = true;
                // Only the foreground path passes true; Initialize skips the refresh.
                if (needRefershToken)
                    await _userSettingsService.RefreshSettings(System.Threading.CancellationToken.None, true);
                var userCompanies = await _companyService.GetUserCompanies(System.Threading.CancellationToken.None);
                CompaniesSource.ReplaceWith(userCompanies.Select(company => new SelectCompanyItemViewModel(company)));
                // If no item matches, for example when there is no active profile,
                // SelectedCompanyItem keeps its previous value.
                var activeCompanyItem = CompaniesSource.FirstOrDefault(c => c.Id == _userSettingsService.ActiveCompanyProfile?.CompanyId);
                if (activeCompanyItem != null)
                {
                    SelectedCompanyItem = activeCompanyItem;
                }

            }
            catch (AggregateException aex)
            {
                _dialogService.ShowToast(aex.Message, ToastMessageType.Error);
            }
            catch (Exception ex)
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error);
            }
            finally
            {
                IsLoading = false;
            }

            // Reached after success or a caught failure, since errors are not rethrown and
            // IsLoading is reset in finally.
            await RaisePropertyChanged(nameof(IsCompaniesSourceEmpty));
        }

        async Task SaveCompany()
        {
            try
            {
                IsLoading = true;
                var success = await _companyService.SetActiveCompany(SelectedCompanyItem.ProfileId, System.Threading.CancellationToken.None);
                if (success)
                    await _userSettingsService.RefreshSettings(System.Threading.CancellationToken.None, true);
                // Close runs whenever no exception was thrown, whether success was true or false;
                // on an exception the view stays open and shows a toast.
                await NavigationService.Close(this);
            }
            catch (AggregateException aex)
            {
                _dialogService.ShowToast(aex.Message, ToastMessageType.Error);
            }
            catch (Exception ex)
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
