/*
 * Lets the user pick a report type and fill in that report's configuration fields, then has the
 * server validate the choices. Initialize fetches the reports from ReportService. If exactly one
 * exists it is selected at once, preferring the service's remembered SelectedReportId; otherwise
 * the user chooses from a single-select picker. SelectReport rebuilds ConfigurationsSource from
 * the chosen report. Tapping a row goes through SelectConfiguration, which opens the matching
 * picker screen, writes the returned value onto that BaseReportConfiguration and refreshes the
 * row's display text. ConfigurateReport checks required fields locally, then asks ReportService to
 * validate and closes the screen when the report is valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api.Reports;
using Reactor.Common.Models.Report;
using Reactor.Common.Models.Report.Configurations;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.ViewModels.ReportConfigurations;

namespace Reactor.Common.ViewModels
{
    public class ReportConfigurationViewModel : BaseViewModel, IInvalidResponseHandling
    {
        private readonly IAnalytics _analytics;
        private readonly IDialogService _dialogService;
        private MvxCommand<ReportConfigurationItemViewModel> _selectConfigurationCommand;
        private MvxCommand _configurateReportCommand;
        private List<Models.Report.Report> _reports;
        private Models.Report.Report _selectedReport;
        /// <summary>
        /// Created together with the view model and not reassigned in this class; OnBackPressed
        /// cancels it once the user leaves, and that cancellation cannot be undone for this
        /// instance.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Taken from the source once in the constructor. Because the source is never swapped, this
        /// token still observes the later Cancel call.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Its retry callback re-runs the whole Initialize, including the report-type choice.
        /// </summary>
        public InvalidResponseHandling InvalidResponseHandling { get; }

        /// <summary>
        /// After SelectReport the first row is always the synthetic report-type row, followed by
        /// one row per configuration of the selected report in the report's own order.
        /// </summary>
        public MvxObservableCollection<ReportConfigurationItemViewModel> ConfigurationsSource { get; } = new MvxObservableCollection<ReportConfigurationItemViewModel>();

        /// <summary>
        /// Null until a report has been selected, in which case ValidateRequiredConfirations
        /// returns false and ConfigurateReport does nothing.
        /// </summary>
        private List<BaseReportConfiguration> CurrentConfigurations => _selectedReport?.Configurations;

        /// <summary>
        /// True only when a fetch succeeded and returned no reports. The auto-property does not
        /// notify on its own, so Initialize raises the change by hand.
        /// </summary>
        public bool IsReportsEmpty { get; private set; }

        public ReportConfigurationViewModel(IDialogService dialogService, IAnalytics analytics)
        {
            _dialogService = dialogService;
            _analytics = analytics;

            PageTitle = StringRes.NewReport;

            // Wrapping Initialize lets the error UI retry the full load and selection flow.
            InvalidResponseHandling = new InvalidResponseHandling(async () =>
            {
                await Initialize();
            });

            _cancellationToken = _cancellationTokenSource.Token;
        }

        /// <summary>
        /// Besides the first load, this runs again from the error-retry callback and after a
        /// non-field custom error in ConfigurateReport. It stays repeatable because SelectReport
        /// clears the rows before refilling them.
        /// </summary>
        public override async Task Initialize()
        {
            IsLoading = true;

            var configurationsWrapper = await ReportService.Instance.GetConfigurations();

            // The error state goes to the shared handler before any branching, so failures are
            // surfaced there. Past this point the method acts only on Success.
            InvalidResponseHandling.HandleResponseErrorState(configurationsWrapper.ErrorState, false);

            if (configurationsWrapper.ErrorState == ErrorState.Success)
            {
                _reports = configurationsWrapper.Result;
                // The token check stops the method from selecting a report or opening the type
                // picker if back was pressed while the fetch was running.
                if (_reports.Any() && !_cancellationToken.IsCancellationRequested)
                {
                    if (_reports.Count == 1)
                    {
                        // Example: one report with Id "A" and no remembered id gives
                        // SelectReport("A"). A remembered id is used instead when present, and
                        // SelectReport looks it up with First, so that id has to belong to the
                        // lone report.
                        var reportId = string.IsNullOrEmpty(ReportService.Instance.SelectedReportId)
                                           ? _reports.First().Id
                                           : ReportService.Instance.SelectedReportId;
                        SelectReport(reportId);
                    }
                    else
                    {
                        // The picker opens with the first entry preselected. The names are
                        // projected in _reports order, so a returned index maps straight back; for
                        // example, reports [X, Y] and a choice of 1 select Y.
                        var singleSelectResult = await ShowSingleSelect(StringRes.Type, _reports.Select(r => r.Name).ToList(), 0) as ConfigurationSingleSelectViewModel.Result;
                        if ((singleSelectResult != null)
                            && singleSelectResult.SelectedItemIndex.HasValue)
                            SelectReport(_reports[(int)singleSelectResult.SelectedItemIndex].Id);
                        else
                        {
                            // Without a chosen report there are no fields to show, so a dismissed
                            // picker closes the screen and skips the rest of the method.
                            await NavigationService.Close(this);
                            return;
                        }
                    }
                }
            }

            // A failed fetch leaves this false even if nothing was loaded, so the empty state is
            // reserved for a successful, empty answer.
            IsReportsEmpty = _reports.IsEmpty() && configurationsWrapper.ErrorState == ErrorState.Success;
            RaisePropertyChanged(() => IsReportsEmpty);
            IsLoading = false;
        }

        /// <summary>
        /// Commands are created lazily and cached in fields, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand ConfigurateReportCommand
=> _configurateReportCommand = _configurateReportCommand ?? new MvxCommand(ConfigurateReport);

        public ICommand SelectConfigurationCommand
       => _selectConfigurationCommand = _selectConfigurationCommand ?? new MvxCommand<ReportConfigurationItemViewModel>(SelectConfiguration);

        /// <summary>
        /// async void because it is the body of a bound command. It logs the tapped row's
        /// configuration type, then dispatches on it. Types not listed here, such as Switch, do
        /// nothing on tap.
        /// </summary>
        private async void SelectConfiguration(ReportConfigurationItemViewModel configurationViewModel)
        {
            _analytics.LogEvent("CustomizeReport",
                new Dictionary<object, object>
                    {
                        {"ConfigurationType", configurationViewModel.ConfigurationType}
                    });

            switch (configurationViewModel.ConfigurationType)
            {
                case ReportConfigurationType.ReportType:
                    await ChangeType(configurationViewModel);
                    break;
                case ReportConfigurationType.SingleReactor:
                    await GetReactor(configurationViewModel);
                    break;
                case ReportConfigurationType.MultiReactor:
                    await GetMultiReactors(configurationViewModel);
                    break;
                case ReportConfigurationType.MultiSelect:
                    await GetMultiSelect(configurationViewModel);
                    break;
                case ReportConfigurationType.SingleSelect:
                    await GetSingleSelect(configurationViewModel);
                    break;
                case ReportConfigurationType.Date:
                    await GetDate(configurationViewModel);
                    break;
                case ReportConfigurationType.Datetime:
                    await GetDateTime(configurationViewModel);
                    break;
                case ReportConfigurationType.Number:
                    await GetNumber(configurationViewModel);
                    break;
                case ReportConfigurationType.Email:
                    await GetEmail(configurationViewModel);
                    break;
                case ReportConfigurationType.Text:
                    await GetText(configurationViewModel);
                    break;
            }
        }

        /// <summary>
        /// The type row's ItemId is the selected report's Id (set in SelectReport), which is how
        /// the current report is found and preselected. Entered values live on each report's
        /// configuration objects, so switching away and back shows them again while _reports is
        /// unchanged.
        /// </summary>
        private async Task ChangeType(ReportConfigurationItemViewModel configurationViewModel)
        {
            var index = _reports.IndexOf(_reports.Find(r => r.Id == configurationViewModel.ItemId));
            var result = await ShowSingleSelect(configurationViewModel.Name, _reports.Select(r => r.Name).ToList(), index) as ConfigurationSingleSelectViewModel.Result;
            if ((result != null)
                && result.SelectedItemIndex.HasValue)
                SelectReport(_reports[(int)result.SelectedItemIndex].Id);
        }

        /// <summary>
        /// Each call replaces _selectedReport and the rows, and stores the id in ReportService so a
        /// later single-report Initialize reuses it. The id must exist in _reports because First is
        /// used.
        /// </summary>
        private void SelectReport(string reportId)
        {

            _selectedReport = _reports.First(r => r.Id == reportId);
            ReportService.Instance.SelectedReportId = reportId;
            ConfigurationsSource.Clear();
            // The report-type row is built here and is not part of CurrentConfigurations, so
            // required-field checks, server validation and GetConfigurationByViewModel never see
            // it.
            ConfigurationsSource.Add(new ReportConfigurationItemViewModel(new BaseReportConfiguration(ReportConfigurationType.ReportType,
                                                                                                      _selectedReport.Id,
                                                                                                      StringRes.Type,
                                                                                                      _selectedReport.Name)));
            foreach (var configuration in CurrentConfigurations)
            {
                // Switch configurations get a dedicated row view model. The cast requires every
                // configuration of type Switch to be a SwitchReportConfiguration instance.
                if (configuration.ConfigurationType == ReportConfigurationType.Switch)
                    ConfigurationsSource.Add(new ReportSwitchConfigurationItemViewModel((SwitchReportConfiguration)configuration));
                else
                    ConfigurationsSource.Add(new ReportConfigurationItemViewModel(configuration));
            }
        }

        /// <summary>
        /// async void command handler. The finally block turns the loading flag off on every path,
        /// including after the nested Initialize in the custom-error branch.
        /// </summary>
        private async void ConfigurateReport()
        {
            try
            {
                if (ValidateRequiredConfirations())
                {
                    IsLoading = true;
                    // Sends the selected report's id together with all of its configurations as
                    // they currently hold their Result values.
                    var validationResponse = await ReportService.Instance.ValidateReport(_selectedReport.Id, CurrentConfigurations);
                    
                    InvalidResponseHandling.HandleResponseErrorState(validationResponse.ErrorState, false);
                    
                    switch (validationResponse.ErrorState)
                    {
                        case ErrorState.Success:
                            // A successful call can still report the choices as invalid. In that
                            // case the response's Error text is shown and the screen stays open so
                            // the user can correct them.
                            if (validationResponse.Result.Valid)
                            {
                                await NavigationService.Close(this);
                            }
                            else
                                await _dialogService.ShowAsync(new DialogViewModel(StringRes.Failed, validationResponse.Error, StringRes.OK, "", ""));
                            // Error states other than Success and CustomError are left to
                            // InvalidResponseHandling above.
                            break;
                        case ErrorState.CustomError:

                            // For a field-level error, the dialog title is the DisplayName of the
                            // configuration whose ItemId matches the reported ItemID. It is null
                            // when none matches.
                            if (validationResponse.CustomError.ErrorType == CustomErrorType.FieldIsInvalid)
                            {
                                var itemName = CurrentConfigurations?.FirstOrDefault(c => c.ItemId == validationResponse.CustomError.ItemID)?.DisplayName;
                                await _dialogService.ShowAsync(new DialogViewModel(itemName, validationResponse.CustomError.Message, StringRes.OK, "", ""));
                            }
                            else
                            {
                                // Any other custom error shows its message and then reloads the
                                // reports via Initialize, which may prompt for the report type
                                // again.
                                await _dialogService.ShowAsync(new DialogViewModel(StringRes.Failed, validationResponse.CustomError.Message, StringRes.OK, "", ""));
                                await Initialize();
                            }
                            break;
                    }
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Visits every configuration rather than stopping at the first failure, so each row's
        /// IsValid flag is refreshed at once. Example: three configurations, two required and one
        /// of those with an empty DisplayResult, give a count of 1. That row becomes invalid, the
        /// other two valid, and the method returns false.
        /// </summary>
        private bool ValidateRequiredConfirations()
        {
            if (CurrentConfigurations == null)
                return false;

            var invalidFieldsCount = 0;

            foreach (var configuration in CurrentConfigurations)
            {
                // Rows are matched to configurations by ItemId alone.
                var viewModel = ConfigurationsSource.FirstOrDefault(c => c.ItemId == configuration.ItemId);

                if (configuration.Required && string.IsNullOrEmpty(configuration.DisplayResult))
                {
                    invalidFieldsCount++;
                    viewModel.IsValid = false;
                }
                else
                {
                    viewModel.IsValid = true;
                }
            }

            return invalidFieldsCount == 0;
        }

        /// <summary>
        /// Opens the date-time screen but builds its argument and reads its answer with
        /// ConfigurationDateViewModel's Parameter and Result types. Only a returned value replaces
        /// the stored one, so cancelling leaves the previous date-time in place.
        /// </summary>
        private async Task GetDateTime(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is DatetimeReportConfiguration dateConfiguration)
            {
                var date = await NavigationService.Navigate<ConfigurationDateTimeViewModel, object, object>(new ConfigurationDateViewModel.Parameter(configurationViewModel.Name,
                                                                                                                             dateConfiguration.Min,
                                                                                                                             dateConfiguration.Max,
                                                                                                                             dateConfiguration.Result)) as ConfigurationDateViewModel.Result;
                // A null result or an empty SelectedDateTime means no change, so a date-time
                // cannot be cleared from here.
                if ((date != null)
                    && date.SelectedDateTime.HasValue)
                {
                    dateConfiguration.Result = date.SelectedDateTime;
                    configurationViewModel.ResultDisplay = dateConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// Passes the field's Min and Max bounds and its current value to the date screen. As with
        /// GetDateTime, only a non-empty SelectedDateTime overwrites Result and refreshes the row
        /// text.
        /// </summary>
        private async Task GetDate(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is DateReportConfiguration dateConfiguration)
            {
                var date = await NavigationService.Navigate<ConfigurationDateViewModel, object, object>(new ConfigurationDateViewModel.Parameter(configurationViewModel.Name,
                                                                                                                                                dateConfiguration.Min,
                                                                                                                                                dateConfiguration.Max,
                                                                                                                                                dateConfiguration.Result)) as ConfigurationDateViewModel.Result;
                if ((date != null)
                    && date.SelectedDateTime.HasValue)
                {
                    dateConfiguration.Result = date.SelectedDateTime;
                    configurationViewModel.ResultDisplay = dateConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// The current Result is turned into a preselected index: null when Result is empty, and -1
        /// when Result is not among PossibleValues. Example: values ["Low", "High"] with Result
        /// "High" give 1, and a returned index of 0 stores "Low".
        /// </summary>
        private async Task GetSingleSelect(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is SingleSelectReportConfiguration singleSelectConfiguration)
            {
                var currentSelectedIdx = !string.IsNullOrEmpty(singleSelectConfiguration.Result)
                                       ? (int?)singleSelectConfiguration.PossibleValues.IndexOf(singleSelectConfiguration.Result)
                                       : null;

                var result = await ShowSingleSelect(singleSelectConfiguration.DisplayName,
                                                    singleSelectConfiguration.PossibleValues,
                                                    currentSelectedIdx) as ConfigurationSingleSelectViewModel.Result;

                // A null result means the picker was dismissed and nothing changes. A result
                // without an index clears the field to an empty string.
                if (result != null)
                {
                    singleSelectConfiguration.Result = !result.SelectedItemIndex.HasValue ? 
                                                            string.Empty : 
                                                            singleSelectConfiguration.PossibleValues[(int)result.SelectedItemIndex];
                    configurationViewModel.ResultDisplay = singleSelectConfiguration.DisplayResult;
                }
            }
        }

        private async Task GetMultiSelect(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is MultiSelectReportConfiguration multiSelectConfiguration)
            {
                // A null Result (no default, nothing picked yet) opens the picker with nothing selected.
                var selectedIndexes = GetSelectedIndexes(multiSelectConfiguration.PossibleValues, multiSelectConfiguration.Result);
                
                // The minimum and maximum counts and the validation message go to the picker,
                // which applies them to the user's selection.
                var result = await ShowMultiSelect(configurationViewModel.Name,
                                                    multiSelectConfiguration.PossibleValues,
                                                    selectedIndexes,
                                                    multiSelectConfiguration.MinCount,
                                                    multiSelectConfiguration.MaxCount,
                                                    multiSelectConfiguration.ValidationMessage) as ConfigurationMultiSelectViewModel.Result;
                if (result != null)
                {
                    var selectedRes = new List<string>();
                    // Indexes are mapped back to values in the order the picker returns them. The
                    // new list replaces Result entirely, so an empty selection stores an empty
                    // list.
                    foreach (var selectedItemsIndex in result.SelectedItemsIndexes)
                    {
                        selectedRes.Add(multiSelectConfiguration.PossibleValues[selectedItemsIndex]);
                    }
                    multiSelectConfiguration.Result = selectedRes;

                    configurationViewModel.ResultDisplay = multiSelectConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// The address is lower-cased before being stored. A null Email stays null through the
        /// null-conditional call and clears the field.
        /// </summary>
        private async Task GetEmail(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is EmailReportConfiguration emailSelectConfiguration)
            {
                var result = await NavigationService.Navigate<ConfigurationEmailViewModel, object, object>(new ConfigurationEmailViewModel.Parameter(emailSelectConfiguration.DisplayName,
                                                                                                               emailSelectConfiguration.ValidationMessage,
                                                                                                               emailSelectConfiguration.Required,
                                                                                                               emailSelectConfiguration.Result)) as ConfigurationEmailViewModel.Result;
                if (result != null)
                {
                    emailSelectConfiguration.Result = result.Email?.ToLower();
                    configurationViewModel.ResultDisplay = emailSelectConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// The regular expression and validation message are passed to the text screen for checking
        /// input. Any non-null result overwrites Result with the returned Text as is.
        /// </summary>
        private async Task GetText(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is TextReportConfiguration textConfiguration)
            {
                var result = await NavigationService.Navigate<ConfigurationTextViewModel, object, object>(new ConfigurationTextViewModel
                    .Parameter(textConfiguration.DisplayName,
                               textConfiguration.RegularExpression,
                               textConfiguration.ValidationMessage,
                               textConfiguration.Required,
                               textConfiguration.Result)) as ConfigurationTextViewModel.Result;
                if (result != null)
                {
                    textConfiguration.Result = result.Text;
                    configurationViewModel.ResultDisplay = textConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// Only a returned number replaces the stored one, so dismissing the screen or returning no
        /// value keeps the previous number.
        /// </summary>
        private async Task GetNumber(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is NumbersReportConfiguration numberSelectConfiguration)
            {
                var result = await NavigationService.Navigate<ConfigurationNumbersViewModel, object, object>(new ConfigurationNumbersViewModel.Parameter(numberSelectConfiguration.DisplayName,
                                                                                                             numberSelectConfiguration.Min,
                                                                                                             numberSelectConfiguration.Max,
                                                                                                             numberSelectConfiguration.Result)) as ConfigurationNumbersViewModel.Result;
                if ((result != null)
                    && result.SelectedNumber.HasValue)
                {
                    numberSelectConfiguration.Result = result.SelectedNumber;
                    configurationViewModel.ResultDisplay = numberSelectConfiguration.DisplayResult;
                }
            }              
        }

        /// <summary>
        /// The current choice is passed to the picker as an IMEI, or null when no reactor is set.
        /// </summary>
        private async Task GetReactor(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is SingleReactorReportConfiguration singleReactorReportConfiguration)
            {
                var selectedReactor = await NavigationService.Navigate<ConfigurationSingleSelectReactorViewModel, object, object>(new ConfigurationSingleSelectReactorViewModel.Parameter(
                                                                        singleReactorReportConfiguration.DisplayName,
                                                                        singleReactorReportConfiguration.SelectedReactor?.Imei));

                if (selectedReactor is ConfigurationSingleSelectReactorViewModel.Result selectedReactorResult)
                {
                    // An empty IMEI clears both the selection and the row text.
                    if (string.IsNullOrEmpty(selectedReactorResult.SelectedImei))
                    {
                        singleReactorReportConfiguration.SelectedReactor = null;
                        configurationViewModel.ResultDisplay = string.Empty;
                    }
                    else
                    {
                        // The IMEI is resolved against ReportService.PossibleReactors. If it is
                        // not found, the previous selection and row text are left unchanged.
                        var reactor = ReportService.Instance.PossibleReactors.FirstOrDefault(r => r.Imei == selectedReactorResult.SelectedImei);
                        if (reactor != null)
                        {
                            singleReactorReportConfiguration.SelectedReactor = reactor;
                            configurationViewModel.ResultDisplay = reactor.DisplayName;
                        }
                    }
                }
            }          
        }

        private async Task GetMultiReactors(ReportConfigurationItemViewModel configurationViewModel)
        {
            var configuration = GetConfigurationByViewModel(configurationViewModel);

            if (configuration is MultiReactorsReportConfiguration multiReactorReportConfiguration)
            {
                // The picker uses these IMEIs to mark current choices.
                List<string> selectedReactorsImeis = multiReactorReportConfiguration.SelectedReactors
                                                                .Select(r => r.Imei)
                                                                .ToList();

                var selectedReactorsToList = await NavigationService.Navigate<
                                                                    ConfigurationMultiSelectReactorsViewModel, object, object>(
                    new ConfigurationMultiSelectReactorsViewModel.Parameter(configurationViewModel.Name,
                                                                            selectedReactorsImeis,
                                                                            multiReactorReportConfiguration.MinCount,
                                                                            multiReactorReportConfiguration.MaxCount,
                                                                            multiReactorReportConfiguration.ValidationMessage));

                // Any other return value, such as null, leaves the stored reactors untouched.
                // Example: returned IMEIs ["1", "2", "3"] with only 1 and 3 among the possible
                // reactors save those two, in that order, and drop "2".
                if (selectedReactorsToList is ConfigurationMultiSelectReactorsViewModel.Result result)
                {
                    var reactorsToSave = new List<ReactorConfigurationModel>();
                    var possibleReactors = ReportService.Instance.PossibleReactors;
                    foreach (var imei in result.SelectedImeis)
                    {
                        var reactor = possibleReactors.FirstOrDefault(r => r.Imei == imei);
                        if (reactor != null)
                        {
                            reactorsToSave.Add(reactor);
                        }
                    }

                    multiReactorReportConfiguration.SelectedReactors = reactorsToSave;
                    configurationViewModel.ResultDisplay = multiReactorReportConfiguration.DisplayResult;
                }
            }
        }

        /// <summary>
        /// Returns the raw navigation result. Callers cast it with as, so a dismissed picker or a
        /// different type reaches them as null.
        /// </summary>
        private async Task<object> ShowSingleSelect(string title, List<string> list, int? selectedIndex)
        {
            return await NavigationService.Navigate<ConfigurationSingleSelectViewModel, object, object>(new ConfigurationSingleSelectViewModel
                    .Parameter(title, list, selectedIndex));
        }

        private async Task<object> ShowMultiSelect(string title, List<string> list, List<int> selectedIndexes, int? minCount, int? maxCount, string validationMessage = "")
        {
            return await NavigationService.Navigate<ConfigurationMultiSelectViewModel, object, object>(new ConfigurationMultiSelectViewModel
                                                                            .Parameter(title, list, selectedIndexes, minCount, maxCount, validationMessage));
        }

        /// <summary>
        /// Matches on both type and ItemId and uses First, so the row must come from
        /// CurrentConfigurations. The report-type row is handled by ChangeType and never reaches
        /// this method.
        /// </summary>
        private BaseReportConfiguration GetConfigurationByViewModel(ReportConfigurationItemViewModel configurationViewModel)
            => CurrentConfigurations.First(c => c.ConfigurationType == configurationViewModel.ConfigurationType 
                                             && c.ItemId == configurationViewModel.ItemId);

        /// <summary>
        /// A null or empty selection gives an empty list, and values missing from list are skipped.
        /// Example: list ["a", "b", "c"] with selected ["c", "x"] gives [2]. Duplicated values
        /// resolve to their first position through IndexOf.
        /// </summary>
        private List<int> GetSelectedIndexes(List<string> list, List<string> selectedList)
        {
            var selectedIndexes = new List<int>();
            if (selectedList?.Any() == true)
            { 
                foreach (string value in selectedList)
                {
                    if (list.Contains(value))
                        selectedIndexes.Add(list.IndexOf(value));
                }
            }
            return selectedIndexes;
        }

        public override Task<bool> OnBackPressed()
        {
            // Cancelling before delegating to the base class lets an Initialize still waiting on
            // the fetch see the request and stop before selecting a report.
            _cancellationTokenSource.Cancel();
            return base.OnBackPressed();
        }
    }
}
