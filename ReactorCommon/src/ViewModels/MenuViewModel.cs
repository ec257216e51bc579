/*
 * Builds the side menu, tracks which entry is highlighted and navigates when an entry is tapped.
 * Four messenger subscriptions keep the menu current. Language and sign-in changes rebuild the
 * list and recount reports, a report-count message recounts only, and a selection message moves
 * the highlight. Company and Map open web pages rather than screens, so they never become the
 * selection. ViewDestroy releases all four subscriptions.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using Reactor.Common.Enums;
using System.Threading.Tasks;
using System.Windows.Input;
using Galbenix.Reactor.ViewModels;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Messages;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private MenuItemViewModel _selectedMenuItem;
        private ICommand _menuCommand;

        private readonly MvxSubscriptionToken _changeLanguageMessageToken;
        private readonly MvxSubscriptionToken _changeSignInStateMessageToken;
        private readonly MvxSubscriptionToken _updateMenuReportCountMessageToken;
        private readonly MvxSubscriptionToken _updateSelectedMenuItemToken;

        private readonly UserSettingsService _userSettingsService;
        private readonly IMvxMessenger _messenger;

        public List<BaseMenuItemViewModel> MenuSource { get; private set; }

        public MenuViewModel(UserSettingsService userSettingsService, IMvxMessenger messenger)
        {
            _userSettingsService = userSettingsService;
            _messenger = messenger;

            // Must be set before InitMenuSource, which reads SelectedMenuItem.MenuType. MenuSource
            // is still null at this point, so the setter skips the flag update.
            SelectedMenuItem = new MenuItemViewModel(MenuType.Dashboard);
            InitMenuSource();
            SetNotViewedReportCount();

            _changeLanguageMessageToken = _messenger.Subscribe<ChangeLanguageMessage>(message =>
            {
                InitMenuSource();
                SetNotViewedReportCount();
            });

            _changeSignInStateMessageToken = _messenger.Subscribe<ChangeSignInStateMessage>(message =>
            {
                InitMenuSource();
                SetNotViewedReportCount();
            });

            _updateMenuReportCountMessageToken = _messenger.Subscribe<UpdateMenuReportCountMessage>(message =>
            {
                SetNotViewedReportCount();
            });

            _updateSelectedMenuItemToken = _messenger.Subscribe<UpdateSelectedMenuItemMessage>(message =>
            {
                UpdateSelectedMenuItemHandler(message.MenuType);
            });
        }

        public MenuItemViewModel SelectedMenuItem
        {
            get => _selectedMenuItem;
            set
            {
                // Company and Map are never stored as the selection, so the highlight stays on the
                // current screen. The change is still raised so bound views read the value again.
                if (value.MenuType != MenuType.Company && value.MenuType != MenuType.Map)
                {
                    _selectedMenuItem = value;

                    if (MenuSource != null)
                    {
                        // The old highlight is cleared before the new one is set, keeping exactly
                        // one item in the list marked.
                        MenuSource.OfType<MenuItemViewModel>().FirstOrDefault(x => x.Selected).Selected = false;

                        _selectedMenuItem.Selected = true;
                    }
                }

                RaisePropertyChanged(nameof(SelectedMenuItem));
            }
        }

        public ICommand MenuCommand => _menuCommand
            ?? (_menuCommand = new MvxCommand<BaseMenuItemViewModel>(async model => await MenuHandler(model)));

        private async Task MenuHandler(BaseMenuItemViewModel itemViewModel)
        {
            if (itemViewModel is MenuItemViewModel menuItem)
            {
                // Computed before the setter runs. Tapping the item already selected does nothing
                // further. Tapping Company or Map still counts as a transition, because those are
                // never stored as the selection.
                var isTransition = menuItem.MenuType != SelectedMenuItem.MenuType;

                SelectedMenuItem = menuItem;

                if (isTransition == false) return;

                if (AppSettings.Instance.Platform == "Android")
                {
                    await Task.Delay(350);
                }

                switch (menuItem.MenuType)
                {
                    case MenuType.Dashboard:
                        await NavigationService.Navigate<DashboardViewModel>();
                        break;
                    case MenuType.Reports:
                        await NavigationService.Navigate<ReportsListRootViewModel>();
                        break;
                    case MenuType.Settings:
                        await NavigationService.Navigate<SettingsViewModel>();
                        break;
                    case MenuType.Company:
                        await NavigateToWebCompany();
                        break;
                    case MenuType.Map:
                        await NavigateToMap();
                        break;
                }
            }
        }

        private async Task NavigateToWebCompany()
        {
            await WebNavigationHelper.NavigateToWebCompany(_userSettingsService, WebCompanyAction.Info);
        }

        private async Task NavigateToMap()
        {
            await WebNavigationHelper.NavigateToMap(_userSettingsService);
        }

        private void InitMenuSource()
        {
            // Builds a new list each time, so fresh items start with a count of zero. That is why
            // each rebuild is followed by SetNotViewedReportCount. Map is added only with an
            // active company, and the account header and Company only when signed in.
            MenuSource = new List<BaseMenuItemViewModel>
            {
                new MenuItemHeaderViewModel(StringRes.GalbenixReactorsUpper),
                new MenuItemViewModel(MenuType.Dashboard, typeof(DashboardViewModel)),
                new MenuItemViewModel(MenuType.Reports, typeof(ReportsListRootViewModel)),
                new MenuItemViewModel(MenuType.Settings, typeof(SettingsViewModel))
            };

            if (UserSettingsService.Instance.HasActiveCompany)
            {
                MenuSource.Add(new MenuItemViewModel(MenuType.Map));
            }

            if (UserSettingsService.Instance.IsSignIned)
            {
                MenuSource.Add(new MenuItemHeaderViewModel(StringRes.AccountUpper));
                MenuSource.Add(new MenuItemViewModel(MenuType.Company));
            }

            // Marks the new item whose type matches the current selection, so the highlight
            // survives a rebuild.
            GetMenuItemViewModelByType(SelectedMenuItem.MenuType).Selected = true;

            RaisePropertyChanged(() => MenuSource);
        }

        /// <summary>
        /// Removes all four subscriptions before the base teardown.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _messenger.Unsubscribe<ChangeLanguageMessage>(_changeLanguageMessageToken);
            _messenger.Unsubscribe<ChangeSignInStateMessage>(_changeSignInStateMessageToken);
            _messenger.Unsubscribe<UpdateMenuReportCountMessage>(_updateMenuReportCountMessageToken);
            _messenger.Unsubscribe<UpdateSelectedMenuItemMessage>(_updateSelectedMenuItemToken);

            base.ViewDestroy(viewFinishing);
        }

        public void SetNotViewedReportCount()
        {
            var reportItemViewModel = GetMenuItemViewModelByType(MenuType.Reports);
            if (reportItemViewModel != null)
            {
                var fileReports = ReportService.Instance.GetFileReports();

                // Counts reports with status Success that are not yet viewed. For example, three
                // successful reports, one of them viewed, give 2, and the badge appears.
                reportItemViewModel.NotViewedReportCount = fileReports.Count(x =>
                    x.StatusType == ReportItemStatusType.Success && !x.IsViewed);
            }
        }

        private void UpdateSelectedMenuItemHandler(MenuType menuType)
        {
            // Types not present in the current menu give null and are ignored.
            var menuItemViewModel = GetMenuItemViewModelByType(menuType);
            if (menuItemViewModel != null)
            {
                SelectedMenuItem = menuItemViewModel;
            }
        }

        public MenuItemViewModel GetMenuItemViewModelByType(MenuType menuType)
        {
            // Gives null when the list has not been built yet or no entry has that type.
            return MenuSource?.OfType<MenuItemViewModel>().FirstOrDefault(x => x.MenuType == menuType);
        }
    }
}
