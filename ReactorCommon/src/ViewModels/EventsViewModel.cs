/*
 * Shows the current reactor's alerts and refreshes them while the view is visible. Start loads
 * alerts from the local database, sorts them newest first and marks them read. Between
 * ViewAppearing and ViewDisappeared, a BaseTimer calls GetDeviceData every 3000 ms to fetch device
 * data and replace the list. An invalid-token or password-changed response clears the stored
 * current reactor and shows a single authorization dialog. Tapping an alert opens a localized
 * troubleshooting web page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.WebBrowser;
using Reactor.Common.Enums;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Alerts;
using Reactor.Common.PresentationHints;
using Reactor.Common.ViewModels.Base;
using Reactor.Common.Resources;
using StringExtensions = Reactor.Common.Infrastructure.StringExtensions;

namespace Reactor.Common.ViewModels
{
    public class EventsViewModel : BaseViewModel, IInvalidResponseHandling
    {
        /// <summary>
        /// Passed to BaseTimer as the refresh period; 30 * 100 gives 3000 ms.
        /// </summary>
        private const int PeriodTimeMs = 30 * 100;
        /// <summary>
        /// Passed to BaseTimer as its delay argument.
        /// </summary>
        private const int DelayTimeMs = 0;

        private readonly IMvxWebBrowserTask _browser;
        private readonly IMvxNavigationService _navigationService;
        private readonly IDeviceDataManager _deviceDataManager;
        private readonly IEventService _eventService;
        private readonly IDialogService _dialogService;

        private List<AlertModel> _alerts;
        private BaseTimer _timer;
        private ICommand _selectEventCommand;

        /// <summary>
        /// Keeps repeated failing polls from opening more than one dialog; HandleSuccessCase resets
        /// it.
        /// </summary>
        private bool _isAuthorizationDialogShown;
        /// <summary>
        /// Cleared for 2500 ms after each tap; taps in that window are ignored.
        /// </summary>
        private bool _eventSelectingEnabled = true;

        /// <summary>
        /// False both when Alerts is null and when it is empty.
        /// </summary>
        public bool HasAlerts => Alerts != null && Alerts.Any();

        public InvalidResponseHandling InvalidResponseHandling { get; }

        public EventsViewModel(IDeviceDataManager deviceDataManager, IEventService eventService,
            IDialogService dialogService,
            IMvxWebBrowserTask browser, IMvxNavigationService navigationService)
        {
            _browser = browser;
            _navigationService = navigationService;
            _deviceDataManager = deviceDataManager;
            _eventService = eventService;
            _dialogService = dialogService;

            PageTitle = StringRes.Events;

            // Gives InvalidResponseHandling a callback that reruns GetDeviceData.
            InvalidResponseHandling = new InvalidResponseHandling(async () => await GetDeviceData());
            // Polls GetDeviceData with the 3000 ms period and zero delay.
            _timer = new BaseTimer(GetDeviceData, PeriodTimeMs, DelayTimeMs);
        }

        public List<AlertModel> Alerts
        {
            get => _alerts;
            set
            {
                // HasAlerts is derived from Alerts and has no setter, so its change is raised
                // here.
                SetProperty(ref _alerts, value);
                RaisePropertyChanged(() => HasAlerts);
            }
        }

        public override void Start()
        {
            base.Start();

            // The database load fills the list at once, before the first poll completes.
            InitFromDatabase();
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.OPEN_EVENTS_HISTORY_SCREEN);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _timer.Start();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _timer.Dispose();
        }

        public void InitFromDatabase()
        {
            var reactorModel = _deviceDataManager.ReadCurrentReactorFromDatabase();
            // The token is derived from IMEI and DeviceKey, the same way GetDeviceData does it.
            var deviceToken = AuthorizationHelper.GetDeviceToken(reactorModel.IMEI, reactorModel.DeviceKey);

            Alerts = _eventService.GetAlertsFromDatabase(deviceToken).OrderByDescending(x => x.Date).ToList();

            // Marks the alerts now displayed as read for this device token.
            _eventService.SetReadEvents(Alerts, deviceToken);
        }

        public ICommand SelectEventCommand => _selectEventCommand ?? (_selectEventCommand =
            new MvxCommand<AlertModel>(async alert =>
            {
                // This is needed for Click events protection from fast double tap
                if (!_eventSelectingEnabled)
                {
                    return;
                }

                // Disabled before opening the page, so a second fast tap returns early.
                _eventSelectingEnabled = false;

                OpenTroubleshootingInfo(alert);

                await Task.Delay(2500);
                _eventSelectingEnabled = true;
            }));

        private void OpenTroubleshootingInfo(AlertModel alertModel)
        {
            var helpGalbenixProductPage = _deviceDataManager.ReadCurrentReactorFromDatabase().DeviceDataModel
                .HelpGalbenixProductPage;

            // Finds the GalbenixLanguage whose Name() equals the current culture name; with no
            // match, FirstOrDefault yields the enum's default value.
            var currentCultureGalbenixLanguageParameter = Enum.GetValues(typeof(GalbenixLanguage)).Cast<GalbenixLanguage>()
                .FirstOrDefault(x => x.Name() == StringRes.Culture.Name);

            // The whole address is lowercased, so an error code "E12" ends the path as "e12.html".
            var webPage =
                $"http://help.manufacturer.example/{currentCultureGalbenixLanguageParameter.Name()}/reactor-products/{helpGalbenixProductPage}/{alertModel.ErrorCode}.html"
                    .ToLower();
        
            _browser.ShowWebPage(webPage);
            Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.TROUBLESHOOTING_INFO);
        }

        private async Task GetDeviceData()
        {
            // A cancelled timer token skips the poll before any database or network work.
            if (_timer.TimerCancellationToken.IsCancellationRequested)
            {
                return;
            }

            var reactorModel = _deviceDataManager.ReadCurrentReactorFromDatabase();
            // Without a current reactor there is nothing to poll.
            if (reactorModel == null)
            {
                return;
            }

            var deviceToken = AuthorizationHelper.GetDeviceToken(reactorModel.IMEI, reactorModel.DeviceKey);
            var deviceData =
                await _deviceDataManager.GetDeviceData(deviceToken, _timer.TimerCancellationToken);

            // The error state goes to InvalidResponseHandling first; states not listed below get
            // no further handling here.
            InvalidResponseHandling.HandleResponseErrorState(deviceData.ErrorState);

            switch (deviceData.ErrorState)
            {
                case ErrorState.Success:
                // Treated like Success, so its Result.Alerts also replace the list.
                case ErrorState.ReactorTurnedOff:
                    HandleSuccessCase(deviceData, deviceToken);
                    break;
                case ErrorState.InvalidToken:
                case ErrorState.PasswordChanged:
                    // The stored IMEI is cleared before the dialog is shown.
                    ResetCurrentReactor();
                    ShowAuthorizationAlert();
                    break;
            }
        }

        private void HandleSuccessCase(ResponseWrapper<Models.Reactor.DeviceDataModel> apiResponse, string deviceToken)
        {
            // Re-arms the dialog, so a later authorization failure can show it again.
            _isAuthorizationDialogShown = false;
            Alerts = apiResponse.Result.Alerts.OrderByDescending(x => x.Date).ToList();
            _eventService.SetReadEvents(Alerts, deviceToken);
        }

        /// <summary>
        /// Runs fire-and-forget from GetDeviceData; the flag is set before the first await, so
        /// polls that arrive while the dialog is open skip it.
        /// </summary>
        private async void ShowAuthorizationAlert()
        {
            if (!_isAuthorizationDialogShown)
            {
                _isAuthorizationDialogShown = true;

                var dialogResult = await _dialogService.ShowAsync(new DialogViewModel(StringRes.AuthorizationDataChangedTitle,
                    StringRes.AuthorizationDataChangedText,
                    StringRes.OK, StringRes.Cancel, ""));

                // Pops to the dashboard whatever the user chose; only a true result then opens the
                // add-reactor flow, and false or null stop here.
                await NavigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());

                if (dialogResult is true)
                {
                    await NavigationService.Navigate<SelectAddingReactorTypeViewModel>();
                }
            }
        }

        private void ResetCurrentReactor()
        {
            // Saving persists the empty IMEI, so the cleared reactor stays cleared.
            AppSettings.Instance.CurrentReactorIMEI = string.Empty;
            AppSettings.Instance.Save();
        }
    }
}
