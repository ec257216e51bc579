/*
 * Sort-type picker. It lists six sort types, preselects the one saved in AppSettings, and moves
 * the items' Selected flag as the choice changes. Done saves the choice, then pops a signed-in
 * user with an active company back to the dashboard fragment; anyone else simply goes back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class SortViewModel : BaseViewModel
    {
        private SortItemViewModel _selectedSortItem;
        private ICommand _selectSortTypeCommand;
        /// <summary>
        /// Read once when the view model is created, so later changes to the setting are not
        /// reflected here.
        /// </summary>
        private readonly SortType _defaultSelectedSortType = AppSettings.Instance.CurrentSortType;

        private MvxCommand _doneCommand;

        public SortViewModel()
        {
            PageTitle = StringRes.SortBy;
            SortSource = new List<SortItemViewModel>
            {
                new SortItemViewModel(SortType.DailyMaterialUsage),
                new SortItemViewModel(SortType.DailyPowerOnTime),
                new SortItemViewModel(SortType.ActualSprayTime),
                new SortItemViewModel(SortType.ReactorName),
                new SortItemViewModel(SortType.ReactorModel),
                new SortItemViewModel(SortType.ReactorStatus)
            };

            // Assigning through the setter also sets the item's Selected flag.
            SelectedSortItem = SortSource.FirstOrDefault(i => i.SortType == _defaultSelectedSortType);
        }

        public List<SortItemViewModel> SortSource { get; }

        public IMvxCommand DoneCommand => _doneCommand ?? (_doneCommand = new MvxCommand(Done));

        public ICommand SelectSortTypeCommand => _selectSortTypeCommand ?? (_selectSortTypeCommand = new MvxCommand<SortItemViewModel>(SelectSortType));

        public SortItemViewModel SelectedSortItem
        {
            get => _selectedSortItem;
            set
            {
                SetProperty(ref _selectedSortItem, value);

                // The old item is found by its Selected flag, because _selectedSortItem already
                // holds the new value at this point.
                var itemOld = SortSource.FirstOrDefault(x => x.Selected);
                if (itemOld != null)
                {
                    itemOld.Selected = false;
                }

                _selectedSortItem.Selected = true;
            }
        }

        private async void Done()
        {
            // The setting changes only here; picking an item only updates the list.
            AppSettings.Instance.CurrentSortType = SelectedSortItem.SortType;
            AppSettings.Instance.Save();

            if (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.HasActiveCompany)
            {
                await NavigationService.ChangePresentation(new PopToFragmentInActivityPresentationHint<Galbenix.Reactor.ViewModels.DashboardViewModel>());
            }
            else
            {
                await OnBackPressed();
            }
        }

        private void SelectSortType(SortItemViewModel itemViewModel)
        {
            // Tapping the already selected type does nothing.
            if (itemViewModel.SortType != SelectedSortItem?.SortType)
            {
                SelectedSortItem = itemViewModel;
            }
        }
    }
}
