/*
 * Base view model for screens that authorize a reactor with its IMEI and key. Prepare stores the
 * flow, IMEI and reactor family from the navigation parameter, and the bundle methods save and
 * restore them as strings. Connect is the main entry point. It checks the reactor details for
 * company ownership and then connects; in the Assignment flow the connection is retried for up to
 * 10 seconds. Depending on the flow and the user's active company, it then shows dialogs, requests
 * or confirms company assignment, resets the key and navigates. Subclasses can override
 * AuthorizationFinished to change where an ordinary successful connection leads.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Galbenix.Reactor.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Api.Reactors;
using Reactor.Common.Models.Reactor;
using Reactor.Common.PresentationHints;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.Services.Api;

namespace Reactor.Common.ViewModels.Base
{
    public class BaseAuthorizationViewModel : BaseViewModelNew<AuthorizationParameter>
    {
        protected readonly IAuthorizationService _authorizationService;
        protected readonly IDialogService _dialogService;
        protected readonly IDeviceDataManager _dataManager;
        protected readonly IAwsManager _awsManager;
        protected readonly IReactorApiService _reactorApiService;
        /// <summary>
        /// Set by Prepare or restored by ReloadFromBundle, and read by Connect and ConnectReactor.
        /// Prepare must run before Connect, or the flow is the enum's default value.
        /// </summary>
        protected AuthorizationFlow _currentFlow;
        protected string _currentImei;
        protected ReactorSystemFamily _currentReactorType;

        public BaseAuthorizationViewModel(
            IAuthorizationService authorizationService,
            IDialogService dialogService,
            IDeviceDataManager dataManager,
            IAwsManager awsManager,
            IReactorApiService reactorApiService)
        {
            _authorizationService = authorizationService;
            _dialogService = dialogService;
            _dataManager = dataManager;
            _awsManager = awsManager;
            _reactorApiService = reactorApiService;
        }

        public override void Prepare(AuthorizationParameter parameter)
        {
            _currentFlow = parameter.AuthorizationFlow;
            _currentImei = parameter.CurrentImei;
            _currentReactorType = parameter.ReactorType;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Enums are stored by name, and ReloadFromBundle turns them back with Enum.Parse,
            // which throws if the stored text is not a defined name. ReloadFromBundle expects all
            // three keys written here.
            bundle.Data[nameof(_currentFlow)] = _currentFlow.ToString();
            bundle.Data[nameof(_currentImei)] = _currentImei;
            bundle.Data[nameof(_currentReactorType)] = _currentReactorType.ToString();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _currentFlow = (AuthorizationFlow) Enum.Parse(typeof(AuthorizationFlow), state.Data[nameof(_currentFlow)]);
            _currentImei = state.Data[nameof(_currentImei)];
            _currentReactorType = (ReactorSystemFamily) Enum.Parse(typeof(ReactorSystemFamily),
                state.Data[nameof(_currentReactorType)]);
        }

        /// <summary>
        /// Returns true when no current reactor is stored in the database. Otherwise the helper
        /// decides, using the stored reactor's IMEI.
        /// </summary>
        protected async Task<bool> CheckIfCalculationNotStarted()
        {
            var dataModel = _dataManager.ReadCurrentReactorFromDatabase();
            if (dataModel != null)
            {
                return await CalculationProcessHelper.CheckIfCalculationNotStarted(
                    Mvx.IoCProvider.Resolve<IYieldCalculatorService>(), _dialogService,
                    dataModel.IMEI);
            }

            return true;
        }

        /// <summary>
        /// Returns ErrorState.Success or the first error met. A failed details request is not an
        /// error here: the method goes on with reactorDetails left null.
        /// </summary>
        protected async Task<ErrorState> Connect(string imei, string key, CancellationToken token)
        {
            UserSettingsService currentUser = UserSettingsService.Instance;
            ReactorDetailsModel reactorDetails = null;
            bool isAlreadyAssignedReactorToCompany = false;
            var reactorDetailsResult =
                await ReactorService.Instance.GetReactorDetails(imei, token);
            if (reactorDetailsResult.IsSuccess)
            {
                reactorDetails = reactorDetailsResult.Result;
                // Only a reactor marked NoAccess with a company id is checked. If it belongs to
                // the user's active company, the flag is set and the assignment offer below is
                // skipped. Otherwise the owner dialog is shown and RestrictedByCompany is returned
                // without connecting.
                if (reactorDetails != null && reactorDetails.NoAccess && !string.IsNullOrEmpty(reactorDetails.CompanyId))
                {
                    isAlreadyAssignedReactorToCompany = currentUser.HasActiveCompany &&
                                           reactorDetails.CompanyId.Equals(currentUser.ActiveCompanyProfile.CompanyId);
                    if (!isAlreadyAssignedReactorToCompany)
                    {
                        reactorDetailsResult.ErrorState = ErrorState.RestrictedByCompany;
                        await ShowReactorIsOwnedAndRestrictedDialog(reactorDetails);
                        return reactorDetailsResult.ErrorState;
                    }
                }
            }

            var res = await ConnectReactor(imei, key, token);
            if (res.IsSuccess)
            {
                DeviceDataModel reactor = res.Result;
                // The company-reactor flow shows a success dialog, pops to a screen chosen by IMEI
                // and returns. It never reaches AuthorizationFinished.
                if (_currentFlow == AuthorizationFlow.AuthorizeCompanyReactor)
                {
                    await _dialogService.ShowAsync(
                        new DialogViewModel(string.Empty, StringRes.SuccessAddReactor, StringRes.OK));
                    await NavigateAfterAssignCloudReactor(imei);
                    return res.ErrorState;
                }

                // In the Default flow, a user with an active company is offered assignment when
                // details are missing or the reactor is not a company reactor. If the user
                // declines, the method falls through to AuthorizationFinished.
                if (_currentFlow == AuthorizationFlow.Default && currentUser.HasActiveCompany &&
                    !isAlreadyAssignedReactorToCompany)
                {
                    if (reactorDetails == null ||
                        !reactorDetails.IsCompanyReactor)
                    {
                        var result = await ShowDialogToAssignReactor();
                        if (result.Value)
                        {
                            // A pending reactor already has a request, so none is sent. When
                            // details are null, the null-conditional gives null, which is not
                            // PendingAssignment, so the request is sent.
                            if (reactorDetails?.Status != AssignmentReactorStatus.PendingAssignment)
                            {
                                var readKey = GetReadKey(key);
                                var assignResult = await _reactorApiService.RequestAssignment(imei,
                                    readKey, reactor.SystemName, reactor.SystemType, token);
                                if (!assignResult.IsSuccess)
                                {
                                    await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                                        string.Format(StringRes.ReactorWasNotAssigned,
                                            UserSettingsService.Instance.ActiveCompanyProfile.CompanyName),
                                        StringRes.OK, string.Empty, string.Empty, true));
                                    return assignResult.ErrorState;
                                }
                            }

                            // After consent, a key-information-access-reset command is sent with a
                            // token built from IMEI and key. CancellationToken.None keeps the
                            // caller's token from cancelling this send.
                            var model = new DeviceDataModel() {CommandKeyInformationAccessReset = true};
                            model.CurrentCommand.SetValue(SetpointCommand.CommandKeyInformationAccessReset);
                            var resetKeyResult = await _dataManager.SendDeviceData(
                                AuthorizationHelper.GetDeviceToken(imei, key),
                                model,
                                CancellationToken.None);
                            if (resetKeyResult.IsSuccess)
                            {
                                // Reactor3 goes to the assign screen. Every other family goes to
                                // the reset-key screen with a Reactor2 parameter. Both return
                                // Success without calling AuthorizationFinished.
                                if (reactor.SystemFamily == ReactorSystemFamily.Reactor3)
                                {
                                    await NavigationService.Navigate<AssignReactorViewModel, AssignReactorParameter>(
                                        new AssignReactorParameter(ReactorSystemFamily.Reactor3));
                                }
                                else
                                {
                                    await NavigationService.Navigate<ResetKeyViewModel, ResetKeyParameter>(
                                        new ResetKeyParameter(ReactorSystemFamily.Reactor2));
                                }

                                return ErrorState.Success;
                            }

                            await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                                StringRes.CanNotUpdateKey, StringRes.OK, string.Empty, string.Empty, true));
                            return resetKeyResult.ErrorState;
                        }
                    }
                }

                // The Assignment flow confirms with the active company id and the details id,
                // which is null if details were not fetched. On success it falls through to
                // AuthorizationFinished; on failure it returns the error.
                if (_currentFlow == AuthorizationFlow.Assignment)
                {
                    var readKey = GetReadKey(key);
                    var assignResult =
                        await _reactorApiService.ConfirmAssignment(currentUser.ActiveCompanyProfile.CompanyId,
                            reactorDetails?.Id,
                            readKey, token);
                    if (assignResult.IsSuccess)
                    {
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Success,
                            string.Format(StringRes.ReactorIsAssignedToCompany,
                                UserSettingsService.Instance.ActiveCompanyProfile.CompanyName),
                            StringRes.OK, string.Empty, string.Empty, true));
                    }
                    else
                    {
                        await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                            string.Format(StringRes.ReactorWasNotAssigned,
                                UserSettingsService.Instance.ActiveCompanyProfile.CompanyName),
                            StringRes.OK, string.Empty, string.Empty, true));
                        return assignResult.ErrorState;
                    }
                }
            }

            // A failed connection skips navigation and returns the connection's error state.
            if (res.IsSuccess)
            {
                await AuthorizationFinished();
            }

            return res.ErrorState;
        }

        /// <summary>
        /// The Assignment flow calls Connect again and again, with no pause, until one call
        /// succeeds or 10 seconds have passed. Stopping the timer is what ends the loop. The first
        /// call always runs, because Elapsed starts near zero. Example: if each failing call takes
        /// 3 s, calls start at 0, 3, 6 and 9 s, the loop exits at 12 s, and the fourth failure is
        /// returned.
        /// </summary>
        private async Task<ResponseWrapper<DeviceDataModel>> ConnectReactor(string imei, string key, CancellationToken token)
        {
            if (_currentFlow == AuthorizationFlow.Assignment)
            {
                Stopwatch delayTimer = new Stopwatch();
                delayTimer.Start();
                ResponseWrapper<DeviceDataModel> res = new ResponseWrapper<DeviceDataModel>(ErrorState.CustomError);
                while (delayTimer.Elapsed <= TimeSpan.FromSeconds(10) && delayTimer.IsRunning)
                {
                    res = await _authorizationService.Connect(imei, key, token,false);
                    if (res.IsSuccess)
                    {
                        delayTimer.Stop();
                    }
                }

                return res;
            }
            else
            {
                return await _authorizationService.Connect(imei, key, token,false);
            }
        }

        /// <summary>
        /// The read key is the first 8 characters of the key; shorter keys are returned unchanged.
        /// Example: a 12-character key gives its first 8 characters. A null key throws.
        /// </summary>
        private static string GetReadKey(string fullKey)
        {
            if (fullKey.Length <= 8)
            {
                return fullKey;
            }
            else
            {
                return fullKey.Substring(0, 8);
            }
        }

        /// <summary>
        /// By default, pops back to the dashboard.
        /// </summary>
        protected virtual async Task AuthorizationFinished()
        {
            await NavigationService.ChangePresentation(new PopToPresentationHint<DashboardViewModel>());
        }

        /// <summary>
        /// The message names the owning company from the reactor details.
        /// </summary>
        private async Task ShowReactorIsOwnedAndRestrictedDialog(ReactorDetailsModel reactorDetails)
        {
            await _dialogService.ShowAsync(new DialogViewModel(StringRes.Alert,
                string.Format(StringRes.ReactorIsOwnedAndRestricted, reactorDetails.CompanyName),
                StringRes.OK, string.Empty, string.Empty, true));
        }

        /// <summary>
        /// Connect reads .Value of this result and treats true as consent to assign.
        /// </summary>
        private async Task<bool?> ShowDialogToAssignReactor()
        {
            return await _dialogService.ShowAsync(new DialogViewModel(string.Empty,
                string.Format(StringRes.DoYouWantToAssignReactorToCompanyMask,
                    UserSettingsService.Instance.ActiveCompanyProfile.CompanyName),
                StringRes.Assign,
                StringRes.No));
        }

        /// <summary>
        /// If the connected reactor is not the app's current reactor, pops to the dashboard.
        /// Otherwise pops to the reactor screen.
        /// </summary>
        private async Task NavigateAfterAssignCloudReactor(string imei)
        {
            if (imei != AppSettings.Instance.CurrentReactorIMEI)
            {
                await NavigationService.ChangePresentation(new PopToFragmentInActivityPresentationHint<DashboardViewModel>());
            }
            else
            {
                await NavigationService.ChangePresentation(new PopToFragmentInActivityPresentationHint<ReactorViewModel>());
            }
        }
    }
}
