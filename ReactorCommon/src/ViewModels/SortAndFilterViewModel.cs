/*
 * Menu screen with commands that open the sort screen and the filter screen. It also shows labels
 * for the current choices: the sort type saved in AppSettings, and the default filter's name or an
 * all-systems label when FilterService has no default filter.
 */
using MvvmCross.Commands;
using Reactor.Common.Infrastructure;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SortAndFilterViewModel : BaseViewModel
    {
        private MvxCommand _showSortCommand;
        private MvxCommand _showFiltersCommand;

        public SortAndFilterViewModel()
        {
            PageTitle = StringRes.SortAndFilterBy;
        }

        public IMvxCommand ShowSortCommand => _showSortCommand ??
                                              (_showSortCommand = new MvxCommand(async () => await NavigationService.Navigate<SortViewModel>()));

        public IMvxCommand ShowFiltersCommand => _showFiltersCommand ??
                                                 (_showFiltersCommand = new MvxCommand(async () => await NavigationService.Navigate<FilterViewModel>()));

        /// <summary>
        /// Computed on each read from the shared settings. This class raises no change notification
        /// for it.
        /// </summary>
        public string CurrentSortName => AppSettings.Instance.CurrentSortType.ToLocalizedString();

        public string CurrentFilterName => FilterService.Instance.HasDefaultFilter 
            ? FilterService.Instance.DefaultFilter.Name : StringRes.AllReactorSystems;
    }
}
