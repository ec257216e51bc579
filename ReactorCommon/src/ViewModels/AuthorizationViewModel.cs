/*
 * Handles manual reactor authorization from an IMEI and a key. ConnectCommand runs a fixed
 * sequence: the base calculation check, then local validation, then Connect under a fresh
 * cancellation source. Each ErrorState result is mapped to a dialog, a silent return or closing
 * the screen. Validation state and messages are stored in bindable properties that the view
 * displays. Analytics events are logged when the screen opens, when a device is added and when the
 * user abandons the process.
 */
using MvvmCross;
using Reactor.Common.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Reactor.Common.ViewModels
{
    public class AuthorizationViewModel : BaseAuthorizationViewModel
    {
        #region fields
        private const int TapsCountToShowUrlChanger = 5;

        private readonly IAnalytics _analytics;

        private string _imei;
        private string _key;

        private bool _isImeiValid;
        private bool _isKeyValid;

        private string _imeiValidationText;
        private string _keyValidationText;

        private ICommand _connectCommand;

        /// <summary>
        /// Reset to zero on every Start.
        /// </summary>
        private int _currectCountOfTaps = 0;
        #endregion

        #region property
        /// <summary>
        /// Holds the cancellation source only while a connect attempt is running and is null
        /// otherwise, so the current attempt can be cancelled from outside.
        /// </summary>
        public CancellationTokenSource LoginCancellationTokenSource { get; protected set; }
        #endregion

        public AuthorizationViewModel(IAuthorizationService authorizationService,
            IDialogService dialogService,
            IDeviceDataManager dataManager,
            IAwsManager awsManager,
            IReactorApiService reactorApiService,
            IAnalytics analytics) : base(authorizationService, dialogService, dataManager, awsManager, reactorApiService)
        {
            _analytics = analytics;

            // Starts as valid so no error is shown before the first connect attempt.
            IsImeiValid = true;
            IsKeyValid = true;
            ImeiValidationText = StringRes.RequiredField;
            KeyValidationText = StringRes.RequiredField;

            PageTitle = StringRes.AuthorizeIMEI;
        }

        public string IMEI
        {
            get => _imei;
            set => SetProperty(ref _imei, value);
        }

        public string Key
        {
            get => _key;
            set => SetProperty(ref _key, value);
        }

        public bool IsImeiValid
        {
            get => _isImeiValid;
            set => SetProperty(ref _isImeiValid, value);
        }

        public bool IsKeyValid
        {
            get => _isKeyValid;
            set => SetProperty(ref _isKeyValid, value);
        }

        public string ImeiValidationText
        {
            get => _imeiValidationText;
            set => SetProperty(ref _imeiValidationText, value);
        }
        public string KeyValidationText
        {
            get => _keyValidationText;
            set => SetProperty(ref _keyValidationText, value);
        }

        public ICommand ConnectCommand
        {
            get => _connectCommand ?? (_connectCommand = new ReactorCommand(async () =>
            {
                // If the base check reports that a calculation has already started, the command
                // stops before validating or contacting the service.
                bool calculationNotStarted = await CheckIfCalculationNotStarted();
                if (!calculationNotStarted)
                {
                    return;
                }

                if (!Validate())
                {
                    return;
                }

                // The using block disposes the source when the attempt ends, and the property is
                // cleared afterwards.
                using (LoginCancellationTokenSource = new CancellationTokenSource())
                {
                    try
                    {
                        var cancelationToken = LoginCancellationTokenSource.Token;
                        if (cancelationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // Cleared in the finally block, so the loading indicator also turns off if
                        // Connect or a dialog throws.
                        IsLoading = true;

                        var state = await Connect(IMEI, Key, cancelationToken);

                        switch (state)
                        {
                            case ErrorState.Success:
                                // Only a successful connect logs the add event; no dialog is
                                // shown.
                                _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_MANUALLY);
                                {
                                    break;
                                }
                            case ErrorState.NoInternet:
                                {
                                    await _dialogService.ShowAsync(new DialogViewModel(
                                                     StringRes.NoInternetConnection,
                                                     StringRes.NoInternet,
                                                     StringRes.OK, "", "", true));

                                    break;
                                }
                            case ErrorState.ServiceUnavailable:
                                {
                                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                                        StringRes.ServiceUnavailable, StringRes.TryAgain, "", "", true));
                                    break;
                                }
                            case ErrorState.InternalServerError:
                                {
                                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                                        StringRes.InternalServerError, StringRes.TryAgain, "", "", true));
                                    break;
                                }

                            case ErrorState.DataInvalid:
                                {
                                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.UnexpectedServerResponse,
                                        StringRes.InvalidReactorData, StringRes.OK, "", "", true));
                                    break;
                                }
                            // A cancelled attempt and a company restriction end quietly; no dialog
                            // is shown for these states here.
                            case ErrorState.TokenCancel:
                            case ErrorState.RestrictedByCompany:
                                {
                                    break;
                                }
                            // Any other state is treated as device not found.
                            default:
                                bool? result = false;
                                // A Cancel button is offered only when at least one reactor is
                                // already stored; otherwise the dialog has only Try Again.
                                if (_dataManager.AnyReactorInBase)
                                {
                                    result = await _dialogService.ShowAsync(new DialogViewModel(
                                        StringRes.DeviceNotFound, StringRes.CheckImei, StringRes.TryAgain,
                                        StringRes.Cancel, "", true));
                                }
                                else
                                {
                                    result = await _dialogService.ShowAsync(new DialogViewModel(
                                        StringRes.DeviceNotFound, StringRes.CheckImei, StringRes.TryAgain,
                                        "", "", true));
                                }

                                // Only an explicit false closes the screen and logs the abandon
                                // event; true or null leaves the user on the form to try again.
                                if (result is false)
                                {
                                    _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_ABANDON_MANUAL_PROCESS);
                                    await NavigationService.Close(this);
                                    {
                                        break;
                                    }
                                }

                                break;
                        }
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }

                LoginCancellationTokenSource = null;
            }));
        }

        /// <summary>
        /// Sets IsImeiValid, IsKeyValid and the IMEI message as side effects, so the view shows
        /// errors even though the caller only reads the result.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrEmpty(IMEI))
            {
                ImeiValidationText = StringRes.RequiredField;
                IsImeiValid = false;
            }
            else
            {
                IsImeiValid = true;
            }
            // The key is checked only for being non-empty and has no format rule.
            IsKeyValid = !string.IsNullOrEmpty(Key);

            // Accepts one or more 15-digit IMEIs separated by commas with no spaces. For example
            // "123456789012345,987654321098765" matches, while "12345" or "123456789012345,
            // 987654321098765" fail.
            var regex = new Regex("^[0-9]{15}(,[0-9]{15})*$");
            // The format check runs only when the IMEI is present, so an empty value keeps the
            // Required Field message instead of the format message.
            if (IsImeiValid && !regex.IsMatch(IMEI))
            {
                ImeiValidationText = StringRes.InvalidIMEIformat;
                IsImeiValid = false;
            }

            return IsImeiValid && IsKeyValid;
        }

        public override void Start()
        {
            base.Start();

            _currectCountOfTaps = 0;

            // Logged on every Start, so each opening of the screen counts as a separate event.
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.OPEN_ADD_REACTOR_SCREEN);
        }

        public override Task<bool> OnBackPressed()
        {
            // Leaving with the back button counts as abandoning manual entry before the base
            // navigation runs.
            _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_ABANDON_MANUAL_PROCESS);

            return base.OnBackPressed();
        }
    }
}
