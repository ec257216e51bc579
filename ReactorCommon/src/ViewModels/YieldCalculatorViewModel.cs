/*
 * Measures material yield for the current reactor by counting pump cycles between a start and an
 * end reading of the device's lifetime cycle counter, then dividing height × width × average
 * thickness by the gallons pumped over those cycles. The state (NotStarted, Running, Finished),
 * both counter readings and the three inputs live in a ReactorLocalInfoModel that is written back
 * through the calculator service whenever they change, so ViewAppearing can restore them. While
 * running, a BaseTimer polls device data and each reading moves the end counter. An invalid token
 * or a changed password clears the current reactor and shows an authorization dialog.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.PresentationHints;
using Reactor.Common.ViewModels.Base;
using Xamarin.Essentials;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// YieldCalculatorViewModel view model.
    /// </summary>
    public class YieldCalculatorViewModel : BaseViewModel, IInvalidResponseHandling
    {
        private readonly IDeviceDataManager _deviceDataManager;
        private readonly IYieldCalculatorService _calculatorService;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Built in the constructor with GetDeviceData as its callback, and given every response's
        /// error state.
        /// </summary>
        public InvalidResponseHandling InvalidResponseHandling { get; }

        private long _cyclesDeltaValue;
        private IMvxCommand _startStopCalculationCommand;
        private IMvxCommand _calculateCommand;
        private IMvxCommand _historyCommand;
        private string _heightString;

        /// <summary>
        /// The valid flags start true, so no error is shown before the first Calculate.
        /// </summary>
        private bool _heightFieldValid = true;
        private string _widthString;

        private bool _widthFieldValid = true;
        private string _averageThicknessString;

        private bool _averageThicknessValid = true;
        private YieldState _calculatorState;
        private ReactorModel _reactor;
        private ReactorLocalInfoModel _localReactorInfo;
        private float _materialYield;
        private readonly BaseTimer _timer;
        /// <summary>
        /// Passed as the timer period, so device data is polled every 3000 ms; the delay of zero
        /// polls at once.
        /// </summary>
        private const int PeriodTimeMs = 3000;
        private const int DelayTimeMs = 0;
        /// <summary>
        /// Stops successive failing polls from stacking authorization dialogs; only a successful
        /// response clears it.
        /// </summary>
        private bool _isAuthorizationDialogShown;
        /// <summary>
        /// Gates MaterialYieldString. Every input edit clears it, so a yield stays visible only
        /// until one of the fields changes.
        /// </summary>
        private bool _calculationFinished;
        private string _heightFieldErrorMessage;
        private string _widthFieldErrorMessage;
        private string _averageThicknessFieldErrorMessage;
        private bool _anyYieldsInHistory;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceDataManager"><see cref="IDeviceDataManager"/>.</param>
        /// <param name="navigationService"><see cref="IMvxNavigationService"/>.</param>
        /// <param name="dialogService"><see cref="IDialogService"/></param>
        /// <param name="calculatorService"><see cref="YieldCalculatorService"/></param>
        public YieldCalculatorViewModel(IDeviceDataManager deviceDataManager,
            IYieldCalculatorService calculatorService,
            IDialogService dialogService,
            IMvxNavigationService navigationService)
        {
            _deviceDataManager = deviceDataManager;
            _calculatorService = calculatorService;
            _dialogService = dialogService;
            _navigationService = navigationService;

            PageTitle = Resources.StringRes.YieldCalculator;

            //some mps do not return data for the first time
            InvalidResponseHandling = new InvalidResponseHandling(async () => await GetDeviceData());

            // Created here but started only by ViewAppearing in the Running state or by the Start
            // command; its cancellation token also governs GetDeviceData.
            _timer = new BaseTimer(TimerCallback, PeriodTimeMs, DelayTimeMs);
        }

        #region BaseViewModel implementation
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.OPEN_YIELD_CALCULATOR_SCREEN);

            // Restores the calculator from locally saved info every time the view appears, keyed
            // by the reactor's IMEI.
            _reactor = _deviceDataManager.ReadCurrentReactorFromDatabase();
            AnyYieldsInHistory = _calculatorService.AnyYieldCalculations(_reactor.IMEI);
            _localReactorInfo = _calculatorService.GetReactorLocalInfo(_reactor.IMEI);
            CalculatorState = _localReactorInfo.YieldState;

            switch (CalculatorState)
            {
                case YieldState.Running:
                    // The delta is clamped at zero: start 1000 and end 1250 give 250, while start
                    // 1200 and end 1150 give 0.
                    CyclesDeltaValue = _localReactorInfo.CycleCountEnd >= _localReactorInfo.CycleCountStart
                        ? _localReactorInfo.CycleCountEnd - _localReactorInfo.CycleCountStart
                        : 0;
                    // A stored zero is shown as an empty field. Assigning these properties runs
                    // their setters, which clear CalculationFinished, so a Finished calculator
                    // reopens with the yield shown as "_ _ _".
                    WidthString = _localReactorInfo.Width != 0 ? _localReactorInfo.Width.ToString() : string.Empty;
                    HeightString = _localReactorInfo.Height != 0 ? _localReactorInfo.Height.ToString() : string.Empty;
                    AverageThicknessString = _localReactorInfo.AverageThickness != 0
                        ? _localReactorInfo.AverageThickness.ToString()
                        : string.Empty;
                    // Polling resumes only for a calculation that was left running.
                    _timer.Start();
                    break;
                case YieldState.Finished:
                    CyclesDeltaValue = _localReactorInfo.CycleCountEnd >= _localReactorInfo.CycleCountStart
                        ? _localReactorInfo.CycleCountEnd - _localReactorInfo.CycleCountStart
                        : 0;
                    WidthString = _localReactorInfo.Width != 0 ? _localReactorInfo.Width.ToString() : string.Empty;
                    HeightString = _localReactorInfo.Height != 0 ? _localReactorInfo.Height.ToString() : string.Empty;
                    AverageThicknessString = _localReactorInfo.AverageThickness != 0
                        ? _localReactorInfo.AverageThickness.ToString()
                        : string.Empty;
                    break;
                case YieldState.NotStarted:
                    // Records the device's current counter as the baseline in memory only; nothing
                    // is saved here, and the Start command takes a fresh reading anyway.
                    _localReactorInfo.CycleCountStart = (int)_reactor.DeviceDataModel.CyclesPumpLifetime;
                    break;
            }
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Disposing the timer cancels its token, which GetDeviceData checks before every
            // fetch.
            _timer.Dispose();
        }
        #endregion

        public bool AnyYieldsInHistory
        {
            get => _anyYieldsInHistory;
            set => SetProperty(ref _anyYieldsInHistory, value);
        }

        /// <summary>
        /// Private, so the view binds to CyclesDeltaValueString instead; the setter also raises
        /// that string.
        /// </summary>
        private long CyclesDeltaValue
        {
            get => _cyclesDeltaValue;
            set
            {
                SetProperty(ref _cyclesDeltaValue, value);
                RaisePropertyChanged(() => CyclesDeltaValueString);
            }
        }
        /// <summary>
        /// Shows a placeholder until a calculation has been started.
        /// </summary>
        public string CyclesDeltaValueString => CalculatorState == YieldState.NotStarted ? "_ _ _" : CyclesDeltaValue.ToString();

        #region Inputs

        /// <summary>
        /// Text that fails to parse stays in the field but is not saved, so the last valid value
        /// stays stored. For example, "12a" leaves an earlier stored 12 untouched.
        /// </summary>
        public string HeightString
        {
            get => _heightString;
            set
            {
                SetProperty(ref _heightString, value);
                CalculationFinished = false; // this is to avoid showing old MaterialYield result
                // Parsed as the calculation parses it.
                if (TryParseInput(value, out var height))
                {
                    // The whole local info model is written back, not just this dimension.
                    _localReactorInfo.Height = height;
                    _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
                }
            }
        }

        public bool HeightFieldValid
        {
            get => _heightFieldValid;
            set => SetProperty(ref _heightFieldValid, value);
        }

        public string HeightFieldErrorMessage
        {
            get => _heightFieldErrorMessage;
            set => SetProperty(ref _heightFieldErrorMessage, value);
        }

        public string WidthString
        {
            get => _widthString;
            set
            {
                SetProperty(ref _widthString, value);
                CalculationFinished = false; // this is to avoid showing old MaterialYield result
                if (TryParseInput(value, out var width))
                {
                    _localReactorInfo.Width = width;
                    _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
                }
            }
        }

        public bool WidthFieldValid
        {
            get => _widthFieldValid;
            set => SetProperty(ref _widthFieldValid, value);
        }

        public string WidthFieldErrorMessage
        {
            get => _widthFieldErrorMessage;
            set => SetProperty(ref _widthFieldErrorMessage, value);
        }

        public string AverageThicknessString
        {
            get => _averageThicknessString;
            set
            {
                SetProperty(ref _averageThicknessString, value);
                CalculationFinished = false; // this is to avoid showing old MaterialYield result
                if (TryParseInput(value, out var averageThickness))
                {
                    _localReactorInfo.AverageThickness = averageThickness;
                    _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
                }
            }
        }

        public bool AverageThicknessValid
        {
            get => _averageThicknessValid;
            set => SetProperty(ref _averageThicknessValid, value);
        }

        public string AverageThicknessFieldErrorMessage
        {
            get => _averageThicknessFieldErrorMessage;
            set => SetProperty(ref _averageThicknessFieldErrorMessage, value);
        }
        #endregion

        private float MaterialYield
        {
            get => _materialYield;
            set
            {
                SetProperty(ref _materialYield, value);
                RaisePropertyChanged(() => MaterialYieldString);
            }
        }
        /// <summary>
        /// One optional decimal: 12.34 shows as "12.3" and 5 shows as "5".
        /// </summary>
        public string MaterialYieldString => CalculationFinished ? MaterialYield.ToString("0.#") : "_ _ _";

        /// <summary>
        /// Null when no reactor or no device data has been loaded, because the null-conditional
        /// chain stops at the first null.
        /// </summary>
        public string ReactorName =>  _reactor?.DeviceDataModel?.SystemName.TruncateMiddle(15);

        #region Start/Stop
        public string StartStopButtonText => !IsRunning ? Resources.StringRes.Start : Resources.StringRes.End;

        private bool IsRunning => CalculatorState == YieldState.Running;

        public bool IsFinished => CalculatorState == YieldState.Finished;

        private bool CalculationFinished
        {
            get => _calculationFinished;
            set
            {
                SetProperty(ref _calculationFinished, value);
                RaisePropertyChanged(() => MaterialYieldString);
            }
        }

        /// <summary>
        /// Every assignment raises IsRunning, IsFinished and StartStopButtonText, but not
        /// CyclesDeltaValueString.
        /// </summary>
        private YieldState CalculatorState
        {
            get => _calculatorState;
            set
            {
                _calculatorState = value;
                RaisePropertyChanged(() => IsRunning);
                RaisePropertyChanged(() => IsFinished);
                RaisePropertyChanged(() => StartStopButtonText);
            }
        }

        /// <summary>
        /// Toggles between a running and a stopped measurement; the state changes before any await,
        /// so the button text flips at once.
        /// </summary>
        public IMvxCommand StartStopCalculationCommand => _startStopCalculationCommand ?? (_startStopCalculationCommand = new MvxAsyncCommand(async () =>
        {
            switch (CalculatorState)
            {
                case YieldState.Running:
                    // Ending keeps the last polled CycleCountEnd as the final reading and saves
                    // the Finished state.
                    CalculatorState = YieldState.Finished;
                    _timer?.Dispose();

                    _localReactorInfo.YieldState = CalculatorState;
                    _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
                    break;

                // Reset fields
                case YieldState.NotStarted:
                case YieldState.Finished:
                    // Starting or restarting takes one reading with the token ignored, so it works
                    // even after the timer was disposed. If that fetch does not succeed, the
                    // counter comes from the device data loaded earlier.
                    CalculatorState = YieldState.Running;

                    await GetDeviceData(true);
                    // Start and end get the same counter, so a new run begins with a delta of 0.
                    _localReactorInfo.CycleCountStart = (long)_reactor.DeviceDataModel.CyclesPumpLifetime;
                    _localReactorInfo.CycleCountEnd = (long)_reactor.DeviceDataModel.CyclesPumpLifetime;
                    _localReactorInfo.YieldState = CalculatorState;

                    _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
                    CyclesDeltaValue = _localReactorInfo.CycleCountEnd >= _localReactorInfo.CycleCountStart
                        ? _localReactorInfo.CycleCountEnd - _localReactorInfo.CycleCountStart
                        : 0;
                    _timer.Start();
                    break;
            }
        }));
        #endregion

        /// <summary>
        /// Commas become dots and the text is parsed with the invariant culture allowing only a
        /// decimal point. So "2,5" gives 2.5, while "1,000" becomes "1.000", which is 1. Signs,
        /// exponents, thousands separators and leading or trailing spaces fail, and null or empty
        /// text returns false.
        /// </summary>
        private static bool TryParseInput(string text, out float value)
        {
            return float.TryParse(text?.Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Validates the three inputs in two passes (missing, then badly formatted) and, if all
        /// pass, computes, saves and completes a yield record. The state is Running during the work
        /// and Finished on every exit path.
        /// </summary>
        public IMvxCommand CalculateCommand => _calculateCommand ?? (_calculateCommand = new MvxCommand(async () =>
        {
            CalculatorState = YieldState.Running;
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.CALCULATE_YIELD);

            HeightFieldValid = !string.IsNullOrEmpty(HeightString);
            if (!HeightFieldValid) HeightFieldErrorMessage = Resources.StringRes.RequiredField;

            WidthFieldValid = !string.IsNullOrEmpty(WidthString);
            if (!WidthFieldValid) WidthFieldErrorMessage = Resources.StringRes.RequiredField;

            AverageThicknessValid = !string.IsNullOrEmpty(AverageThicknessString);
            if (!AverageThicknessValid) AverageThicknessFieldErrorMessage = Resources.StringRes.RequiredField;

            // Empty fields stop here, so the format pass only runs when all three have text.
            if (!WidthFieldValid || !HeightFieldValid || !AverageThicknessValid)
            {
                CalculatorState = YieldState.Finished;
                return;
            }

            HeightFieldValid = TryParseInput(HeightString, out var height);
            if (!HeightFieldValid) HeightFieldErrorMessage = Resources.StringRes.FormatIsIncorrect;

            WidthFieldValid = TryParseInput(WidthString, out var width);
            if (!WidthFieldValid) WidthFieldErrorMessage = Resources.StringRes.FormatIsIncorrect;

            AverageThicknessValid = TryParseInput(AverageThicknessString, out var averageThickness);
            if (!AverageThicknessValid) AverageThicknessFieldErrorMessage = Resources.StringRes.FormatIsIncorrect;

            if (WidthFieldValid && HeightFieldValid && AverageThicknessValid)
            {
                // With no cycles counted there are no gallons to divide by, so the yield is shown
                // as 0 and nothing is saved.
                if (CyclesDeltaValue == 0)
                {
                    MaterialYield = 0;
                    CalculationFinished = true;
                    CalculatorState = YieldState.Finished;
                    return;
                }

                // For example, 250 cycles with pump volumes of 0.02 and 0.02 gallons give 10
                // gallons. Inputs of 10, 4 and 2 give 80, and the yield is 80 / 10 = 8.
                var gallons = CyclesDeltaValue *
                              (_reactor.DeviceDataModel.TankA.VolumePump.GetValue(VolumeUnit.Gallon, false) +
                               _reactor.DeviceDataModel.TankB.VolumePump.GetValue(VolumeUnit.Gallon, false));
                var boardFeet = height * width * averageThickness;
                MaterialYield = (float) Math.Round(boardFeet / gallons, 1);

                // The dimensions, board feet and gallons are rounded to one decimal, Cycles keeps
                // the raw delta, and the timestamp is UTC.
                var yieldCalculation = new YieldCalculationModel
                {
                    IMEI = _reactor.IMEI,
                    AverageThickness = (float) Math.Round(averageThickness, 1),
                    BoardFeet = (float) Math.Round(boardFeet, 1),
                    Gallons = (float) Math.Round(gallons, 1),
                    CalculationDateTime = DateTimeOffset.UtcNow,
                    Cycles = CyclesDeltaValue,
                    Height = (float) Math.Round(height, 1),
                    Width = (float) Math.Round(width, 1),
                    MaterialYield = MaterialYield
                };

                // The record is saved locally before the awaited completion call, which gets a
                // default token and shows the loading state while it runs.
                _calculatorService.SaveYieldCalculation(yieldCalculation);

                IsLoading = true;
                await _calculatorService.CompleteYieldCalculation(yieldCalculation, default);
                IsLoading = false;

                // The yield becomes visible only after the completion call returns.
                CalculationFinished = true;
                AnyYieldsInHistory = true;
            }

            // Also reached when a field fails to parse, leaving the error flags set for the view.
            CalculatorState = YieldState.Finished;
        }));

        public IMvxCommand HistoryCommand => _historyCommand ?? (_historyCommand = new MvxCommand(() =>
        {
            _navigationService.Navigate<YieldHistoryViewModel>();
        }));

        /// <summary>
        /// Runs on each timer tick: the fetch may move CycleCountEnd, so the delta is recomputed
        /// from the saved counters afterwards. For example, start 1000 and a new reading of 1040
        /// show 40.
        /// </summary>
        private async Task TimerCallback()
        {
            await GetDeviceData();
            CyclesDeltaValue = _localReactorInfo.CycleCountEnd >= _localReactorInfo.CycleCountStart
                ? _localReactorInfo.CycleCountEnd - _localReactorInfo.CycleCountStart
                : 0;
        }

        private async Task GetDeviceData(bool atStart = false)
        {
            // Once the timer is disposed its token is cancelled, so retries and late callbacks
            // stop fetching; the reading at Start is taken whatever the timer's state.
            var token = atStart ? default : _timer.TimerCancellationToken;
            if (token.IsCancellationRequested)
            {
                return;
            }

            var reactor = _deviceDataManager.ReadCurrentReactorFromDatabase();
            // Returns without fetching when no current reactor is stored, for example after
            // ResetCurrentReactor.
            if (reactor == null)
            {
                return;
            }

            // The request is authorized with a token built from the stored reactor's IMEI and
            // device key.
            var deviceToken = AuthorizationHelper.GetDeviceToken(reactor.IMEI, reactor.DeviceKey);
            var response = await _deviceDataManager.GetDeviceData(deviceToken, token);

            // Every response passes through the retry helper before the switch; other error states
            // are left entirely to it.
            InvalidResponseHandling.HandleResponseErrorState(response.ErrorState);

            switch (response.ErrorState)
            {
                case ErrorState.Success:
                // A turned-off reactor is handled like a success, so its result still updates the
                // counters.
                case ErrorState.ReactorTurnedOff:
                    HandleSuccessCase(response);
                    break;
                case ErrorState.InvalidToken:
                case ErrorState.PasswordChanged:
                    ResetCurrentReactor();
                    ShowAuthorizationAlert();
                    break;
            }
        }

        /// <summary>
        /// Updates the reactor loaded in ViewAppearing, not the copy just read from the database.
        /// It replaces that reactor's device data, moves the end counter and saves the local info.
        /// </summary>
        private void HandleSuccessCase(ResponseWrapper<DeviceDataModel> apiResponse)
        {
            _isAuthorizationDialogShown = false;
            _reactor.LastConnectedTime = DateTime.UtcNow;
            _reactor.DeviceDataModel = apiResponse.Result;

            _localReactorInfo.CycleCountEnd = (long)_reactor.DeviceDataModel.CyclesPumpLifetime;
            _calculatorService.UpdateReactorLocalInfo(_localReactorInfo);
        }

        /// <summary>
        /// Called without being awaited. It shows the dialog and always returns to the dashboard;
        /// only an OK answer then opens reactor selection. Null or Cancel results stay on the
        /// dashboard.
        /// </summary>
        private async void ShowAuthorizationAlert()
        {
            if (!_isAuthorizationDialogShown)
            {
                _isAuthorizationDialogShown = true;
                var dialogResult = await _dialogService.ShowAsync(new DialogViewModel(
                    Resources.StringRes.AuthorizationDataChangedTitle,
                    Resources.StringRes.AuthorizationDataChangedText,
                    Resources.StringRes.OK, Resources.StringRes.Cancel, "", false));

                await _navigationService.ChangePresentation(new PopToPresentationHint<Galbenix.Reactor.ViewModels.DashboardViewModel>());

                if (dialogResult != null && (bool)dialogResult)
                {
                    await NavigationService.Navigate<SelectAddingReactorTypeViewModel>();
                }
            }
        }

        /// <summary>
        /// Clears and saves the current reactor IMEI before the alert, so later fetches find no
        /// current reactor and stop.
        /// </summary>
        private void ResetCurrentReactor()
        {
            AppSettings.Instance.CurrentReactorIMEI = string.Empty;
            AppSettings.Instance.Save();
        }
    }
}
