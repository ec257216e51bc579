/*
 * Keeps a dashboard list of reactors current and handles the user's actions on it. Reactor models
 * come from ReactorService and are cached in _reactorModels. SortAndFilterReactors turns them into
 * item view models and swaps them into ReactorsSource on the main thread. ViewAppeared loads data
 * through FirstInitialize, then either reopens the reactor that was open last or restarts a
 * DashboardTimer, which calls UpdateDataTimerCallBack; ViewDisappeared disposes that timer.
 * Deletion sets IsBusy so that UpdateReactors waits, and a clicked item passes through
 * CheckAndShowReactor, which may reconnect through the authorization service before navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Galbenix.Reactor.Models.Reactor;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Reactor;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels;
using Reactor.Common.ViewModels.Base;
using StringExtensions = Reactor.Common.Infrastructure.StringExtensions;

namespace Galbenix.Reactor.ViewModels
{
    public class DashboardViewModel : BaseViewModel, IInvalidResponseHandling, IRootMenuViewModel
    {
        #region Private Fields

        private readonly IDeviceDataManager _deviceManager;
        private readonly IDialogService _dialogService;
        private readonly IAuthorizationService _authorizationService;
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;
        private readonly FilterService _filterService;
        private readonly IAnalytics _analytics;
        private readonly PushNotificationServiceAbstract _pushNotificationService;

        /// <summary>
        /// Static, so the chosen filter is shared by every instance and outlives any one view
        /// model; until set, it holds the enum's zero value.
        /// </summary>
        private static DashboardFilterType _currentFilterType;
        /// <summary>
        /// Each instance polls through its own timer. ViewDisappeared disposes it, and ReStart
        /// runs it again.
        /// </summary>
        private DashboardTimer _timer;

        /// <summary>
        /// True only while FirstInitialize runs. UpdateReactors reads it to pick
        /// CancellationToken.None and passes it to the error handler.
        /// </summary>
        private bool _isFirstInit;
        /// <summary>
        /// Passed to DashboardTimer and ReStart as a period: 60000 ms is one minute.
        /// </summary>
        public const int PeriodTimeMs = 60000;
        /// <summary>
        /// The initial delay used by the constructor and by ViewAppeared's ReStartTimer calls.
        /// FirstInitialize has already loaded data, so the first timer tick comes a full minute
        /// later.
        /// </summary>
        private const int DelayTimeMs = 60000;

        private MvxCommand<ReactorItemViewModel> _showReactorCommand;
        private MvxCommand<int> _changeSortCommand;
        private IMvxCommand _addReactorCommand;
        private IMvxCommand _deleteReactorCommand;
        private IMvxCommand _showSortAndFilterCommand;
        private IMvxCommand _showAccountActionsCommand;
        private IMvxCommand _refreshCommand;

        #endregion

        #region Constructor
        
        public DashboardViewModel(IDeviceDataManager deviceManager, IDialogService dialogService,
            IAuthorizationService authorizationService, PushNotificationServiceAbstract pushNotificationService, IMvxMainThreadAsyncDispatcher dispatcher, FilterService filterService, IAnalytics analytics)
        {
            _deviceManager = deviceManager;
            _dialogService = dialogService;
            _authorizationService = authorizationService;
            _pushNotificationService = pushNotificationService;
            _dispatcher = dispatcher;
            _filterService = filterService;
            _analytics = analytics;

            _timer = new DashboardTimer(UpdateDataTimerCallBack, PeriodTimeMs, DelayTimeMs);

            // The retry action reruns the whole FirstInitialize path, with a loading state and an
            // uncancellable fetch, not just the timer callback.
            InvalidResponseHandling = new InvalidResponseHandling(async ()=>
            {
                await FirstInitialize();
            }, 10);
        }

        #endregion

        #region Public Properties

        public MvxObservableCollection<ReactorItemViewModel> ReactorsSource { get; } = new MvxObservableCollection<ReactorItemViewModel>();
        public List<SortItemViewModel> SortsSource { get; } = new List<SortItemViewModel>
        {
            new DashboardHeaderSortItemViewModel(SortType.DailyPowerOnTime),
            new DashboardHeaderSortItemViewModel(SortType.ActualSprayTime),
            new DashboardHeaderSortItemViewModel(SortType.DailyMaterialUsage),
        };

        /// <summary>
        /// The empty state counts only when the last response produced no error type, so an error
        /// and the empty message are not shown together.
        /// </summary>
        public bool IsReactorsSourceEmpty => ReactorsSource.Count == 0 && InvalidResponseHandling.InvalidResponseType == InvalidResponseHandlingType.None;

        public SortType CurrentSortType => AppSettings.Instance.CurrentSortType;

        /// <summary>
        /// ReactorStatus is the sort that ChangeSort falls back to, so the icon is active for any
        /// other sort or when the filter service reports HasDefaultFilter.
        /// </summary>
        public bool IsSortIconActive => CurrentSortType != SortType.ReactorStatus || _filterService.HasDefaultFilter;

        /// <summary>
        /// Enum.GetValues returns the members in order of their underlying values. ChangeFilter's
        /// index and FilterTypesNames both rely on this same order.
        /// </summary>
        public DashboardFilterType[] FilterTypes => Enum.GetValues(typeof(DashboardFilterType)).Cast<DashboardFilterType>().ToArray();

        public DashboardFilterType CurrentFilterType
        {
            get => _currentFilterType;
            set => _currentFilterType = value;
        }

        public string[] FilterTypesNames => FilterTypes.Select(f => f.ToLocalizedString().ToUpper()).ToArray();

        /// <summary>
        /// Example: if NewReactorImei matches the third item, the result is 2. An empty setting, an
        /// empty list or no match all give 0.
        /// </summary>
        public int NewReactorIndex
        {
            get
            {
                var index = 0;
                if (!string.IsNullOrEmpty(AppSettings.Instance.NewReactorImei) && ReactorsSource.Any())
                {
                    var newReactor = ReactorsSource.FirstOrDefault(r => r.Imei == AppSettings.Instance.NewReactorImei);
                    index = newReactor != null ? ReactorsSource.IndexOf(newReactor) : 0;
                }

                return index;
            }
        }

        public bool IsBusy { get; set; }
        /// <summary>
        /// Each command is built on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public IMvxCommand AddReactorCommand => _addReactorCommand ?? (_addReactorCommand = new MvxCommand(async () => await AddReactor()));
        /// <summary>
        /// The command is typed by int and exposed as IMvxCommand; the bool returned by the delete
        /// method is discarded here.
        /// </summary>
        public IMvxCommand DeleteReactorCommand => _deleteReactorCommand ?? (_deleteReactorCommand = new MvxCommand<int>(async (index) => await ShowDeleteDialogAndDeleteReactor(index)));
        public IMvxCommand ShowSortAndFilterCommand => _showSortAndFilterCommand ?? (_showSortAndFilterCommand = new MvxCommand(async () => await ShowSortOrFilter()));
        public IMvxCommand ShowAccountActionsCommand => _showAccountActionsCommand ?? (_showAccountActionsCommand = new MvxCommand(async () => await NavigationService.Navigate<AccountActionsViewModel>()));
        public IMvxCommand ChangeSortCommand => _changeSortCommand ?? (_changeSortCommand = new MvxCommand<int>(ChangeSort));
        public IMvxCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxCommand(Refresh));

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public InvalidResponseHandling InvalidResponseHandling { get; }


        private bool _showRegisterIosNotifications;

        public bool ShowRegisterIosNotifications
        {
            get => _showRegisterIosNotifications;
            set => SetProperty(ref _showRegisterIosNotifications, value);
        }
        
        #endregion

        #region Private Properties

        private List<DashboardReactorModel> _reactorModels = new List<DashboardReactorModel>();

        private async Task UpdateReactors()
        {
            // Waits in 100 ms steps while a delete dialog is open, so the list is not replaced
            // under the index that ShowDeleteDialogAndDeleteReactor is using. ViewDisappeared
            // clears IsBusy, which ends this loop.
            while (IsBusy)
            {
                await Task.Delay(100);
            }

            // The first load cannot be cancelled by the timer; later loads share the timer's
            // token.
            var cancellationToken = _isFirstInit ? CancellationToken.None : _timer.TimerCancellationToken;
            
            var reactorsResponse = await ReactorService.Instance.GetDashboardReactors(cancellationToken);
            
            InvalidResponseHandling.HandleResponseErrorState(reactorsResponse.ErrorState, _isFirstInit);
            
            
            // The timer may change its period depending on the error state of this response.
            _timer.ChangePeriodByErrorStateIfNecessary(reactorsResponse.ErrorState);

            // On any failure the cached models are kept, so the list keeps showing the last
            // successful data.
            if (reactorsResponse.ErrorState == ErrorState.Success)
            {
                _reactorModels = reactorsResponse.Result;
                SortAndFilterReactors();
            }
            
            // Cleared whatever the outcome, which also ends the loading state set by
            // FirstInitialize.
            IsLoading = false;

            await RaisePropertyChanged(() => IsReactorsSourceEmpty);
        }
        
        private IMvxAsyncCommand<ReactorItemViewModel> _handleReactorClickCommand;

        private IMvxAsyncCommand<ReactorItemViewModel> HandleReactorClickCommand => _handleReactorClickCommand ??
                                                                                    (_handleReactorClickCommand = new MvxAsyncCommand<ReactorItemViewModel>(async (model) => await CheckAndShowReactor(model)));

        /// <summary>
        /// Checks run in order: a reactor without access only shows a warning, and a reactor with
        /// an invalid key opens the add-reactor flow instead. Only the remaining reactors are
        /// opened, with the loading state set around ShowReactor.
        /// </summary>
        private async Task CheckAndShowReactor(ReactorItemViewModel model)
        {
            if (model.ShowNoAccess)
            {
                await ShowNoAccessWarning(model.CompanyName, model.Imei);
                return;
            }

            if (model.ReactorCurrentStatus == ReactorCurrentStatus.KeyInvalid)
            {
                await AddReactor();
                return;
            }
            
            IsLoading = true;
            await ShowReactor(model.Imei, model.Key);
            IsLoading = false;
        }

        private async Task ShowNoAccessWarning(string reactorCompanyName, string imei)
        {
            var message = string.Format(StringRes.AccessRestrict, reactorCompanyName, imei);
            await _dialogService.ShowAsync(new DialogViewModel(string.Empty, message, StringRes.OK, "", "", true));
        }

        private async Task ShowReactor(string imei, string key)
        {
            // Decides whether to reconnect. A reactor missing from the database is built here with
            // IsAddedAutomatically set to true and must connect. A stored reactor must connect
            // when CheckTodayReactorConnection returns false.
            var reactor = _deviceManager.FindReactorInDatabase(imei);

            bool needToReconnect = false;

            if (reactor == null)
            {
                reactor = new ReactorModel()
                {
                    IMEI = imei,
                    DeviceKey = key,
                    LastConnectedTime = DateTime.UtcNow,
                    LoginTime = DateTime.UtcNow,
                    IsAddedAutomatically = true
                };
                needToReconnect = true;
            }
            else if (!_deviceManager.CheckTodayReactorConnection(reactor))
            {
                needToReconnect = true;
            }

            // A null flag is treated as false.
            var isAddedAutomatically = reactor.IsAddedAutomatically ?? default(bool);
            
            var clickedDashboardReactorsModel = _reactorModels.FirstOrDefault(x => x.Imei == imei);
            
            // When the user has an active company, a company reactor always reconnects, using a
            // fresh copy of the dashboard data to get its current key.
            if (UserSettingsService.Instance.HasActiveCompany && clickedDashboardReactorsModel != null && clickedDashboardReactorsModel.Details.IsCompanyReactor)
            {
                needToReconnect = true; 
                // If this fetch fails, or the reactor is missing or has an empty key, the key and
                // flag found earlier are kept.
                var response = await ReactorService.Instance.GetDashboardReactors(_timer.TimerCancellationToken);
                
                if (response.IsSuccess == true)
                {
                    var updatedReactor = response.Result.FirstOrDefault(r => r.Imei == imei);
                    
                    if (updatedReactor != null && !string.IsNullOrEmpty(updatedReactor.Key))
                    {
                        key = updatedReactor.Key;
                        // Example: HasUserControl true gives isAddedAutomatically false, and
                        // HasUserControl false gives true.
                        isAddedAutomatically = !updatedReactor.Details.HasUserControl;
                    }

                }

            }
            if (needToReconnect)
            {
                var deviceData = await ConnectReactor(imei, key, isAddedAutomatically);
                
                // ConnectReactor has already shown its dialog and cleared the stored IMEI, so no
                // navigation happens.
                if (deviceData == null)
                {
                    return;
                }
                
                reactor.DeviceDataModel = deviceData;
            }

            // Storing the IMEI lets ViewAppeared reopen this reactor the next time the dashboard
            // appears.
            AppSettings.Instance.CurrentReactorIMEI = imei;
            AppSettings.Instance.Save();

            await NavigationService.Navigate<ReactorViewModel, ReactorViewModelParameter>(new ReactorViewModelParameter()
            {
                Imei = reactor.IMEI,
                CompanyName = clickedDashboardReactorsModel?.Details.CompanyName,
                CompanyId = clickedDashboardReactorsModel?.Details.CompanyId,
                ReactorName = clickedDashboardReactorsModel?.Name
            });
        }

        private async Task<DeviceDataModel> ConnectReactor(string imei, string key, bool isAddedAutomatically)
        {
            // Only Success returns data. Every other state shows a dialog chosen by that state,
            // clears the stored current IMEI and returns null; unlisted states get the
            // device-not-found dialog.
            var response = await _authorizationService.Connect(imei, key, CancellationToken.None, isAddedAutomatically);

            switch (response.ErrorState)
            {
                case ErrorState.Success:
                    return response.Result;
                case ErrorState.NoInternet:
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.NoInternetConnection, StringRes.NoInternet, StringRes.OK, "", "", true));
                    break;
                case ErrorState.ServiceUnavailable:
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.ServiceUnavailable, StringRes.TryAgain, "", "", true));
                    break;
                case ErrorState.InternalServerError:
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert, StringRes.InternalServerError, StringRes.TryAgain, "", "", true));
                    break;
                case ErrorState.DataInvalid:
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.UnexpectedServerResponse, StringRes.InvalidReactorData, StringRes.OK, "", "", true));
                    break;
                default:
                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.DeviceNotFound, StringRes.CheckImei, StringRes.TryAgain, "", "", true));
                    break;
            }

            AppSettings.Instance.CurrentReactorIMEI = string.Empty;
            AppSettings.Instance.Save();

            return null;
        }

        private async Task AddReactor()
        {
            await NavigationService.Navigate<SelectAddingReactorTypeViewModel>();
        }

        /// <summary>
        /// The index refers to ReactorsSource and must be within its range. IsBusy is set before
        /// the dialog so that polling pauses until the user decides; the result is true only when
        /// the deletion was confirmed.
        /// </summary>
        public async Task<bool> ShowDeleteDialogAndDeleteReactor(int index)
        {
            IsBusy = true;
            var deletingResult = false;
            var reactorViewModel = ReactorsSource.ElementAt(index);

            if (await ShowConfirmDeleteDialog(reactorViewModel))
            {
                DeleteReactor(reactorViewModel);

                await RaisePropertyChanged(() => IsReactorsSourceEmpty);
                deletingResult = true;
            }
            
            IsBusy = false;
            return deletingResult;
        }
        
        /// <summary>
        /// Removes the reactor from the local database, from the cached models and from the visible
        /// list, and then from IAwsManager. Removing it from the cache stops a later
        /// SortAndFilterReactors from bringing it back before the next fetch.
        /// </summary>
        private void DeleteReactor(ReactorItemViewModel reactorViewModel)
        {
            var reactorModel = _deviceManager.FindReactorInDatabase(reactorViewModel.Imei);
            if (reactorModel != null)
            {
                _deviceManager.RemoveReactorFromDatabase(reactorModel);
            }
            
            var reactorFromHashLastUpdate = _reactorModels.FirstOrDefault(r => r.Imei == reactorViewModel.Imei);
            if (reactorFromHashLastUpdate != null)
            {
                _reactorModels.Remove(reactorFromHashLastUpdate);
            }

            ReactorsSource.Remove(reactorViewModel);

            Mvx.IoCProvider.Resolve<IAwsManager>().RemoveReactor(reactorViewModel.Imei);
        }

        /// <summary>
        /// Selected still holds the state from before the tap, so tapping the active header turns
        /// it off. Example: with DailyPowerOnTime active, tapping index 0 sets ReactorStatus, and
        /// tapping index 1 sets ActualSprayTime.
        /// </summary>
        private void ChangeSort(int indexSort)
        {
            var model = SortsSource[indexSort];

            _analytics.LogEvent("SwitchSorting", new Dictionary<object, object>
            {
                {"State", model.SortType}
            });
            
            AppSettings.Instance.CurrentSortType = model.Selected ? SortType.ReactorStatus : model.SortType;
            AppSettings.Instance.Save();

            SortAndFilterReactors();
        }

        public void ChangeFilter(int index)
        {
            // The index must be within FilterTypes; it is read in the same order as
            // FilterTypesNames.
            CurrentFilterType = FilterTypes[index];
            _analytics.LogEvent("Switch_Filter", new Dictionary<object, object>
            {
                {"State", CurrentFilterType}
            });
            
            SortAndFilterReactors();
            RaisePropertyChanged(() => IsReactorsSourceEmpty);
        }

        /// <summary>
        /// Works on the cached models only, with no fetch. The models are sorted first and filtered
        /// second, the view models are built on the calling thread, and the collection is replaced
        /// on the main thread.
        /// </summary>
        private void SortAndFilterReactors()
        {
            RaisePropertyChanged(() => IsSortIconActive);

            UpdateSeletionInSortsSource();

            var sortedFilteredList = _reactorModels
                .SortBy(CurrentSortType)
                .FilterBy(CurrentFilterType);
            
            var reactorItemViewModelList = sortedFilteredList
                .Select(CreateReactorItemViewModel)
                .ToList();
            
            _dispatcher.ExecuteOnMainThreadAsync(() => ReactorsSource.ReplaceWith(reactorItemViewModelList), true);
        }

        private ReactorItemViewModel CreateReactorItemViewModel(DashboardReactorModel reactorModel)
        {
            // For a non-company reactor with an invalid key, the stored database model is
            // preferred if one exists. Otherwise the item is built from the dashboard model and
            // the current sort.
            if (reactorModel.CurrentStatus == ReactorCurrentStatus.KeyInvalid && !reactorModel.Details.IsCompanyReactor)
            {
                var reactor = _deviceManager.FindReactorInDatabase(reactorModel.Imei);

                if (reactor!= null)
                {
                    return new ReactorItemViewModel(reactor, HandleReactorClickCommand);
                }
            }
                        
            return new ReactorItemViewModel(reactorModel, CurrentSortType, HandleReactorClickCommand);
        }

        /// <summary>
        /// SortsSource holds only the three usage sorts, so under ReactorStatus none of its items
        /// is selected.
        /// </summary>
        private void UpdateSeletionInSortsSource()
        {
            foreach (var model in SortsSource)
            {
                model.Selected = model.SortType == CurrentSortType;
            }
        }

        private async Task<bool> ShowConfirmDeleteDialog(ReactorItemViewModel reactorViewModel)
        {
            var result = await _dialogService.ShowAsync(new DialogViewModel(StringRes.DisconnectReactor,
                string.Format(StringRes.ConfirmDeleteMessage, reactorViewModel.Name),
                StringRes.Delete,
                StringRes.Cancel, "", true));
            // A dismissed dialog gives a null result, which counts as a cancel.
            return result.HasValue && result.Value;
        }
        
        /// <summary>
        /// Raises NewReactorIndex and then clears the stored IMEI, so the scroll happens once for
        /// each newly added reactor.
        /// </summary>
        public void ScrollToNewReactorIfNecessary()
        {
            if (!string.IsNullOrEmpty(AppSettings.Instance.NewReactorImei))
            {
                RaisePropertyChanged(() => NewReactorIndex);

                AppSettings.Instance.NewReactorImei = string.Empty;
            }
        }

        /// <summary>
        /// Declared async void so it can serve as the MvxCommand action; IsRefreshing stays true
        /// for the whole update.
        /// </summary>
        private async void Refresh()
        {
            IsRefreshing = true;
            await UpdateReactors();
            IsRefreshing = false;
        }
        
        #endregion

        #region Overrides

        private async Task FirstInitialize()
        {
            // Set for the whole first load so that UpdateReactors uses no cancellation token and
            // reports the call to the error handler as the first one.
            _isFirstInit = true;
            IsLoading = true;
            await UpdateDataTimerCallBack();
            ScrollToNewReactorIfNecessary();
            _isFirstInit = false;
        }


        /// <summary>
        /// Passes the given delay with the fixed one-minute period; by default the delay is 0.
        /// </summary>
        public void ReStartTimer(int delayTimeMs = 0)
        {
            _timer.ReStart(delayTimeMs, PeriodTimeMs);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _timer.Dispose();
            // Clearing IsBusy releases any UpdateReactors call still waiting for a delete to
            // finish.
            IsBusy = false;
        }

        /// <summary>
        /// On iOS the tutorial opens after a 100 ms pause. A bool result sets
        /// ShowRegisterIosNotifications, and the tutorial is marked as shown whatever it returns.
        /// </summary>
        public async void ShowTutorialIfNecessary()
        {
            if (!AppSettings.Instance.TutorialShown)
            {
                if (AppSettings.Instance.Platform == "iOS")
                {
                    await Task.Delay(100);
                }

                var result = await NavigationService.Navigate<TutorialViewModel, object>();

                if (result is bool needShowSystemNotificationPrompt)
                {
                    ShowRegisterIosNotifications = needShowSystemNotificationPrompt;
                }

                AppSettings.Instance.TutorialShown = true;
                AppSettings.Instance.Save();
            }
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _pushNotificationService.RequestPermissionsOrOpenSettingsIfNeeded();
            // The bool becomes the string "True" or "False".
            _analytics.SetUserParameter("user_has_account", UserSettingsService.Instance.IsSignIned.ToString()); 
            // Must finish before the lookup below, because the stored reactor is searched for in
            // the freshly loaded ReactorsSource.
            await FirstInitialize();

            // If a unit was open last time, reopen it. The timer is restarted only when no unit is
            // being opened.
            if (!string.IsNullOrEmpty(AppSettings.Instance.CurrentReactorIMEI))
            {
                var currentReactorViewModel = ReactorsSource.FirstOrDefault(r => r.Imei == AppSettings.Instance.CurrentReactorIMEI);
                if (currentReactorViewModel != null)
                {
                    IsLoading = true;
                    await CheckAndShowReactor(currentReactorViewModel);
                    IsLoading = false;
                }
                else
                {
                    // The stored unit is no longer in the list, so it is forgotten and the
                    // dashboard polls again.
                    AppSettings.Instance.CurrentReactorIMEI = string.Empty;
                    AppSettings.Instance.Save();
                    ReStartTimer(DelayTimeMs);
                }
            }
            else
            {
                ReStartTimer(DelayTimeMs);
            }

            // Runs after the reactor is reopened or the timer is restarted, and is not awaited.
            ShowTutorialIfNecessary();
        }

        private async Task UpdateDataTimerCallBack()
        {
            // Settings refresh only for a signed-in user and only when the setting flag asks for
            // it. A failure is logged and swallowed so that the reactor update below still runs.
            if (UserSettingsService.Instance.IsSignIned && AppSettings.Instance.ShouldUpdateRefreshTokenAndUserSettings)
            {
                try
                {
                    await UserSettingsService.Instance.RefreshSettings(CancellationToken.None, false);
                }
                catch (Exception e)
                {
                    Mvx.IoCProvider.Resolve<IMvxLog>().ErrorException("RefreshSettings failed", e);
                }
            }

            await UpdateReactors();
        }

        public override async Task<bool> OnBackPressed()
        {
            // Always returns false without awaiting anything.
            return false;
        }

        private async Task<bool> ShowSortOrFilter()
        {
            // Only a signed-in user with an active company gets the combined sort and filter
            // screen; all others get the sort screen.
            if (UserSettingsService.Instance.IsSignIned && UserSettingsService.Instance.HasActiveCompany)
            {
                return await NavigationService.Navigate<SortAndFilterViewModel>();
            }
            
            return await NavigationService.Navigate<SortViewModel>();
        }

        #endregion
    }
}
