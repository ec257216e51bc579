/*
 * Lists the report files that ReportService keeps and sends taps and action-sheet choices back to
 * that service. Each change goes to ReportService first. LoadReports then reads the whole list
 * again and raises IsReportsEmpty, so the screen holds no report state of its own. The constructor
 * subscribes to DownloadReportMessage so the same reload runs when a download ends, and
 * ViewDestroy drops that subscription. A retry of a failed download and a delete each wait for a
 * yes in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.Report;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// The user's reports with their download status: a ready report opens in the document
    /// viewer, a failed one can be downloaded again, and each has Delete and Info actions. The
    /// list reloads on every appearance and after each background download.
    /// </summary>
    public class ReportsListViewModel : BaseViewModelNew
    {
        private readonly ReportService _reportService;
        private readonly IDialogService _dialogService;
        protected readonly IMvxMessenger _messenger;
        /// <summary>
        /// Kept in a field so ViewDestroy can unsubscribe. The messenger holds subscriptions weakly
        /// by default, so losing the token would also end the subscription.
        /// </summary>
        private readonly MvxSubscriptionToken _downloadReportToken;

        private MvxCommand _newReportCommand;
        private MvxCommand<FileReport> _selectReportCommand;
        private MvxCommand<FileReport> _showReportActionsCommand;
        private List<ReportItemActionSheetViewModel> _reportActionsSource = new List<ReportItemActionSheetViewModel>();

        public ReportsListViewModel(ReportService reportService, IDialogService dialogService, IMvxMessenger messenger)
        {
            _reportService = reportService;
            _dialogService = dialogService;
            _messenger = messenger;

            PageTitle = StringRes.Reports;

            // Every DownloadReportMessage reloads the list, whatever its sender, so a download
            // that ends while another screen is open still shows here.
            _downloadReportToken = _messenger.Subscribe<DownloadReportMessage>(message => LoadReports());
        }

        public MvxObservableCollection<FileReport> ReportsSource { get; } = new MvxObservableCollection<FileReport>();

        /// <summary>
        /// Computed from the collection, so it raises no change on its own; LoadReports raises it
        /// after each replacement.
        /// </summary>
        public bool IsReportsEmpty => ReportsSource.Count == 0;

        /// <summary>
        /// Actions of the report last passed to ShowReportActionsCommand, shown as an action sheet.
        /// </summary>
        public List<ReportItemActionSheetViewModel> ReportActionsSource
        {
            get => _reportActionsSource;
            private set => SetProperty(ref _reportActionsSource, value);
        }

        /// <summary>
        /// Commands are created on first read and cached, so every binding gets the same instance.
        /// </summary>
        public ICommand NewReportCommand => _newReportCommand ?? (_newReportCommand = new MvxCommand(async () =>
        {
            await NavigationService.Navigate<ReportConfigurationViewModel>();
        }));

        public ICommand SelectReportCommand => _selectReportCommand ?? (_selectReportCommand = new MvxCommand<FileReport>(async report =>
        {
            await SelectReport(report);
        }));

        /// <summary>
        /// Only builds the sheet entries. Delete or Info runs later, when the user picks one, on
        /// the report captured here.
        /// </summary>
        public ICommand ShowReportActionsCommand => _showReportActionsCommand ?? (_showReportActionsCommand = new MvxCommand<FileReport>(report =>
        {
            ReportActionsSource = new List<ReportItemActionSheetViewModel>
            {
                new ReportItemActionSheetViewModel(ReportActionType.Delete, async () => await DeleteReport(report)),
                new ReportItemActionSheetViewModel(ReportActionType.Info, async () => await ShowReportInfo(report))
            };
        }));

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            LoadReports();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Unsubscribes before the base teardown, so a late download message no longer reloads
            // this screen.
            _messenger.Unsubscribe<DownloadReportMessage>(_downloadReportToken);
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Reports still downloading have no date yet and come first, then the newest.
        /// </summary>
        private void LoadReports()
        {
            // A report with no date sorts as DateTime.MaxValue, ahead of all dated ones; among
            // dated reports, one from yesterday comes before one from last week. ReplaceWith swaps
            // the whole content in one step.
            ReportsSource.ReplaceWith(_reportService.GetFileReports()
                .OrderByDescending(r => r.CreatedDate ?? DateTime.MaxValue));
            RaisePropertyChanged(nameof(IsReportsEmpty));
        }

        /// <summary>
        /// Opening marks the report viewed (the menu count drops). A failed report, after the user
        /// agrees, goes back to in progress, and the background download picks it up again.
        /// </summary>
        private async Task SelectReport(FileReport report)
        {
            switch (report.StatusType)
            {
                case ReportItemStatusType.Success:
                    _reportService.OpenFile(report.FileName);
                    break;
                case ReportItemStatusType.Failed:
                    var retry = await _dialogService.ShowAsync(new DialogViewModel(StringRes.Failed,
                        report.ErrorMessage, StringRes.TryAgain, StringRes.Cancel, string.Empty, true));
                    // ShowAsync returns a nullable bool; a dismissed dialog (null) counts as no,
                    // like false.
                    if (retry.HasValue && retry.Value)
                    {
                        _reportService.RedownloadReport(report.FileName);
                    }
                    break;
                default:
                    // Any other status, such as a download still running, returns without a
                    // reload, so the tap does nothing.
                    return;
            }

            // Reloads so the new status shows: viewed for an opened report, in progress for a
            // retried one.
            LoadReports();
        }

        private async Task DeleteReport(FileReport report)
        {
            var result = await _dialogService.ShowAsync(new DialogViewModel(StringRes.Delete,
                string.Format(StringRes.ConfirmDeleteMessage, report.ReportName),
                StringRes.Delete, StringRes.Cancel, string.Empty, true));
            if (result.HasValue && result.Value)
            {
                _reportService.DeleteFileReport(report.FileName);
                // Reloads only after a confirmed delete; a cancel leaves the list as it is.
                LoadReports();
            }
        }

        private async Task ShowReportInfo(FileReport report)
        {
            // Only the file name goes to the info screen, as its parameter.
            await NavigationService.Navigate<ReportConfigurationInfoViewModel, object>(
                new ReportConfigurationInfoViewModel.Parameter(report.FileName));
        }
    }
}
