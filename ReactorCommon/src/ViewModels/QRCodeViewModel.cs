/*
 * Drives the QR scanning screen: a scanned string is parsed into a credential pair, checked
 * against any IMEI already held, and passed to the base class's Connect. The ErrorState that comes
 * back decides between an analytics event, an error dialog or a navigation step. IsPaused is the
 * flag shared by these steps: the command sets it true before connecting, and each retry path sets
 * it false again. ViewAppearing also clears it whenever the screen returns. Back navigation and
 * the Cancel and Neutral choices in the invalid-code dialog log the abandon event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using Reactor.Common.Commands;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class QRCodeViewModel : BaseAuthorizationViewModel
    {
        readonly IAnalytics _analytics;

        public QRCodeViewModel(
            IAuthorizationService authorizationService,
            IDialogService dialogService,
            IDeviceDataManager dataManager,
            IAwsManager awsManager,
            IReactorApiService reactorApiService,
            IAnalytics analytics
        ) : base(authorizationService, dialogService, dataManager, awsManager, reactorApiService)
        {
            _analytics = analytics;

            // TryToConnectCommand is assigned here, so it is non-null from construction on.
            InitCommands();

            PageTitle = StringRes.ScanCode;
        }

        public ICommand TryToConnectCommand { get; set; }


        bool _isPaused;
        public bool IsPaused
        {
            get => _isPaused;
            set => SetProperty(ref _isPaused, value);
        }

        public void CloseQR()
        {
            NavigationService.Close(this);
        }

        public override void Start()
        {
            base.Start();
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.OPEN_SCAN_QRCORE_SCREEN);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            IsPaused = false;
        }

        void InitCommands()
        {
            // resultState lives outside the lambda and is shared by every execution of the
            // command. Each run resets it to NotFound first, so a previous outcome cannot leak
            // into the switch.
            var resultState = ErrorState.NotFound;
            TryToConnectCommand = new ReactorCommandT<string>(async items =>
            {
                // When the base-class check returns false, the scan is ignored and IsPaused is
                // left as it was.
                if (!await CheckIfCalculationNotStarted())
                    return;

                resultState = ErrorState.NotFound;

                var cred = TryToParse(items);
                IsPaused = true;

                // Connect only runs for a parsed credential whose IMEI matches the one already
                // held, or when none is held. Otherwise resultState stays NotFound and the default
                // branch shows the invalid-code dialog. Example: holding IMEI X and scanning a
                // code for Y skips Connect.
                if (cred != null && (string.IsNullOrEmpty(_currentImei) || _currentImei == cred.IMEI))
                {
                    resultState = await Connect(cred.IMEI, cred.DeviceKey, System.Threading.CancellationToken.None);
                }

                switch (resultState)
                {
                    // On success IsPaused stays true, so scanning does not resume.
                    case ErrorState.Success:
                        _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_QR);
                        break;

                    case ErrorState.RestrictedByCompany:
                        IsPaused = false;
                        break;

                    case ErrorState.NoInternet:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.NoInternetConnection, StringRes.NoInternet, StringRes.OK, "", "", false));
                        IsPaused = false;
                        break;

                    case ErrorState.ServiceUnavailable:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.ServiceUnavailable, StringRes.TryAgain, "", "", false));
                        IsPaused = false;
                        break;

                    case ErrorState.InternalServerError:
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.InternalServerError, StringRes.TryAgain, "", "", false));
                        IsPaused = false;
                        break;

                    // Covers NotFound and any other ErrorState not listed above.
                    default:
                        DialogResult? result;

                        // With no reactor stored, the dialog is given an empty Cancel label
                        // instead of the Cancel text.
                        if (_dataManager.AnyReactorInBase)
                        {
                            result = await _dialogService.ShowWithNeutralAsync(new DialogViewModel(StringRes.ScannedCodeNotValidTitle, StringRes.ScannedCodeNotValidMessage, StringRes.TryAgain, StringRes.Cancel, StringRes.AuthorizeIMEI, false));
                        }
                        else
                        {
                            result = await _dialogService.ShowWithNeutralAsync(new DialogViewModel(StringRes.ScannedCodeNotValidTitle, StringRes.ScannedCodeNotValidMessage, StringRes.TryAgain, "", StringRes.AuthorizeIMEI, false));
                        }

                        // A null result resumes scanning without logging or navigating.
                        if (result.HasValue)
                        {
                            switch (result.Value)
                            {
                                case DialogResult.Cancel:
                                    _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_ABANDON_QR_PROCESS);
                                    // Cancel abandons the flow and pops back to the dashboard
                                    // fragment.
                                    await NavigationService.ChangePresentation(new PopToFragmentInActivityPresentationHint<DashboardViewModel>());
                                    break;

                                case DialogResult.OK:
                                    IsPaused = false;
                                    break;

                                case DialogResult.Neutral:
                                    _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_ABANDON_QR_PROCESS);
                                    // Neutral hands the current flow, reactor type and IMEI to
                                    // manual authorization.
                                    await NavigationService.Navigate<AuthorizationViewModel, AuthorizationParameter>(new AuthorizationParameter(_currentFlow, _currentReactorType, _currentImei));
                                    break;
                            }
                        }
                        else
                        {
                            IsPaused = false;
                        }
                        break;
                }
            });
        }

        public override Task<bool> OnBackPressed()
        {
            _analytics.LogEvent(AnalyticsEvents.ADD_REACTOR_ABANDON_QR_PROCESS);
            return base.OnBackPressed();
        }

        /// <summary>
        /// Splits on ':' and builds the credential from the first two parts; any extra parts are
        /// ignored. Any exception returns null instead, such as a null string or a string with no
        /// colon ("abc" gives one part, so index 1 throws).
        /// </summary>
        Common.Models.Reactor.ReactorCredModel TryToParse(string items)
        {
            try
            {
                var itemsArray = items.Split(':');
                return new Common.Models.Reactor.ReactorCredModel(itemsArray[0], itemsArray[1]);
            }
            catch
            {
                return null;
            }
        }
    }
}
