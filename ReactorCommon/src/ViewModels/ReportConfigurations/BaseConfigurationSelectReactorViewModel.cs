/*
 * Builds the list of reactors offered for report configuration each time the view appears. When
 * the user is signed in with an active company and a default filter exists, InitSource narrows the
 * report service's possible reactors to those the reactor service returns; otherwise it shows them
 * all. After loading, it refreshes ShowNoFilteredReactors and calls UpdateSelecting, which, like
 * Done and Select, is an empty hook that subclasses override.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class BaseConfigurationSelectReactorViewModel : BaseViewModel
    {
        private readonly ReportService _reportService;
        protected readonly IDialogService _dialogService;
        protected readonly FilterService _filterService;
        private IMvxCommand _showFiltersCommand;
        private MvxCommand _doneCommand;
        private MvxCommand<ReactorSelectItem> _selectCommand;

        /// <summary>
        /// Taken from the filter service's default filter at construction; nothing in this class
        /// updates it afterwards.
        /// </summary>
        protected SimpleFilterModel CurrentFilter { get; set; }
        public MvxObservableCollection<ReactorSelectItem> ItemsSource { get; } = new MvxObservableCollection<ReactorSelectItem>();

        public BaseConfigurationSelectReactorViewModel(ReportService reportService, IDialogService dialogService, FilterService filterService)
        {
            _reportService = reportService;
            _dialogService = dialogService;
            _filterService = filterService;
            CurrentFilter = _filterService.DefaultFilter;
        }

        public IMvxCommand ShowFiltersCommand => _showFiltersCommand ?? (_showFiltersCommand = new MvxCommand(async () =>
                                                 {
                                                     await NavigationService.Navigate<FilterViewModel, FilterViewModel.Parameter>(
                                                                         new FilterViewModel.Parameter(FilterViewModel.FilterFlow.ReportConfiguration));
                                                 }));

        public string CurrentFilterName => !_filterService.HasDefaultFilter ? StringRes.AllReactorSystems : _filterService.DefaultFilter.Name;

        public bool ShowFilter => UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.HasActiveCompany;

        /// <summary>
        /// This is async void: the base call runs first, and the list reload and name refresh
        /// finish after this method has already returned to its caller.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            await InitSource();
            await RaisePropertyChanged(nameof(CurrentFilterName));
        }

        public IMvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Done));

        public MvxCommand<ReactorSelectItem> SelectCommand => _selectCommand ?? (_selectCommand = new MvxCommand<ReactorSelectItem>(Select));

        /// <summary>
        /// Checks only for a default filter, not ShowFilter, so it is true whenever a default
        /// filter exists and the list is empty, including after a failed fetch.
        /// </summary>
        public bool ShowNoFilteredReactors => _filterService.HasDefaultFilter && ItemsSource.Count == 0;

        private async Task InitSource()
        {

            try
            {
                List<ReactorDetailsModel> filteredReactors = new List<ReactorDetailsModel>();
                // The same condition is tested again below; when it holds and the fetch fails,
                // filteredReactors stays empty, so the filtered list comes out empty.
                if (ShowFilter && _filterService.HasDefaultFilter)
                {
                    IsLoading = true;
                    var response = await ReactorService.Instance.GetAllReactors(true);
                    if (response.IsSuccess)
                    {
                        filteredReactors = response.Result;
                    }
                    else
                    {
                        var toastMsg = string.IsNullOrEmpty(response.Error) ? StringRes.InternalServerError : response.Error;
                        _dialogService.ShowToast(toastMsg, ToastMessageType.Error, longDuration: true);
                    }
                }

                // When there are no possible reactors, ItemsSource keeps whatever it held before.
                if (_reportService.PossibleReactors.Any())
                {
                    if (ShowFilter && _filterService.HasDefaultFilter)
                    {
                        // Keeps possible reactors whose Imei appears in the fetched list, in the
                        // possible-reactors order: possible A, B, C with fetched C, A yields A, C.
                        ItemsSource.ReplaceWith(_reportService.PossibleReactors.Where(r => filteredReactors.Any(fr => r.Imei == fr.Imei)).Select(s => new ReactorSelectItem(s)));
                    }
                    else
                    {
                        ItemsSource.ReplaceWith(_reportService.PossibleReactors.Select(s => new ReactorSelectItem(s)));
                    }
                }
            }
            catch
            {
                // Any exception is swallowed and shown as the generic server-error toast;
                // ItemsSource keeps its earlier contents.
                _dialogService.ShowToast(StringRes.InternalServerError, ToastMessageType.Error, longDuration: true);
            }
            finally
            {
                IsLoading = false;
            }

            await RaisePropertyChanged(nameof(ShowNoFilteredReactors));

            // Runs after IsLoading is cleared and the list is replaced, so overrides see the final
            // ItemsSource.
            UpdateSelecting();
        }

        protected virtual void Done()
        {
        }

        protected virtual void Select(ReactorSelectItem selectedItem)
        {
        }

        protected virtual void UpdateSelecting()
        {
        }
    }
}
