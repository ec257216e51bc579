/*
 * Items of the side menu. The base class holds a selection flag that raises change notifications.
 * A header item shows a fixed title. A menu item is keyed by a MenuType, may carry a view model
 * type to navigate to, and shows an unread-report badge.
 */
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.ViewModels
{
    public abstract class BaseMenuItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _selected;

        public virtual string Title { get; }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }
    }

    public class MenuItemHeaderViewModel : BaseMenuItemViewModel
    {
        private string _title;

        public MenuItemHeaderViewModel(string title)
        {
            _title = title;
        }

        public override string Title => _title;
    }

    public class MenuItemViewModel : BaseMenuItemViewModel
    {
        private int _notViewedReportCount;
        private bool _isDisplayReportCount;

        public MenuType MenuType { get; }
        public System.Type NavigateViewModelType { get; }
        /// <summary>
        /// The title is the localized menu type, in upper case.
        /// </summary>
        public override string Title => MenuType.ToLocalizedString().ToUpper();

        public MenuItemViewModel(MenuType menuType)
        {
            MenuType = menuType;
        }

        public MenuItemViewModel(MenuType menuType, System.Type navigateViewModelType)
        {
            MenuType = menuType;
            NavigateViewModelType = navigateViewModelType;
        }

        public int NotViewedReportCount
        {
            get => _notViewedReportCount;
            set
            {
                // IsDisplayReportCount is computed from this count, so its change is raised here
                // as well.
                SetProperty(ref _notViewedReportCount, value);
                RaisePropertyChanged(() => IsDisplayReportCount);
            }
        }

        /// <summary>
        /// The badge shows only on the Reports item, and only when at least one report is unviewed.
        /// </summary>
        public bool IsDisplayReportCount => MenuType == MenuType.Reports && NotViewedReportCount > 0;
    }
}
