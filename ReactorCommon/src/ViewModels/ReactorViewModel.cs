/*
 * Drives the screen for one reactor. It shows the cached record first, then polls device data on a
 * shared timer and rebuilds display-unit copies of both tanks and the hose from each result. User
 * edits are written back into the same DeviceDataModel and sent to the device. Prepare and
 * ReloadFromBundle supply the IMEI and company, and ViewAppearing then does the first fetch and
 * starts polling. Commands that change the device pause the timer while a dialog is open or a send
 * is running, then restart it. An invalid token leads to a reconnect with the company's key when
 * the reactor belongs to the active company; otherwise an authorization prompt closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.Alerts;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;
using Xamarin.Essentials;
using Reactor.Common.Converters;
using Reactor.Common.ViewModels.LeaderBoard;

namespace Reactor.Common.ViewModels
{
    /// <summary>
    /// Receives a ReactorViewModelParameter in Prepare. It meets IInvalidResponseHandling by
    /// exposing the handler built in the constructor, which GetDeviceData feeds with every poll's
    /// error state.
    /// </summary>
    public class ReactorViewModel : BaseViewModelNew<ReactorViewModelParameter>, IInvalidResponseHandling
    {
        /// <summary>
        /// Injected services are stored once in the constructor. _deviceDataManager carries device
        /// data fetches and sends, plus all local database reads and writes of the reactor record.
        /// </summary>
        private readonly IDeviceDataManager _deviceDataManager;
        private readonly IEventService _eventService;
        private readonly IYieldCalculatorService _calculatorService;
        private readonly IDialogService _dialogService;
        private readonly IAuthorizationService _authorizationService;
        private readonly IAnalytics _analyticsService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Backing field of Reactor. Assigning through the property rebuilds TankA, TankB and Hose,
        /// while RatioValueString, HasRatio, ShowInfo and the update after a poll read this field
        /// directly.
        /// </summary>
        private ReactorModel _reactor;
        /// <summary>
        /// Upper bound on the events banner; ReadNewEvents asks only for the difference between
        /// this and the current count.
        /// </summary>
        private const int MaxEventsCount = 5;

        /// <summary>
        /// Built in the constructor with GetDeviceData as its retry callback. GetDeviceData hands
        /// it each response's error state together with whether this is the first load.
        /// </summary>
        public InvalidResponseHandling InvalidResponseHandling { get; }

        /// <summary>
        /// Company name taken from the navigation parameter; it is also saved to and restored from
        /// the bundle.
        /// </summary>
        private string _pageSubTitle = "";

        public string PageSubTitle
        {
            get => _pageSubTitle;
            set => SetProperty(ref _pageSubTitle, value);
        }

        #region Fields

        /// <summary>
        /// Calls GetDeviceData every PeriodTimeMs. Dispose pauses polling and ReStartTimer resumes
        /// it on the same object, so any path that disposes it has to restart it where polling
        /// should continue.
        /// </summary>
        private static BaseTimer _timer;
        /// <summary>
        /// Cleared while the power or pump confirmation dialog is open, which locks both switches
        /// through ReactorSwitchEnabled and PumpSwitchEnabled.
        /// </summary>
        private bool _reactorSwitchEnabled = true;
        private IMvxAsyncCommand _setControlCommand;
        /// <summary>
        /// With a 3000 ms period, a poll follows every 3 seconds. DelayAfterSend makes the first
        /// read after a setpoint send come 10 seconds later instead.
        /// </summary>
        private const int PeriodTimeMs = 3000;
        private const int DelayTimeMs = 3000;
        private const int DelayAfterSend = 10000;
        /// <summary>
        /// Alerts shown in the banner. ReadNewEvents tops it up on each successful poll, and the
        /// alert commands and ShowEvents remove entries.
        /// </summary>
        private ReactorObservableCollection _events = new ReactorObservableCollection();
        /// <summary>
        /// True only while FirstInitialize's fetch runs; it is passed to the invalid-response
        /// handler with each error state.
        /// </summary>
        private bool _isFirstInit;
        /// <summary>
        /// Keeps ShowAuthorizationAlert to one open dialog even when several failing polls or sends
        /// call it.
        /// </summary>
        private bool _isAuthorizationDialogShown;
        private bool _isActiveEvent;
        private bool _yieldCalculatorIsRunning;
        private bool _noDataBlocker;
        /// <summary>
        /// Subscription token created in ViewAppearing and released in ViewDisappeared, so each
        /// visible period holds one subscription.
        /// </summary>
        private MvxSubscriptionToken _foregroundMessageToken;
        /// <summary>
        /// Starts false. ViewAppearing sets it from the cached record, and it is cleared when
        /// control is dropped for a company-key reconnect.
        /// </summary>
        private bool _hasUserControl;
        /// <summary>
        /// Empty when the reactor was not opened from a company. Then the Assign menu item can
        /// appear, and an invalid token skips the company reconnect and goes straight to the alert.
        /// </summary>
        private string _companyId;
        /// <summary>
        /// Key for the database lookups and for matching the reactor in the company list; it comes
        /// from the parameter or from the bundle.
        /// </summary>
        private string _imei;
        private double _ratio;

        #endregion

        public bool ReactorSwitchEnabled
        {
            // The switch is usable only when it is not locked by a pending command and the user
            // holds control.
            get => _reactorSwitchEnabled && HasUserControl;
            // The setter also raises PumpSwitchEnabled, because that property is computed from
            // this one.
            set
            {
                _reactorSwitchEnabled = value;
                RaisePropertyChanged(nameof(ReactorSwitchEnabled));
                RaisePropertyChanged(() => PumpSwitchEnabled);
            }
        }

        /// <summary>
        /// The pump switch also requires the system to be powered.
        /// </summary>
        public bool PumpSwitchEnabled => IsReactorActive && ReactorSwitchEnabled;

        /// <summary>
        /// Reset is offered only while there are counted cycles; a missing model counts as none.
        /// </summary>
        public bool CyclesResetEnabled => Reactor?.DeviceDataModel?.CycleCount > 0;

        /// <summary>
        /// Hose temperature can be edited only with user control and when the hose heater is not in
        /// current control mode.
        /// </summary>
        public bool HoseTemperatureEnabled => HasUserControl && Hose?.ControlModeHeaterHose != HoseControlMode.Current;

        public bool IsReactorActive
        {
            // False until a device model is loaded.
            get => Reactor?.DeviceDataModel?.SystemPowerState ?? false;
            // The setter does not store the value. It runs the power command, which asks for
            // confirmation and sends the change; the getter always reflects the device model.
            set
            {
                TurnOnOffReactorCommand.Execute(null);
            }
        }

        /// <summary>
        /// Precedence: a lost connection wins, then a powered-off system shows Off, and only a
        /// powered system shows the pump mode.
        /// </summary>
        public string PumpControlModeLabel => $"{StringRes.Status}: {(NoDataBlocker ? StringRes.ConnectionLost : IsReactorActive ? Reactor?.DeviceDataModel?.PumpControlMode?.Value.ToLocalizedString() ?? StringRes.Off : StringRes.Off)}";
        /// <summary>
        /// Family name, a colon and the system type, for example the family label followed by ": "
        /// and an empty type when no model is loaded.
        /// </summary>
        public string ReactorModeLabel => $"{SystemFamily.ToLocalizedString()}: {Reactor?.DeviceDataModel?.SystemType ?? String.Empty}";
        /// <summary>
        /// Shown only for Reactor2 systems and only while NoDataBlocker is off.
        /// </summary>
        public bool ShowPowerSwitch => !NoDataBlocker && SystemFamily == ReactorSystemFamily.Reactor2;

        /// <summary>
        /// Without a model this is the enum's default value, which ReactorModeLabel and the
        /// authorization parameters then use.
        /// </summary>
        public ReactorSystemFamily SystemFamily => Reactor?.DeviceDataModel?.SystemFamily ?? default(ReactorSystemFamily);

        public string MaterialUsage
        {
            get
            {
                // Usage is always read in liters, so the cap below is compared in one unit
                // whatever the device uses.
                double usageLiters = Reactor?.DeviceDataModel?.MaterialUsage?.GetValue(Enums.VolumeUnit.Liter) ?? 0.0;
                // Usage is capped at 230000 liters before unit conversion, so values above the cap
                // all display as the converted cap.
                if (usageLiters > Constants.MAX_MATERIAL_USAGE_LITERS)
                    usageLiters = Constants.MAX_MATERIAL_USAGE_LITERS;
                VolumeItem material = new VolumeItem(usageLiters, Enums.VolumeUnit.Liter);
                // Converts the capped liters into the device's volume unit; without a model the
                // enum's default unit is passed.
                double value = UnitConverter.ConvertFromDeviceVolume(material, Reactor?.DeviceDataModel?.UnitsVolume ?? default(Enums.VolumeUnit));
                // Rounded to a whole number, for example 12.6 gallons displays as "13" followed by
                // the unit.
                value = Math.Round(value);
                // Unit text matches the device's volume unit, or liters when there is no model.
                string unit = Reactor?.DeviceDataModel?.UnitsVolume.ToLocalizedString() ?? Enums.VolumeUnit.Liter.ToLocalizedString();
                return $"{value} {unit}";
            }
        }

        /// <summary>
        /// Zero when no model is loaded.
        /// </summary>
        public double CycleCount => Reactor?.DeviceDataModel?.CycleCount ?? 0.0;

        public PumpMode CurrentPumpMode
        {
            // The pump mode falls back to Connecting when there is no model yet.
            get => Reactor?.DeviceDataModel?.PumpControlMode.Value ?? PumpMode.Connecting;
            set
            {
                // Replaces the mode object on the device model; callers send it afterwards with
                // SaveCurrentDeviceDataModel. Reactor and its DeviceDataModel must be loaded, or
                // this dereference throws.
                Reactor.DeviceDataModel.PumpControlMode = new PumpControlMode(value);
                RaisePropertyChanged(() => CurrentPumpMode);
            }
        }

        /// <summary>
        /// Set in ViewAppearing from the locally stored yield state and passed to the yield
        /// calculator menu item when the menu is built.
        /// </summary>
        public bool YieldCalculatorIsRunning
        {
            get => _yieldCalculatorIsRunning;
            set
            {
                _yieldCalculatorIsRunning = value;
                RaisePropertyChanged(nameof(YieldCalculatorIsRunning));
            }
        }

        /// <summary>
        /// Refreshed from the model on each successful poll and passed to the Events menu item.
        /// </summary>
        public bool IsActiveEvent
        {
            get => _isActiveEvent;
            set
            {
                _isActiveEvent = value;
                RaisePropertyChanged("IsActiveEvent");
            }
        }

        public bool NoDataBlocker
        {
            get => _noDataBlocker;
            set
            {
                // Cleared on Success and set on ReactorTurnedOff. It also feeds
                // PumpControlModeLabel and the edit permission in ShowInfo, which are refreshed
                // through RaiseNeededPropertyChanged.
                SetProperty(ref _noDataBlocker, value);
                RaisePropertyChanged(nameof(ShowPowerSwitch));
            }
        }

        public bool IsPumpWorks
        {
            get => Reactor?.DeviceDataModel?.PumpControlState ?? false;
            // Like IsReactorActive, setting this triggers the pump command instead of storing the
            // value.
            set
            {
                SwitchPumpStateCommand.Execute(null);
            }
        }

        /// <summary>
        /// Replacing the collection raises Events so the banner rebinds to the new instance.
        /// </summary>
        public ReactorObservableCollection Events
        {
            get => _events;
            set
            {
                _events = value;
                RaisePropertyChanged(() => Events);
            }
        }

        /// <summary>
        /// Built again on every read, so the entries follow the current control state, company and
        /// flags at the moment the menu is opened.
        /// </summary>
        public List<ReactorItemActionSheetViewModel> MenuToolbarSource => GetToolbarMenuSource();

        /// <summary>
        /// The mode button works only with power on and the pump stopped.
        /// </summary>
        public bool IsPumpModeButtonEnabled => !IsPumpWorks && IsReactorActive;
        public bool IsPumpValueButtonEnabled => HasUserControl;
        public string IsPumpWorksLabel
        {
            get
            {
                return IsPumpWorks ? StringRes.On : StringRes.Off;
            }
        }

        public bool HasUserControl
        {
            get => _hasUserControl;
            set
            {
                // Raises ReactorSwitchEnabled, which reads this value. The other control-dependent
                // properties are refreshed by RaiseNeededPropertyChanged.
                SetProperty(ref _hasUserControl, value);
                RaisePropertyChanged(nameof(ReactorSwitchEnabled));
            }
        }

        #region Commands

        /// <summary>
        /// Assigned once by InitCommands from the constructor; the views bind to these properties.
        /// </summary>
        public ICommand TurnOnOffHeaterACommand { get; set; }
        public ICommand TurnOnOffHeaterBCommand { get; set; }
        public ICommand TurnOnOffHeaterHoseCommand { get; set; }
        public ICommand ShowSetPointTemperatureACommand { get; set; }
        public ICommand TurnOnOffReactorCommand { get; set; }
        public ICommand ShowSetPointTemperatureBCommand { get; set; }
        public ICommand ShowSetPointTemperatureHoseCommand { get; set; }
        public ICommand ShowSetPointTemperaturePressureCommand { get; set; }
        public ICommand ShowReactorInletParametrsCommand { get; set; }
        public ICommand ShowChangePumpModeCommand { get; set; }
        public IMvxCommand AlertClickCommand { get; set; }
        public IMvxCommand ClearCyclesCountCommand { get; set; }
        public IMvxCommand ChangeDrumALevelCommand { get; set; }
        public IMvxCommand ChangeDrumBLevelCommand { get; set; }
        public IMvxCommand RemoveEventCommand { get; set; }
        public ICommand SwitchPumpStateCommand { get; set; }

        /// <summary>
        /// The command only starts authorization and does not wait for the navigation to finish.
        /// </summary>
        public IMvxAsyncCommand SetControlCommand => _setControlCommand ??= new MvxAsyncCommand(async () =>
        {
            AuthorizeReactor();
        });

        #endregion

        /// <summary>
        /// Always returns a single Authorize entry, whatever the current control or company state.
        /// </summary>
        public List<ReactorItemActionSheetViewModel> GetAssignElementsSource()
        {
            return new List<ReactorItemActionSheetViewModel>
            {
                new ReactorItemActionSheetViewModel(ReactorMenuType.Authorize, AuthorizeReactor)
            };
        }

        /// <summary>
        /// Reads the current reactor from the database and asks the data manager whether it was
        /// connected today. It runs when the view appears and each time the app returns to the
        /// foreground.
        /// </summary>
        public async Task<bool> CheckIfNeedSelectReactor()
        {
            var currentReactor = _deviceDataManager.ReadCurrentReactorFromDatabase();
            // Returns true when the screen was closed, so callers stop further initialization.
            if (!_deviceDataManager.CheckTodayReactorConnection(currentReactor))
            {
                // OnBackPressed also clears the stored current IMEI before navigating back.
                await OnBackPressed();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops user control and reconnects with the key the company list holds for _imei. It
        /// returns true only when the list loads, contains that IMEI with a non-empty key, and
        /// Connect succeeds. On every other path it returns false, but the local record is already
        /// removed and HasUserControl is already false.
        /// </summary>
        private async Task<bool> RemoveUserControlAndTryUseReadKeyFromCompany(CancellationToken token)
        {
            bool isSuccess = false;
            HasUserControl = false;
            // The local record, which holds the user's control key, is removed before reconnecting
            // with the company key.
            if (_deviceDataManager.FindReactorInDatabase(Reactor.IMEI) != null)
            {
                _deviceDataManager.RemoveReactorFromDatabase(Reactor);
            }

            // The company list is fetched on each call, so the retry loop in GetDeviceData may
            // request it several times within its 10 seconds.
            var companyReactors = await ReactorService.Instance.GetCompanyReactors(token);

            if (companyReactors.IsSuccess)
            {
                // The reactor is matched by the IMEI passed to this screen, not by Reactor.IMEI.
                var currentReactor = companyReactors.Result.FirstOrDefault(r => r.Imei.Equals(_imei));
                if (!string.IsNullOrEmpty(currentReactor?.Key))
                {
                    // On success the callers look the reconnected reactor up in the database by
                    // _imei.
                    var connectionResult = await _authorizationService.Connect(_imei, currentReactor.Key, token);
                    if (connectionResult.IsSuccess)
                    {
                        isSuccess = true;
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Runs one poll: it fetches data with the timer's token, reports the error state to the
        /// handler, then either refreshes the screen or tries to recover from an invalid token.
        /// Error states other than the three handled here change only what the handler sees. Any
        /// exception ends the poll quietly, and IsLoading is cleared in finally on every path.
        /// </summary>
        private async Task GetDeviceData()
        {
            try
            {
                ResponseWrapper<DeviceDataModel> response = null;
                // The loading indicator is shown only when there is no data yet, so regular polls
                // do not flash it.
                if (Reactor.DeviceDataModel == null)
                {
                    IsLoading = true;
                }

                response = await _deviceDataManager.GetDeviceData(Reactor.DeviceToken, _timer.TimerCancellationToken);
                // Called before the switch for every state, success included.
                InvalidResponseHandling.HandleResponseErrorState(response.ErrorState, _isFirstInit);

                switch (response.ErrorState)
                {
                    case ErrorState.Success:
                    case ErrorState.ReactorTurnedOff:
                        // A turned-off reactor still returns data. It is stored and shown, but
                        // NoDataBlocker is raised so the status label reads "connection lost" and
                        // the power switch is hidden.
                        NoDataBlocker = response.ErrorState == ErrorState.ReactorTurnedOff;
                        // Each poll replaces the model object, so a local edit that has not been
                        // sent yet would be lost. This is why the commands dispose the timer
                        // before changing the model.
                        Reactor.DeviceDataModel = response.Result;
                        Reactor.LastConnectedTime = DateTime.UtcNow;
                        PageTitle = Reactor.DeviceDataModel.SystemName;
                        // Assigning the property to itself re-runs the setter, which rebuilds
                        // TankA, TankB and Hose from the new DeviceDataModel in display units.
                        // Without it the gauges keep showing the previous poll.
                        Reactor = Reactor;
                        IsActiveEvent = response.Result.ActiveEvent;
                        // Fetches events with the device token of the model that is current at
                        // this point.
                        ReadNewEvents(Reactor.DeviceToken);
                        // Uses the field, which the self-assignment above has just set to the same
                        // object, to persist the fresh data.
                        _deviceDataManager.UpdateReactor(_reactor);
                        RaiseNeededPropertyChanged();
                        break;
                    case ErrorState.InvalidToken:
                        var needToShowAuthorizationAlert = true;
                        // Company-key recovery is tried only when the active company is the one
                        // this reactor was opened from. Otherwise needToShowAuthorizationAlert
                        // stays true and the alert below decides.
                        if (UserSettingsService.Instance.HasActiveCompany &&
                            UserSettingsService.Instance.ActiveCompanyProfile.CompanyId.Equals(_companyId))
                        {
                            needToShowAuthorizationAlert = false;
                            // Polling is stopped before the reconnect attempts. Otherwise the
                            // timer would keep firing GetDeviceData with the rejected token while
                            // the retries run.
                            _timer.Dispose();
                            // With user control there is a single reconnect attempt. Polling
                            // restarts whether it succeeded or not, and this branch shows no alert
                            // on failure.
                            if (HasUserControl)
                            {
                                if (await RemoveUserControlAndTryUseReadKeyFromCompany(CancellationToken.None))
                                {
                                    ReactorModel reconnectedReactor = _deviceDataManager.FindReactorInDatabase(_imei);
                                    if (reconnectedReactor != null)
                                    {
                                        Reactor = reconnectedReactor;
                                        RaiseNeededPropertyChanged();
                                        HasUserControl = false;
                                    }
                                }

                                ReStartTimer();
                            }
                            else
                            {
                                // Without user control the reconnect is retried in a loop timed by
                                // this stopwatch.
                                Stopwatch stopwatch = new Stopwatch();
                                stopwatch.Start();

                                bool isRestartSuccessful = false;
                                // Retries the company read key for up to 10 seconds. The loop ends
                                // early only through stopwatch.Stop() after a success, because
                                // that makes IsRunning false.
                                while ((stopwatch.Elapsed <= TimeSpan.FromSeconds(10)) && stopwatch.IsRunning)
                                {
                                    isRestartSuccessful = await RemoveUserControlAndTryUseReadKeyFromCompany(CancellationToken.None);
                                    if (isRestartSuccessful)
                                    {
                                        stopwatch.Stop();
                                        ReactorModel reconnectedReactor = _deviceDataManager.FindReactorInDatabase(_imei);
                                        if (reconnectedReactor != null)
                                        {
                                            Reactor = reconnectedReactor;
                                            RaiseNeededPropertyChanged();
                                        }
                                    }
                                }

                                // On success polling resumes at once, even if the reconnected
                                // record was not found. If every attempt failed, the alert is
                                // shown and polling stays stopped.
                                if (isRestartSuccessful)
                                {
                                    ReStartTimer();
                                }
                                else
                                {
                                    ShowAuthorizationAlert();
                                }
                            }
                        }

                        if (needToShowAuthorizationAlert)
                        {
                            // The alert is shown only while polling is still live. If the timer
                            // was cancelled, for example because the screen disappeared, no dialog
                            // appears.
                            if (!_timer.TimerCancellationToken.IsCancellationRequested)
                            {
                                ShowAuthorizationAlert();
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Marks the changed setpoint on the model's CurrentCommand and sends the whole model,
        /// authorized with a token built from the reactor's IMEI and DeviceKey. It returns true
        /// only on Success, and that result decides whether SaveCurrentDeviceDataModel persists the
        /// model.
        /// </summary>
        private async Task<bool> SendDeviceData(ReactorModel reactorModel, SetpointCommand setpointCommand)
        {
            DeviceDataModel deviceDataModel = reactorModel.DeviceDataModel;
            // The model is changed in place, so the command marker stays on
            // Reactor.DeviceDataModel after the call.
            deviceDataModel.CurrentCommand.SetValue(setpointCommand);
            var response = await _deviceDataManager.SendDeviceData(AuthorizationHelper.GetDeviceToken(reactorModel.IMEI, reactorModel.DeviceKey), deviceDataModel);
            switch (response.ErrorState)
            {
                case ErrorState.Success:
                    return true;
                case ErrorState.InvalidToken:
                    // Refreshes bindings before the error dialog; the screen still shows the
                    // locally edited values.
                    RaiseNeededPropertyChanged();
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.SendingDataError, StringRes.InvalidReactorData, StringRes.OK, String.Empty, String.Empty, true));
                    return false;
                case ErrorState.PasswordChanged:
                    // A changed password leads to re-authorization instead of the generic error
                    // dialog.
                    ShowAuthorizationAlert();
                    return false;
                default:
                    // Any other error state shows the same dialog as an invalid token.
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.SendingDataError, StringRes.InvalidReactorData, StringRes.OK, String.Empty, String.Empty, true));
                    return false;
            }
        }

        /// <summary>
        /// Builds every bound command. Setpoint and drum commands open a modal with the
        /// display-unit value and limits. Only when the result reports ValueChanged do they write
        /// it through UpdateTankA, UpdateTankB or UpdateHose and send it with the matching
        /// SetpointCommand. Heater toggles flip and send at once, while power and pump first ask
        /// for confirmation with polling paused.
        /// </summary>
        private void InitCommands()
        {
            ShowReactorInletParametrsCommand = new MvxAsyncCommand(async () =>
            {
                // The inlet screen receives the whole ReactorModel, and no result is read back
                // here.
                await NavigationService.Navigate<ReactorInletParametrsViewModel, object>(new ReactorInletParametrsViewModel.Parameter(Reactor));
            });

            ShowChangePumpModeCommand = new MvxAsyncCommand(async () =>
            {
                // The picker gets the current mode and the model's hydraulic flag.
                ChangePumpModeResultModel result = await NavigationService.Navigate<ChangePumpModeParameterModel, ChangePumpModeResultModel>(new ChangePumpModeViewModel(), new ChangePumpModeParameterModel
                {
                    CurrentMode = CurrentPumpMode,
                    IsHydraulic = Reactor.DeviceDataModel.IsHydraulic
                });
                if (result != null && result.ValueChanged)
                {
                    // The CurrentPumpMode setter stores the chosen mode on the device model before
                    // ControlModePump is sent.
                    CurrentPumpMode = result.CurrentValue;
                    RaiseNeededPropertyChanged();
                    SaveCurrentDeviceDataModel(SetpointCommand.ControlModePump);
                }
            });

            ShowSetPointTemperatureACommand = new MvxAsyncCommand(async () =>
            {
                // Limits are in the tank's display unit. The minimum is 0 for Celsius and 32 for
                // any other unit, and the maximum is the device's heater A/B limit converted to
                // the same unit.
                SetPointResultModel result = await NavigationService.Navigate<SetPointParameterModel, SetPointResultModel>(new SetPointViewModel(), new SetPointParameterModel
                {
                    ModalViewType = ModalViewType.TemperatureA,
                    CurrentValue = TankA.SetpointTemperature.Value,
                    MinValue = TankA.SetpointTemperature.Units == TemperatureUnit.DegC ? 0 : 32,
                    MaxValue = Reactor.DeviceDataModel.MaxHeaterABTemperature.GetValue(TankA.SetpointTemperature.Units),
                    Step = 1,
                    Unit = TankA.SetpointTemperature.Units.ToLocalizedString(),
                    EnableInfoText = Reactor.DeviceDataModel.EnableAutoPressureBalance
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateTankA(TankA, (tank) => { tank.SetpointTemperature.Value = result.CurrentValue; });

                    SaveCurrentDeviceDataModel(SetpointCommand.TemperatureHeaterASetpoint);
                }
            });

            // Same flow as tank A, using TankB with the same heater A/B maximum.
            ShowSetPointTemperatureBCommand = new MvxAsyncCommand(async () =>
            {
                SetPointResultModel result = await NavigationService.Navigate<SetPointParameterModel, SetPointResultModel>(new SetPointViewModel(), new SetPointParameterModel
                {
                    ModalViewType = ModalViewType.TemperatureB,
                    CurrentValue = TankB.SetpointTemperature.Value,
                    MinValue = TankB.SetpointTemperature.Units == TemperatureUnit.DegC ? 0 : 32,
                    MaxValue = Reactor.DeviceDataModel.MaxHeaterABTemperature.GetValue(TankB.SetpointTemperature.Units),
                    Step = 1,
                    Unit = TankB.SetpointTemperature.Units.ToLocalizedString(),
                    EnableInfoText = Reactor.DeviceDataModel.EnableAutoPressureBalance
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateTankB(TankB, (tank) => { tank.SetpointTemperature.Value = result.CurrentValue; });

                    SaveCurrentDeviceDataModel(SetpointCommand.TemperatureHeaterBSetpoint);
                }
            });

            ShowSetPointTemperatureHoseCommand = new MvxAsyncCommand(async () =>
            {
                // The hose temperature cannot be set while the hose heater runs in current control
                // mode. HoseTemperatureEnabled hides the control in the same case.
                if (Hose.ControlModeHeaterHose == HoseControlMode.Current)
                {
                    return;
                }

                // The maximum comes from MaxHoseTemperature, and unlike the tank screens no
                // info-text flag is passed.
                SetPointResultModel result = await NavigationService.Navigate<SetPointParameterModel, SetPointResultModel>(new SetPointViewModel(), new SetPointParameterModel
                {
                    ModalViewType = ModalViewType.TemperatureHose,
                    CurrentValue = Hose.SetpointTemperature.Value,
                    MinValue = Hose.SetpointTemperature.Units == TemperatureUnit.DegC ? 0 : 32,
                    MaxValue = Reactor.DeviceDataModel.MaxHoseTemperature.GetValue(Hose.SetpointTemperature.Units),
                    Step = 1,
                    Unit = Hose.SetpointTemperature.Units.ToLocalizedString()
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateHose(Hose, (hose) => { hose.SetpointTemperature.Value = result.CurrentValue; });
                    SaveCurrentDeviceDataModel(SetpointCommand.TemperatureHeaterHoseSetpoint);
                }
            });

            ShowSetPointTemperaturePressureCommand = new MvxAsyncCommand(async () =>
            {
                // The minimum pressure is one value expressed per unit: 500 psi is about 34.5 bar,
                // which is 3.45 MPa. The step scales with it. Any other unit keeps the psi
                // defaults.
                double minValue = 500.0;
                double step = 10.0;
                switch (Hose.Pressure.Units)
                {
                    case PressureUnit.Psi:
                        minValue = 500.0;
                        step = 10.0;
                        break;
                    case PressureUnit.Bar:
                        minValue = 34.5;
                        step = 0.5;
                        break;
                    case PressureUnit.MPa:
                        minValue = 3.45;
                        step = 0.05;
                        break;
                }
                // The current value, limits and step are all in Hose.Pressure.Units; the maximum
                // is the system pressure limit converted to that unit.
                SetPointResultModel result = await NavigationService.Navigate<SetPointParameterModel, SetPointResultModel>(new SetPointViewModel(), new SetPointParameterModel
                {
                    ModalViewType = ModalViewType.Pressure,
                    CurrentValue = Hose.Pressure.Value,
                    MinValue = minValue,
                    MaxValue = Reactor.DeviceDataModel.MaxSystemPressure.GetValue(Hose.Pressure.Units),
                    Step = step,
                    Unit = Hose.Pressure.Units.ToLocalizedString()
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateHose(Hose, (hose) => { hose.Pressure.Value = result.CurrentValue; });
                    SaveCurrentDeviceDataModel(SetpointCommand.PressurePumpSetpoint);
                }
            });

            // Flips the display copy, writes it into the model and sends StateHeaterA. The
            // analytics event is chosen from the model after the write, so it reports the new
            // state. Because the send runs in the background, the event is logged before the
            // device answers.
            TurnOnOffHeaterACommand = new MvxCommand(() =>
            {
                UpdateTankA(TankA, (tank) => { tank.IsHeated = !tank.IsHeated; });
                SaveCurrentDeviceDataModel(SetpointCommand.StateHeaterA);
                var analyticsEvent = Reactor.DeviceDataModel.TankA.IsHeated
                    ? AnalyticsEvents.HEATER_A_ON
                    : AnalyticsEvents.HEATER_A_OFF;
                _analyticsService.LogEvent(analyticsEvent);
            });

            // Same flow for heater B, sending StateHeaterB.
            TurnOnOffHeaterBCommand = new MvxCommand(() =>
            {
                UpdateTankB(TankB, (tank) => { tank.IsHeated = !tank.IsHeated; });
                SaveCurrentDeviceDataModel(SetpointCommand.StateHeaterB);
                var analyticsEvent = Reactor.DeviceDataModel.TankB.IsHeated
                    ? AnalyticsEvents.HEATER_B_ON
                    : AnalyticsEvents.HEATER_B_OFF;
                _analyticsService.LogEvent(analyticsEvent);
            });

            // Same flow for the hose heater, sending StateHeaterHose.
            TurnOnOffHeaterHoseCommand = new MvxCommand(() =>
            {
                UpdateHose(Hose, (hose) => { hose.IsHeated = !hose.IsHeated; });
                SaveCurrentDeviceDataModel(SetpointCommand.StateHeaterHose);
                var analyticsEvent = Reactor.DeviceDataModel.Hose.IsHeated
                    ? AnalyticsEvents.HEATER_HOSE_ON
                    : AnalyticsEvents.HEATER_HOSE_OFF;
                _analyticsService.LogEvent(analyticsEvent);
            });

            ClearCyclesCountCommand = new MvxAsyncCommand(async () =>
            {
                // A dismissed dialog gives null or false, and then nothing changes.
                bool? result = await _dialogService.ShowAsync(new DialogViewModel(StringRes.ClearCycles,
                    StringRes.CyclesShoudBeCleared, StringRes.OK, StringRes.Cancel, String.Empty, true));
                if (result.HasValue && result.Value)
                {
                    // Counters are zeroed locally for immediate display. The reset itself is
                    // requested through the resettable flag sent with the command.
                    Reactor.DeviceDataModel.CycleCount = 0;
                    Reactor.DeviceDataModel.MaterialUsage.Value = 0;
                    Reactor.DeviceDataModel.CommandCyclesPumpResettable = true;
                    RaisePropertyChanged(() => CyclesResetEnabled);
                    RaisePropertyChanged(() => CycleCount);
                    RaisePropertyChanged(() => MaterialUsage);
                    SaveCurrentDeviceDataModel(SetpointCommand.CommandCyclesPumpResettable);
                    _analyticsService.LogEvent(AnalyticsEvents.CELAR_CYCLES);
                }
            });

            // Level is edited from 0 to 100 in steps of 1. The tank's inlet pressure and
            // temperature and the device units are passed to the drum screen as well.
            ChangeDrumALevelCommand = new MvxAsyncCommand(async () =>
            {
                SetPointResultModel result = await NavigationService.Navigate<ChangeDrumParameterModel, SetPointResultModel>(new ChangeDrumLevelViewModel(), new ChangeDrumParameterModel
                {
                    ModalViewType = ModalViewType.DrumLevelA,
                    CurrentValue = TankA.Level.Value,
                    MinValue = 0, MaxValue = 100, Step = 1,
                    InletPressure = TankA.Pressure.Value, InletTemperature = TankA.Temperature.Value,
                    PressureUnit = Reactor.DeviceDataModel.UnitsPressure,
                    TemperatureUnit = Reactor.DeviceDataModel.UnitsTemperature,
                    VolumeUnit = Reactor.DeviceDataModel.UnitsVolume
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateTankA(TankA, (tank) => { tank.Level.Value = result.CurrentValue; });
                    // A drum level change is stored and sent with no specific setpoint command
                    // attached.
                    SaveCurrentDeviceDataModel(SetpointCommand.None);
                }
            });

            // Same flow for drum B, using TankB's level, pressure and temperature.
            ChangeDrumBLevelCommand = new MvxAsyncCommand(async () =>
            {
                SetPointResultModel result = await NavigationService.Navigate<ChangeDrumParameterModel, SetPointResultModel>(new ChangeDrumLevelViewModel(), new ChangeDrumParameterModel
                {
                    ModalViewType = ModalViewType.DrumLevelB,
                    CurrentValue = TankB.Level.Value,
                    MinValue = 0, MaxValue = 100, Step = 1,
                    InletPressure = TankB.Pressure.Value, InletTemperature = TankB.Temperature.Value,
                    PressureUnit = Reactor.DeviceDataModel.UnitsPressure,
                    TemperatureUnit = Reactor.DeviceDataModel.UnitsTemperature,
                    VolumeUnit = Reactor.DeviceDataModel.UnitsVolume
                });
                if (result != null && result.ValueChanged)
                {
                    UpdateTankB(TankB, (tank) => { tank.Level.Value = result.CurrentValue; });
                    SaveCurrentDeviceDataModel(SetpointCommand.None);
                }
            });

            // The lambda is async void, so Execute, including the call from the IsPumpWorks
            // setter, returns at the first await without waiting for the dialog.
            SwitchPumpStateCommand = new MvxCommand(async () =>
            {
                // The switch is locked and polling stopped while the dialog is open, so a poll
                // cannot flip the toggle under the user.
                ReactorSwitchEnabled = false;
                _timer.Dispose();
                bool? result = await _dialogService.ShowAsync(new DialogViewModel(
                    IsPumpWorks ? StringRes.PumpAlertOffTitle : StringRes.PumpAlertOnTitle,
                    IsPumpWorks ? StringRes.PumpAlertOffText : StringRes.PumpAlertOnText, StringRes.OK,
                    StringRes.Cancel, string.Empty, true));
                // On confirm the pump state is toggled locally and sent.
                // SaveCurrentDeviceDataModel restarts polling after its send, so this branch does
                // not call ReStartTimer itself.
                if (result.HasValue && result.Value)
                {
                    Reactor.DeviceDataModel.PumpControlState = !Reactor.DeviceDataModel.PumpControlState;
                    RaiseNeededPropertyChanged();
                    SaveCurrentDeviceDataModel(SetpointCommand.StatePump);
                    var analyticsEvent = Reactor.DeviceDataModel.PumpControlState
                        ? AnalyticsEvents.TURN_PUMP_ON
                        : AnalyticsEvents.TURN_PUMP_OFF;
                    _analyticsService.LogEvent(analyticsEvent);
                }
                else
                {
                    // On cancel polling resumes at once, and IsPumpWorks is raised so a bound
                    // toggle reads the unchanged model value again.
                    ReStartTimer();
                    RaisePropertyChanged(() => IsPumpWorks);
                }

                // Reached on both paths once the dialog has closed.
                ReactorSwitchEnabled = true;
            });

            // Same confirm flow as the pump switch, toggling SystemPowerState and sending
            // StateSystemPower.
            TurnOnOffReactorCommand = new MvxCommand(async () =>
            {
                ReactorSwitchEnabled = false;
                _timer.Dispose();
                bool? result = await _dialogService.ShowAsync(new DialogViewModel(
                    IsReactorActive ? StringRes.ReactorAlertOffTitle : StringRes.ReactorAlertOnTitle,
                    IsReactorActive ? StringRes.ReactorAlertOffText : StringRes.ReactorAlertOnText, StringRes.OK,
                    StringRes.Cancel, string.Empty, true));
                if (result.HasValue && result.Value)
                {
                    Reactor.DeviceDataModel.SystemPowerState = !Reactor.DeviceDataModel.SystemPowerState;
                    RaiseNeededPropertyChanged();
                    var analyticsEvent = Reactor.DeviceDataModel.SystemPowerState
                        ? AnalyticsEvents.TURN_REACTOR_ON
                        : AnalyticsEvents.TURN_REACTOR_OFF;
                    _analyticsService.LogEvent(analyticsEvent);
                    SaveCurrentDeviceDataModel(SetpointCommand.StateSystemPower);
                }
                else
                {
                    ReStartTimer();
                    RaisePropertyChanged(() => IsReactorActive);
                }
                ReactorSwitchEnabled = true;
            });

            AlertClickCommand = new MvxCommand<AlertModel>(item =>
            {
                // These alert types do not open the events screen.
                if (item.AlertType == AlertType.GotoMenu 
                    || item.AlertType == AlertType.MotorRaceCondition
                    || item.AlertType == AlertType.NonStallingPump)
                    return;

                // Server events are cleared from the banner before showing the full list.
                Events.RemoveAllServerEvents();
                NavigationService.Navigate<EventsViewModel>();
            });

            RemoveEventCommand = new MvxCommand<AlertModel>(item =>
            {
                Events.RemoveWithTimer(item);
            });
        }

        #region Navigation Commands

        /// <summary>
        /// These menu actions are async void, so the menu callback returns before the navigation
        /// finishes.
        /// </summary>
        private async void ShowYieldCalculator()
        {
            await NavigationService.Navigate<YieldCalculatorViewModel>();
        }

        private async void ShowReactorOnMap()
        {
            await WebNavigationHelper.NavigateToMap(UserSettingsService.Instance, Reactor.IMEI);
        }

        /// <summary>
        /// Clears server events the same way as AlertClickCommand before opening the full list.
        /// </summary>
        private async void ShowEvents()
        {
            Events.RemoveAllServerEvents();
            await NavigationService.Navigate<EventsViewModel>();
        }

        private async void ShowReports()
        {
            await NavigationService.Navigate<ReportsListViewModel>();
        }

        /// <summary>
        /// The info screen may edit only with user control, power on and live data. A returned
        /// result replaces the title with its reactor name, and a null result leaves the title as
        /// it is.
        /// </summary>
        private async void ShowInfo()
        {
            InfoResult result = await NavigationService.Navigate<InfoViewModel, InfoParameter, InfoResult>(new InfoParameter()
            {
                CanEdit = HasUserControl && IsReactorActive && !NoDataBlocker,
                Imei = _reactor.IMEI
            });
            if (result != null)
            {
                PageTitle = result.ReactorName;
            }
        }

        private async void ShowLeaderBoard()
        {
            await NavigationService.Navigate<LeaderBoardViewModel>();
        }

        #endregion

        #region HardwareCommands

        /// <summary>
        /// Fire-and-forget: callers continue at once. The continuation runs whether the send
        /// succeeded, failed or threw, so polling always resumes after DelayAfterSend, that is 10
        /// seconds.
        /// </summary>
        private void SaveCurrentDeviceDataModel(SetpointCommand setpointCommand)
        {
            // Runs off the calling thread so the UI is not blocked while the setpoint is sent.
            // Polling is stopped first so a poll cannot overwrite the locally changed model before
            // it reaches the device.
            Task.Run(async () =>
            {
                IsLoading = true;
                _timer.Dispose();
                if (await SendDeviceData(Reactor, setpointCommand))
                {
                    // The local database copy is updated only when the device accepted the data.
                    // On failure the screen keeps the edited value until the next poll replaces
                    // it.
                    _deviceDataManager.UpdateReactor(Reactor);
                }

                RaiseNeededPropertyChanged();
                IsLoading = false;
            }).ContinueWith(t =>
            {
                ReStartTimer(DelayAfterSend);
            });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Async void, so the callers in GetDeviceData and SendDeviceData carry on without waiting
        /// for the dialog.
        /// </summary>
        private async void ShowAuthorizationAlert()
        {
            if (!_isAuthorizationDialogShown)
            {
                _isAuthorizationDialogShown = true;
                bool? dialogResult = await _dialogService.ShowAsync(new DialogViewModel(StringRes.AuthorizationDataChangedTitle,
                    StringRes.AuthorizationDataChangedText, StringRes.OK, StringRes.Cancel, String.Empty, false));
                // The flag is cleared before leaving, so a later token failure can show the dialog
                // again. The screen is always closed, and the authorization screen opens only on
                // OK.
                _isAuthorizationDialogShown = false;
                await OnBackPressed();
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Uses the Default flow for the same IMEI, unlike AuthorizeReactor, which uses
                    // AuthorizeCompanyReactor.
                    await NavigationService.Navigate<SelectAuthorizationMethodViewModel, AuthorizationParameter>(new AuthorizationParameter(AuthorizationFlow.Default, SystemFamily, Reactor.IMEI));
                }
            }
        }

        /// <summary>
        /// Raises change notifications for the properties read from Reactor and its model. A new
        /// property that reads them needs an entry here, or it will not refresh on polls or edits.
        /// </summary>
        private void RaiseNeededPropertyChanged()
        {
            RaisePropertyChanged(() => Reactor);

            RaisePropertyChanged(() => SystemFamily);
            RaisePropertyChanged(() => TankA);
            RaisePropertyChanged(() => TankB);
            RaisePropertyChanged(() => Hose);
            RaisePropertyChanged(() => CyclesResetEnabled);
            RaisePropertyChanged(() => IsReactorActive);
            RaisePropertyChanged(() => IsPumpWorks);
            RaisePropertyChanged(() => IsPumpWorksLabel);
            RaisePropertyChanged(() => CycleCount);
            RaisePropertyChanged(() => MaterialUsage);
            RaisePropertyChanged(() => CurrentPumpMode);
            RaisePropertyChanged(() => PumpControlModeLabel);
            RaisePropertyChanged(() => IsPumpModeButtonEnabled);
            RaisePropertyChanged(() => PumpSwitchEnabled);
            RaisePropertyChanged(() => ReactorModeLabel);
            RaisePropertyChanged(() => ShowPowerSwitch);
            RaisePropertyChanged(() => HoseTemperatureEnabled);
            RaisePropertyChanged(() => RatioValueString);
            RaisePropertyChanged(() => HasRatio);
        }

        /// <summary>
        /// Applies the optional edit to the display-unit tank, then writes each value back into the
        /// device model converted to that model's own units. Level is copied as is because it is a
        /// plain 0–100 value. Every change ends with a full property refresh.
        /// </summary>
        private void UpdateTankA(Tank tank, Action<Tank> updateValue = null)
        {
            if (updateValue != null)
            {
                updateValue.Invoke(tank);
            }

            Reactor.DeviceDataModel.TankA.SetpointTemperature.Value =
                tank.SetpointTemperature.GetValue(Reactor.DeviceDataModel.TankA.SetpointTemperature.Units, false);
            Reactor.DeviceDataModel.TankA.Capacity.Value =
                tank.Capacity.GetValue(Reactor.DeviceDataModel.TankA.Capacity.Units, false);
            Reactor.DeviceDataModel.TankA.Temperature.Value =
                tank.Temperature.GetValue(Reactor.DeviceDataModel.TankA.Temperature.Units, false);
            Reactor.DeviceDataModel.TankA.Level.Value = tank.Level.Value;
            Reactor.DeviceDataModel.TankA.Pressure.Value =
                tank.Pressure.GetValue(Reactor.DeviceDataModel.TankA.Pressure.Units, false);
            Reactor.DeviceDataModel.TankA.IsHeated = tank.IsHeated;
            RaiseNeededPropertyChanged();
        }

        /// <summary>
        /// Mirror of UpdateTankA for tank B, writing into the model's TankB with the same unit
        /// conversion and refresh.
        /// </summary>
        private void UpdateTankB(Tank tank, Action<Tank> updateValue = null)
        {
            if (updateValue != null)
            {
                updateValue.Invoke(tank);
            }

            Reactor.DeviceDataModel.TankB.SetpointTemperature.Value =
                tank.SetpointTemperature.GetValue(Reactor.DeviceDataModel.TankB.SetpointTemperature.Units, false);
            Reactor.DeviceDataModel.TankB.Capacity.Value =
                tank.Capacity.GetValue(Reactor.DeviceDataModel.TankB.Capacity.Units, false);
            Reactor.DeviceDataModel.TankB.Temperature.Value =
                tank.Temperature.GetValue(Reactor.DeviceDataModel.TankB.Temperature.Units, false);
            Reactor.DeviceDataModel.TankB.Level.Value = tank.Level.Value;
            Reactor.DeviceDataModel.TankB.Pressure.Value =
                tank.Pressure.GetValue(Reactor.DeviceDataModel.TankB.Pressure.Units, false);
            Reactor.DeviceDataModel.TankB.IsHeated = tank.IsHeated;
            RaiseNeededPropertyChanged();
        }

        /// <summary>
        /// Same write-back for the hose. Only the setpoint temperature, temperature, pressure and
        /// heater flag are copied, so control mode and current values on the model stay as polled.
        /// </summary>
        private void UpdateHose(Hose hose, Action<Hose> updateValue = null)
        {
            if (updateValue != null)
            {
                updateValue.Invoke(hose);
            }

            Reactor.DeviceDataModel.Hose.SetpointTemperature.Value =
                hose.SetpointTemperature.GetValue(Reactor.DeviceDataModel.Hose.SetpointTemperature.Units, false);
            Reactor.DeviceDataModel.Hose.Temperature.Value =
                hose.Temperature.GetValue(Reactor.DeviceDataModel.Hose.Temperature.Units, false);
            Reactor.DeviceDataModel.Hose.Pressure.Value =
                hose.Pressure.GetValue(Reactor.DeviceDataModel.Hose.Pressure.Units, false);
            Reactor.DeviceDataModel.Hose.IsHeated = hose.IsHeated;
            RaiseNeededPropertyChanged();
        }

        private void ReadNewEvents(string deviceToken)
        {
            // Requests only enough unread events to fill the list up to MaxEventsCount. With 2
            // shown, at most 3 more are fetched; with 5 or more shown, the count is zero or
            // negative.
            IEnumerable<AlertModel> newItems = _eventService.GetNotReadEvents(deviceToken, MaxEventsCount - Events.Count)
                .ToList();
            // newItems was materialized with ToList, so exactly the same items are added here and
            // then marked read below.
            Events.AddRangeWithTimer(newItems);
            RaisePropertyChanged(() => Events);
            // Events are marked read only after they were added, so the ones fetched here are not
            // returned again on the next poll.
            _eventService.SetReadEvents(newItems, deviceToken);
        }

        /// <summary>
        /// Clears the current reactor before navigating back, so every close that goes through here
        /// resets it.
        /// </summary>
        public override async Task<bool> OnBackPressed()
        {
            ResetCurrentReactor();
            return await base.OnBackPressed();
        }

        private void ResetCurrentReactor()
        {
            // Clearing the stored IMEI means the app no longer treats this reactor as the open
            // one.
            AppSettings.Instance.CurrentReactorIMEI = string.Empty;
            AppSettings.Instance.Save();
        }

        #region Toolbar Menu

        private List<ReactorItemActionSheetViewModel> GetToolbarMenuSource()
        {
            List<ReactorItemActionSheetViewModel> reactorMenu = new List<ReactorItemActionSheetViewModel>();

            // Assign is offered only for a reactor not opened from a company while the user has an
            // active company.
            if (String.IsNullOrEmpty(_companyId) && UserSettingsService.Instance.HasActiveCompany)
            {
                reactorMenu.Add(new ReactorItemActionSheetViewModel(ReactorMenuType.Assign, AssignReactor));
            }
            // Authorize is offered only while the user lacks control.
            if (!HasUserControl)
            {
                reactorMenu.Add(new ReactorItemActionSheetViewModel(ReactorMenuType.Authorize, AuthorizeReactor));
            }

            // These entries are always present; Events carries the active-event flag.
            List<ReactorItemActionSheetViewModel> items = new List<ReactorItemActionSheetViewModel>
            {
                new ReactorItemActionSheetViewModel(ReactorMenuType.Events, ShowEvents, IsActiveEvent),
                new ReactorItemActionSheetViewModel(ReactorMenuType.Reports, ShowReports),
                new ReactorItemActionSheetViewModel(ReactorMenuType.Info, ShowInfo),
                new ReactorItemActionSheetViewModel(ReactorMenuType.LeaderBoard, ShowLeaderBoard),
                new ReactorItemActionSheetViewModel(ReactorMenuType.ContactGalbenix, ContactGalbenix),
            };

            reactorMenu.AddRange(items);

            // The yield calculator entry depends on an app setting and carries the running flag.
            if (AppSettings.Instance.YieldCalculatorAllowed)
            {
                reactorMenu.Add(new ReactorItemActionSheetViewModel(ReactorMenuType.Yeild, ShowYieldCalculator, YieldCalculatorIsRunning));
            }

            // The map entry needs an active company.
            if (UserSettingsService.Instance.HasActiveCompany)
            {
                reactorMenu.Add(new ReactorItemActionSheetViewModel(ReactorMenuType.Localize, ShowReactorOnMap));
            }

            // The menu order follows the ReactorMenuType values, not the order of insertion.
            return reactorMenu.OrderBy(x => x.MenuType).ToList();
        }

        /// <summary>
        /// Passes the current reactor to the contact service.
        /// </summary>
        private async void ContactGalbenix()
        {
            await ContactService.Instance.ContactGalbenix(Reactor);
        }

        /// <summary>
        /// Company-reactor authorization flow, used by the menu, SetControlCommand and
        /// GetAssignElementsSource.
        /// </summary>
        private async void AuthorizeReactor()
        {
            await NavigationService.Navigate<SelectAuthorizationMethodViewModel, AuthorizationParameter>(new AuthorizationParameter(AuthorizationFlow.AuthorizeCompanyReactor, SystemFamily, Reactor.IMEI));
        }

        /// <summary>
        /// Default authorization flow for the same IMEI, offered through the Assign menu entry.
        /// </summary>
        private async void AssignReactor()
        {
            await NavigationService.Navigate<SelectAuthorizationMethodViewModel, AuthorizationParameter>(new AuthorizationParameter(AuthorizationFlow.Default, SystemFamily, Reactor.IMEI));
        }

        #endregion

        #endregion

        #region Lifecycle

        /// <summary>
        /// Every dependency is stored before InitCommands, because the command lambdas use them
        /// when they run.
        /// </summary>
        public ReactorViewModel(IDeviceDataManager deviceDataManager,
            IEventService eventService, IYieldCalculatorService calculatorService,
            IDialogService dialogService, IAuthorizationService authorizationService,
            IAnalytics analyticsService, IMvxMessenger messenger)
        {
            _deviceDataManager = deviceDataManager;
            _eventService = eventService;
            _calculatorService = calculatorService;
            _dialogService = dialogService;
            _authorizationService = authorizationService;
            _analyticsService = analyticsService;
            _messenger = messenger;
            InitCommands();
            // GetDeviceData is handed to the handler as a retry callback together with the number
            // 10.
            InvalidResponseHandling = new InvalidResponseHandling(async () => await GetDeviceData(), 10);
            // The timer is static, so each new instance replaces the one used by every instance of
            // this screen.
            _timer = new BaseTimer(GetDeviceData, PeriodTimeMs);
            analyticsService.LogEvent(AnalyticsEvents.OPEN_REACTORS_SCREEN);
            analyticsService.LogReadTime();
        }

        /// <summary>
        /// Only copies the parameter. The title set here is replaced by the device's system name
        /// once a cached or polled model exists.
        /// </summary>
        public override void Prepare(ReactorViewModelParameter parameter)
        {
            _imei = parameter.Imei;
            PageTitle = parameter.ReactorName;
            PageSubTitle = parameter.CompanyName;
            _companyId = parameter.CompanyId;
        }

        /// <summary>
        /// Async void lifecycle hook. It shows the cache, subscribes to foreground messages, closes
        /// if the reactor was not connected today, reads the yield state, then fetches and starts
        /// polling. The subscription is made before the early return, and ViewDisappeared releases
        /// it either way.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // A cached reactor is shown at once, before the first network poll.
            ReactorModel cachedReactor = _deviceDataManager.FindReactorInDatabase(_imei);
            if (cachedReactor != null)
            {
                Reactor = cachedReactor;
                // Reads DeviceDataModel directly, so a cached record needs a stored model; control
                // comes from the stored record.
                PageTitle = Reactor.DeviceDataModel.SystemName;
                HasUserControl = Reactor.HasUserControl;
            }

            // Each return to the foreground checks today's connection again and may close the
            // screen.
            _foregroundMessageToken = _messenger.Subscribe<EnterForegroundMessage>(async message =>
            {
                await CheckIfNeedSelectReactor();
            });

            // If the reactor was not connected today, the screen closes and no polling starts.
            if (await CheckIfNeedSelectReactor())
            {
                return;
            }

            // Without a cached reactor the yield flag keeps its previous value.
            if (Reactor != null)
            {
                ReactorLocalInfoModel reactorLocalInfo = _calculatorService.GetReactorLocalInfo(Reactor.IMEI);
                YieldCalculatorIsRunning = reactorLocalInfo.YieldState == YieldState.Running;
            }

            // The first fetch runs with _isFirstInit set, so error handling can treat it
            // differently. Polling starts only after it finishes.
            await FirstInitialize();
            ReStartTimer();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // These keys must match those read in ReloadFromBundle.
            bundle.Data[nameof(_imei)] = _imei;
            bundle.Data[nameof(PageSubTitle)] = PageSubTitle;
            bundle.Data["_companyId"] = _companyId;
        }

        /// <summary>
        /// Restores the values that Prepare would have set, except the page title, which is not
        /// saved.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _imei = state.Data[nameof(_imei)];
            PageSubTitle = state.Data[nameof(PageSubTitle)];
            _companyId = state.Data["_companyId"];
        }

        /// <summary>
        /// Sets IsLoading itself, so the indicator shows even with a cached model, where
        /// GetDeviceData would not set it. GetDeviceData's finally clears it when the fetch ends.
        /// </summary>
        private async Task FirstInitialize()
        {
            IsLoading = true;
            _isFirstInit = true;
            await GetDeviceData();
            _isFirstInit = false;
            IsLoading = false;
        }

        /// <summary>
        /// A delay of zero starts polling immediately.
        /// </summary>
        private void ReStartTimer(int delayTimeMs = 0)
        {
            // Called with no delay after dialogs and reconnects, and with DelayAfterSend after
            // sends; the period is PeriodTimeMs in every call here.
            _timer.ReStart(delayTimeMs, PeriodTimeMs);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Polling and the foreground subscription end whenever the view is hidden.
            // ViewAppearing sets both up again.
            _timer.Dispose();
            _messenger.Unsubscribe<EnterForegroundMessage>(_foregroundMessageToken);
        }

        #endregion

        public string RatioValueString
        {
            get
            {
                // Without a model or ratio item the value falls back to 0 and shows as "0.00:1".
                var ratioVolume = _reactor?.DeviceDataModel?.RatioVolumeAveraged;
                var ratioVolumeValue = ratioVolume?.Value ?? 0.0;

                // When the device reports no ratio value, its own string is shown instead of a
                // number.
                if (ratioVolume != null && !ratioVolume.ValueExists)
                {
                    return ratioVolume.StringValue;
                }

                // Two decimals against one, for example a ratio of 1 displays as "1.00:1".
                return $"{ratioVolumeValue:F2}:1";
            }
        }

        /// <summary>
        /// The ratio is shown only when the device reports flow meters enabled; false without a
        /// model.
        /// </summary>
        public bool HasRatio => _reactor?.DeviceDataModel?.EnableFlowMeters ?? false;

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Teardown is skipped while the app is in the background. This keeps the current
            // reactor IMEI when the view is destroyed only because the app was backgrounded.
            if (AppSettings.Instance.IsInBackground == false)
            {
                ResetCurrentReactor();
                base.ViewDestroy(viewFinishing);
            }
        }

        /// <summary>
        /// Display-unit copy rebuilt by the Reactor setter; edits made to it reach the device model
        /// through UpdateTankA.
        /// </summary>
        public Tank TankA { get; set; }

        public Tank TankB { get; set; }

        public Hose Hose { get; set; }

        /// <summary>
        /// Shared by polls and commands: polls replace its DeviceDataModel, and commands edit that
        /// model in place and send it.
        /// </summary>
        public ReactorModel Reactor
        {
            get => _reactor;
            set
            {
                // A null reactor is stored but the derived TankA, TankB and Hose keep their
                // previous values.
                _reactor = value;
                if (value == null) return;
                // The derived objects hold values converted into the model's display units; the
                // setpoint screens and Update methods work on these and convert back when saving.
                TankA = new Tank
                {
                    Temperature = Reactor.DeviceDataModel.TankA.Temperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    SetpointTemperature = Reactor.DeviceDataModel.TankA.SetpointTemperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    Pressure = Reactor.DeviceDataModel.TankA.Pressure.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsPressure),
                    Capacity = new VolumeItem(Reactor.DeviceDataModel.TankA.Capacity.GetValue(
                            Reactor.DeviceDataModel.UnitsVolume),
                        Reactor.DeviceDataModel.UnitsVolume),
                    IsHeated = Reactor.DeviceDataModel.TankA.IsHeated,
                    Level = Reactor.DeviceDataModel.TankA.Level,
                    MaterialAmount = new VolumeItem(Reactor.DeviceDataModel.TankA.MaterialAmount.GetValue(
                            Reactor.DeviceDataModel.UnitsVolume),
                        Reactor.DeviceDataModel.UnitsVolume, 999.0,
                        0.0),
                    TemperatureAdjustmentAutoPressureBalance =
                        Reactor.DeviceDataModel.TankA.TemperatureAdjustmentAutoPressureBalance
                            .GetWithConvertedUnits(Reactor.DeviceDataModel.UnitsTemperature),
                };
                // Built the same way as TankA. In both, Capacity and MaterialAmount are new items
                // in the device volume unit, while Level is the model's own object, so a level
                // edit on the display tank already changes the model.
                TankB = new Tank
                {
                    Temperature = Reactor.DeviceDataModel.TankB.Temperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    SetpointTemperature = Reactor.DeviceDataModel.TankB.SetpointTemperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    Pressure = Reactor.DeviceDataModel.TankB.Pressure.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsPressure),
                    Capacity = new VolumeItem(Reactor.DeviceDataModel.TankB.Capacity.GetValue(
                            Reactor.DeviceDataModel.UnitsVolume),
                        Reactor.DeviceDataModel.UnitsVolume),
                    IsHeated = Reactor.DeviceDataModel.TankB.IsHeated,
                    Level = Reactor.DeviceDataModel.TankB.Level,
                    MaterialAmount = new VolumeItem(Reactor.DeviceDataModel.TankB.MaterialAmount.GetValue(
                            Reactor.DeviceDataModel.UnitsVolume),
                        Reactor.DeviceDataModel.UnitsVolume, 999.0,
                        0.0),
                    TemperatureAdjustmentAutoPressureBalance =
                        Reactor.DeviceDataModel.TankB.TemperatureAdjustmentAutoPressureBalance
                            .GetWithConvertedUnits(Reactor.DeviceDataModel.UnitsTemperature),
                };
                // Heater currents are rounded half away from zero to whole numbers, for example
                // 12.5 becomes 13 and -2.5 becomes -3. Missing hose A or B heater temperatures
                // become EmptyTemperatureItem rather than null.
                Hose = new Hose
                {
                    Pressure = Reactor.DeviceDataModel.Hose.Pressure.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsPressure),
                    SetpointTemperature = Reactor.DeviceDataModel.Hose.SetpointTemperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    Temperature = Reactor.DeviceDataModel.Hose.Temperature.GetWithConvertedUnits(
                        Reactor.DeviceDataModel.UnitsTemperature),
                    IsHeated = Reactor.DeviceDataModel.Hose.IsHeated,
                    ControlModeHeaterHose = Reactor.DeviceDataModel.Hose.ControlModeHeaterHose,
                    CurrentHeaterHose = new CurrentItem(Math.Round(Reactor.DeviceDataModel.Hose.CurrentHeaterHose.Value, 0, MidpointRounding.AwayFromZero), Reactor.DeviceDataModel.Hose.CurrentHeaterHose.Units, Reactor.DeviceDataModel.Hose.CurrentHeaterHose.StringValue),
                    CurrentHoseSetpoint = new CurrentItem(Math.Round(Reactor.DeviceDataModel.Hose.CurrentHoseSetpoint.Value, 0, MidpointRounding.AwayFromZero), Reactor.DeviceDataModel.Hose.CurrentHoseSetpoint.Units, Reactor.DeviceDataModel.Hose.CurrentHoseSetpoint.StringValue),
                    IsHydraulic = Reactor.DeviceDataModel.Hose.IsHydraulic,
                    TemperatureHeaterHoseA = Reactor.DeviceDataModel.Hose.TemperatureHeaterHoseA?.GetWithConvertedUnits(Reactor.DeviceDataModel.UnitsTemperature) ?? new EmptyTemperatureItem(),
                    TemperatureHeaterHoseB = Reactor.DeviceDataModel.Hose.TemperatureHeaterHoseB?.GetWithConvertedUnits(Reactor.DeviceDataModel.UnitsTemperature) ?? new EmptyTemperatureItem()
                };
                // Refreshes bindings for the rebuilt objects; this refresh is also why
                // GetDeviceData assigns Reactor to itself.
                RaiseNeededPropertyChanged();
            }
        }
    }
}
