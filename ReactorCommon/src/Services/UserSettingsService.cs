/*
 * Keeps the signed-in user's state in memory. Identity and personal info are loaded from the local
 * database at construction, while the active company profile exists only in memory and is filled
 * by RefreshSettings or SignIn. SignIn authenticates, then refreshes settings and activates the
 * first available company when none is active. Entering the background sets a shared AppSettings
 * flag that makes the next RefreshSettings renew the token first. ClearSettings and a successful
 * SignIn both publish ChangeSignInStateMessage.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Reactor.Common.Enums;
using Reactor.Common.Extensions;
using Reactor.Common.Helpers;
using Reactor.Common.Infrastructure;
using Reactor.Common.Interfaces;
using Reactor.Common.Messages;
using Reactor.Common.Models.User;
using Reactor.Common.Services.Api;
using Xamarin.Essentials;

namespace Reactor.Common.Services {
    public class UserSettingsService {
        public static UserSettingsService Instance =>
            Mvx.IoCProvider.Resolve<UserSettingsService>();

        #region Fields

        private readonly IAwsAuthorizationService _awsAuthorizationService;
        private readonly IUserApiService _userApiService;
        private readonly IDeviceDataManager _deviceDataManager;
        private readonly IDbService _dbService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Kept in a field because MvvmCross messenger subscriptions are held weakly and stop
        /// firing once their token is garbage collected.
        /// </summary>
        private MvxSubscriptionToken _enterBackgroundMessageToken;

        #endregion

        #region Public properties

        public AuthorizationInfo UserIdentity { get; private set; }
        public PersonalInfo PersonalInfo { get; private set; }
        public CompanyProfile ActiveCompanyProfile { get; private set; }

        public bool IsSignIned => UserIdentity != null;

        public bool HasActiveCompany =>
            ActiveCompanyProfile != null && IsSignIned;

        #endregion

        public UserSettingsService(IAwsAuthorizationService awsAuthorizationService, IUserApiService userApiService,
            IDeviceDataManager deviceDataManager, IDbService dbService, IMvxMessenger messenger) {
            _awsAuthorizationService = awsAuthorizationService;
            _userApiService = userApiService;
            _deviceDataManager = deviceDataManager;
            _dbService = dbService;
            _messenger = messenger;

            // Only identity and personal info are restored from storage, so ActiveCompanyProfile
            // is null after every construction until it is fetched.
            UserIdentity = _dbService.UserSettings.GetAuthorizationInfo();
            PersonalInfo = _dbService.UserSettings.GetPersonalInfo();

            _enterBackgroundMessageToken =
                _messenger.Subscribe<EnterBackgroundMessage>(message => {
                    AppSettings.Instance.ShouldUpdateRefreshTokenAndUserSettings = true;
                });
        }

        #region Update methods

        /// <summary>
        /// Accept cancellationToken and use it for http requests
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns>Return false if user isn't login</returns>
        public async Task<bool> RefreshSettings(CancellationToken token,
            bool needRefreshAuthorizationToken = false) {
            // When no one is signed in, nothing is fetched and the caller gets false rather than
            // an exception.
            if (!IsSignIned) {
                return false;
            }

            if (AppSettings.Instance.ShouldUpdateRefreshTokenAndUserSettings | needRefreshAuthorizationToken) {
                await _awsAuthorizationService.RefreshToken(token);
            }

            // Both requests start before either is awaited, so they run concurrently.
            var personalInfoWrapperTask = _awsAuthorizationService.GetPersonalInfo(UserIdentity.Email, token);
            var getCompanyProfileWrapperTask = _userApiService.GetActiveCompanyProfile(token);

            var (personalInfoWrapper, activeCompanyWrapper) =
                await TaskExtension.WhenAll(personalInfoWrapperTask, getCompanyProfileWrapperTask);

            // Nothing is saved unless both calls succeed, so a half-successful refresh leaves
            // personal info and company profile unchanged.
            if (personalInfoWrapper.IsSuccess && activeCompanyWrapper.IsSuccess) {
                SavePersonalInfo(personalInfoWrapper.Result);
                SaveActiveCompanyProfile(activeCompanyWrapper.Result);
                AppSettings.Instance.ShouldUpdateRefreshTokenAndUserSettings = false;
                return true;
            }

            // If both calls fail, only the personal-info error goes into the exception message.
            string errorMessage = string.Empty;
            if (!personalInfoWrapper.IsSuccess) {
                errorMessage = personalInfoWrapper.ToStringError();
            }
            else if (!activeCompanyWrapper.IsSuccess) {
                errorMessage = activeCompanyWrapper.ToStringError();
            }

            throw new AggregateException(errorMessage);
        }

        #endregion

        #region Auth

        public async Task SignIn(string email, string password, bool isKeepSignedIn, CancellationToken token = default) {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) {
                throw new NoInternetException(Resources.StringRes.NoInternetConnection);
            }

            var signInResult =
                await _awsAuthorizationService.SignIn(email, password, isKeepSignedIn, token);

            if (signInResult.IsSuccess) {
                // A failed fetch throws AggregateException, which leaves SignIn before any
                // state-change message is published.
                await RefreshSettings(token);

                // With no active company, the first available one is activated on the server and
                // then stored in memory; an empty list leaves the user signed in without an active
                // company.
                if (!HasActiveCompany) {
                    var companiesWrapper = await _userApiService.GetAvailableCompanies(token);
                    if (companiesWrapper.IsSuccess) {
                        var profile = companiesWrapper.Result.FirstOrDefault();

                        if (profile != null) {
                            var activateProfileWrapper =
                                await _userApiService.ActivateCompanyProfile(profile.ProfileId, token);
                            
                            if (activateProfileWrapper.IsSuccess) {
                                SaveActiveCompanyProfile(profile);
                            }
                            else {
                                throw new AggregateException(activateProfileWrapper.ToStringError());
                            }
                        }
                    }
                    else {
                        throw new AggregateException(companiesWrapper.ToStringError());
                    }
                }

                AppSettings.Instance.SkippedSignIn = false;
                AppSettings.Instance.Save();
                
                Mvx.IoCProvider.Resolve<IAnalytics>().LogEvent(AnalyticsEvents.LOGIN, null);
                
                _messenger.Publish(new ChangeSignInStateMessage(this));
            }
            else {
                // An unconfirmed account raises NeedConfirmUserException; every other failure
                // becomes an AggregateException with the error text.
                if (signInResult.ErrorState == ErrorState.UserNotConfirmed) {
                    throw new NeedConfirmUserException(signInResult.ToStringError());
                }

                throw new AggregateException(signInResult.ToStringError());
            }
        }

        public void SaveUserIdentity(AuthorizationInfo authorizationInfo) {
            UserIdentity = authorizationInfo;
            _dbService.UserSettings.SaveAuthorizationInfo(authorizationInfo);
        }

        public void SavePersonalInfo(PersonalInfo personalInfo) {
            PersonalInfo = personalInfo;
            _dbService.UserSettings.SavePersonalInfo(personalInfo);

            // Null personal info, as from ClearSettings, is still saved but leaves the culture
            // unchanged; otherwise the user's language becomes the app culture.
            if (personalInfo != null) {
                AppSettings.Instance.CurrentCulture = personalInfo.Language;
                CultureHelper.SetCurrentCulture();
            }
        }

        /// <summary>
        /// The profile is not written to the database, so it is lost when the service is rebuilt.
        /// </summary>
        public void SaveActiveCompanyProfile(CompanyProfile activeProfile) {
            ActiveCompanyProfile = activeProfile;
        }

        /// <summary>
        /// The state-change message is published last, so subscribers see identity, personal info
        /// and company already cleared.
        /// </summary>
        public void ClearSettings() {
            SaveUserIdentity(null);
            SavePersonalInfo(null);
            SaveActiveCompanyProfile(null);
            ReportService.Instance.ClearConfiguration();
            FilterService.Instance.ClearDefaultFilter();
            _deviceDataManager.RemoveNoControlReactorsFromDatabase();
            _messenger.Publish(new ChangeSignInStateMessage(this));
        }

        #endregion
    }
}
