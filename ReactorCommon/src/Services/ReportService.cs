/*
 * Loads report definitions for the user's reactors from the report API, builds a typed
 * configuration object for each report item, and caches the reports in memory together with the
 * reactors those reports may target. GetConfigurations rebuilds that cache, then adjusts reactor
 * selections in a fixed order: preselection from the default filter, then the app's current
 * reactor, then pruning by access and filter, then removal of reactors no longer offered.
 * ValidateReport and ConfigurateReport use the cached report and the stored report version to
 * register a generated file, fetch its body and record success or failure in the database. The
 * remaining methods open, delete or requeue those stored file records.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.Report.Configurations;
using Reactor.Common.Services.Api;
using Acr.Settings;
using System;


namespace Reactor.Common.Services
{
    public class ReportService
    {
        /// <summary>
        /// Reports from the last successful GetConfigurations. ClearConfiguration and every failure
        /// path there empty it, and the list itself is handed to callers by reference.
        /// </summary>
        private readonly List<Report> _cachedReports = new List<Report>();
        private const string KeyFileReports = "FileReports2";

        private readonly IReportApiService _reportApiService;
        private readonly IDialogService _dialogService;
        private readonly IMvxFileStore _fileStore;
        private readonly IDocumentPickerService _documentPickerService;
        private readonly IDbService _dbService;

        /// <summary>
        /// Version string from the last configuration response. It is sent with validation
        /// requests, stored in each new FileReport, and reset by ClearConfiguration.
        /// </summary>
        private string _reportVersion = string.Empty;

        /// <summary>
        /// Calendar date, with no time part, on which _reportVersion was last taken;
        /// IsNeededToUpdateReport compares against it.
        /// </summary>
        private DateTime _lastReportUpdateDate = DateTime.Now.Date;

        /// <summary>
        /// Resolves the registered instance from the IoC container on every access rather than
        /// holding it.
        /// </summary>
        public static ReportService Instance => Mvx.IoCProvider.Resolve<ReportService>();

        /// <summary>
        /// Reactors the API says reports can target, each paired with access and company data. It
        /// is set only after a successful configuration response and is left as it was when a later
        /// call fails.
        /// </summary>
        public List<ReactorConfigurationModel> PossibleReactors { get; private set; }

        public string SelectedReportId { get; set; }

        public ReportService(IReportApiService reportApiService, IDialogService dialogService, IMvxFileStore fileStore, IDocumentPickerService documentPickerService, IDbService dbService)
        {
            _reportApiService = reportApiService;
            _dialogService = dialogService;
            _fileStore = fileStore;
            _documentPickerService = documentPickerService;
            _dbService = dbService;

            // Runs during construction, before any other member of the service can be used.
            MigrateFromPreferencesToDb(dbService);
        }


        /// <summary>
        /// Moves file report records held in the settings store into the database, then empties the
        /// settings entry so later constructions have nothing to move. Any exception is swallowed,
        /// including one from a database save partway through; in that case the entry is not
        /// emptied and the move is tried again on the next construction.
        /// </summary>
        private void MigrateFromPreferencesToDb(IDbService dbService)
        {
            try
            {
                var olds = CrossSettings.Current.Get<ObservableRangeCollection<FileReport>>(nameof(KeyFileReports), new ObservableRangeCollection<FileReport>());
                if (olds.Any())
                {
                    foreach (var old in olds)
                    {
                        _dbService.Reports.SaveFileReport(old);
                    }
                    // Writing an empty collection, which happens only after every save has
                    // succeeded, marks the migration as done.
                    CrossSettings.Current.Set(nameof(KeyFileReports), new ObservableRangeCollection<FileReport>());
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds the report cache. Any failure after the reactor list arrives is caught: an
        /// unsuccessful or null configuration response, a possible reactor with no matching Imei in
        /// the details, or a failed filtered fetch. In each case the cache is cleared and
        /// DataInvalid is returned. The reactor and configuration calls themselves sit outside the
        /// try, so an exception thrown by them reaches the caller.
        /// </summary>
        public async Task<ResponseWrapper<List<Report>>> GetConfigurations()
        {
            var reactorDetailsResult = await ReactorService.Instance.GetAllReactors();
            if (reactorDetailsResult.IsSuccess)
            {
                List<ReactorDetailsModel> reactorDetails = reactorDetailsResult.Result;

                var configApiResults =
                    await _reportApiService.GetReportConfigurations(
                        reactorDetails.Select(r => new ReactorCredModel(r.Imei, r.Key)), CancellationToken.None);

                try
                {
                    if (configApiResults.IsSuccess && configApiResults.Result != null)
                    {
                        ReportsApi reportsApi = configApiResults.Result;

                        // Pairs each API reactor with its details by Imei. First throws when the
                        // details lack that Imei, and the catch turns this into DataInvalid.
                        // Report access needs both ReadReport level and a company reactor.
                        PossibleReactors =
                            reportsApi.PossibleReactors.Select(r =>
                                {
                                    var reactorDetail = reactorDetails.First(d => d.Imei.Equals(r.Imei));
                                    var hasAccessReport = reactorDetail.AccessLevel == AccessLevelReactorType.ReadReport && reactorDetail.IsCompanyReactor;
                                    var companyName = reactorDetail.CompanyName;
                                    return new ReactorConfigurationModel(r, hasAccessReport, companyName);
                                })
                                .ToList();
                        // Must run after PossibleReactors is set, because it copies and filters
                        // that list.
                        List<ReactorConfigurationModel> reactorsForPreSelecting = await GetPreSelectingReactors();
                        // Stores the response version and today's date when either has changed.
                        // For example, version "3" again with a last date of yesterday gives 1 day
                        // > 0, so the date moves to today. The version stored here is the one
                        // ValidateReport later sends.
                        IsNeededToUpdateReport(reportsApi.Version);

                        var reports = reportsApi.Reports
                                                .Select(r =>
                                                {
                                                    var configs = r.Items
                                                                   .Select(it => CreateConfigurateByType(it, reactorsForPreSelecting))
                                                                   .ToList();
                                                    return new Report(r.ReportID, r.DisplayName, configs);
                                                })
                                                .ToList();

                        // The previous selection may name a report that no longer exists, so it is
                        // cleared before the cache is replaced.
                        SelectedReportId = string.Empty;
                        _cachedReports.Clear();
                        _cachedReports.AddRange(reports);

                        // Order matters here. The current reactor is first forced into every
                        // reactor field. UnSelectReactorsIfNecessary then removes it again
                        // wherever the user lacks report access or the default filter excludes it.
                        SelectCurrentReactorIfNecessary();
                        UnSelectReactorsIfNecessary(reactorsForPreSelecting);
                    }
                    else
                    {
                        throw new System.Exception(configApiResults.ToStringError());
                    }
                }
                catch (System.Exception)
                {
                    ClearConfiguration();

                    reactorDetailsResult.ErrorState = ErrorState.DataInvalid;
                }
            }
            else
            {
                ClearConfiguration();

                reactorDetailsResult.ErrorState = ErrorState.DataInvalid;
            }

            // Runs on success and on failure alike. After a failure the cache is empty, so
            // PossibleReactors is never read, even if it was never set.
            RemoveDeletedReactorIfNecessary();

            // The error state comes from the reactors call and is overwritten with DataInvalid on
            // any failure above. Result is the cache list itself, so a later GetConfigurations or
            // ClearConfiguration changes what the caller holds.
            return new ResponseWrapper<List<Report>>(reactorDetailsResult.ErrorState)
            {
                Result = _cachedReports
            };
        }

        /// <summary>
        /// Returns true when the version differs or at least one calendar day has passed since the
        /// stored date, and then records both. The same version on the same day leaves the state
        /// untouched.
        /// </summary>
        private bool IsNeededToUpdateReport(string reportVersion)
        {
            bool needUpdate = _reportVersion != reportVersion || (DateTime.Now.Date - _lastReportUpdateDate).TotalDays > 0;

            if (needUpdate)
            {
                _reportVersion = reportVersion;
                _lastReportUpdateDate = DateTime.Now.Date;
            }

            return needUpdate;
        }

        /// <summary>
        /// Starts from a copy of all possible reactors. Only when the user has an active company
        /// and a default filter does it call GetAllReactors(true) and keep the reactors whose Imei
        /// occurs in that result. A failed call throws, which GetConfigurations catches.
        /// </summary>
        private async Task<List<ReactorConfigurationModel>> GetPreSelectingReactors()
        {
            List<ReactorConfigurationModel> reactorsForPreSelecting = PossibleReactors.ToList();

            if (UserSettingsService.Instance.HasActiveCompany && FilterService.Instance.HasDefaultFilter)
            {
                var reactorDetailsResult = await ReactorService.Instance.GetAllReactors(true);
                if (reactorDetailsResult.IsSuccess)
                {
                    List<ReactorDetailsModel> filteredReactors = reactorDetailsResult.Result;

                    reactorsForPreSelecting = PossibleReactors
                        .Where(r => filteredReactors.Any(fr => fr.Imei == r.Imei))
                        .ToList();
                }
                else
                {
                    throw new System.Exception(reactorDetailsResult.ToStringError());
                }
            }

            return reactorsForPreSelecting;
        }

        /// <summary>
        /// Prunes selections in the cache to reactors that have report access and also appear in
        /// filteredReactors. Multi-reactor fields get a new list. A single-reactor field is set to
        /// null when its reactor fails either test, and a null selection is left alone.
        /// </summary>
        private void UnSelectReactorsIfNecessary(List<ReactorConfigurationModel> filteredReactors)
        {
            foreach (Report report in _cachedReports)
            {
                foreach (BaseReportConfiguration config in report.Configurations)
                {
                    if (config is MultiReactorsReportConfiguration multipleConfig)
                    {
                        multipleConfig.SelectedReactors = multipleConfig.SelectedReactors
                            .Where(r => r.HasAccessReport && filteredReactors.Any(fr => fr.Imei == r.Imei))
                            .ToList();
                    }
                    else
                    {
                        if (config is SingleReactorReportConfiguration singleConfig)
                        {
                            var selReactor = singleConfig.SelectedReactor;
                            if (selReactor != null && (!selReactor.HasAccessReport || !filteredReactors.Any(fr => fr.Imei == selReactor.Imei)))
                            {
                                singleConfig.SelectedReactor = null;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sends every item's value keyed by ItemId, together with the cached version, and
        /// ToDictionary throws if two configurations share an ItemId. A valid response registers an
        /// InProgress FileReport built from the cached report with this id; First throws if that
        /// report is not cached. A success whose result is null or not valid is returned as
        /// DataInvalid, and other error states pass through unchanged.
        /// </summary>
        public async Task<ReportCustomErrorResponseWrapper<ReportValidationApiModel>> ValidateReport(string reportId, List<BaseReportConfiguration> reportConfigurations)
        {
            var reportData = reportConfigurations
                .ToDictionary(t => t.ItemId, t => t.ObjectResult);

            var validationRes = await _reportApiService.ValidateReport(reportId, reportData, _reportVersion, CancellationToken.None);

            if (validationRes.ErrorState == ErrorState.Success)
            {
                if (validationRes.Result != null && validationRes.Result.Valid)
                {
                    var currentReport = _cachedReports.First(r => r.Id == reportId);
                    FileReport fileReport = new FileReport(validationRes.Result.FileName, _reportVersion,
                        _reportApiService.ThreeLetterLanguage, currentReport, ReportItemStatusType.InProgress);

                    _dbService.Reports.SaveFileReport(fileReport);
                }
                else
                {
                    validationRes.ErrorState = ErrorState.DataInvalid;
                }
            }

            return validationRes;
        }


        /// <summary>
        /// Fetches the built report and records the outcome on the stored record with the same file
        /// name, or on the passed object when no record is stored. On success the body is written
        /// to the file store and the status becomes Success. Otherwise the status becomes Failed
        /// and the error message is kept and shown as a toast. The record is saved in both cases,
        /// and the API response is returned unchanged.
        /// </summary>
        public async Task<ResponseWrapper<ReportApiModel>> ConfigurateReport(FileReport fileReport)
        {
            var getReportRes = await _reportApiService.CreateReport(fileReport, CancellationToken.None);

            var currentFileReport = _dbService.Reports.GetFileReportByFileName(fileReport.FileName);

            if (currentFileReport == null)
                currentFileReport = fileReport;

            if (getReportRes.ErrorState == ErrorState.Success)
            {
                string pathFile = _fileStore.NativePath(fileReport.FileName);
                _fileStore.WriteFile(pathFile, getReportRes.Result.Body);

                currentFileReport.StatusType = ReportItemStatusType.Success;
                currentFileReport.CreatedDate = DateTime.Now; // update local time when report is built on server
            }
            else
            {
                currentFileReport.StatusType = ReportItemStatusType.Failed;
                currentFileReport.ErrorMessage = getReportRes?.CustomError?.Message;
                _dialogService.ShowToast(currentFileReport.ErrorMessage, ToastMessageType.Error, false);
            }

            _dbService.Reports.SaveFileReport(currentFileReport);

            return getReportRes;
        }


        /// <summary>
        /// Empties the cache and the selection and resets the version, but keeps PossibleReactors.
        /// </summary>
        public void ClearConfiguration()
        {
            SelectedReportId = string.Empty;
            _cachedReports.Clear();
            _reportVersion = string.Empty;
        }

        /// <summary>
        /// Maps each API item to its configuration class by item type, and unknown types get the
        /// base class. Only multi-reactor items receive the preselected list, and every such item
        /// receives the same list instance until pruning replaces it.
        /// </summary>
        private BaseReportConfiguration CreateConfigurateByType(ReportConfigurationApi configurationApi, List<ReactorConfigurationModel> reactorsForPreSelecting)
        {
            switch (configurationApi.ItemType)
            {
                case ReportConfigurationType.SingleReactor:
                    return new SingleReactorReportConfiguration(configurationApi);
                case ReportConfigurationType.MultiReactor:
                    return new MultiReactorsReportConfiguration(configurationApi)
                    {
                        SelectedReactors = reactorsForPreSelecting
                    };
                case ReportConfigurationType.MultiSelect:
                    return new MultiSelectReportConfiguration(configurationApi);
                case ReportConfigurationType.SingleSelect:
                    return new SingleSelectReportConfiguration(configurationApi);
                case ReportConfigurationType.Date:
                    return new DateReportConfiguration(configurationApi);
                case ReportConfigurationType.Datetime:
                    return new DatetimeReportConfiguration(configurationApi);
                case ReportConfigurationType.Number:
                    return new NumbersReportConfiguration(configurationApi);
                case ReportConfigurationType.Email:
                    return new EmailReportConfiguration(configurationApi);
                case ReportConfigurationType.Text:
                    return new TextReportConfiguration(configurationApi);
                case ReportConfigurationType.Switch:
                    return new SwitchReportConfiguration(configurationApi);
                default:
                    return new BaseReportConfiguration(configurationApi);
            }
        }

        /// <summary>
        /// Drops any selected reactor that is no longer in PossibleReactors, clearing
        /// single-reactor fields and filtering multi-reactor lists.
        /// </summary>
        private void RemoveDeletedReactorIfNecessary()
        {
            foreach (Report report in _cachedReports)
            {
                foreach (BaseReportConfiguration config in report.Configurations)
                {
                    if (config is SingleReactorReportConfiguration singleReactorConfiguration)
                    {
                        if (!PossibleReactors.Any(r => r.Imei == singleReactorConfiguration.SelectedReactor?.Imei))
                        {
                            singleReactorConfiguration.SelectedReactor = null;
                        }
                    }
                    else
                    {
                        if (config is MultiReactorsReportConfiguration multiConfig)
                        {
                            // Builds a new list instead of removing items from the list being
                            // enumerated.
                            var filteredReactors = new List<ReactorConfigurationModel>();
                            foreach (var selectedReactor in multiConfig.SelectedReactors)
                            {
                                if (PossibleReactors.Any(r => r.Imei == selectedReactor.Imei))
                                {
                                    filteredReactors.Add(selectedReactor);
                                }
                            }
                            multiConfig.SelectedReactors = filteredReactors;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the app's current reactor IMEI is set and belongs to the possible reactors, that
        /// reactor becomes the selection of every single-reactor field. It also becomes the only
        /// selection of every multi-reactor field, replacing any preselection.
        /// </summary>
        private void SelectCurrentReactorIfNecessary()
        {
            if (!string.IsNullOrEmpty(AppSettings.Instance.CurrentReactorIMEI) &&
                PossibleReactors.Any(r => r.Imei == AppSettings.Instance.CurrentReactorIMEI))
            {
                ReactorConfigurationModel currentReactor = PossibleReactors.First(r => r.Imei == AppSettings.Instance.CurrentReactorIMEI);

                foreach (Report report in _cachedReports)
                {
                    foreach (BaseReportConfiguration config in report.Configurations)
                    {
                        if (config is SingleReactorReportConfiguration singleConfig)
                        {
                            singleConfig.SelectedReactor = currentReactor;
                        }
                        else
                        {
                            if (config is MultiReactorsReportConfiguration multipleConfig)
                            {
                                multipleConfig.SelectedReactors = new List<ReactorConfigurationModel>{currentReactor};
                            }
                        }
                    }
                }
            }
        }


        public List<FileReport> GetFileReports()
        {
            return _dbService.Reports.GetFileReports();
        }


        /// <summary>
        /// Marks the stored record as viewed, saves it and publishes UpdateMenuReportCountMessage
        /// so the menu count can refresh. The file at the native path is opened whether or not a
        /// record exists.
        /// </summary>
        public void OpenFile(string fileName)
        {
            var file = _dbService.Reports.GetFileReportByFileName(fileName);
            if (file != null)
            {
                file.IsViewed = true;
                _dbService.Reports.SaveFileReport(file);
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<UpdateMenuReportCountMessage>(new UpdateMenuReportCountMessage(this));
            }
            _documentPickerService.ShowAsync(_fileStore.NativePath(fileName));
        }

        /// <summary>
        /// Does nothing when no record has this name, so a file without a record stays on disk.
        /// Otherwise the record is removed first, and the file is deleted only if it is present.
        /// </summary>
        public void DeleteFileReport(string fileName)
        {
            var file = _dbService.Reports.GetFileReportByFileName(fileName);
            if (file != null)
            {
                _dbService.Reports.RemoveFileReport(file);
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<UpdateMenuReportCountMessage>(new UpdateMenuReportCountMessage(this));
                string filePath = _fileStore.NativePath(fileName);
                if (_fileStore.Exists(filePath))
                {
                    _fileStore.DeleteFile(filePath);
                }
            }
        }

        /// <summary>
        /// Only resets the stored status to InProgress; this method makes no request.
        /// </summary>
        public void RedownloadReport(string fileName)
        {
            var file = _dbService.Reports.GetFileReportByFileName(fileName);
            if (file != null)
            {
                file.StatusType = ReportItemStatusType.InProgress;
                _dbService.Reports.SaveFileReport(file);
            }
        }
    }
}
