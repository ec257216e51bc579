/*
 * Keeps report file downloads moving in the background. Construction starts a polling loop on the
 * thread pool. Every ten seconds the loop looks for reports in progress and starts a download for
 * each one not already running, up to three at once. Each download configures its report through
 * ReportService, publishes messenger updates, and then frees its slot so a later pass can start
 * another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Reactor.Common.Enums;
using Reactor.Common.Messages;
using Reactor.Common.Models.Report;
using MvvmCross.Plugin.Messenger;

namespace Reactor.Common.Services
{
    public class DownloadReportService
    {
        #region Constructors
        public DownloadReportService(
            ReportService reportService,
            IMvxMessenger messenger)
        {
            _reportService = reportService;
            _messenger = messenger;
            // The loop starts as soon as the service is built, and the constructor does not wait
            // for it.
            RunDownloads();
        }
        #endregion

        #region Fields
        private readonly ReportService _reportService;
        private readonly IMvxMessenger _messenger;
        private const int DownloadLimit = 3;
        /// <summary>
        /// Reports with a download running. The count is the number of slots in use, and FileName
        /// is the key used to spot duplicates.
        /// </summary>
        private readonly List<FileReport> _downloading = new List<FileReport>();
        private bool _downloadsPaused;
        #endregion

        #region Class Methods
        public async void RunDownloads()
        {
            await Task.Run(async () =>
            {
                // Runs until _downloadsPaused is true. The flag is checked again before the delay,
                // so the loop can stop without waiting another ten seconds.
                while (!_downloadsPaused)
                {
                    foreach (var report in _reportService.GetFileReports().Where(r => r.StatusType == ReportItemStatusType.InProgress).ToList())
                    {
                        // _downloading is also changed from the downloads' continuations, so
                        // every use of it takes its lock.
                        lock (_downloading)
                        {
                            if (_downloading.Count < DownloadLimit && !_downloading.Any(r => r.FileName == report.FileName))
                            {
                                _downloading.Add(report);
                                // Not awaited, so downloads run alongside the loop.
                                StartDownload(report);
                            }
                        }
                    }
                    if (!_downloadsPaused)
                        await Task.Delay(System.TimeSpan.FromSeconds(10));
                }
            });
        }

        private async Task StartDownload(FileReport report)
        {
            // A successful configuration also refreshes the report count in the menu. The download
            // message is sent in every case.
            if ((await _reportService.ConfigurateReport(report)).ErrorState == ErrorState.Success)
            {
                _messenger.Publish(new UpdateMenuReportCountMessage(this));
            }
            _messenger.Publish(new DownloadReportMessage(this));
            // Removing the report last frees its slot only after both messages are sent.
            lock (_downloading)
            {
                _downloading.Remove(report);
            }
        }
        #endregion
    }
}
