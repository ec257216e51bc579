using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Services;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// The reports list opened from the side menu; back returns to the dashboard like the other
    /// menu roots.
    /// </summary>
    public class ReportsListRootViewModel : ReportsListViewModel, IRootMenuViewModel
    {
        public ReportsListRootViewModel(ReportService reportService, IDialogService dialogService, IMvxMessenger messenger)
            : base(reportService, dialogService, messenger)
        {
        }

        public override async Task<bool> OnBackPressed()
        {
            await NavigationService.Navigate<DashboardViewModel>();
            _messenger.Publish(new UpdateSelectedMenuItemMessage(this) { MenuType = MenuType.Dashboard });

            return true;
        }
    }
}
