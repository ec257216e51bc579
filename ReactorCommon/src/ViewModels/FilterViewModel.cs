/*
 * Lets the user choose a default reactor filter. On each ViewAppearing, and on every
 * EnterForegroundMessage until ViewDisappearing, InitFilterSource fetches filters and puts an "all
 * reactor systems" entry with a null Id first. It rebuilds FilterSource, then selects the server
 * default, or the all entry if there is none, and mirrors that choice into FilterService. Done
 * saves the selection only if it differs from the cached default, then closes with true in the
 * report-configuration flow or pops to the dashboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;
using Galbenix.Reactor.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Helpers;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.Filter;
using Reactor.Common.PresentationHints;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;

namespace Reactor.Common.ViewModels
{ 
    public class FilterViewModel : BaseViewModelNew<FilterViewModel.Parameter, bool>
    {
        private MvxCommand _setUpFilterCommand;
        private MvxCommand _doneCommand;
        private MvxCommand<FilterItemViewModel> _selectFilterCommand;
        /// <summary>
        /// The chosen item; the setter keeps its Selected flag in step.
        /// </summary>
        private FilterItemViewModel _selectedFilterItem;

        private readonly IDialogService _dialogService;
        private readonly UserSettingsService _userSettingsService;
        private readonly FilterService _filterService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Index of the synthetic all entry in both _filterModels and FilterSource.
        /// </summary>
        private const int AllReactorFilterIndex = 0;
        /// <summary>
        /// Compared against the filter count, not counting the all entry.
        /// </summary>
        private const int FilterLimit = 10;

        /// <summary>
        /// Held so ViewDisappearing can unsubscribe; ViewAppearing subscribes again each time.
        /// </summary>
        private MvxSubscriptionToken _enterForegroundMessageToken;
        /// <summary>
        /// Starts empty, so before loading IsFilterLimitReached computes 0 - 1 &gt;= 10, which is
        /// false.
        /// </summary>
        private List<FilterModel> _filterModels = new List<FilterModel>();
        private FilterFlow _filterFlow;

        public MvxObservableCollection<FilterItemViewModel> FilterSource { get; } =
            new MvxObservableCollection<FilterItemViewModel>();

        public FilterViewModel(IDialogService dialogService, UserSettingsService userSettingsService,
            FilterService filterService, IMvxMessenger messenger)
        {
            _dialogService = dialogService;
            _userSettingsService = userSettingsService;
            _filterService = filterService;
            _messenger = messenger;

            PageTitle = StringRes.FilterBy;
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            _enterForegroundMessageToken = _messenger.Subscribe<EnterForegroundMessage>(async message =>
            {
                await InitFilterSource();
            });

            await InitFilterSource();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            _messenger.Unsubscribe<EnterForegroundMessage>(_enterForegroundMessageToken);
        }

        /// <summary>
        /// Subtracts 1 for the all entry: 11 models mean 10 real filters, and 10 &gt;= 10 reports
        /// the limit reached.
        /// </summary>
        public bool IsFilterLimitReached => _filterModels.Count - 1 >= FilterLimit;

        public ICommand SelectFilterCommand =>
            _selectFilterCommand ??= new MvxCommand<FilterItemViewModel>(SelectFilter);

        public IMvxCommand SetUpFilterCommand =>
            _setUpFilterCommand ??= new MvxCommand(async () => await SetUpFilter());

        public IMvxCommand DoneCommand =>
            _doneCommand ??= new MvxCommand(async () => await SaveFilter());

        public FilterItemViewModel SelectedFilterItem
        {
            get => _selectedFilterItem;
            set
            {
                SetProperty(ref _selectedFilterItem, value);

                // Clears the item flagged before, then flags the new one.
                var selectedFilter = FilterSource.FirstOrDefault(x => x.Selected);
                if (selectedFilter != null)
                    selectedFilter.Selected = false;

                _selectedFilterItem.Selected = true;
            }
        }


        private void SelectFilter(FilterItemViewModel filterItemViewModel)
        {
            // Compares by Id, so re-tapping the current filter is ignored; with nothing selected,
            // the all entry's null Id also matches and the tap is ignored.
            if (filterItemViewModel.Id != SelectedFilterItem?.Id)
                SelectedFilterItem = filterItemViewModel;
        }

        private async Task SetUpFilter()
        {
            // At the limit, the reactors page opens instead of the filter setup page.
            await WebNavigationHelper.NavigateToWebCompany(_userSettingsService,
                IsFilterLimitReached
                    ? WebCompanyAction.Reactors
                    : WebCompanyAction.SetUpFilter);
        }

        private async Task InitFilterSource()
        {
            try
            {
                IsLoading = true;

                // With CancellationToken.None, the fetch cannot be cancelled from here.
                _filterModels = await _filterService.GetFilters(CancellationToken.None);

                // The all entry has a null Id, is not default and has no conditions; it is
                // re-inserted after each fetch because the list is replaced.
                _filterModels.Insert(AllReactorFilterIndex, new FilterModel(null, StringRes.AllReactorSystems, false,
                    new List<FilterConditionModel>()));

                // Built from _filterModels, so both lists share order and indexes.
                FilterSource.ReplaceWith(_filterModels.Select(filter => new FilterItemViewModel(filter)));

                // Selects the server-flagged default and caches it as the service's DefaultFilter.
                var defaultFilter = _filterModels.FirstOrDefault(f => f.IsDefault);
                if (defaultFilter != null)
                {
                    SelectedFilterItem = FilterSource.FirstOrDefault(f => f.Id == defaultFilter.Id);
                    _filterService.DefaultFilter =
                        new SimpleFilterModel(defaultFilter.Id, defaultFilter.Name);
                }
                else
                {
                    // With no default, the all entry is selected and the cached default is
                    // cleared.
                    SelectedFilterItem = FilterSource[AllReactorFilterIndex];
                    _filterService.ClearDefaultFilter();
                }
            }
            catch (AggregateException e)
            {
                // An AggregateException shows its own message; any other exception shows the
                // generic toast.
                _dialogService.ShowToast(e.Message, ToastMessageType.Error, true);
            }
            catch
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error, true);
            }
            finally
            {
                IsLoading = false;
            }

            // Raised after every load, failed or not, since the filter count may have changed.
            await RaisePropertyChanged(() => IsFilterLimitReached);
        }

        private async Task SaveFilter()
        {
            try
            {
                // Skips the call when nothing is selected or the Ids match; picking the all entry
                // while no default is cached compares null with null and sends nothing.
                if (SelectedFilterItem != null && _filterService.DefaultFilter?.Id != SelectedFilterItem.Id)
                {
                    IsLoading = true;

                    // Finds the model behind the item by Id; for the all entry this is the first
                    // model with a null Id.
                    var selectedFilterModel = _filterModels
                        .FirstOrDefault(f => f.Id == SelectedFilterItem.Id);

                    await _filterService.SetOrDeleteDefaultFilter(selectedFilterModel, CancellationToken.None);
                }

                // Navigation happens even when no save was needed.
                if (_filterFlow is FilterFlow.ReportConfiguration)
                {
                    // Closes with true as the bool result this view model returns.
                    await NavigationService.Close(this, true);
                }
                else
                {
                    await NavigationService.ChangePresentation(
                        new PopToFragmentInActivityPresentationHint<DashboardViewModel>());
                }
            }
            catch (AggregateException e)
            {
                _dialogService.ShowToast(e.Message, ToastMessageType.Error, true);
            }
            catch
            {
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error, true);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override void Prepare(Parameter parameter)
        {
            // Stores the flow that SaveFilter reads to choose how to leave.
            _filterFlow = parameter.FilterFlow;
        }

        public enum FilterFlow
        {
            Default,
            ReportConfiguration
        }

        public class Parameter
        {
            public Parameter(FilterFlow filterFlow)
            {
                FilterFlow = filterFlow;
            }

            public FilterFlow FilterFlow { get; set; }
        }
    }
}
