/*
 * Personal-info tabs. The base gives a title, a loading flag and an overridable UpdateTabData that
 * does nothing. The companies tab loads the user's companies into a bindable list and marks the
 * one matching the active company profile. It reports failures as error toasts, then raises
 * HasAnyCompany. A command opens the company list on the web.
 */
using System;
using MvvmCross.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Newtonsoft.Json;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.User;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.ReportConfigurations;
using Reactor.Common.Resources;


namespace Reactor.Common.ViewModels
{

    public abstract class BasePersonalInfoTabViewModel : MvxViewModel
    {
        private bool _isLoading;

        public string Title { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public virtual Task UpdateTabData()
        {
            // Returns an already completed task, so tabs with no data to load can still be awaited
            // the same way.
            return Task.FromResult(true);
        }
    }


    public class PersonalInfoCompanyItem : BaseSelectItem
    {
    }


    public class PersonalInfoCompaniesTabViewModel : BasePersonalInfoTabViewModel
    {
        private readonly UserSettingsService _userSettingsService;
        private readonly CompanyService _companyService;
        private readonly IDialogService _dialogService;

        public MvxObservableCollection<PersonalInfoCompanyItem> Companies { get; } = new MvxObservableCollection<PersonalInfoCompanyItem>();
        public PersonalInfoCompaniesTabViewModel(
            IDialogService dialogService,
            CompanyService companyService,
            UserSettingsService userSettingsService)
        {
            _userSettingsService = userSettingsService;
            _companyService = companyService;
            _dialogService = dialogService;
            Title = StringRes.Companies.ToUpper();
        }


        /// <summary>
        /// A computed value that is not raised when the collection changes. UpdateTabData raises it
        /// explicitly.
        /// </summary>
        public bool HasAnyCompany => Companies.Count != 0;

        private IMvxAsyncCommand _showCompaniesInWeb;


        public IMvxAsyncCommand ShowCompaniesInWeb => _showCompaniesInWeb
            ?? (_showCompaniesInWeb = new MvxAsyncCommand(async () => await WebNavigationHelper.NavigateToCompanyList(_userSettingsService)));

        public override async Task UpdateTabData()
        {
            try
            {
                var companies = await _companyService.GetUserCompanies();
                // The id is null when there is no active company profile.
                var selectedCompanyId = _userSettingsService.ActiveCompanyProfile?.CompanyId;

                Companies.ReplaceWith(companies.Select(company =>
                new PersonalInfoCompanyItem
                {
                    Title = company.CompanyName,
                    Selected = company.CompanyId == selectedCompanyId
                }));
            }
            catch (AggregateException ae)
            {
                // The AggregateException message is shown as it is. Any other exception shows the
                // generic server-error text instead.
                _dialogService.ShowToast(ae.Message, ToastMessageType.Error);
            }
            catch (Exception)
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error);
            }

            // Raised after both success and failure. After a failure the list keeps its previous
            // contents.
            await RaisePropertyChanged(() => HasAnyCompany);
        }




    }
}
